/*
 * File mapping listing and creation, plus building a property dropdown from the build and mapping
 * contexts and a list of properties.
 */
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;

internal interface IUploadMappingService
{
    List<PluginWeb_FileMappingData> ListFileMappings(MappingRequest request);

    FileMappingResult CreateFileMapping(PluginWeb_FileMappingData data);

    /// <summary>
    /// suggestedId is nullable, so a caller may suggest a name without an id.
    /// </summary>
    BoxPropertyDropdown BuildPropertyDropdown(
            BuildContext buildContext,
            MappingContext mappingContext,
            string suggestedName,
            long? suggestedId,
            List<IBuildingProperty> properties);
}
