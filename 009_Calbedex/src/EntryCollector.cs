/*
 * Implements the folder service by recording folder names in an in-memory list. Creating a folder
 * appends its name, existence is a list lookup, and the context argument is ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;

internal sealed class EntryCollector : IFolderService
{
    private List<string> entries = new List<string>();

    public EntryCollector()
    {
    }

    public void CreateFolder(CollectionContext context, string folder)
    {
        entries.Add(folder);
    }

    public void CreateFolders(CollectionContext context, IEnumerable<string> folders)
    {
        entries.AddRange(folders);
    }

    public bool FolderExists(string folder)
    {
        // Duplicates are kept, and the lookup is a linear, case-sensitive string comparison.
        return entries.Contains(folder);
    }
}
