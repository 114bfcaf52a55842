using System;
using System.Collections.Generic;
using System.Threading.Tasks;

public interface IIdentifiedEntity
{
    long GetRevisionNumber();

    void SetRevisionNumber(long revisionNumber);

    string GetFileHash();

    void SetFileHash(string fileHash);

    string GetDisplayTitle();

    void SetDisplayTitle(string title);
}
