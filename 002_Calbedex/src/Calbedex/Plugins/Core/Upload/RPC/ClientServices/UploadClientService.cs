/*
 * Extends BaseClientService and overrides ClientServiceNamespace to return Upload. It inherits the
 * page and message methods and adds upload-specific ones. Each added method hands its own
 * MethodBase and its arguments, in declared order, to Call.
 */
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;
using System.Reflection;

namespace Calbedex.Plugins.Core.Upload.RPC.ClientServices
{
    internal class UploadClientService : BaseClientService
    {
        public override string ClientServiceNamespace
        {
            get { return "Upload"; }
        }

        public void ExportProcessingInfoUI(PluginWeb_ExportResult exportResult)
        {
            // GetCurrentMethod names this method, so renaming or reordering parameters changes
            // what is passed to Call.
            Call(MethodBase.GetCurrentMethod(), new object[] { exportResult });
        }

        public void UpdateAngularWebFiles(List<PluginWeb_File> updatedFiles)
        {
            Call(MethodBase.GetCurrentMethod(), new object[] { updatedFiles });
        }

        public void AddWarningMsgForFile(string fileGUID, string msg, string handle)
        {
            // The file GUID comes first, followed by the message and the handle. The error variant
            // below uses the same order.
            Call(MethodBase.GetCurrentMethod(), new object[] { fileGUID, msg, handle });
        }

        public void AddErrorMsgForFile(string fileGUID, string msg, string handle)
        {
            Call(MethodBase.GetCurrentMethod(), new object[] { fileGUID, msg, handle });
        }

        public void UpdateColumnVisibility(EntityId columnId, bool newVisibility)
        {
            Call(MethodBase.GetCurrentMethod(), new object[] { columnId, newVisibility });
        }

        public void SendErrorOverlayParameters(PluginWeb_ErrorOverlayParams errorParams)
        {
            Call(MethodBase.GetCurrentMethod(), new object[] { errorParams });
        }

        public void ModelTypesGenerator(CustomPropertyId customPropertyIdEnum, CustomMappingPropertyId customMappingPropertyId)
        {
            // Both enum values are boxed into the argument array in the order they are declared.
            Call(MethodBase.GetCurrentMethod(), new object[] { customPropertyIdEnum, customMappingPropertyId });
        }
    }
}
