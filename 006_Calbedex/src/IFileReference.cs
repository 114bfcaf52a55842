using System;
using System.Collections.Generic;

using Calbedex.Plugins.Core.Client.Shared.Models;

public interface IFileReference
{
    long GetFileSize();
    void SetFileSize(long size);
    string GetFileName();
    void SetFileName(string fileName);
    string GetFileHash();
    void SetFileHash(string hash);
}
