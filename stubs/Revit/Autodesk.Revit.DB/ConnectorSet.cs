// Stand-in for Revit's API: only the members that the add-in calls.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
public class ConnectorSet : IEnumerable
{
    private readonly List<Connector> items = new List<Connector>();

    public int Size => items.Count;

    public ConnectorSetIterator ForwardIterator() => new ConnectorSetIterator(items);

    public IEnumerator GetEnumerator() => items.GetEnumerator();
}
}
