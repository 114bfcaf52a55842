/*
 * Describes one file being uploaded, with its titles, identifiers, target building model, box
 * data, properties, preview selections and mapping state. The class satisfies IUploadFileInfo.
 * Properties can be searched by definition id, and FileAssetType sorts the file as a drawing or a
 * model for callers that handle the two differently.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    using CalbedexCoreUpload = Calbedex.Plugins.Core.Upload;

    public class PluginWeb_File : IUploadFileInfo
    {
        /// <summary>
        /// Starts as an empty string rather than null, so callers can read it before it is set.
        /// </summary>
        public string ExistingBimTitle { get; set; } = string.Empty;

        public string NativeCadName { get; set; }

        public string Title { get; set; }

        public string FileName { get; set; }

        public string SourceModelGuid { get; set; }

        public string NativeFileGuid { get; set; }

        public string DrawingExternalId { get; set; }

        public BuildingModelId BuildingModelId { get; set; }

        public string BuildingModelExternalId { get; set; }

        public string ParentGuid { get; set; }

        public PluginWeb_BoxData BoxData { get; set; }

        /// <summary>
        /// Initialized to an empty list, so GetPropertyIfExists works on a fresh instance.
        /// </summary>
        public List<PluginWeb_Property> Properties { get; set; } = new List<PluginWeb_Property>();

        public KeyValueBooleanNumber RoomsExport { get; set; }

        public PluginWeb_Property GetPropertyIfExists(BuildingModelId propertyMasterId)
        {
            // Both ids are compared as long values, and Find returns the first match, or null when
            // no property matches.
            return this.Properties.Find(e => (long)e.PropertyDefinitionMasterID == (long)propertyMasterId);
        }

        public DrawingKind FileAssetType { get; set; }

        public string SheetNumber { get; set; }

        public string LastUpload { get; set; }

        public string IFCConfiguration { get; set; }

        /// <summary>
        /// Has no initializer, so it stays null until assigned.
        /// </summary>
        public List<PluginWeb_PreviewSelection> PreviewSelections { get; set; }

        public CalbedexCoreUpload.Dialog.Components.FileMapping.FileMappingState FileMappingState { get; set; }

        /// <summary>
        /// Drawing and View count as drawings, and Model and IFC as models, so any other kind makes
        /// both checks return false.
        /// </summary>
        public bool IsDrawing()
        {
            return this.FileAssetType == DrawingKind.Drawing ||
                this.FileAssetType == DrawingKind.View;
        }

        public bool IsModel()
        {
            return this.FileAssetType == DrawingKind.Model ||
                this.FileAssetType == DrawingKind.IFC;
        }
    }
}
