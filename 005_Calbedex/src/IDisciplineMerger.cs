/*
 * Combines a preloaded discipline selection with property changes and a list of known disciplines
 * into one returned selection.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;

internal interface IDisciplineMerger
{
    PluginWeb_DisciplineSelection MergeDiscipline(
            PluginWeb_DisciplineSelection preload,
            List<PluginWeb_PropertyChanges> propertyChanges,
            List<KeyValueRpc_IdString> knownDisciplines);
}
