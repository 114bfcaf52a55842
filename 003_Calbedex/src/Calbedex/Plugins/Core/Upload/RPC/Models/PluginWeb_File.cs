/*
 * Describes one file for upload, with its identity, titles, box data, property list, export and
 * preview settings. It includes helpers to look up a property by master id and to classify the
 * file as drawing or model. A static method produces external ids for drawings.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    public class PluginWeb_File : IFileIdentity
    {
        public string NativeCadName { get; set; }
        public string ExistingBimTitle { get; set; } = string.Empty;
        public string Title { get; set; }
        public string FileName { get; set; }
        public string SourceModelGuid { get; set; }
        public string NativeFileGuid { get; set; }
        public int BuildingModelId { get; set; }
        public string BuildingModelExternalId { get; set; }
        public string ParentGuid { get; set; }
        public PluginWeb_BoxData BoxData { get; set; } = new PluginWeb_BoxData();
        /// <summary>
        /// Starts as an empty list, so lookups work on a new instance without a null check.
        /// </summary>
        public List<PluginWeb_Property> Properties { get; set; } = new List<PluginWeb_Property>();
        public KeyValueBooleanNumber RoomsExport { get; set; }
        public ViewType FileAssetType { get; set; }
        public string SheetNumber { get; set; }
        public string LastUpload { get; set; }
        public string IFCConfiguration { get; set; }
        /// <summary>
        /// Unlike the other collections this defaults to null, so readers must check it before use.
        /// </summary>
        public List<PluginWeb_PreviewSelection> PreviewSelections { get; set; } = null;

        /// <summary>
        /// List.Find returns null when no property's master id, compared as a long, matches the
        /// given one.
        /// </summary>
        public PluginWeb_Property GetPropertyIfExists(EntityId propertyMasterId)
        {
            return this.Properties.Find((PluginWeb_Property a) => (long)a.PropertyDefinitionMasterID == (long)propertyMasterId);
        }

        public bool IsDrawing()
        {
            // View files count as drawings too; IFC files count as models, and a file type outside
            // these four is neither.
            return this.FileAssetType == ViewType.Drawing || this.FileAssetType == ViewType.View;
        }

        public bool IsModel()
        {
            return this.FileAssetType == ViewType.Model || this.FileAssetType == ViewType.IFC;
        }

        public static string GenerateDrawingExternalId(string nativeFileGuid, string buildingModelExternalId)
        {
            // With frame migration active, each call returns a new random GUID, so repeated calls
            // give different ids. Otherwise the id comes from the native file GUID and the
            // building model external id through HashUtil.
            return  DrawingIdPolicy.IsFrameMigrationActivated() 
                ? System.Guid.NewGuid().ToString() 
                : HashUtil.AppendSaltIfNeeded(nativeFileGuid, buildingModelExternalId, null);
        }
    }
}
