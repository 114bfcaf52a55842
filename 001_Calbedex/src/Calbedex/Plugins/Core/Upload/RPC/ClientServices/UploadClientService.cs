/*
 * Extends BaseClientService for the upload user interface. It overrides the namespace so that
 * these notifications are sent under the upload service's own name. Each method passes its
 * reflected MethodBase and its arguments to SendNotification, in parameter order. No method
 * returns a result to its caller, so every call is one-way from the caller's side. Setup, file
 * list refreshes and progress messages all travel over this same single path.
 */
using System.Collections.Generic;
using System.Reflection;
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.ClientServices
{
    internal class UploadClientService : BaseClientService
    {
        public override string ClientServiceNamespace =>
            "Calbedex.Plugins.Core.Upload.RPC.ClientServices";

        //Reset and setup UI
        public void ExportProcessingInfoUI(PluginWeb_ExportResult exportResult) => SendNotification(MethodBase.GetCurrentMethod(), new object[] { exportResult });

        //Update from setting window
        public void UpdateAngularWebFiles(List<PluginWeb_File> updatedFiles) => SendNotification(MethodBase.GetCurrentMethod(), new object[] { updatedFiles });

        //Progress updates
        public void AddWarningMsgForFile(string fileGUID, string msg, string handle) => SendNotification(MethodBase.GetCurrentMethod(), new object[] { fileGUID, msg, handle });
        /// <summary>
        /// Has the same argument shape as the warning call, so only the reflected method tells the
        /// two apart.
        /// </summary>
        public void AddErrorMsgForFile(string fileGUID, string msg, string handle) => SendNotification(MethodBase.GetCurrentMethod(), new object[] { fileGUID, msg, handle });
        /// <summary>
        /// The LongKey and the bool are boxed into the argument array.
        /// </summary>
        public void UpdateColumnVisibility(LongKey columnId, bool newVisibility) => SendNotification(MethodBase.GetCurrentMethod(), new object[] { columnId, newVisibility });
        public void SendErrorOverlayParameters(PluginWeb_ErrorOverlayParams errorParams) => SendNotification(MethodBase.GetCurrentMethod(), new object[] { errorParams });
        /// <summary>
        /// Both enum values are passed through as they are, and no conversion happens here.
        /// </summary>
        public void ModelTypesGenerator(CustomPropertyId customPropertyIdEnum, CustomMappingPropertyId customMappingPropertyId) => SendNotification(MethodBase.GetCurrentMethod(), new object[] { customPropertyIdEnum, customMappingPropertyId });
    }
}
