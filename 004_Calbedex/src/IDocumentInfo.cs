using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface IDocumentInfo
{
    string NativeCadName
    {
        get;
    }

    string Title
    {
        get;
    }

    string FileName
    {
        get;
    }

    string NativeFileGuid
    {
        get;
    }

    /// <summary>
    /// The name suggests no exception when the property is absent; check the implementation for its
    /// return value.
    /// </summary>
    PluginWeb_Property GetPropertyIfExists(EntityId id);
}
