/*
 * Derives heights and placement data for Revit views, and pairs a DWG export with a ManifestWriter
 * that describes where the exported view sits. ExportViewToDwg fixes the DWG options and passes
 * them, typed as object, to BuildDwgExportData. That method converts the outline and origin to
 * meters, runs ViewExporter.ExportView, then fills the writer with bounds, reordered axes and
 * level data.
 */
using Autodesk.Revit.DB;

public sealed class ViewElevationExporter
{
    /// <summary>
    /// Returns the level's project elevation when the view has a generating level, otherwise the
    /// view origin's Z; both pass through UnitConverter.FeetToMeters.
    /// </summary>
    public static double GetViewElevation(View view2023, bool isElevated)
    {
        double num = UnitConverter.FeetToMeters(view2023.Origin.Z);

        if (view2023.GenLevel != null)
        {
            double num2 = UnitConverter.FeetToMeters(view2023.GenLevel.ProjectElevation);

            // Offsets are added in meters after conversion and only for floor, ceiling and
            // engineering plans, e.g. a level at 3.0 m gives 4.5 m on a floor plan and 4.7 m on an
            // engineering plan; other view types keep the level's height.
            if (isElevated)
            {
                if (view2023.ViewType == ViewType.FloorPlan)
                {
                    num2 += 1.5;
                }
                else if (view2023.ViewType == ViewType.CeilingPlan)
                {
                    num2 += 1.5;
                }
                else if (view2023.ViewType == ViewType.EngineeringPlan)
                {
                    num2 += 1.7;
                }
            }

            return num2;
        }

        return num;
    }

    public static ManifestWriter ExportViewToDwg(Document doc2023, string filepath2023, string s, View view2023,
        byte[] byte2023)
    {
        DWGExportOptions exportOps = new DWGExportOptions
        {
            Colors = ExportColorMode.IndexColors, 
            ExportingAreas = true, 
            FileVersion = ACADVersion.R2013, 
            LineScaling = LineScaling.ViewScale, 
            MergedViews = false, 
            SharedCoords = false, 
            TargetUnit = ExportUnit.Millimeter
        };
        
        // The options travel as object, so BuildDwgExportData forwards them to
        // ViewExporter.ExportView without reading them.
        return BuildDwgExportData(doc2023, filepath2023, s, view2023, byte2023, exportOps);
    }

    public static ManifestWriter BuildDwgExportData(Document doc2023, string filepath2023, string viewname2023,
        View view2023, byte[] byte2023, object bb2023)
    {
        BoundingBoxUV outline2023 = UnitConverter.FeetToMeters(view2023.Outline);
        // Scaling takes the outline from sheet size to model size: at view scale 100, an outline
        // corner at U 0.1 m becomes 10 m.
        outline2023.Min = outline2023.Min.Multiply(view2023.Scale);
        outline2023.Max = outline2023.Max.Multiply(view2023.Scale);
        XYZ origin = UnitConverter.FeetToMeters(view2023.Origin);
        
        XYZ xyz2023 = view2023.RightDirection * outline2023.Min.U;
        XYZ xyz2024 = view2023.UpDirection * outline2023.Min.V;
        // World-space position of the outline's lower corner, later stored as outlineMin.
        XYZ xyz2025 = xyz2023 + xyz2024 + origin;
        
        // The origin is projected onto the view's right and up axes; adding that offset moves the
        // outline from origin-relative to view-plane coordinates.
        double num = origin.DotProduct(view2023.RightDirection);
        double num2 = origin.DotProduct(view2023.UpDirection);
        
        BoundingBoxUV boundingBoxUV = new BoundingBoxUV();
        boundingBoxUV.Min = outline2023.Min + new UV(num, num2);
        boundingBoxUV.Max = outline2023.Max + new UV(num, num2);
        
        XYZ normalize = view2023.ViewDirection.Normalize();
        // Keeps only the origin's component along the view direction, its depth, and drops the
        // in-plane offsets.
        origin = origin.DotProduct(normalize) * normalize;
        ViewExporter.ExportView(doc2023, filepath2023, viewname2023, view2023, bb2023);
        
        double? num3 = RevitHelpers.GetPlanViewOffset(view2023, PlanViewPlane.BottomClipPlane);
        // With a level, the bottom clip offset is converted and added to the level's elevation to
        // give an absolute height.
        if (view2023.GenLevel != null && num3.HasValue)
        {
            num3 = UnitConverter.FeetToMeters(num3.Value) + UnitConverter.FeetToMeters(view2023.GenLevel.ProjectElevation);
        }
        
        string repoPath = viewname2023;
        string uniqueId = view2023.UniqueId;
        BoundingBoxUV boundingBox = boundingBoxUV;
        // Axes are reordered from X,Y,Z to Y,Z,X, so a right direction of (1,0,0) is stored as
        // (0,0,1); the middle slot holds the clip height when known and otherwise origin Z.
        XYZ origin2 = new XYZ(origin.Y, num3 ?? origin.Z, origin.X);
        XYZ rightDirection = new XYZ(view2023.RightDirection.Y, view2023.RightDirection.Z, view2023.RightDirection.X);
        XYZ upDirection = new XYZ(view2023.UpDirection.Y, view2023.UpDirection.Z, view2023.UpDirection.X);
        XYZ outlineMin = xyz2025;
        double? project_row = view2023.GenLevel != null
            ? UnitConverter.FeetToMeters(view2023.GenLevel.ProjectElevation)
            : (double?)null;
        ManifestWriter manifestWriter = new ManifestWriter(repoPath, uniqueId, boundingBox, origin2, rightDirection, upDirection, project_row, outlineMin);
        
        // Author and category get the same value: the view name after ReplacementTable applies
        // rules taken from a resource string.
        manifestWriter.author = manifestWriter.category =
            ReplacementTable.ApplyReplacements(view2023.Name, ResourceStringLoader.LookupString(1372535153));
        manifestWriter.scale = view2023.Scale;
        manifestWriter.description = view2023.ViewType.ToString();
        manifestWriter.IsEnabled = true;
        return manifestWriter;
    }
}
