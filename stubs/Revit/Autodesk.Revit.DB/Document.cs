// Stand-in for Revit's API: only the members that the add-in calls.
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.DB
{
/// <summary>An open model. The stand-in reads a plain text model file: one "Key: value" line each
/// (Family, Title, ActiveView); lines starting with # are comments.</summary>
public class Document : IDisposable
{
    private Document(string pathName, Dictionary<string, string> values)
    {
        PathName = pathName;
        values.TryGetValue("Title", out string title);
        Title = title ?? Path.GetFileNameWithoutExtension(pathName);
        IsFamilyDocument = values.TryGetValue("Family", out string family) && bool.Parse(family);
        ActiveView = new View(this, values.TryGetValue("ActiveView", out string view) ? view : "{3D}");
    }

    public string PathName { get; }

    public string Title { get; }

    public bool IsFamilyDocument { get; }

    internal View ActiveView { get; }

    public event EventHandler<DocumentClosingEventArgs> DocumentClosing;

    internal static Document Open(string fileName)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        foreach (string line in File.ReadAllLines(fileName))
        {
            int colon = line.IndexOf(':');
            if (line.TrimStart().StartsWith("#") || colon < 0)
            {
                continue;
            }
            values[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
        }
        return new Document(Path.GetFullPath(fileName), values);
    }

    /// <summary>Releases the API object; the model stays open in the host.</summary>
    public void Dispose()
    {
    }
}
}
