/*
 * Holds one local file's mapping onto a destination folder, as plain get/set properties over
 * private fields with no validation or links between them. It records the file's name and native
 * GUID, a mapping state and resolution flag, the chosen folder, candidate folders keyed by string,
 * a sheet number and a model flag.
 */
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models;

internal class PluginWeb_FileMappingData
{
    #region private variables
    private string? localFileName;
    private string? nativeFileGuid;
    private FileMappingState state;
    private bool requiresResolution;
    /// <summary>
    /// Starts non-null with -1 cast to EntityId, so FolderId reads null only after a caller assigns
    /// null.
    /// </summary>
    private EntityId? folderId = (EntityId)(-1L);
    private string folderPath = string.Empty;
    private BoxPropertyDropdown? calbedex2Files;
    private Dictionary<string, PluginWeb_FileMappingFolder> candidateFolders = [];
    private string sheetNumber = string.Empty;
    private bool isModel;
    #endregion

    #region constructor
    public PluginWeb_FileMappingData()
    {
    }
    #endregion

    #region public properties
    public string? LocalFileName { get => localFileName; set => localFileName = value; }

    public string? NativeFileGuid { get => nativeFileGuid; set => nativeFileGuid = value; }
    
    public FileMappingState State { get => state; set => state = value; }
    
    public bool RequiresResolution { get => requiresResolution; set => requiresResolution = value; }

    public EntityId? FolderId { get => folderId; set => folderId = value; }

    public string FolderPath { get => folderPath; set => folderPath = value; }

    public string SheetNumber { get => sheetNumber; set => sheetNumber = value; }

    /// <summary>
    /// Exposes the calbedex2Files field under the name CalbedexFiles.
    /// </summary>
    public BoxPropertyDropdown? CalbedexFiles { get => calbedex2Files; set => calbedex2Files = value; }

    /// <summary>
    /// The setter swaps in the caller's dictionary as a whole rather than merging entries.
    /// </summary>
    public Dictionary<string, PluginWeb_FileMappingFolder> CandidateFolders { get => candidateFolders; set => candidateFolders = value; }

    public bool IsModel { get => isModel; set => isModel = value; }
    #endregion
}
