using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Shared.Models;
using Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping;

namespace Calbedex.Plugins.Core.Upload.RPC.Models;

#region File mapping types

/// <summary>
/// RPC-facing model for a single Revit file mapping entry.
/// </summary>
internal class PluginWeb_FileMappingData
{
	public string LocalFileName { get; set; }
	public string NativeFileGuid { get; set; }
	public FileMappingState State { get; set; }
	public bool RequiresResolution { get; set; }
	/// <summary>
	/// Defaults to id -1 rather than null, so an entry that was never assigned a folder still
	/// carries an id value; nullable is kept for entries that explicitly clear it.
	/// </summary>
	public EntityId? FolderId { get; set; } = (EntityId)(-1L);
	public string FolderPath { get; set; } = string.Empty;
	public string SheetNumber { get; set; } = string.Empty;
	public BoxPropertyDropdown CalbedexFiles { get; set; }
	/// <summary>
	/// Keyed by string; the initializer keeps it non-null for new instances.
	/// </summary>
	public Dictionary<string, PluginWeb_FileMappingFolder> CandidateFolders { get; set; } = [];
	public bool IsModel { get; set; }
}

internal class PluginWeb_FileMappingFolder
{
	public EntityId FolderId { get; set; }
	public string FolderPath { get; set; } = string.Empty;
}

#endregion

#region File preview types

internal class PluginWeb_FilePreview
{
	public byte[] Data { get; set; }
}

#endregion

#region Folder location choice types

internal class PluginWeb_Folder
{
	public EntityId ID { get; set; }
	public string Name { get; set; }
	public EntityId? ParentID { get; set; }
	public bool HasWritePermission { get; set; }
	public List<PluginWeb_Folder> Children { get; set; } = [];
	public List<EntityId> RequiredDrawingMetaData { get; set; } = [];
	public List<EntityId> RequiredModelMetaData { get; set; } = [];

	#region Methods

	public static PluginWeb_Folder CreatePluginFolderFromBoxFolder(BoxFolderRecord boxFolder)
	{
		PluginWeb_Folder pluginFolder = new();
		pluginFolder.ID = boxFolder.GetId();
		pluginFolder.Name = boxFolder.GetName();
		// Children are not filled here; only ParentID links this folder to its parent, so the tree
		// must be assembled by the caller.
		pluginFolder.ParentID = boxFolder.GetParentId();
		pluginFolder.HasWritePermission = boxFolder.HasWritePermission();
		// A null list from the record becomes an empty list, so callers can enumerate the required
		// metadata without a null check.
		pluginFolder.RequiredDrawingMetaData = boxFolder.GetRequiredDrawingMetaData() ?? [];
		pluginFolder.RequiredModelMetaData = boxFolder.GetRequiredModelMetaData() ?? [];
		return pluginFolder;
	}

	#endregion
}

#endregion

#region Create levels types

internal class PluginWeb_LevelCreation : PluginWeb_LevelDataShared
{
	public string SourceModelFileName { get; set; }
	public bool IsExisting { get; set; }
}

#endregion

#region Level mapping types

internal class PluginWeb_LevelMapping : PluginWeb_LevelDataShared
{
	public PluginWeb_LevelMapping(BoxLevelRecord level)
	{
		Name = level.Name;
		Guid = level.Guid;
		Elevation = level.GetElevation();
		SourceGuids = level.SourceLevelGuids;
		// Dropdown options start null and are expected to be supplied later, separately from the
		// level data copied from the record.
		CalbedexLevels = null;
		SelectedCalbedexLevel = level.MatchingCalbedexLevel;
		IsMappedInitially = level.IsMappedInitially();
		// Export choice is the inverse of the record's ignored flag: an ignored level starts
		// unchecked.
		IsChosenForExport = !level.IsIgnored();
		// Every mapping row starts disabled regardless of its mapped or ignored state.
		IsEnabled = false;
	}
	public BoxPropertyDropdown CalbedexLevels { get; set; }
	public string NewLevelName { get; set; }
	public CalbedexLevel SelectedCalbedexLevel { get; set; }
	public bool IsMappedInitially { get; set; }
}

internal class PluginWeb_LevelDataShared : Plugin_AbstractData
{
	public bool IsEnabled { get; set; }
	public bool IsChosenForExport { get; set; }
	public double Elevation { get; set; }
	public List<string> SourceGuids { get; set; }
}

#endregion
