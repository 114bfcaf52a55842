using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Shared.Models;

internal interface ICadFileInfo
{
    string NativeCadName { get; }
    string Title { get; }
    string FileName { get; }
    string NativeFileGuid { get; }
    Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property GetPropertyIfExists(EntityId key);
}
