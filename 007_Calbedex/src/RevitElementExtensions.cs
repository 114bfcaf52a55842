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

