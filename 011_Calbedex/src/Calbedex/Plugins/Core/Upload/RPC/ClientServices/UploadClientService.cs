/*
 * Pushes upload-view updates to the client: each method hands Call its own MethodBase and its
 * arguments. The service reports UploadClientServices as its namespace instead of the base one.
 * Per-file messages are keyed by file GUID plus a handle, and column visibility always goes out as
 * a list.
 */
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;
using System.Reflection;

namespace Calbedex.Plugins.Core.Upload.RPC.ClientServices
{
   internal class UploadClientService : BaseClientService
   {
      public override string ClientServiceNamespace => "UploadClientServices";

      public void ExportProcessingInfoUI(PluginWeb_ExportResult exportResult)
      {
         Call(MethodBase.GetCurrentMethod(), exportResult);
      }

      public void UpdateAngularWebFiles(List<PluginWeb_File> updatedFiles)
      {
         Call(MethodBase.GetCurrentMethod(), updatedFiles);
      }

      public void AddWarningMsgForFile(string fileGUID, string msg, string handle)
      {
         Call(MethodBase.GetCurrentMethod(), fileGUID, msg, handle);
      }

      public void AddErrorMsgForFile(string fileGUID, string msg, string handle)
      {
         Call(MethodBase.GetCurrentMethod(), fileGUID, msg, handle);
      }

      public void UpdateColumnVisibility(EntityId columnId, bool newVisibility)
      {
         // Wraps the single id so the client receives the same list-shaped call. GetCurrentMethod
         // is evaluated inside UpdateVisibilityForColumns, so Call receives that method, not this
         // one.
         var li = new List<EntityId> { columnId };
         UpdateVisibilityForColumns(li, newVisibility);
      }

      public void UpdateVisibilityForColumns(List<EntityId> columnIds, bool newVisibility)
      {
         Call(MethodBase.GetCurrentMethod(), columnIds, newVisibility);
      }

      public void SendErrorOverlayParameters(PluginWeb_ErrorOverlayParams errorParams)
      {
         Call(MethodBase.GetCurrentMethod(), errorParams);
      }

      public void ModelTypesGenerator(Dialog.Properties.CustomPropertyId customPropertyIdEnum, Dialog.Components.PropertyMapping.CustomMappingPropertyId customMappingPropertyId)
      {
         Call(MethodBase.GetCurrentMethod(), customPropertyIdEnum, customMappingPropertyId);
      }
   }
}
