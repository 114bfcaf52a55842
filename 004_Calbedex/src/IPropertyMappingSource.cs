using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface IPropertyMappingSource
{
    List<PluginWeb_File> GetMappingFiles();
    List<KeyValueRpc_IdString> GetSourceProperties();
    List<KeyValueRpc_IdString> GetTargetProperties();
    /// <summary>
    /// Looks up the values of one property across several files of a project. An empty fileIds list
    /// asks for no files.
    /// </summary>
    List<KeyValueStringString> GetPropertyValuesOnFiles(List<string> fileIds, string propertyId, EntityId projectId);
    List<KeyValueRpc_IdString> GetSavedMappings();
    List<KeyValueRpc_IdString> GetSavedUserInputMappings();
    /// <summary>
    /// Returns whether the revert took place, so callers can tell a no-op from a real reset.
    /// </summary>
    bool RevertMappingToInitialState();
}
