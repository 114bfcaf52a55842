using System;
using Calbedex.Plugins.Core.Shared.Services;

/// <summary>
/// A struct, so each BeginTransfer call gets its own copy of these options and later edits by the
/// caller do not reach it.
/// </summary>
public struct UploadOptions
{
    public Action<string, Exception> ErrorHandler;
    /// <summary>
    /// Null leaves overwrite unspecified, which is a separate state from an explicit false.
    /// </summary>
    public bool? Overwrite;
    public Uri Endpoint;
}
