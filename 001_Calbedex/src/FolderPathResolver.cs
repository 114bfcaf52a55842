/*
 * Turns a folder id into a path string by searching a folder tree that hangs from one root folder.
 * BuildPathById finds the folder depth first, then BuildPath collects its name and each ancestor's
 * name through ParentID lookups from that root, and joins them root first.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;

internal static class FolderPathResolver
{
    public static PluginWeb_Folder FindFolderById(PluginWeb_Folder folder, Identifier2 folderId)
    {
        PluginWeb_Folder result = null;
        if ((long)folder.ID == (long)folderId)
        {
            return folder;
        }
        // This is a depth-first search: the first child subtree that yields a match ends the loop,
        // and null means no folder in this subtree has the id.
        foreach (PluginWeb_Folder child in folder?.Children)
        {
            result = FindFolderById(child, folderId);
            if (result != null)
            {
                break;
            }
        }
        return result;
    }

    public static string BuildPathById(Identifier2? folderId, List<PluginWeb_Folder> folders)
    {
        if (!folderId.HasValue)
        {
            return string.Empty;
        }
        // Single throws unless the list holds exactly one folder, and that folder is used as the
        // tree root.
        PluginWeb_Folder folder = FindFolderById(folders.Single<PluginWeb_Folder>(), folderId.Value);
        if (folder == null)
        {
            FileLogger.Error(string.Format(StringResolver.Resolve(539562453), folderId), null);
            return string.Empty;
        }
        return BuildPath(folder, folders);
    }

    public static string BuildPath(PluginWeb_Folder folder, IEnumerable<PluginWeb_Folder> folders)
    {
        List<string> names = GetFolderParentNames(folder, folders);
        // Names are collected leaf first, so for C under B under root A the list [C, B, A] becomes
        // [A, B, C] before the join.
        names.Reverse();
        return string.Join(StringResolver.Resolve(539593455), names);
    }

    private static List<string> GetFolderParentNames(PluginWeb_Folder folder, IEnumerable<PluginWeb_Folder> folders)
    {
        List<string> names = new List<string> {
            folder.Name
        };
        Identifier2? parentID = folder.ParentID;
        if (parentID.HasValue)
        {
            PluginWeb_Folder root = folders.Single<PluginWeb_Folder>();
            parentID = folder.ParentID;
            PluginWeb_Folder parent = FindFolderById(root, parentID.Value);
            names.AddRange(GetFolderParentNames(parent, folders));
        }
        return names;
    }
}
