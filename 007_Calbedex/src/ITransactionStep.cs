using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Comments.Models;

/// <summary>
/// A step checks CanCommit before Commit; Initialize produces the starting state.
/// </summary>
internal interface ITransactionStep<TItem, TState>
{
    void Commit(TItem item);

    bool CanCommit(TItem item);

    TState Initialize();
}
