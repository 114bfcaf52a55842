using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Shared.Models;
using Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping;

namespace Calbedex.Plugins.Core.Upload.RPC.Models;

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
