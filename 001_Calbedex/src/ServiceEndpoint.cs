using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;

public struct ServiceEndpoint
{
    public Action<string, Exception> OnError;
    /// <summary>
    /// Null leaves the choice of secure transport unspecified.
    /// </summary>
    public bool? UseSecure;
    public Uri Address;
}
