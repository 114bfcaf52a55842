/*
 * Holds the upload state of one file as settable fields: titles, identifiers, box data,
 * properties, rooms export, asset type, preview selections and mapping state. GetPropertyIfExists
 * searches the property list by definition id. The asset type decides whether the file counts as a
 * drawing, a model or neither.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    public class PluginWeb_File : IDocumentInfo
    {
        private string _nativeCadName;
        /// <summary>
        /// Starts empty rather than null, so ExistingBimTitle yields a string even before anything
        /// assigns it.
        /// </summary>
        private string _existingBimTitle = string.Empty;
        private string _title;
        private string _fileName;
        private string _sourceModelGuid;
        private string _nativeFileGuid;
        private string _drawingExternalId;
        private EntityId _buildingModelId;
        private string _buildingModelExternalId;
        private string _parentGuid;
        private PluginWeb_BoxData _boxData;
        /// <summary>
        /// Starts as an empty list so GetPropertyIfExists can search a freshly created object; the
        /// search calls Find directly and relies on the list being non-null.
        /// </summary>
        private List<PluginWeb_Property> _properties = [];
        private KeyValueBooleanNumber _roomsExport;
        private ViewKind _fileAssetType;
        private string _sheetNumber;
        private string _lastUpload;
        private string _ifcConfiguration;
        private List<PluginWeb_PreviewSelection> _previewSelections;
        private FileMappingState _fileMappingState;

        public string NativeCadName { get => _nativeCadName; set => _nativeCadName = value; }
        public string ExistingBimTitle { get => _existingBimTitle; set => _existingBimTitle = value; }
        public string Title { get => _title; set => _title = value; }
        public string FileName { get => _fileName; set => _fileName = value; }
        public string SourceModelGuid { get => _sourceModelGuid; set => _sourceModelGuid = value; }
        public string NativeFileGuid { get => _nativeFileGuid; set => _nativeFileGuid = value; }
        public string DrawingExternalId { get => _drawingExternalId; set => _drawingExternalId = value; }
        public EntityId BuildingModelId { get => _buildingModelId; set => _buildingModelId = value; }
        public string BuildingModelExternalId { get => _buildingModelExternalId; set => _buildingModelExternalId = value; }
        public string ParentGuid { get => _parentGuid; set => _parentGuid = value; }
        public PluginWeb_BoxData BoxData { get => _boxData; set => _boxData = value; }
        public List<PluginWeb_Property> Properties { get => _properties; set => _properties = value; }
        public KeyValueBooleanNumber RoomsExport { get => _roomsExport; set => _roomsExport = value; }
        public ViewKind FileAssetType { get => _fileAssetType; set => _fileAssetType = value; }
        public string SheetNumber { get => _sheetNumber; set => _sheetNumber = value; }
        public string LastUpload { get => _lastUpload; set => _lastUpload = value; }
        public string IFCConfiguration { get => _ifcConfiguration; set => _ifcConfiguration = value; }
        public List<PluginWeb_PreviewSelection> PreviewSelections { get => _previewSelections; set => _previewSelections = value; }
        public FileMappingState FileMappingState { get => _fileMappingState; set => _fileMappingState = value; }

        public PluginWeb_Property GetPropertyIfExists(EntityId propertyMasterId)
        {
            // Compares both ids as long and returns the first property whose definition id
            // matches. When no property matches, List.Find returns the default value of the
            // element type.
            return Properties.Find(e => (long)e.PropertyDefinitionMasterID == (long)propertyMasterId);
        }

        public bool IsDrawing()
        {
            // Drawing and View both count as drawings; every other asset type returns false.
            return FileAssetType == ViewKind.Drawing || FileAssetType == ViewKind.View;
        }

        public bool IsModel()
        {
            // Model and IFC both count as models, so no asset type makes a file both a drawing and
            // a model. A type outside these four is neither.
            return FileAssetType == ViewKind.Model || FileAssetType == ViewKind.IFC;
        }
    }
}
