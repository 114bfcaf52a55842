/*
 * Lists file mappings for a query, maps a single file, and builds a property dropdown for an
 * element from a name, an optional id and the current selections.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface IBoxCadPropertyProvider
{
    List<PluginWeb_FileMappingData> GetFileMappings(FileMappingQuery query);
    FileMappingResult MapFile(PluginWeb_FileMappingData data);
    BoxPropertyDropdown GetPropertyDropdown(BoxCadElement element, BoxCadProperty property, string name, long? id, List<IMappingSelection> selections);
}
