/*
 * Plans an upload from a discipline selection, property changes and a discipline ID list,
 * returning a discipline selection.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface IUploadPlanner
{
    PluginWeb_DisciplineSelection PlanUpload(PluginWeb_DisciplineSelection outputData, List<PluginWeb_PropertyChanges> propertyChanges, List<KeyValueRpc_IdString> disciplineIdList);
}
