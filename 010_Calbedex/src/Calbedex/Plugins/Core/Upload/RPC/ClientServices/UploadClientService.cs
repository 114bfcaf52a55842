/*
 * Outgoing calls from the plugin to the upload web client: each public method passes its own
 * reflected method and its arguments to the inherited CallFunction, under the name returned by
 * ClientServiceNamespace. The method names and parameter order are therefore what CallFunction
 * receives, so renaming a method or reordering its parameters changes that call.
 */
using System.Collections.Generic;
using System.Reflection;
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Upload.Dialog.Components.PropertyMapping;
using Calbedex.Plugins.Core.Upload.Dialog.Properties;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.ClientServices
{
    internal class UploadClientService : BaseClientService
    {
        public override string ClientServiceNamespace => nameof(UploadClientService);

        public void ExportProcessingInfoUI(PluginWeb_ExportResult exportResult)
        {
            CallFunction(MethodBase.GetCurrentMethod(), exportResult);
        }

        public void UpdateAngularWebFiles(List<PluginWeb_File> updatedFiles)
        {
            CallFunction(MethodBase.GetCurrentMethod(), updatedFiles);
        }

        public void AddWarningMsgForFile(string fileGUID, string msg, string handle)
        {
            CallFunction(MethodBase.GetCurrentMethod(), fileGUID, msg, handle);
        }

        public void AddErrorMsgForFile(string fileGUID, string msg, string handle)
        {
            CallFunction(MethodBase.GetCurrentMethod(), fileGUID, msg, handle);
        }

        public void UpdateColumnVisibility(BuildingModelId columnId, bool newVisibility)
        {
            var columnIds = new List<BuildingModelId> { columnId };
            // A single column goes through the list method, so CallFunction sees
            // UpdateVisibilityForColumns with a one-item list; for example, hiding column X
            // becomes columnIds = [X] with newVisibility = false.
            UpdateVisibilityForColumns(columnIds, newVisibility);
        }

        public void UpdateVisibilityForColumns(List<BuildingModelId> columnIds, bool newVisibility)
        {
            CallFunction(MethodBase.GetCurrentMethod(), columnIds, newVisibility);
        }

        public void SendErrorOverlayParameters(PluginWeb_ErrorOverlayParams errorParams)
        {
            CallFunction(MethodBase.GetCurrentMethod(), errorParams);
        }

        public void ModelTypesGenerator(CustomPropertyId customPropertyIdEnum, CustomMappingPropertyId customMappingPropertyId)
        {
            CallFunction(MethodBase.GetCurrentMethod(), customPropertyIdEnum, customMappingPropertyId);
        }
    }
}
