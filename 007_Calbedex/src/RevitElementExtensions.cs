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

        // Each field is filled axis by axis, min then max for X, Y and Z.
        AppAABB appBoundingBox = new AppAABB {
            XMin = boundingBox.GetMinX(),
            XMax = boundingBox.GetMaxX(),
            YMin = boundingBox.GetMinY(),
            YMax = boundingBox.GetMaxY(),
            ZMin = boundingBox.GetMinZ(),
            ZMax = boundingBox.GetMaxZ()
        };
        return appBoundingBox;
    }
}

