namespace Calbedex.Plugins.Core.Upload.RPC.ClientServices
{
    using System.Collections.Generic;
    using System.Reflection;
    using Dialog.Components.PropertyMapping;
    using Dialog.Properties;
    using Models;
    using Shared.Services;

    /// <summary>
    /// Methods are dispatched under the uploadClientService namespace, and their names must match
    /// the page functions because AsyncCall uses the reflected method.
    /// </summary>
    internal class UploadClientService : BaseClientService
    {
        /// <inheritdoc/>
        public override string ClientServiceNamespace => "uploadClientService";

        /// <summary>
        /// Sends data to the html regarding the process of exporting.
        /// </summary>
        /// <param name="exportResult">exportResult</param>
        public void ExportProcessingInfoUI(PluginWeb_ExportResult exportResult)
        {
            // Called repeatedly during export so the page can show progress.
            this.AsyncCall(MethodBase.GetCurrentMethod(), exportResult);
        }

        ///  <summary>
        ///  We don't have any contact with our web applications to replace dependent files.
        ///  After the export is processed we need to make sure all url's are correct to the newly exported files.
        ///  This method enables the client dll to trigger an update on the files that are already loaded.
        ///  </summary>
        ///  <param name="updatedFiles">The updated files.</param>
        public void UpdateAngularWebFiles(List<PluginWeb_File> updatedFiles)
        {
            // Pushes refreshed file URLs after export so pages already loaded point at the new
            // files.
            this.AsyncCall(MethodBase.GetCurrentMethod(), updatedFiles);
        }

        ///  <summary>Adds the warning MSG for a specific file.</summary>
        ///  <param name="fileGUID">The file GUID.</param>
        ///  <param name="msg">The MSG.</param>
        ///  <param name="handle">The handle.</param>
        public void AddWarningMsgForFile(string fileGUID, string msg, string handle)
        {
            // fileGUID picks the row on the page; handle is passed through unchanged.
            this.AsyncCall(MethodBase.GetCurrentMethod(), fileGUID, msg, handle);
        }

        ///  <summary>Adds the error MSG for a specific file.</summary>
        ///  <param name="fileGUID">The file GUID.</param>
        ///  <param name="msg">The MSG.</param>
        ///  <param name="handle">The handle.</param>
        public void AddErrorMsgForFile(string fileGUID, string msg, string handle)
        {
            this.AsyncCall(MethodBase.GetCurrentMethod(), fileGUID, msg, handle);
        }

        /// <summary>Sets a new visibility to specific columns.</summary>
        /// <param name="columnId">The column Id.</param>
        /// <param name="newVisibility">True if the new visibility is visible, false if else.</param>
        public void UpdateColumnVisibility(EntityId columnId, bool newVisibility)
        {
            // A single column is wrapped in a list so both overloads reach the page through one
            // handler.
            var columnIds = new List<EntityId> { columnId };

            this.UpdateVisibilityForColumns(columnIds, newVisibility);
        }

        /// <summary>Sets a new visibility to a list of columns.</summary>
        /// <param name="columnIds">The column Ids.</param>
        /// <param name="newVisibility">True if the new visibility is visible, false if else.</param>
        public void UpdateVisibilityForColumns(List<EntityId> columnIds, bool newVisibility)
        {
            // All listed columns receive the same visibility; an empty list changes nothing on the
            // page side.
            this.AsyncCall(MethodBase.GetCurrentMethod(), columnIds, newVisibility);
        }

        ///  <summary>Sends the parameters of the error overlay.</summary>
        ///  <param name="errorParams">The Parameters used for the error behind the modal.</param>
        public void SendErrorOverlayParameters(PluginWeb_ErrorOverlayParams errorParams)
        {
            this.AsyncCall(MethodBase.GetCurrentMethod(), errorParams);
        }

        ///  <summary>Get the model types</summary>
        ///  <param name="customPropertyIdEnum">The Enum mapped to the toInt method</param>
        ///  <param name="customMappingPropertyId">The Enum mapped to the toInt method</param>
        public void ModelTypesGenerator(CustomPropertyId customPropertyIdEnum, CustomMappingPropertyId customMappingPropertyId)
        {
            // Both enums are sent to the page, which builds the model types from them.
            this.AsyncCall(MethodBase.GetCurrentMethod(), customPropertyIdEnum, customMappingPropertyId);
        }
    }
}
