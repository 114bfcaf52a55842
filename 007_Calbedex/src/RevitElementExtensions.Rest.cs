using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using ViewModels = BimApiClient;

public static class OrderingExtensions {
    public static IEnumerable<Autodesk.Revit.DB.Parameter> OrderParametersDescending<TKey>(this ParameterSet parameterSet, Func<Parameter, TKey> order) {
        // A null or empty set yields an empty sequence. Otherwise the result is materialised into
        // a list, so later changes to the set do not affect it.
        return parameterSet == null || parameterSet.IsEmpty ? Enumerable.Empty<Parameter>() : parameterSet.Cast<Parameter>().Select(x => x).OrderByDescending(order).ToList();
    }
}
