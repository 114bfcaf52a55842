/*
 * Pushes upload-dialog updates from the plugin to the web client. Each method passes its own
 * reflected method and its arguments, in declaration order, to CallRpcClientMethod. The call goes
 * out under the namespace declared here, which replaces the one set in BaseClientService, so the
 * web side must expose methods with matching names and parameter order.
 */
using System.Collections.Generic;
using System.Reflection;
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Upload.Dialog.Components.PropertyMapping;
using Calbedex.Plugins.Core.Upload.Dialog.Properties;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.ClientServices {
    internal class UploadClientService : BaseClientService {
        /// <summary>
        /// Overrides the base namespace, so every call from this class, including inherited ones
        /// such as ReloadPage, goes to this client object.
        /// </summary>
        public override string ClientServiceNamespace => "CalbedexWebUpload.UploadRpcClient";

        public void ExportProcessingInfoUI(PluginWeb_ExportResult exportResult) {
            CallRpcClientMethod(MethodBase.GetCurrentMethod(), new object[] { exportResult });
        }

        public void UpdateAngularWebFiles(List<PluginWeb_File> updatedFiles) {
            CallRpcClientMethod(MethodBase.GetCurrentMethod(), new object[] { updatedFiles });
        }

        public void AddWarningMsgForFile(string fileGUID, string msg, string handle) {
            CallRpcClientMethod(MethodBase.GetCurrentMethod(), new object[] { fileGUID, msg, handle });
        }

        public void AddErrorMsgForFile(string fileGUID, string msg, string handle) {
            CallRpcClientMethod(MethodBase.GetCurrentMethod(), new object[] { fileGUID, msg, handle });
        }

        /// <summary>
        /// Wraps the single id in a one-item list and delegates, so the web side only has to handle
        /// the list form.
        /// </summary>
        public void UpdateColumnVisibility(EntityId columnId, bool newVisibility)
        {
            var columnIds = new List<EntityId> {columnId};
            UpdateVisibilityForColumns(columnIds, newVisibility);
        }

        public void UpdateVisibilityForColumns(List<EntityId> columnIds, bool newVisibility)
        {
            // GetCurrentMethod resolves to this method even when UpdateColumnVisibility is the
            // caller, so both entry points reach the same client method.
            CallRpcClientMethod(MethodBase.GetCurrentMethod(), new object[] { columnIds, newVisibility });
        }


        public void SendErrorOverlayParameters(PluginWeb_ErrorOverlayParams errorParams) {
            CallRpcClientMethod(MethodBase.GetCurrentMethod(), new object[] { errorParams });
        }

        public void ModelTypesGenerator(
            CustomPropertyId customPropertyIdEnum,
            CustomMappingPropertyId customMappingPropertyId
        ) {
            CallRpcClientMethod(MethodBase.GetCurrentMethod(), new object[] { customPropertyIdEnum, customMappingPropertyId });
        }
    }
}
