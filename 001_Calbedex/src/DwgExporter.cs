/*
 * Exports a Revit view to a drawing file and records where that drawing sits in the model.
 * ExportDwgWithDefaults fills a fixed set of DWG options and hands off to ExportDwg. ExportDwg
 * measures the view outline in metres, writes the file through DwfxExporter, and returns an
 * ExtentManifestWriter. That writer carries the exported bounds, origin, axes, level elevation and
 * view labels. GetViewElevation separately yields a level-based elevation in metres.
 */
using Autodesk.Revit.DB;

public sealed class DwgExporter
{
    /// <summary>
    /// Without a generating level, returns the view origin's height in metres. Otherwise returns
    /// the level's project elevation in metres, raised by 1.5 for floor and ceiling plans or 1.7
    /// for engineering plans when correctToPortableFromInternal is set. Example: a level at 10 ft
    /// gives 3.048, and a floor plan with the flag gives 4.548.
    /// </summary>
    public static double GetViewElevation(Autodesk.Revit.DB.View view, bool correctToPortableFromInternal)
    {
        double z = GeometryConversion.ConvertFeetToMetres(view.Origin.Z);
        if (view.GenLevel is null) { return z; }
        double elevation = GeometryConversion.ConvertFeetToMetres(view.GenLevel.ProjectElevation);
        if (correctToPortableFromInternal)
        {
            if (view.ViewType == Autodesk.Revit.DB.ViewType.CeilingPlan) { elevation += 1.5; }
            else if (view.ViewType == ViewType.FloorPlan) { elevation += 1.5; }
            else if (view.ViewType == ViewType.EngineeringPlan) { elevation += 1.7; }
        }
        return elevation;
    }

    public static ExtentManifestWriter ExportDwgWithDefaults(Document doc, string guid, string fileName, Autodesk.Revit.DB.View view, byte[] dwgOptionsBin)
    {
        DWGExportOptions dwgOptions = new();
        dwgOptions.Colors = ExportColorMode.IndexColors;
        dwgOptions.ExportingAreas = true;
        dwgOptions.FileVersion = ACADVersion.R2004;
        dwgOptions.LineScaling = LineScaling.ViewScale;
        dwgOptions.MergedViews = false;
        dwgOptions.SharedCoords = false;
        dwgOptions.TargetUnit = ExportUnit.Millimeter;

        return ExportDwg(doc, guid, fileName, view, dwgOptionsBin, dwgOptions);
    }

    public static ExtentManifestWriter ExportDwg(Document doc, string guid, string fileName, Autodesk.Revit.DB.View view, byte[] dwgOptionsBin, object dwgOptions)
    {
        //-------------find bb of view in units
        BoundingBoxUV bb = GeometryConversion.ConvertFeetToMetres(view.Outline);
        // Multiplying by view.Scale enlarges the outline by the view scale; at scale 100, a 0.2 m
        // span becomes 20 m.
        bb.Min = bb.Min.Multiply(view.Scale); //values of each UV is in model units.
        bb.Max = bb.Max.Multiply(view.Scale);
        XYZ viewBBOrigin = GeometryConversion.ConvertFeetToMetres(view.Origin);
        XYZ t1 = view.RightDirection * bb.Min.U;
        XYZ t2 = view.UpDirection * bb.Min.V;
        // blXYZ is the outline's bottom-left corner in model space: the origin moved along the
        // right and up directions by the minimum U and V.
        XYZ blXYZ = t1 + t2 + viewBBOrigin;

        //---Calculate bb of what will be exported to DWG
        double xMin = viewBBOrigin.DotProduct(view.RightDirection);
        double yMin = viewBBOrigin.DotProduct(view.UpDirection);
        // The exported box is the scaled outline shifted by the origin's coordinates along the
        // right and up directions, so it is expressed in the view's own 2D frame rather than
        // relative to the origin.
        BoundingBoxUV exportedBB = new BoundingBoxUV() { Min = bb.Min + new UV(xMin, yMin), Max = bb.Max + new UV(xMin, yMin) };

        //-----Collapse View origin to the plane of the view.
        XYZ viewDirection = view.ViewDirection.Normalize();
        // Replaces the origin by its projection onto the view direction line, keeping only its
        // depth; for a plan looking along Z, X and Y become zero and Z is kept.
        viewBBOrigin = viewBBOrigin.DotProduct(viewDirection) * viewDirection;

        //------------Perform Export to DWG file
        DwfxExporter.ExportToFile(doc, guid, fileName, view, dwgOptions);

        // A bottom clip offset, when present and the view has a level, is turned into an absolute
        // height in metres by adding the level elevation. It then replaces the origin height in
        // the manifest.
        double? elevationBelow = RevitElementHelpers.GetPlanViewOffset(view, PlanViewPlane.BottomClipPlane);
        if (view.GenLevel is not null && elevationBelow is not null)
        {
            elevationBelow = GeometryConversion.ConvertFeetToMetres((double)elevationBelow) + GeometryConversion.ConvertFeetToMetres(view.GenLevel.ProjectElevation);
        }

        // The origin, right and up vectors are all passed with components reordered as (Y, Z, X).
        // The level elevation argument is null when the view has no generating level.
        return new ExtentManifestWriter(fileName, view.UniqueId, exportedBB, new(viewBBOrigin.Y, elevationBelow != null ? (double) elevationBelow : viewBBOrigin.Z, viewBBOrigin.X),
            new(view.RightDirection.Y, view.RightDirection.Z, view.RightDirection.X),
            new(view.UpDirection.Y, view.UpDirection.Z, view.UpDirection.X), view.GenLevel is not null ? GeometryConversion.ConvertFeetToMetres(view.GenLevel.ProjectElevation) : (double?)null, blXYZ)
        {
            // The sanitized view name fills both the sheet number and the sheet name.
            SheetNumber = TextSanitizer.Sanitize(view.Name, "View name"),
            SheetName = TextSanitizer.Sanitize(view.Name, "View name"),
            scaleFactor = view.Scale,
            Discipline = view.ViewType.ToString(),
            IsEnabled = true
        };
    }
}
