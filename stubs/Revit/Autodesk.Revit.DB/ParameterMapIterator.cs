// Stand-in for Revit's API: only the members that the add-in calls.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
/// <summary>Walks a parameter map forward, name by name.</summary>
public class ParameterMapIterator
{
    private readonly List<KeyValuePair<string, Parameter>> items;
    private int index = -1;

    internal ParameterMapIterator(IEnumerable<KeyValuePair<string, Parameter>> items)
    {
        this.items = new List<KeyValuePair<string, Parameter>>(items);
    }

    public bool MoveNext() => ++index < items.Count;

    public string Key => items[index].Key;

    public object Current => items[index].Value;
}
}
