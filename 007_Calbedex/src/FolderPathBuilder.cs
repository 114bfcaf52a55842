/*
 * Builds a folder path by joining names with a looked-up separator. The list must hold exactly one
 * root folder, since Single throws otherwise. FindFolder searches that tree depth-first.
 * CollectFolderNames climbs through ParentID links, searching again from the root at each step,
 * and gathers names leaf first; BuildPath reverses them. Example: root A, child B, grandchild C
 * gives C, B, A, reversed to A, B, C.
 */
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal static class FolderPathBuilder
{
	public static PluginWeb_Folder FindFolder(PluginWeb_Folder folder, EntityId id)
	{
		PluginWeb_Folder pluginWeb_Folder = null;
		if (folder.ID == (long)id)
		{
			return folder;
		}
		// The search stops at the first match in child order.
		foreach (PluginWeb_Folder child in folder?.Children)
		{
			pluginWeb_Folder = FindFolder(child, id);
			if (pluginWeb_Folder != null)
			{
				break;
			}
		}
		return pluginWeb_Folder;
	}

	public static string BuildPath(EntityId? parentId, List<PluginWeb_Folder> allFolders)
	{
		if (!parentId.HasValue)
		{
			return string.Empty;
		}
		PluginWeb_Folder pluginWeb_Folder = FindFolder(allFolders.Single(), parentId.Value);
		// An id not found in the tree is logged and yields an empty path.
		if (pluginWeb_Folder == null)
		{
			Logger.LogError(string.Format(ResourceStringLoader.LookupString(1372585824), parentId), null);
			return string.Empty;
		}
		return BuildPath(pluginWeb_Folder, allFolders);
	}

	public static string BuildPath(PluginWeb_Folder parentFolder, IEnumerable<PluginWeb_Folder> allFolders)
	{
		List<string> list = CollectFolderNames(parentFolder, allFolders);
		list.Reverse();
		return string.Join(ResourceStringLoader.LookupString(1372535021), list);
	}

	private static List<string> CollectFolderNames(PluginWeb_Folder folder, IEnumerable<PluginWeb_Folder> allFolders)
	{
		List<string> list = new List<string>();
		list.Add(folder.Name);
		EntityId? parentId = (long?)folder.ParentID;
		if (!parentId.HasValue)
		{
			return list;
		}
		PluginWeb_Folder parentFolder = FindFolder(allFolders.Single(), parentId.Value);
		list.AddRange(CollectFolderNames(parentFolder, allFolders));
		return list;
	}
}
