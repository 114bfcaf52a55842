/*
 * Carries one CAD file's upload data over RPC: titles, GUIDs, building model ids, box data,
 * property values and asset type. Properties are looked up by property definition master id, and
 * the asset type decides whether the file counts as a drawing or a model.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    using System.Collections.Generic;
    using Calbedex.Plugins.Core.Client.Build.Models.Property;
    using Calbedex.Plugins.Core.Client.Shared.Models;
    using Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping;

    public class PluginWeb_File : ICadFileInfo
    {
        public string NativeCadName { get; set; }
        /// <summary>
        /// Starts as an empty string rather than null, unlike the optional fields further down,
        /// which start as null.
        /// </summary>
        public string ExistingBimTitle { get; set; } = string.Empty;
        public string Title { get; set; }
        public string FileName { get; set; }
        public string SourceModelGuid { get; set; }
        public string NativeFileGuid { get; set; }
        public string DrawingExternalId { get; set; }
        public EntityId BuildingModelId { get; set; }
        public string BuildingModelExternalId { get; set; }
        public string ParentGuid { get; set; }

        public PluginWeb_BoxData BoxData { get; set; }
        /// <summary>
        /// Starts as an empty list, so GetPropertyIfExists can search it without a null check.
        /// </summary>
        public List<PluginWeb_Property> Properties { get; set; } = new List<PluginWeb_Property>();
        public KeyValueBooleanNumber RoomsExport { get; set; }
        public AssetType FileAssetType { get; set; }

        public string SheetNumber { get; set; } = null;
        public string LastUpload { get; set; } = null;
        public string IFCConfiguration { get; set; } = null;

        public List<PluginWeb_PreviewSelection> PreviewSelections { get; set; } = null;

        public FileMappingState FileMappingState { get; set; }

        public PluginWeb_Property GetPropertyIfExists(EntityId propertyMasterId)
        {
            // Both ids are cast to long before they are compared. Returns the first matching
            // property, or the default value when none matches.
            return this.Properties.Find(e => (long)e.PropertyDefinitionMasterID == (long)propertyMasterId);
        }

        /// <summary>
        /// True for both Drawing and View assets.
        /// </summary>
        public bool IsDrawing()
        {
            if (FileAssetType == AssetType.Drawing)
                return true;
            return FileAssetType == AssetType.View;
        }

        /// <summary>
        /// True for both Model and IFC assets.
        /// </summary>
        public bool IsModel()
        {
            if (FileAssetType == AssetType.Model)
                return true;
            return FileAssetType == AssetType.IFC;
        }
    }
}
