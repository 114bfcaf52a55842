/*
 * Holds project data with no logic. Source, entries and reference use get and set methods, while
 * Title and Description are properties. Values are stored as given, so SetEntries keeps the
 * caller's list, and later changes to that list show through GetEntries.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Shared.Models;

public sealed class ProjectDetails : Plugin_AbstractData
{
    private string source;
    private string title;
    private string description;
    private List<BoxPropertyInfo> entries;
    private string reference;

    public string GetSource()
    {
        return source;
    }

    public void SetSource(string value)
    {
        source = value;
    }

    public string Title
    {
        get { return title; }
        set { title = value; }
    }

    public string Description
    {
        get { return description; }
        set { description = value; }
    }

    public List<BoxPropertyInfo> GetEntries()
    {
        return entries;
    }

    public void SetEntries(List<BoxPropertyInfo> value)
    {
        entries = value;
    }

    public string GetReference()
    {
        return reference;
    }

    public void SetReference(string value)
    {
        reference = value;
    }
}
