/*
 * Computes view elevations and exports a Revit view to DWG while describing its placement in a
 * RangeXmlWriter. CreateDwgExportData scales the outline to model size, projects the origin onto
 * the view's axes, triggers the file export, then derives a vertical offset from the level and
 * bottom clip plane. Origin and direction vectors reach the writer reordered as (Y, Z, X).
 */
using System;
using Autodesk.Revit.DB;

///<summary>
/// A utility class that exports revit views to DWG.
///</summary>
public sealed class DwgExporter
{
    ///<Summary>
    /// Returns the level's elevation to use in coordinate transformations
    /// uses elevation and applies an offset per view type when requested
    ///</Summary>
    public static Double GetViewElevation(View view, Boolean useOffset)
    {
        // The view origin's height serves only when the view has no generating level; with a
        // level, the level's project elevation replaces it.
        var elevation = UnitConversion.FeetToMeters(view.Origin.Z);
        if (view.GenLevel != null)
        {
            var customElevation = UnitConversion.FeetToMeters(view.GenLevel.ProjectElevation);
            if (useOffset)
            {
                // Example: a floor plan on a level converted to 3.0 returns 4.5 when useOffset is
                // true; ceiling plans also add 1.5, engineering plans 1.7, other view types
                // nothing.
                if (view.ViewType == Autodesk.Revit.DB.ViewType.FloorPlan)
                {
                    customElevation += 1.5;
                }
                else if (view.ViewType == Autodesk.Revit.DB.ViewType.CeilingPlan)
                {
                    customElevation += 1.5;
                }
                else if (view.ViewType == Autodesk.Revit.DB.ViewType.EngineeringPlan)
                {
                    customElevation += 1.7;
                }
            }

            //return custom elevation of level for drawing placement
            return customElevation;
        }

        return elevation;
    }

    ///<summary>
    /// Creates a DWG file export to temp folder
    ///</summary>
    public static RangeXmlWriter ExportViewToDwg(Document document, String userDir, String moduleGuid, View markupView, Byte[] orientation)
    {
        // Index colours, AutoCAD 2007 format, lines scaled by view scale, one file per view,
        // non-shared coordinates and millimetre units are fixed for every export.
        var options = new DWGExportOptions
        {
            Colors = ExportColorMode.IndexColors,
            ExportingAreas = true,
            FileVersion = ACADVersion.R2007,
            LineScaling = LineScaling.ViewScale,
            MergedViews = false,
            SharedCoords = false,
            TargetUnit = ExportUnit.Millimeter
        };
        return CreateDwgExportData(document, userDir, moduleGuid, markupView, orientation, options);
    }

    ///<Summary>
    /// Creates a DWG file export to a temp folder
    ///</Summary>
    public static RangeXmlWriter CreateDwgExportData(Document document, String userDir, String moduleGuid, View markupView, Byte[] orientation, Object options)
    {
        //create clip transform
        var outline = UnitConversion.FeetToMeters(markupView.Outline);
        // Multiplying by the view scale turns the paper-size outline into model size, e.g. 0.05 at
        // scale 100 becomes 5.
        outline.Min = outline.Min.Multiply(markupView.Scale);
        outline.Max = outline.Max.Multiply(markupView.Scale);
        var origin = UnitConversion.FeetToMeters(markupView.Origin);
        var clipMinOffset = markupView.RightDirection*outline.Min.U;
        var clipMinUpOffset = markupView.UpDirection*outline.Min.V;
        // clipMin is the model-space point at the outline's lower-left corner: origin plus the
        // right and up directions scaled by the outline minimum.
        var clipMin = clipMinOffset + clipMinUpOffset + origin;
        var offsetU = origin.DotProduct(markupView.RightDirection);
        var offsetV = origin.DotProduct(markupView.UpDirection);
        var boundingBoxUv = new BoundingBoxUV
        {
            Min = outline.Min + new UV(offsetU, offsetV),
            Max = outline.Max + new UV(offsetU, offsetV)
        };
        var asset = markupView.ViewDirection.Normalize();
        // Only the origin's component along the view direction survives, giving the view's depth
        // as a point.
        var globalOrigin = origin.DotProduct(asset)*asset;
        ViewExportHelper.ExportView(document, userDir, moduleGuid, markupView, options);
        //vertical offset
        double? verticalOffset = RevitDocumentHelpers.GetViewRangeOffset(markupView, PlanViewPlane.BottomClipPlane);
        if (markupView.GenLevel != null && verticalOffset.HasValue)
        {
            // With a level, the bottom clip offset becomes absolute: a level at 3.0 with an offset
            // of -0.5 gives 2.5, which the writer uses as height in place of the origin's depth.
            verticalOffset = UnitConversion.FeetToMeters(verticalOffset.Value) + UnitConversion.FeetToMeters(markupView.GenLevel.ProjectElevation);
        }

        // create transform
        var structure = new RangeXmlWriter(
            moduleGuid,
            markupView.UniqueId,
            boundingBoxUv,
            new XYZ(globalOrigin.Y, verticalOffset ?? globalOrigin.Z, globalOrigin.X),
            new XYZ(markupView.RightDirection.Y, markupView.RightDirection.Z, markupView.RightDirection.X),
            new XYZ(markupView.UpDirection.Y, markupView.UpDirection.Z, markupView.UpDirection.X),
            markupView.GenLevel != null ? new double?(UnitConversion.FeetToMeters(markupView.GenLevel.ProjectElevation)) : null,
            clipMin
        );

        // add basic properties
        structure.Title = structure.Subtitle = TextSanitizer.Scrub(markupView.Name, "-");

        structure.Scale = markupView.Scale;
        structure.Caption = markupView.ViewType.ToString();
        structure.IsHidden = true;

        return structure;
    }
}
