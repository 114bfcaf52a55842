/*
 * Describes a folder as a tree node with its identifier, name, optional parent, write permission,
 * child folders and two EntityId lists of required drawing and model metadata. The static factory
 * fills one from a TreeNodeInfo by reading its accessors.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models;

internal class PluginWeb_Folder
{
    #region private variables
    private EntityId iD;
    private string name = null!;
    private EntityId? parentId;
    private bool hasWritePermission;
    /// <summary>
    /// Starts empty, and the factory never fills it, so any tree of folders is linked after
    /// creation.
    /// </summary>
    private List<PluginWeb_Folder> children = [];
    private List<EntityId> requiredDrawingMetaData = [];
    private List<EntityId> requiredModelMetaData = [];
    #endregion

    #region public properties
    public EntityId ID { get => iD; set => iD = value; }
    public string Name { get => name; set => name = value; }
    public EntityId? ParentID { get => parentId; set => parentId = value; }
    public bool HasWritePermission { get => hasWritePermission; set => hasWritePermission = value; }
    public List<PluginWeb_Folder> Children { get => children; set => children = value; }
    public List<EntityId> RequiredDrawingMetaData { get => requiredDrawingMetaData; set => requiredDrawingMetaData = value; }
    public List<EntityId> RequiredModelMetaData { get => requiredModelMetaData; set => requiredModelMetaData = value; }
    #endregion

    #region public methods
    /// <summary>
    /// Copies each value from the TreeNodeInfo accessor it is paired with below. A null from
    /// GetChildren or GetExtras becomes an empty list, so both metadata lists are non-null on
    /// return.
    /// </summary>
    public static PluginWeb_Folder CreatePluginFolderFromBoxFolder(TreeNodeInfo boxFolder)
    {
        var pluginFolder = new PluginWeb_Folder
        {
            ID = boxFolder.GetParent(),
            Name = boxFolder.GetTitle(),
            ParentID = boxFolder.GetSelected(),
            HasWritePermission = boxFolder.IsOpen(),
            RequiredDrawingMetaData = boxFolder.GetChildren() ?? [],
            RequiredModelMetaData = boxFolder.GetExtras() ?? []
        };
        return pluginFolder;
    }
    #endregion
}
