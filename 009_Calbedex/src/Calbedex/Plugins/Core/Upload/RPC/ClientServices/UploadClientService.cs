namespace Calbedex.Plugins.Core.Upload.RPC.ClientServices
{
    using System.Collections.Generic;
    using System.Reflection;

    using Calbedex.Plugins.Core.Shared.Services;
    using Calbedex.Plugins.Core.Upload.Dialog.Components.PropertyMapping;
    using Calbedex.Plugins.Core.Upload.Dialog.Properties;
    using Calbedex.Plugins.Core.Upload.RPC.Models;
    using CustomPropertyId = Calbedex.Plugins.Core.Upload.Dialog.Properties.CustomPropertyId;
    using CustomMappingPropertyId = Calbedex.Plugins.Core.Upload.Dialog.Components.PropertyMapping.CustomMappingPropertyId;

    /// <summary>
    /// Client Service for Upload.
    /// </summary>
    internal class UploadClientService : BaseClientService
    {
        /// <inheritdoc />
        public override string ClientServiceNamespace => "Calbedex.Plugins.Core.Upload.RPC.ClientServices";

        /// <summary>
        /// Send export results to UI.
        /// </summary>
        /// <param name="exportResult">Model types and other information.</param>
        public void ExportProcessingInfoUI(PluginWeb_ExportResult exportResult)
        {
            // Every method here forwards by its own name, so method names and parameter order are
            // part of the page contract.
            SendNotification(MethodBase.GetCurrentMethod(), new object[] { exportResult });
        }

        /// <summary>
        /// Send newly processed CAD-files to UI.
        /// </summary>
        /// <param name="updatedFiles">The processed files, for the UI.</param>
        public void UpdateAngularWebFiles(List<PluginWeb_File> updatedFiles)
        {
            SendNotification(MethodBase.GetCurrentMethod(), new object[] { updatedFiles });
        }

        /// <summary>
        /// Send message to UI to show on file with specified guid.
        /// </summary>
        /// <param name="fileGUID">The unique guid identifier for a file.</param>
        /// <param name="msg">Additional message to show.</param>
        /// <param name="handle">The service handle used at error/warning.</param>
        public void AddWarningMsgForFile(string fileGUID, string msg, string handle)
        {
            // Warnings and errors share the same argument shape and differ only by the handler
            // name sent.
            SendNotification(MethodBase.GetCurrentMethod(), new object[] { fileGUID, msg, handle });
        }

        /// <summary>
        /// Send message to UI to show on file with specified guid.
        /// </summary>
        /// <param name="fileGUID">The unique guid identifier for a file.</param>
        /// <param name="msg">Additional message to show.</param>
        /// <param name="handle">The service handle used at error/warning.</param>
        public void AddErrorMsgForFile(string fileGUID, string msg, string handle)
        {
            SendNotification(MethodBase.GetCurrentMethod(), new object[] { fileGUID, msg, handle });
        }

        /// <summary>
        /// Update the Angular Application on the column visibility.
        /// </summary>
        /// <param name="columnId">The column being hidden/shown.</param>
        /// <param name="newVisibility">The new visibility of the column, False it hides the column, True show the column.</param>
        public void UpdateColumnVisibility(Identifier2 columnId, bool newVisibility)
        {
            // Wraps the single column in a list so the page needs only the multi-column handler.
            List<Identifier2> columnIds = new List<Identifier2> { columnId };
            // Calling the list method sends that method's name, not UpdateColumnVisibility, to the
            // page.
            UpdateVisibilityForColumns(columnIds, newVisibility);
        }

        /// <summary>
        /// Update the Angular Application on multiple column visibility.
        /// </summary>
        /// <param name="columnIds">The column being hidden/shown.</param>
        /// <param name="newVisibility">The new visibility of the columns, False it hides the columns, True show the columns.</param>
        public void UpdateVisibilityForColumns(List<Identifier2> columnIds, bool newVisibility)
        {
            SendNotification(MethodBase.GetCurrentMethod(), new object[] { columnIds, newVisibility });
        }

        public void SendErrorOverlayParameters(PluginWeb_ErrorOverlayParams errorParams)
        {
            // Parameters for the page's error overlay are sent as one object.
            SendNotification(MethodBase.GetCurrentMethod(), new object[] { errorParams });
        }

        public void ModelTypesGenerator(CustomPropertyId customPropertyIdEnum, CustomMappingPropertyId customMappingPropertyId)
        {
            // Both identifiers are sent together so the page can generate model types for the
            // property and its mapping.
            SendNotification(MethodBase.GetCurrentMethod(), new object[] { customPropertyIdEnum, customMappingPropertyId });
        }
    }
}
