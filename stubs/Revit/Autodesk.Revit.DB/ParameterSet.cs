// Stand-in for Revit's API: only the members that the add-in calls.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
public class ParameterSet : IEnumerable
{
    private readonly List<Parameter> items;

    internal ParameterSet(IEnumerable<Parameter> parameters)
    {
        items = new List<Parameter>(parameters);
    }

    public bool IsEmpty => items.Count == 0;

    public IEnumerator GetEnumerator() => items.GetEnumerator();
}
}
