// Stand-in for Revit's API: only the members that the add-in calls.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
/// <summary>The parameter definitions bound to a document, each with its binding.</summary>
public class BindingMap : APIObject
{
    private readonly List<KeyValuePair<Definition, Binding>> items = new List<KeyValuePair<Definition, Binding>>();

    public DefinitionBindingMapIterator ForwardIterator() => new DefinitionBindingMapIterator(items);
}
}
