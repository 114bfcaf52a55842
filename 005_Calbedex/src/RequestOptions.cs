using System;
using System.Collections.Generic;
using System.Reflection;

public struct RequestOptions
{
    public Action<string, Exception> ErrorHandler;
    /// <summary>
    /// A null value means the caller has not chosen, as opposed to true or false.
    /// </summary>
    public bool? RetryOnFailure;
    public Uri BaseAddress;
}
