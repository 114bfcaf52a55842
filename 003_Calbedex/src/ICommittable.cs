using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

/// <summary>
/// CanCommit lets a caller test a value before calling Commit.
/// </summary>
internal interface ICommittable<TValue, TState>
{
    void Commit(TValue value);
    bool CanCommit(TValue value);
    TState Initialize();
}
