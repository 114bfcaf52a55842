/*
 * Disposable batch that adds formatted messages, removes entries by key, sets a dirty flag and
 * commits.
 */
using System;
public interface IBatchSession : IDisposable
{
    void AddEntry(MessageFactory.FormattedMessage message);
    void RemoveEntry(string key);
    void Commit();
    void SetDirty(bool dirty);
}
