using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface IEnumeratorWrapper<T> : IValueHolder, IRefreshable
{
    /// <summary>
    /// Hides the untyped IValueHolder.GetValue with a typed version; both stay callable.
    /// </summary>
    new T GetValue();
}
