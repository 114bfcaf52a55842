/*
 * Turns folder ids into path strings over a folder tree with a single root. FindFolder searches
 * depth-first from a folder, CollectNames follows ParentID links upward collecting names from leaf
 * to root, and BuildPath reverses that list and joins it with a separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal static class FolderPath
{
    public static PluginWeb_Folder FindFolder(PluginWeb_Folder folder, Identifier2 id)
    {
        PluginWeb_Folder pluginWeb_Folder = null;
        if ((long)folder.ID == (long)id)
        {
            return folder;
        }
        foreach (PluginWeb_Folder folder2 in folder.Children)
        {
            pluginWeb_Folder = FolderPath.FindFolder(folder2, id);
            if (pluginWeb_Folder != null)
            {
                break;
            }
        }
        return pluginWeb_Folder;
    }
    
    public static string BuildPath(Identifier2? id, List<PluginWeb_Folder> folders)
    {
        if (!id.HasValue)
        {
            return string.Empty;
        }
        // Single throws unless the list holds exactly one root folder; an id that is missing from
        // that tree is logged and gives an empty path.
        PluginWeb_Folder pluginWeb_Folder = FolderPath.FindFolder(folders.Single<PluginWeb_Folder>(), id.Value);
        string result;
        if (pluginWeb_Folder == null)
        {
            FileLogger.Error(string.Format(StringTable.kjf(1874069881), id), null);
            result = string.Empty;
        }
        else
        {
            result = FolderPath.BuildPath(pluginWeb_Folder, folders);
        }
        return result;
    }
    
    public static string BuildPath(PluginWeb_Folder folder, IEnumerable<PluginWeb_Folder> folders)
    {
        List<string> list = FolderPath.CollectNames(folder, folders);
        // Reversed so the root comes first: a leaf C under B under root A is collected as C, B, A
        // and joined as A, B, C.
        list.Reverse();
        return string.Join(StringTable.kjf(1874120385), list);
    }
    
    private static List<string> CollectNames(PluginWeb_Folder folder, IEnumerable<PluginWeb_Folder> folders)
    {
        List<string> list = new List<string>();
        list.Add(folder.Name);
        Identifier2? value = folder.ParentID;
        if (!value.HasValue)
        {
            return list;
        }
        // Each step restarts the search from the root, so every parent id is looked up across the
        // whole tree.
        PluginWeb_Folder item_ = folders.Single<PluginWeb_Folder>();
        PluginWeb_Folder pluginWeb_Folder = FolderPath.FindFolder(item_, value.Value);
        list.AddRange(FolderPath.CollectNames(pluginWeb_Folder, folders));
        return list;
    }
}
