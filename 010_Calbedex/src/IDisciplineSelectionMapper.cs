using System;
using System.Collections.Generic;

internal interface IDisciplineSelectionMapper
{
    Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_DisciplineSelection SavePropertyMappingsAndValidate(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_DisciplineSelection disciplineSelection, List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_PropertyChanges> propertyChanges, List<Calbedex.Plugins.Core.Client.Shared.Models.KeyValueRpc_IdString> modelMappingToUpdate);
}
