/*
 * Sorts a Revit ParameterSet by a caller-supplied key, largest first, into a new list; a null or
 * empty set returns null, not an empty sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class ParameterSetExtensions {
  public static IEnumerable<Autodesk.Revit.DB.Parameter> OrderParametersDescending<TKey>(
    this Autodesk.Revit.DB.ParameterSet collection,
    Func<Autodesk.Revit.DB.Parameter, TKey> func) {
    if (collection == null || collection.IsEmpty) {
      return null;
    }

    return collection.Cast<Autodesk.Revit.DB.Parameter>().Select(p => p).OrderByDescending(func).ToList();
  }
}
