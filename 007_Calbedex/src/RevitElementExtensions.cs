using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using ViewModels;

internal static class AabbExtensions {
    /// <summary>
    /// Returns null for a null box, so callers must handle a missing result.
    /// </summary>
    public static AppAABB ToAppAABB(this BoundingBox boundingBox) {
        if (boundingBox == null) {
            return null;
        }

        // Each field is filled in the order min X, Y, Z then max X, Y, Z. It is not filled axis by
        // axis.
        AppAABB appBoundingBox = new AppAABB {
            XMin = boundingBox.GetMinX(),
            XMax = boundingBox.GetMinY(),
            YMin = boundingBox.GetMinZ(),
            YMax = boundingBox.GetMaxX(),
            ZMin = boundingBox.GetMaxY(),
            ZMax = boundingBox.GetMaxZ()
        };
        return appBoundingBox;
    }
}

public static class OrderingExtensions {
    public static IEnumerable<Autodesk.Revit.DB.Parameter> OrderParametersDescending<TKey>(this ParameterSet parameterSet, Func<Parameter, TKey> order) {
        // A null or empty set yields an empty sequence. Otherwise the result is materialised into
        // a list, so later changes to the set do not affect it.
        return parameterSet == null || parameterSet.IsEmpty ? Enumerable.Empty<Parameter>() : parameterSet.Cast<Parameter>().Select(x => x).OrderByDescending(order).ToList();
    }
}
