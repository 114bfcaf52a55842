// Stand-in for Revit's API: only the members that the add-in calls.
using System;

namespace Autodesk.Revit.DB
{
public class AddInId
{
    private readonly string name;

    /// <summary>The manifest entry's AddInId and Name; the add-in reads only the name.</summary>
    public AddInId(Guid guid, string name)
    {
        this.name = name;
    }

    /// <summary>The Name of the add-in's manifest entry.</summary>
    public string GetAddInName() => name;
}
}
