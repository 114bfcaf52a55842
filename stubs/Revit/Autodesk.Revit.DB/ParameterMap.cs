// Stand-in for Revit's API: only the members that the add-in calls.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
public class ParameterMap : IEnumerable
{
    private readonly Dictionary<string, Parameter> items = new Dictionary<string, Parameter>();

    internal ParameterMap(IEnumerable<Parameter> parameters)
    {
        foreach (Parameter parameter in parameters)
            items[parameter.Definition.Name] = parameter;
    }

    public bool Contains(string key) => items.ContainsKey(key);

    public Parameter this[string key] => items[key];

    public IEnumerator GetEnumerator() => items.Values.GetEnumerator();

    public ParameterMapIterator ForwardIterator() => new ParameterMapIterator(items);
}
}
