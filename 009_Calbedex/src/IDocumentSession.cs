using System;
using System.Collections.Generic;
using System.Threading.Tasks;

public interface IDocumentSession : IDisposable
{
    void Open(MessageCatalog.FormattedMessage message);
    void SetPath(string path);
    void Save();
    void SetDirty(bool dirty);
}
