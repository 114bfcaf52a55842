using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    /// <summary>
    /// The upload window's calls that start work on the host.
    /// </summary>
    internal interface IUploadCommands
    {
        void ExportFiles(List<string> fileIdsToExport, PluginWeb_UploadExportSettings settings);

        bool CustomWindow(string windowName, List<string> fileIdsSelected);
    }

    /// <summary>
    /// The calls that a property mapping page makes, whichever mapping it edits.
    /// </summary>
    internal interface IDisciplineMappingCommands
    {
        List<PluginWeb_File> GetMappingFiles();

        List<KeyValueRpc_IdString> GetSourceProperties();

        List<KeyValueRpc_IdString> GetTargetProperties();

        List<KeyValueRpc_IdString> GetSavedMappings();

        List<KeyValueRpc_IdString> GetSavedUserInputMappings();

        bool RevertMappingToInitialState();

        List<KeyValueStringString> GetPropertyValuesOnFiles(List<string> fileGuids, string propertyName, Identifier2 propertyId);
    }
}
