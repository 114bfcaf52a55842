/*
 * Holds one file in the upload flow: its titles, ids and GUIDs, its box data, sheet number and
 * mapping state, plus its list of properties. Lookup goes through GetPropertyIfExists. IsDrawing
 * and IsModel sort files by FileAssetType.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.CloudManagement.Client;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    public class PluginWeb_File : IModelFile
    {
        public string NativeCadName { get; set; }
        /// <summary>
        /// Starts as an empty string, not null.
        /// </summary>
        public string ExistingBimTitle { get; set; } = string.Empty;
        public string Title { get; set; }
        public string FileName { get; set; }
        /// <summary>
        /// Starts as an empty list, so GetPropertyIfExists can call Find on a new instance without
        /// a null check.
        /// </summary>
        public List<PluginWeb_Property> Properties { get; set; } = new List<PluginWeb_Property>();
        public string SourceModelGuid { get; set; }
        public string NativeFileGuid { get; set; }
        public string DrawingExternalId { get; set; }
        public EntityId BuildingModelId { get; set; }
        public string BuildingModelExternalId { get; set; }
        public string ParentGuid { get; set; }
        public PluginWeb_BoxData BoxData { get; set; }
        public KeyValueBooleanNumber RoomsExport { get; set; }
        public ViewKind FileAssetType { get; set; }
        public String SheetNumber { get; set; }
        public String LastUpload { get; set; }
        public String IFCConfiguration { get; set; }
        public List<PluginWeb_PreviewSelection> PreviewSelections { get; set; }

        public FileMappingState FileMappingState { get; set; }

        /// <summary>
        /// Both ids are cast to long before comparing. The first match wins, and null comes back
        /// when no property matches.
        /// </summary>
        public PluginWeb_Property GetPropertyIfExists(EntityId propertyMasterId)
        {
            return Properties.Find(p => (long)p.PropertyDefinitionMasterID == (long)propertyMasterId);
        }

        /// <summary>
        /// Both Drawing and View count as drawings.
        /// </summary>
        public bool IsDrawing()
        {
            return FileAssetType == ViewKind.Drawing || FileAssetType == ViewKind.View;
        }

        /// <summary>
        /// Both Model and IFC count as models. A kind outside these four makes both IsDrawing and
        /// IsModel false.
        /// </summary>
        public bool IsModel()
        {
            return FileAssetType == ViewKind.Model || FileAssetType == ViewKind.IFC;
        }
    }
}
