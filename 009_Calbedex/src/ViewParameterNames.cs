/*
 * Builds a sorted, de-duplicated list of parameter names for a set of Revit views. It combines
 * parameters found on the views with all parameter names bound in the first view's document. On a
 * view, a parameter counts only when it passes the read-only filter, has a non-empty display value
 * and stores an integer, string or element id; double parameters are never taken from views. Bound
 * names come from walking the document's ParameterBindings map, and family documents yield none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

public sealed class ViewParameterNames
{
    public static List<string> CollectSharedParameterNames(IEnumerable<View> views, bool excludeInternal, bool skipReadOnly)
    {
        // The views are put into a list so they are enumerated once and the first one can be
        // reached by index later.
        List<View> list = views.ToList();
        var hashSet = new HashSet<string>();
        list.ForEach(delegate(View view)
        {
            Parameter parameter;
            foreach (Parameter item in view.ParametersMap)
            {
                parameter = item;
                // When skipReadOnly is false, read-only parameters are also considered.
                if (!skipReadOnly || !((APIObject)parameter).IsReadOnly)
                {
                    if (!string.IsNullOrEmpty(parameter.AsValueString()))
                    {
                        switch (parameter.StorageType)
                        {
                        case StorageType.Integer:
                            // An integer parameter with an internal definition is dropped only
                            // when excludeInternal is true. String and element id parameters below
                            // are added whatever excludeInternal is set to.
                            if (!(parameter.Definition is InternalDefinition & excludeInternal))
                            {
                                hashSet.Add(parameter.Definition.Name);
                            }
                            break;
                        case StorageType.String:
                        case StorageType.ElementId:
                            hashSet.Add(parameter.Definition.Name);
                            break;
                        }
                    }
                }
            }
        });
        // Bound names are added without the value or storage-type filters, and only from the first
        // view's document. Empty input returns an empty list.
        if (list.Any())
        {
            hashSet.UnionWith(GetBoundParameterNames(list[0].Document));
        }
        List<string> list2 = hashSet.ToList();
        // Sorts with the default string comparer, which is culture-sensitive.
        list2.Sort();
        return list2;
    }

    private static List<BindingEntry> GetParameterBindings(Document document)
    {
        if (document == null)
        {
            return new List<BindingEntry>();
        }

        if (document.IsFamilyDocument)
        {
            return new List<BindingEntry>();
        }

        List<BindingEntry> list = new List<BindingEntry>();
        DefinitionBindingMapIterator iterator = document.ParameterBindings.ForwardIterator();
        // One entry is made per definition in the binding map; Binding stays null when the binding
        // is not an ElementBinding.
        while (iterator.MoveNext())
        {
            BindingEntry item = new BindingEntry
            {
                Definition = iterator.Key,
                Binding = iterator.Current as ElementBinding,
                Name = iterator.Key.Name
            };
            list.Add(item);
        }

        return list;
    }

    private static HashSet<string> GetBoundParameterNames(Document document)
    {
        List<BindingEntry> list = GetParameterBindings(document);
        HashSet<string> hashSet = new HashSet<string>();
        if (list == null || list.Count <= 0)
        {
            return hashSet;
        }

        foreach (BindingEntry item in list)
        {
            hashSet.Add(item.Name);
        }

        return hashSet;
    }

    internal sealed class BindingEntry
    {
        public Definition Definition;

        public ElementBinding Binding;

        public string Name;

        public string Label;
    }
}
