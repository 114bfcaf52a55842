/*
 * Holds one file mapping entry as a plain settable model for RPC, carrying the file's identity,
 * its mapping state, the chosen target folder and sheet, and the folders offered as candidates.
 */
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
	/// Starts as the value cast from -1, not null, until a folder is assigned.
	/// </summary>
	public EntityId? FolderId { get; set; } = (EntityId)(-1L);
	public string FolderPath { get; set; } = string.Empty;
	public string SheetNumber { get; set; } = string.Empty;
	public BoxPropertyDropdown CalbedexFiles { get; set; }
	/// <summary>
	/// Starts as an empty dictionary, so a new instance never holds null here.
	/// </summary>
	public Dictionary<string, PluginWeb_FileMappingFolder> CandidateFolders { get; set; } = [];
	public bool IsModel { get; set; }
}


#endregion

#region File preview types


#endregion

#region Folder location choice types


#endregion

#region Create levels types


#endregion

#region Level mapping types



#endregion
