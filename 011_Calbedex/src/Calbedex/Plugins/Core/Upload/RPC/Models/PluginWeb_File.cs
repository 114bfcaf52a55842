/*
 * Describes one file in an upload: its names and titles, source and native GUIDs, building model
 * and parent links, box data, property list, rooms export choice, asset kind, sheet number, IFC
 * settings, preview selections and mapping state. Every property is a plain field wrapper with no
 * checks. GetPropertyIfExists searches the property list by definition master id, and IsDrawing
 * and IsModel sort the file by FileAssetType into two groups that never overlap.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping;


namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
	public class PluginWeb_File : PluginItemBase
	{
		public string NativeCadName
		{
			get
			{
				return this.nativeCadName;
			}
			set
			{
				this.nativeCadName = value;
			}
		}

		public string ExistingBimTitle
		{
			get
			{
				return this.existingBimTitle;
			}
			set
			{
				this.existingBimTitle = value;
			}
		}

		public string Title
		{
			get
			{
				return this.title;
			}
			set
			{
				this.title = value;
			}
		}

		public string FileName
		{
			get
			{
				return this.fileName;
			}
			set
			{
				this.fileName = value;
			}
		}

		public string SourceModelGuid
		{
			get
			{
				return this.sourceModelGuid;
			}
			set
			{
				this.sourceModelGuid = value;
			}
		}

		public string NativeFileGuid
		{
			get
			{
				return this.nativeFileGuid;
			}
			set
			{
				this.nativeFileGuid = value;
			}
		}

		public string DrawingExternalId
		{
			get
			{
				return this.drawingExternalId;
			}
			set
			{
				this.drawingExternalId = value;
			}
		}

		public EntityId BuildingModelId
		{
			get
			{
				return this.buildingModelId;
			}
			set
			{
				this.buildingModelId = value;
			}
		}

		public string BuildingModelExternalId
		{
			get
			{
				return this.buildingModelExternalId;
			}
			set
			{
				this.buildingModelExternalId = value;
			}
		}

		public string ParentGuid
		{
			get
			{
				return this.parentGuid;
			}
			set
			{
				this.parentGuid = value;
			}
		}

		public PluginWeb_BoxData BoxData
		{
			get
			{
				return this.boxData;
			}
			set
			{
				this.boxData = value;
			}
		}

		public List<PluginWeb_Property> Properties
		{
			get
			{
				return this.properties;
			}
			set
			{
				this.properties = value;
			}
		}

		public KeyValueBooleanNumber RoomsExport
		{
			get
			{
				return this.roomsExport;
			}
			set
			{
				this.roomsExport = value;
			}
		}

		public FileAssetKind FileAssetType
		{
			get
			{
				return this.fileAssetType;
			}
			set
			{
				this.fileAssetType = value;
			}
		}

		public string SheetNumber
		{
			get
			{
				return this.sheetNumber;
			}
			set
			{
				this.sheetNumber = value;
			}
		}

		public string LastUpload
		{
			get
			{
				return this.lastUpload;
			}
			set
			{
				this.lastUpload = value;
			}
		}

		public string IFCConfiguration
		{
			get
			{
				return this.ifcConfiguration;
			}
			set
			{
				this.ifcConfiguration = value;
			}
		}

		public List<PluginWeb_PreviewSelection> PreviewSelections
		{
			get
			{
				return this.previewSelections;
			}
			set
			{
				this.previewSelections = value;
			}
		}

		public FileMappingState FileMappingState
		{
			get
			{
				return this.fileMappingState;
			}
			set
			{
				this.fileMappingState = value;
			}
		}

		public PluginWeb_Property GetPropertyIfExists(EntityId propertyMasterId)
		{
			// Compares both ids as long and returns the first matching property in list order, or
			// the default value when none matches; a fresh object starts with an empty list, so
			// the lookup misses instead of throwing.
			return this.Properties.Find((PluginWeb_Property property) => (long)property.PropertyDefinitionMasterID == (long)propertyMasterId);
		}

		/// <summary>
		/// View counts as a drawing as well as Drawing; any other kind returns false here.
		/// </summary>
		public bool IsDrawing()
		{
			return this.FileAssetType == FileAssetKind.Drawing || this.FileAssetType == FileAssetKind.View;
		}

		/// <summary>
		/// IFC counts as a model alongside Model; a file of any other asset kind is neither a model
		/// nor a drawing.
		/// </summary>
		public bool IsModel()
		{
			return this.FileAssetType == FileAssetKind.Model || this.FileAssetType == FileAssetKind.IFC;
		}

		private string nativeCadName;

		/// <summary>
		/// Starts as an empty string, unlike the other strings, so reading ExistingBimTitle before
		/// it is set gives empty text rather than null.
		/// </summary>
		private string existingBimTitle = string.Empty;

		private string title;

		private string fileName;

		private string sourceModelGuid;

		private string nativeFileGuid;

		private string drawingExternalId;

		private EntityId buildingModelId;

		private string buildingModelExternalId;

		private string parentGuid;

		private PluginWeb_BoxData boxData;

		/// <summary>
		/// Starts as an empty list so Find in GetPropertyIfExists works before anything is
		/// assigned.
		/// </summary>
		private List<PluginWeb_Property> properties = new List<PluginWeb_Property>();

		private KeyValueBooleanNumber roomsExport;

		private FileAssetKind fileAssetType;

		private string sheetNumber;

		private string lastUpload;

		private string ifcConfiguration;

		/// <summary>
		/// No initial list here, so PreviewSelections is null until assigned.
		/// </summary>
		private List<PluginWeb_PreviewSelection> previewSelections;

		private FileMappingState fileMappingState;
	}
}
