using System.Collections.Generic;
using Autodesk.Revit.DB.Architecture;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface IDisciplineSelector
{
    PluginWeb_DisciplineSelection ApplySelection(PluginWeb_DisciplineSelection selection, List<PluginWeb_PropertyChanges> changes, List<KeyValueRpc_IdString> properties);
}
