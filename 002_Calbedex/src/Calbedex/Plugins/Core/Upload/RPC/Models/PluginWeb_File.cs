/*
 * Describes one document for upload through IDocumentInfo: its names, titles, GUIDs, building
 * model ids, box data, property list, rooms export option, document kind, sheet number, last
 * upload, IFC configuration and preview selections. Box data, properties and the existing BIM
 * title start with non-null defaults, and the other references start as null. Helper methods find
 * a property by its definition master id and classify the document kind. A static helper builds an
 * external id for drawings from the native file GUID and the building model external id.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Models;

public class PluginWeb_File : IDocumentInfo
{
	private string nativeCadName;

	private string existingBimTitle = string.Empty;

	private string title;

	private string fileName;

	private string sourceModelGuid;

	private string nativeFileGuid;

	private int buildingModelId;

	private string buildingModelExternalId;

	private string parentGuid;

	/// <summary>
	/// Both start as empty instances, so BoxData and Properties are non-null until a setter assigns
	/// null.
	/// </summary>
	private PluginWeb_BoxData boxData = new PluginWeb_BoxData();

	private List<PluginWeb_Property> properties = new List<PluginWeb_Property>();

	private KeyValueBooleanNumber roomsExport;

	private DocumentKind fileAssetType;

	private string sheetNumber;

	private string lastUpload;

	private string ifcConfiguration;

	/// <summary>
	/// No default: this stays null until it is assigned.
	/// </summary>
	private List<PluginWeb_PreviewSelection> previewSelections;

	public string NativeCadName
	{
		get
		{
			return nativeCadName;
		}
		set
		{
			nativeCadName = value;
		}
	}

	public string ExistingBimTitle
	{
		get
		{
			return existingBimTitle;
		}
		set
		{
			existingBimTitle = value;
		}
	}

	public string Title
	{
		get
		{
			return title;
		}
		set
		{
			title = value;
		}
	}

	public string FileName
	{
		get
		{
			return fileName;
		}
		set
		{
			fileName = value;
		}
	}

	public string SourceModelGuid
	{
		get
		{
			return sourceModelGuid;
		}
		set
		{
			sourceModelGuid = value;
		}
	}

	public string NativeFileGuid
	{
		get
		{
			return nativeFileGuid;
		}
		set
		{
			nativeFileGuid = value;
		}
	}

	public int BuildingModelId
	{
		get
		{
			return buildingModelId;
		}
		set
		{
			buildingModelId = value;
		}
	}

	public string BuildingModelExternalId
	{
		get
		{
			return buildingModelExternalId;
		}
		set
		{
			buildingModelExternalId = value;
		}
	}

	public string ParentGuid
	{
		get
		{
			return parentGuid;
		}
		set
		{
			parentGuid = value;
		}
	}

	public PluginWeb_BoxData BoxData
	{
		get
		{
			return boxData;
		}
		set
		{
			boxData = value;
		}
	}

	public List<PluginWeb_Property> Properties
	{
		get
		{
			return properties;
		}
		set
		{
			properties = value;
		}
	}

	public KeyValueBooleanNumber RoomsExport
	{
		get
		{
			return roomsExport;
		}
		set
		{
			roomsExport = value;
		}
	}

	public DocumentKind FileAssetType
	{
		get
		{
			return fileAssetType;
		}
		set
		{
			fileAssetType = value;
		}
	}

	public string SheetNumber
	{
		get
		{
			return sheetNumber;
		}
		set
		{
			sheetNumber = value;
		}
	}

	public string LastUpload
	{
		get
		{
			return lastUpload;
		}
		set
		{
			lastUpload = value;
		}
	}

	public string IFCConfiguration
	{
		get
		{
			return ifcConfiguration;
		}
		set
		{
			ifcConfiguration = value;
		}
	}

	public List<PluginWeb_PreviewSelection> PreviewSelections
	{
		get
		{
			return previewSelections;
		}
		set
		{
			previewSelections = value;
		}
	}

	/// <summary>
	/// Returns the first property whose definition master id equals the given id, comparing both as
	/// long values, or null if none matches. Properties must be non-null here.
	/// </summary>
	public PluginWeb_Property GetPropertyIfExists(EntityId propertyMasterId)
	{
		return Properties.Find((PluginWeb_Property property) => (long)property.PropertyDefinitionMasterID == (long)propertyMasterId);
	}

	/// <summary>
	/// Drawing and View both count as drawings, and every other kind returns false.
	/// </summary>
	public bool IsDrawing()
	{
		if (FileAssetType != DocumentKind.Drawing)
		{
			return FileAssetType == DocumentKind.View;
		}
		return true;
	}

	/// <summary>
	/// Model and IFC both count as models, and every other kind returns false.
	/// </summary>
	public bool IsModel()
	{
		if (FileAssetType != DocumentKind.Model)
		{
			return FileAssetType == DocumentKind.IFC;
		}
		return true;
	}

	/// <summary>
	/// While the session selection is locked, each call returns a new random GUID, so two calls
	/// with the same inputs give different ids. Otherwise ExternalIdBuilder.HashIfNeeded derives
	/// the id from both arguments, with null as its third argument.
	/// </summary>
	public static string GenerateDrawingExternalId(string nativeFileGuid, string buildingModelExternalId)
	{
		if (PluginSession.IsSelectionLocked())
		{
			return Guid.NewGuid().ToString();
		}
		return ExternalIdBuilder.HashIfNeeded(nativeFileGuid, buildingModelExternalId, null);
	}
}
