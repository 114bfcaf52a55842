// Stand-in for Revit's API: only the members that the add-in calls.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
public class ConnectorSetIterator
{
    private readonly IEnumerator<Connector> items;

    internal ConnectorSetIterator(IEnumerable<Connector> connectors)
    {
        items = connectors.GetEnumerator();
    }

    public bool MoveNext() => items.MoveNext();

    public object Current => items.Current;
}
}
