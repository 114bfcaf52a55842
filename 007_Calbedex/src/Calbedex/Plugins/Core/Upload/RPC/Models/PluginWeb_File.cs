/*
 * Describes one file in an upload: its titles and name, identifying GUIDs and external IDs, the
 * building model it belongs to, box data, property values, room export setting, asset type and
 * mapping state. Callers fill it through the setters. GetPropertyIfExists looks up a property
 * value by definition ID, and IsDrawing and IsModel sort the asset type into two groups. The
 * remaining record fields come from RecordBase.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Models {
	public class PluginWeb_File : RecordBase {
		private string nativeCadName;

		/// <summary>
		/// Starts as an empty string rather than null, so reading ExistingBimTitle on a new
		/// instance gives a usable string.
		/// </summary>
		private string existingBimTitle = string.Empty;

		private string title;

		private string fileName;

		private string sourceModelGuid;

		private string nativeFileGuid;

		private string drawingExternalId;

		private RecordId buildingModelId;

		private string buildingModelExternalId;

		private string parentGuid;

		private PluginWeb_BoxData boxData;

		/// <summary>
		/// Starts as an empty list so GetPropertyIfExists can search a new instance. The setter
		/// stores the given list itself rather than copying its entries.
		/// </summary>
		private List<PluginWeb_Property> properties = new List<PluginWeb_Property>();

		private KeyValueBooleanNumber roomsExport;

		private AssetType fileAssetType;

		private string sheetNumber;

		private string lastUpload;

		private string ifcConfiguration;

		/// <summary>
		/// Unlike Properties, this list has no initial value and stays null until set.
		/// </summary>
		private List<PluginWeb_PreviewSelection> previewSelections;

		private global::Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping.FileMappingState fileMappingState;

		public string NativeCadName {
			get {
				return this.nativeCadName;
			}
			set {
				this.nativeCadName = value;
			}
		}

		public string ExistingBimTitle {
			get {
				return this.existingBimTitle;
			}
			set {
				this.existingBimTitle = value;
			}
		}

		public string Title {
			get {
				return this.title;
			}
			set {
				this.title = value;
			}
		}

		public string FileName {
			get {
				return this.fileName;
			}
			set {
				this.fileName = value;
			}
		}

		public string SourceModelGuid {
			get {
				return this.sourceModelGuid;
			}
			set {
				this.sourceModelGuid = value;
			}
		}

		public string NativeFileGuid {
			get {
				return this.nativeFileGuid;
			}
			set {
				this.nativeFileGuid = value;
			}
		}

		public string DrawingExternalId {
			get {
				return this.drawingExternalId;
			}
			set {
				this.drawingExternalId = value;
			}
		}

		public RecordId BuildingModelId {
			get {
				return this.buildingModelId;
			}
			set {
				this.buildingModelId = value;
			}
		}

		public string BuildingModelExternalId {
			get {
				return this.buildingModelExternalId;
			}
			set {
				this.buildingModelExternalId = value;
			}
		}

		public string ParentGuid {
			get {
				return this.parentGuid;
			}
			set {
				this.parentGuid = value;
			}
		}

		public PluginWeb_BoxData BoxData {
			get {
				return this.boxData;
			}
			set {
				this.boxData = value;
			}
		}

		public List<PluginWeb_Property> Properties {
			get {
				return this.properties;
			}
			set {
				this.properties = value;
			}
		}

		public KeyValueBooleanNumber RoomsExport {
			get {
				return this.roomsExport;
			}
			set {
				this.roomsExport = value;
			}
		}

		public AssetType FileAssetType {
			get {
				return this.fileAssetType;
			}
			set {
				this.fileAssetType = value;
			}
		}

		public string SheetNumber {
			get {
				return this.sheetNumber;
			}
			set {
				this.sheetNumber = value;
			}
		}

		public string LastUpload {
			get {
				return this.lastUpload;
			}
			set {
				this.lastUpload = value;
			}
		}

		public string IFCConfiguration {
			get {
				return this.ifcConfiguration;
			}
			set {
				this.ifcConfiguration = value;
			}
		}

		public List<PluginWeb_PreviewSelection> PreviewSelections {
			get {
				return this.previewSelections;
			}
			set {
				this.previewSelections = value;
			}
		}

		public global::Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping.FileMappingState FileMappingState {
			get {
				return this.fileMappingState;
			}
			set {
				this.fileMappingState = value;
			}
		}

		/// <summary>
		/// Returns the first entry whose PropertyDefinitionMasterID equals the given ID, with both
		/// compared as long values. When no entry matches, it returns the default of
		/// PluginWeb_Property. Only the first match is returned, so later duplicates are never
		/// returned.
		/// </summary>
		public PluginWeb_Property GetPropertyIfExists(RecordId propertyMasterId) {
			return this.Properties.Find((PluginWeb_Property p) => (long)p.PropertyDefinitionMasterID == (long)propertyMasterId);
		}

		/// <summary>
		/// Drawing and View both count as drawings, so for example an IFC asset gives false here.
		/// </summary>
		public bool IsDrawing() {
			if (this.FileAssetType != AssetType.Drawing) {
				return this.FileAssetType == AssetType.View;
			}
			return true;
		}

		/// <summary>
		/// Model and IFC both count as models, so an IFC file is a model but not a drawing. Any
		/// asset type other than Drawing, View, Model and IFC gives false from both this and
		/// IsDrawing.
		/// </summary>
		public bool IsModel() {
			if (this.FileAssetType != AssetType.Model) {
				return this.FileAssetType == AssetType.IFC;
			}
			return true;
		}
	}
}
