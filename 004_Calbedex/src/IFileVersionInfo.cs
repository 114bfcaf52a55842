using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

/// <summary>
/// One version of a file; the upload date is nullable and may be missing.
/// </summary>
public interface IFileVersionInfo : IIdentifiable
{
    string GetVersionLabel();
    DateTime? GetUploadDate();
    KeyValueStringString GetMetadata();
}
