using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

/// <summary>
/// Typed collection whose enumerator is the wrapper below, not IEnumerator&lt;T&gt;.
/// </summary>
internal interface IItemCollection<T> : IEnumerableSource
{
    IEnumeratorWrapper<T> GetEnumerator();
}
