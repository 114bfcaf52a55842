// Stand-in for Revit's API: only the members that the add-in calls.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
/// <summary>A set of parameters.</summary>
public class ParameterSet : IEnumerable
{
    internal List<Parameter> Items { get; } = new List<Parameter>();

    public bool IsEmpty => Items.Count == 0;

    public bool Insert(Parameter item)
    {
        if (Items.Contains(item))
            return false;
        Items.Add(item);
        return true;
    }

    public IEnumerator GetEnumerator() => Items.GetEnumerator();
}
}
