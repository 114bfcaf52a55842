/*
 * Reads a Revit sheet's viewports into export data: a list of viewports ranked by size, and, for
 * plan-like views, placements that map sheet coordinates in meters to model coordinates.
 * BuildSheetExport ties these together. It computes placements, switches hidden lines from their
 * display styles, sizes the page from the title blocks, exports a DWFX and picks one placement to
 * anchor the returned CurvedElement. Placements serialize themselves through ToXml.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;

public sealed class SheetViewportExport
{
    /// <summary>
    /// A view counts as plan-like if it looks along +Z (direction Z above 0.99) and has a level.
    /// Any elevation, section or detail view also counts, whatever its direction.
    /// </summary>
    internal static bool IsPlanView(View v)
    {
        if (v.ViewDirection.Z > 0.99 && v.GenLevel != null)
            return true; // normal 2D floor plan
        return (v.ViewType == Autodesk.Revit.DB.ViewType.Elevation || v.ViewType == Autodesk.Revit.DB.ViewType.Section || v.ViewType == Autodesk.Revit.DB.ViewType.Detail);
    }

    public static List<ViewportInfo> GetViewportInfos(ViewSheet sheet, bool sortBySize)
    {
        var ret = new List<ViewportInfo>();
        foreach (var viewportId in sheet.GetAllViewports().ToArray())
        {
            var viewport = sheet.Document.GetElement(viewportId) as Viewport;
            if (viewport == null)
                continue;
            var view = sheet.Document.GetElement(viewport.ViewId) as View;
            if (view == null)
                continue;
            // These are exact type checks: the base View type and schedules are skipped, while
            // subclasses of View pass.
            if (view.GetType() == typeof(View) || view.GetType() == typeof(ViewSchedule))
                continue;
            bool isPlanLike = IsPlanView(view);
            // Area stays -1 unless the size sort below runs.
            ret.Add(new ViewportInfo() { Viewport = viewport, ViewportElementId = ElementIdExtensions.ToLong(viewport.Id), IsPlanLike = isPlanLike, Area = -1, View = view });
        }
        if (ret.Count > 1 && sortBySize)
        {
            foreach (var vpInfo in ret)
            {
                var outline = vpInfo.Viewport.GetBoxOutline();
                var sz = outline.MaximumPoint - outline.MinimumPoint;
                // This is the squared diagonal of the viewport box, not an area: a 2 by 1 box
                // gives 5. It is used only to rank entries, largest first.
                vpInfo.Area = sz.X * sz.X + sz.Y * sz.Y;
            }
            ret.Sort((first, second) => second.Area.CompareTo(first.Area));
        }
        return ret;
    }

    public static List<ViewportPlacement> GetViewportPlacements(ViewSheet sheet, BoundingBoxUV bbox)
    {
        var ret = new List<ViewportPlacement>();
        bool hasValid = false;
        foreach (var avp in sheet.GetAllViewports())
        {
            if (!(sheet.Document.GetElement(avp) is Viewport viewport))
            {
                continue;
            }
            if (!(sheet.Document.GetElement(viewport.ViewId) is View view))
            {
                continue;
            }
            if (IsPlanView(view))
            {
                var packedOutline = viewport.GetBoxOutline();
                // Converts the box from feet to meters and shrinks it by 0.003048 m on each side,
                // so a 0 to 1 ft box becomes 0.003048 to 0.301752 m.
                const double kCrop = 0.003048;

                double borderW = kCrop;
                UV min = new UV((packedOutline.MinimumPoint.X) * 0.3048 + borderW, (packedOutline.MinimumPoint.Y) * 0.3048 + borderW);
                UV max = new UV((packedOutline.MaximumPoint.X) * 0.3048 - borderW, (packedOutline.MaximumPoint.Y) * 0.3048 - borderW);

                // Scaling the outline by view.Scale gives extents in model size, which vpViewScale
                // then compares with the sheet box.
                var outline = UnitConversion.FeetToMeters(view.Outline);
                outline.Min *= view.Scale;
                outline.Max *= view.Scale;

                XYZ origin = UnitConversion.FeetToMeters(view.Origin);
                XYZ right = view.RightDirection, up = view.UpDirection;

                ViewportRotation vpRot = viewport.Rotation;
                double vw;
                // A quarter-turned viewport shows the view's V extent across the sheet, so that
                // extent is the one matched against the sheet width.
                if (vpRot == ViewportRotation.Clockwise || vpRot == ViewportRotation.Counterclockwise)
                {
                    vw = outline.Max.V - outline.Min.V;
                }
                else { vw = outline.Max.U - outline.Min.U; }
                // Model meters per sheet meter: a 10 m view width in a 0.1 m wide box gives 100.
                double vpViewScale = vw / (max.U - min.U);

                // Moves origin to the model point shown at the viewport's lower-left corner and
                // rotates the axes to match how the viewport sits on the sheet.
                switch (vpRot)
                {
                    case ViewportRotation.Clockwise:
                        origin += right * outline.Max.U + up * outline.Min.V;
                        right = up;
                        up = -view.RightDirection;
                        break;
                    case ViewportRotation.Counterclockwise:
                        origin += right * outline.Min.U + up * outline.Max.V;
                        right = -up;
                        up = view.RightDirection;
                        break;
                    case ViewportRotation.None:
                        origin += right * outline.Min.U + up * outline.Min.V;
                        break;
                }

                right = right * vpViewScale;
                up = up * vpViewScale;
                // After scaling, origin + u*right + v*up maps sheet point (u, v) into the model.
                // At (min.U, min.V) this gives the lower-left corner point again.
                origin = origin - min.U * right - min.V * up;

                // Height is the bottom clip offset plus the level elevation, or the level
                // elevation alone when no offset is found. Views without a level keep the Z of the
                // view origin.
                double? elev = RevitDocumentHelpers.GetViewRangeOffset(view, PlanViewPlane.BottomClipPlane);
                if (view != null && view.GenLevel != null)
                {
                    if (elev != null)
                    { elev = UnitConversion.FeetToMeters(elev.Value) + UnitConversion.FeetToMeters(view.GenLevel.ProjectElevation); }

                    origin = new XYZ(origin.X, origin.Y, elev ?? UnitConversion.FeetToMeters(view.GenLevel.ProjectElevation));
                }

                // Components are stored in (Y, Z, X) order, so model Z lands in the second slot.
                ret.Add(new ViewportPlacement()
                {
                    Origin = new XYZ(origin.Y, origin.Z, origin.X),
                    RightDirection = new XYZ(right.Y, right.Z, right.X),
                    UpDirection = new XYZ(up.Y, up.Z, up.X),
                    MinUV = min,
                    MaxUV = max,
                    View = view,
                    Viewport = viewport
                });
                hasValid = true;
            }
        }
        // The supplied box is overwritten with the sheet outline in meters only when at least one
        // placement was produced.
        if (hasValid && bbox != null)
        {
            var ovsX = UnitConversion.FeetToMeters(sheet.Outline);
            bbox.Min = ovsX.Min;
            bbox.Max = ovsX.Max;
        }
        return ret;
    }

    public static CurvedElement BuildSheetExport(Document doc, string outputPath, string name, ViewSheet sheet, byte[] data, long? viewportId, string viewName, out Level level, bool is3d)
    {
        // The out level starts as null and is set only when a placement is chosen and is3d is
        // true.
        level = null;
        List<ViewportPlacement> placements = GetViewportPlacements(sheet, null);
        ConfigureDocument(doc, placements);
        FilteredElementCollector titleBlocks = new FilteredElementCollector(doc, sheet.Id).OfCategory(BuiltInCategory.OST_TitleBlocks).OfClass(typeof(FamilyInstance));
        // Min starts at float.MaxValue and max at its negative, so the first title block box
        // replaces both.
        BoundingBoxUV bounds = new BoundingBoxUV(float.MaxValue, float.MaxValue, -float.MaxValue, -float.MaxValue);
        bool boundsValid = true;
        foreach (FamilyInstance titleBlock in titleBlocks)
        {
            if (titleBlock == null)
            {
                boundsValid = false;
                break;
            }
            try
            {
                // Builds the union of all title block boxes in sheet coordinates. A null instance
                // or an exception abandons the union.
                BoundingBoxXYZ box = titleBlock.get_BoundingBox(sheet);
                bounds.Min = new UV(Math.Min(bounds.Min.U, box.Min.X), Math.Min(bounds.Min.V, box.Min.Y));
                bounds.Max = new UV(Math.Max(bounds.Max.U, box.Max.X), Math.Max(bounds.Max.V, box.Max.Y));
            }
            catch (Exception ex)
            {
                FileLogger.Error("Error getting shape box from: " + titleBlock.Name + " : " + ex.Message, null);
                boundsValid = false;
                break;
            }
        }
        // Falls back to the sheet outline when there are no title blocks, when nothing was merged,
        // or when the loop was abandoned.
        if (!titleBlocks.Any() || IsMaxOrMinSet(bounds) || !boundsValid)
        {
            bounds.Min = sheet.Outline.Min;
            bounds.Max = sheet.Outline.Max;
        }

        UV size = bounds.Max - bounds.Min;
        DWFXExportOptions options = new DWFXExportOptions();
        options.CropBoxVisible = false;
        options.ExportingAreas = true;
        options.ExportObjectData = false;
        options.ImageFormat = DWFImageFormat.Lossless;
        options.StopOnError = false;
        // Portrait when the page is taller than wide, for example 2 wide by 3 tall.
        options.PortraitLayout = size.U < size.V;
        options.PaperFormat = ExportPaperFormat.Default;
        options.ImageQuality = DWFImageQuality.Max;
        ViewExportHelper.ExportView(doc, outputPath, name, sheet, options);

        // Defaults used when no viewport is requested or none is chosen: origin at zero, right
        // along X and up along negative Z.
        XYZ origin = XYZ.Zero;
        XYZ right = new XYZ(1, 0, 0);
        XYZ up = new XYZ(0, 0, -1);
        double? elevation = null;
        double maxArea = 0;
        ViewportPlacement chosen = null;
        // A null or zero id skips selection. Otherwise a matching viewport wins at once. With no
        // match, the placement with the largest positive GetArea is used.
        if (viewportId.HasValue && viewportId.Value != 0)
        {
            foreach (ViewportPlacement placement in placements)
            {
                if (ElementIdExtensions.ToLong(placement.Viewport.Id) == viewportId.Value)
                {
                    chosen = placement;
                    break;
                }
                if (placement.GetArea() > maxArea) { chosen = placement; maxArea = placement.GetArea(); }
            }
            if (chosen != null)
            {
                origin = chosen.Origin;
                right = chosen.RightDirection;
                up = chosen.UpDirection;
                // Elevation and level come from the chosen view's level only for 3D output.
                elevation = (chosen.View.GenLevel != null && is3d) ? UnitConversion.FeetToMeters(chosen.View.GenLevel.ProjectElevation) : (double?)null;
                level = is3d ? chosen.View.GenLevel : null;
                // Marks the placement so that its XML carries the placed attribute.
                chosen.IsPlaced = true;
            }
        }
        return new CurvedElement(name, sheet.UniqueId, UnitConversion.FeetToMeters(bounds),
            origin, right, up,
            elevation,
            data, TextSanitizer.Scrub(sheet.SheetNumber, StringTable.kjf(1874120541)))
        { entries = placements, IncludeSheet = true, SheetName = TextSanitizer.Scrub(sheet.Name, StringTable.kjf(1874120541)), ViewName = viewName };
    }

    private static bool IsMaxOrMinSet(BoundingBoxUV input)
    {
        // True only when all four coordinates still equal their starting sentinels within 1e-9,
        // which means no box was merged.
        return (
            (Math.Abs(input.Min.U - float.MaxValue) < 0.000000001) &&
            (Math.Abs(input.Min.V - float.MaxValue) < 0.000000001) &&
            (Math.Abs(input.Max.U - -float.MaxValue) < 0.000000001) &&
            (Math.Abs(input.Max.V - -float.MaxValue) < 0.000000001));
    }

    public static void ConfigureDocument(Document doc, List<ViewportPlacement> placements)
    {
        // Any realistic-style view turns hidden lines on; otherwise, including for an empty list,
        // they are turned off.
        if (placements.Any(_ => _.View.DisplayStyle == DisplayStyle.Realistic || _.View.DisplayStyle == DisplayStyle.RealisticWithEdges))
        {
            PrintSettingsHelper.EnableHiddenLines(doc);
        }
        else
        {
            PrintSettingsHelper.DisableHiddenLines(doc);
        }
    }

    /// <summary>
    /// Maps sheet points between MinUV and MaxUV (in meters) into the model through Origin and the
    /// scaled direction vectors, which are already in (Y, Z, X) order.
    /// </summary>
    public sealed class ViewportPlacement
    {
        public Viewport Viewport;
        public View View;
        public bool IsPlaced;
        public UV MinUV;
        public UV MaxUV;

        public XYZ Origin;
        public XYZ RightDirection;
        public XYZ UpDirection;

        /// <summary>
        /// Sheet area of the inset box in square meters, so 0.2 by 0.1 gives 0.02.
        /// </summary>
        public double GetArea()
        {
            return (MaxUV.U - MinUV.U) * (MaxUV.V - MinUV.V);
        }

        public XElement ToXml(byte[] data, Vector32 offset)
        {
            XElement element = new XElement(StringTable.kjf(1874096073));
            element.SetAttributeValue(StringTable.kjf(1874096122), UnitConversion.FormatUV(MinUV));
            element.SetAttributeValue(StringTable.kjf(1874096112), UnitConversion.FormatUV(MaxUV));
            element.SetAttributeValue(StringTable.kjf(1874118021), TextSanitizer.Scrub(View.Name, StringTable.kjf(1874120541)));
            element.SetAttributeValue(StringTable.kjf(1874088152), View.UniqueId);
            // The offset is added only to the written value, so the stored Origin stays unchanged.
            element.SetAttributeValue(StringTable.kjf(1874088733), UnitConversion.FormatXYZ(Origin + PointExtensions.ToXYZ(offset)));
            element.SetAttributeValue(StringTable.kjf(1874096102), UnitConversion.FormatXYZ(RightDirection));
            element.SetAttributeValue(StringTable.kjf(1874096027), UnitConversion.FormatXYZ(UpDirection));
            // The placed attribute is written only when true, so a missing attribute means not
            // placed.
            if (IsPlaced)
            {
                element.SetAttributeValue(StringTable.kjf(1874096016), IsPlaced);
            }
            return element;
        }
    }

    /// <summary>
    /// One record per viewport from GetViewportInfos. Area holds the squared diagonal, or -1 when
    /// no sort ran.
    /// </summary>
    public sealed class ViewportInfo
    {
        public Viewport Viewport;
        public View View;
        public long ViewportElementId;
        public bool IsPlanLike;
        public double Area;
    }
}
