// Stand-in for Revit's API: only the members that the add-in calls.
using System;

namespace Autodesk.Revit.DB
{
public class AddInId
{
    private readonly string name;

    public AddInId(Guid guid, string name)
    {
        GetGUID = guid;
        this.name = name;
    }

    public Guid GetGUID { get; }

    /// <summary>The Name of the add-in's manifest entry.</summary>
    public string GetAddInName() => name;
}
}
