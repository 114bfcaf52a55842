/*
 * Sorts a Revit ParameterSet in descending order by a key the caller supplies and returns the
 * result as a list; a null or empty set gives an empty sequence instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

public static class ParameterExtensions
{
    public static IEnumerable<Parameter> OrderParametersBy<TKey>(this ParameterSet parameters, Func<Parameter, TKey> keySelector)
    {
        if (parameters == null || parameters.IsEmpty)
            return Enumerable.Empty<Parameter>();

        return parameters
            .Cast<Parameter>()
            .Select(parameter => parameter)
            .OrderByDescending(keySelector)
            .ToList();
    }
}
