// Stand-in for Revit's API: only the members that the add-in calls.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
/// <summary>Walks a binding map forward, definition by definition.</summary>
public class DefinitionBindingMapIterator
{
    private readonly List<KeyValuePair<Definition, Binding>> items;
    private int index = -1;

    internal DefinitionBindingMapIterator(IEnumerable<KeyValuePair<Definition, Binding>> items)
    {
        this.items = new List<KeyValuePair<Definition, Binding>>(items);
    }

    public bool MoveNext() => ++index < items.Count;

    public Definition Key => items[index].Key;

    public object Current => items[index].Value;
}
}
