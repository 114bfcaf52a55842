/*
 * Turns a Revit sheet into an exportable sheet record. For each plan-like viewport it finds the
 * sheet's viewports and works out a frame that maps sheet coordinates in metres to model
 * coordinates. It then exports the sheet to DWFX and picks one viewport whose frame becomes the
 * sheet's placement. CreateSheetFile drives the flow and calls BuildViewportInfos and
 * ApplyDisplayStyleRules before the export, so the document's hidden-line setting is changed
 * before the file is written. CollectViewportEntries is a separate, lighter listing that can order
 * viewports by size, and cached delegates live in static fields of a nested class and are created
 * on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Calbedex.Plugins.Revit;

public sealed class SheetViewportExporter
{
    /// <summary>
    /// True for views whose view direction is almost exactly +Z and that have a generating level,
    /// and for every elevation, section or detail view whatever its direction; 0.99 tolerates small
    /// floating-point error in the direction vector.
    /// </summary>
    internal static bool IsPlanLikeView(View view)
    {
        return (view.ViewDirection.Z > 0.99 && view.GenLevel != null) || view.ViewType == ViewType.Elevation ||
               view.ViewType == ViewType.Section || view.ViewType == ViewType.Detail;
    }

    /// <summary>
    /// Skips ids that are not viewports, missing views, views of the plain View type and schedules.
    /// When sortByArea is set and there are at least two entries, they are ordered largest first;
    /// otherwise SortArea stays -1 and sheet order is kept.
    /// </summary>
    public static List<ViewportEntry> CollectViewportEntries(ViewSheet sheet, bool sortByArea)
    {
        var list = new List<ViewportEntry>();
        foreach (var id in sheet.GetAllViewports().ToArray())
        {
            if (!(sheet.Document.GetElement(id) is Viewport viewport)) continue;
            if (!(sheet.Document.GetElement(viewport.ViewId) is View view) || view.GetType() == typeof(View) ||
                view.GetType() == typeof(ViewSchedule))
            {
                continue;
            }

            var isPlanLike = IsPlanLikeView(view);
            list.Add(new ViewportEntry
            {
                SheetViewport = viewport, ViewportIdValue = ElementIdExtensions.ToLong(viewport.Id), IsPlanLike = isPlanLike, SortArea = -1.0,
                ViewTarget = view
            });
        }

        if (list.Count > 1 && sortByArea)
        {
            foreach (var entry in list)
            {
                // SortArea is the squared diagonal of the viewport box, not its area: a 3 by 4 box
                // gives 25. It only drives ordering, so the square root is not needed.
                var outline = entry.SheetViewport.GetBoxOutline();
                var diagonal = outline.MaximumPoint - outline.MinimumPoint;
                entry.SortArea = diagonal.X * diagonal.X + diagonal.Y * diagonal.Y;
            }

            // The comparison is built once and reused; it compares second to first, giving
            // descending order.
            list.Sort(ViewportComparerCache.SortComparison ??= ViewportComparerCache.Instance.Compare);
        }

        return list;
    }

    /// <summary>
    /// Builds a frame for each plan-like viewport so that a sheet point (u, v) in metres maps to
    /// the model point Origin + u*UVec + v*VVec. If at least one viewport qualifies and sheetBounds
    /// is given, sheetBounds is overwritten with the sheet outline in metres.
    /// </summary>
    public static List<ViewportInfo> BuildViewportInfos(ViewSheet sheet, BoundingBoxUV sheetBounds)
    {
        // Inset applied to every side of the viewport box after conversion to metres, so Min and
        // Max lie slightly inside the drawn box.
        double margin = 0.003048;
        var viewportList = new List<ViewportInfo>();
        var found = false;
        foreach (var id in sheet.GetAllViewports())
        {
            if (!(sheet.Document.GetElement(id) is Viewport viewport)) continue;
            if (!(sheet.Document.GetElement(viewport.ViewId) is View view)) continue;
            if (!IsPlanLikeView(view)) continue;
            var boxOutline = viewport.GetBoxOutline();
            var minimumPoint = boxOutline.MinimumPoint;
            // 0.3048 converts sheet feet to metres.
            var minU = minimumPoint.X * 3.048e-01 + margin;
            var minV = minimumPoint.Y * 3.048e-01 + margin;
            var min = new UV(minU, minV);
            var maximumPoint = boxOutline.MaximumPoint;
            var maxU = maximumPoint.X * 3.048e-01 - margin;
            var maxV = maximumPoint.Y * 3.048e-01 - margin;
            var max = new UV(maxU, maxV);
            // The view outline is at sheet scale; multiplying by view.Scale gives the model-space
            // extent in metres.
            var viewBounds = GeometryConversion.ConvertFeetToMetres(view.Outline);
            viewBounds.Min *= view.Scale;
            viewBounds.Max *= view.Scale;
            var viewOrigin = GeometryConversion.ConvertFeetToMetres(view.Origin);
            var right = view.RightDirection;
            var up = view.UpDirection;
            // With a quarter turn the sheet's horizontal axis runs along the view's vertical one,
            // so the model extent is taken from V instead of U.
            var extent = viewport.Rotation == ViewportRotation.None ? viewBounds.Max.U - viewBounds.Min.U : viewBounds.Max.V - viewBounds.Min.V;
            // Model metres per sheet metre: a 20 m wide view in a 0.2 m wide box gives 100.
            // Because the box was inset, the divisor is slightly smaller than the drawn width.
            var scale = extent / (max.U - min.U);
            // corner becomes the model point at the box's lower-left sheet corner; for rotated
            // viewports the sheet axes are also re-expressed in view directions.
            var corner = viewOrigin;
            switch (viewport.Rotation)
            {
                case ViewportRotation.Counterclockwise:
                    corner += right * viewBounds.Max.U + up * viewBounds.Min.V;
                    // Counterclockwise: sheet right follows view up and sheet up follows view
                    // left, so the lower-left sheet corner is the view's max U, min V.
                    right = up;
                    up = -view.RightDirection;
                    break;
                case ViewportRotation.Clockwise:
                    corner += right * viewBounds.Min.U + up * viewBounds.Max.V;
                    // Clockwise: sheet right follows view down (up is still unrotated here) and
                    // sheet up follows view right; the corner is min U, max V.
                    right = -up;
                    up = view.RightDirection;
                    break;
                case ViewportRotation.None:
                    corner += right * viewBounds.Min.U + up * viewBounds.Min.V;
                    break;
            }

            right *= scale;
            up *= scale;
            // Shifts the corner back by min so the origin corresponds to sheet point (0, 0) rather
            // than the box corner.
            var origin = corner - min.U * right - min.V * up;
            // With a generating level, height is the bottom clip offset plus the level elevation,
            // or just the level elevation when no offset is returned; without a level the computed
            // Z is kept.
            var z = RevitElementHelpers.GetPlanViewOffset(view, PlanViewPlane.BottomClipPlane);
            if (view != null && view.GenLevel != null)
            {
                if (z.HasValue)
                {
                    z = GeometryConversion.ConvertFeetToMetres(z.Value) + GeometryConversion.ConvertFeetToMetres(view.GenLevel.ProjectElevation);
                }

                origin = new XYZ(origin.X, origin.Y,
                    z ?? GeometryConversion.ConvertFeetToMetres(view.GenLevel.ProjectElevation));
            }
            
            // Components are stored as (Y, Z, X), so the stored second component carries Revit's
            // vertical Z.
            viewportList.Add(new ViewportInfo
            {
                Origin = new XYZ(origin.Y, origin.Z, origin.X), UVec = new XYZ(right.Y, right.Z, right.X),
                VVec = new XYZ(up.Y, up.Z, up.X), Min = min, Max = max, Target = view, VP = viewport
            });
            found = true;
        }

        if (found && sheetBounds != null)
        {
            var outline = GeometryConversion.ConvertFeetToMetres(sheet.Outline);
            sheetBounds.Min = outline.Min;
            sheetBounds.Max = outline.Max;
        }

        return viewportList;
    }


    /// <summary>
    /// Exports the sheet to DWFX under folder and fileName and returns a record describing it. The
    /// frame comes from the viewport whose id equals preferredViewportId, or, if none matches, the
    /// largest plan-like viewport; with no id or id 0 the defaults are kept. level is that
    /// viewport's generating level only when useViewLevel is true, otherwise null.
    /// </summary>
    public static DbeSheetFile CreateSheetFile(Document document, string folder, string fileName, ViewSheet sheet, byte[] data, long? preferredViewportId, string sheetName,
        out Level level, bool useViewLevel)
    {
        level = null;
        // No sheet bounds are wanted here; the paper extent comes from the title block below.
        var viewportList = BuildViewportInfos(sheet, null);
        ApplyDisplayStyleRules(document, viewportList);
        var titleBlocks = new FilteredElementCollector(document, sheet.Id)
            .OfCategory(BuiltInCategory.OST_TitleBlocks).OfClass(typeof(FamilyInstance));
        // Starts inverted so the first Math.Min and Math.Max calls take the title block's own
        // values; IsUnset detects if nothing replaced them.
        var bounds = new BoundingBoxUV(float.MaxValue, float.MaxValue, float.MinValue,
            float.MinValue);
        var singleTitleBlock = true;
        FamilyInstance titleBlock = null;
        // Only the first title block's box is used; finding a second, or failing to read the
        // first, marks the sheet as not having a single title block.
        foreach (FamilyInstance familyInstance in titleBlocks)
        {
            if (titleBlock == null)
            {
                titleBlock = familyInstance;
            }
            else
            {
                singleTitleBlock = false;
                break;
            }

            try
            {
                var boundingBoxXyz = titleBlock.get_BoundingBox(sheet);
                bounds.Min = new UV(Math.Min(bounds.Min.U, boundingBoxXyz.Min.X),
                    Math.Min(bounds.Min.V, boundingBoxXyz.Min.Y));
                bounds.Max = new UV(Math.Max(bounds.Max.U, boundingBoxXyz.Max.X),
                    Math.Max(bounds.Max.V, boundingBoxXyz.Max.Y));
            }
            catch (Exception ex)
            {
                Logger.LogError(string.Concat(StringResolver.Resolve(539547718), titleBlock.Name, StringResolver.Resolve(539549574), ex.Message), null);
                singleTitleBlock = false;
                break;
            }
        }

        // Falls back to the whole sheet outline when there is no title block, no box was read, or
        // there are several.
        if (!titleBlocks.Any() || IsUnset(bounds) || !singleTitleBlock)
        {
            bounds.Min = sheet.Outline.Min;
            bounds.Max = sheet.Outline.Max;
        }

        var size = bounds.Max - bounds.Min;
        // Portrait is chosen when the paper is taller than wide, e.g. 2 by 3 gives portrait.
        var exportOptions = new DWFXExportOptions
        {
            CropBoxVisible = false,
            ExportingAreas = true,
            ExportObjectData = false,
            ImageFormat = DWFImageFormat.Lossless,
            StopOnError = false,
            PortraitLayout = size.U < size.V,
            PaperFormat = ExportPaperFormat.Default,
            ImageQuality = DWFImageQuality.High
        };
        DwfxExporter.ExportView(document, folder, fileName, sheet, exportOptions);
        // Defaults used when no viewport is chosen: sheet u maps to +X and sheet v to -Z.
        var origin = XYZ.Zero;
        var uDirection = new XYZ(1.0, 0.0, 0.0);
        var vDirection = new XYZ(0.0, 0.0, -1.0);
        double? elevation = null;
        ViewportInfo viewportInfo = null;
        if (preferredViewportId.HasValue && preferredViewportId.Value != 0L)
        {
            var largestArea = 0.0;
            // A match by id stops the loop and wins even over a larger earlier viewport; until
            // then the largest area seen so far is held as the fallback.
            foreach (var other in viewportList)
            {
                if (ElementIdExtensions.ToLong(other.VP.Id) == preferredViewportId.Value)
                {
                    viewportInfo = other;
                    break;
                }

                if (!(other.GetArea() > largestArea))
                {
                    continue;
                }

                viewportInfo = other;
                largestArea = other.GetArea();
            }

            if (viewportInfo != null)
            {
                origin = viewportInfo.Origin;
                uDirection = viewportInfo.UVec;
                vDirection = viewportInfo.VVec;
                if (viewportInfo.Target.GenLevel != null && useViewLevel)
                {
                    elevation = GeometryConversion.ConvertFeetToMetres(viewportInfo.Target.GenLevel.ProjectElevation);
                }

                level = useViewLevel ? viewportInfo.Target.GenLevel : null;
                // Marks the chosen viewport so its XML carries the selected attribute.
                viewportInfo.Selected = true;
            }
        }

        // bounds are still in sheet feet here and are converted to metres for the record.
        return new DbeSheetFile(fileName, sheet.UniqueId, GeometryConversion.ConvertFeetToMetres(bounds), origin, uDirection, vDirection, elevation, data,
            TextSanitizer.Sanitize(sheet.SheetNumber, StringResolver.Resolve(539593483)))
        {
            Viewports = viewportList, IsLocked = true, SheetNumber = TextSanitizer.Sanitize(sheet.Name, StringResolver.Resolve(539593483)), SheetName = sheetName
        };
    }

    /// <summary>
    /// True only when all four components still equal the starting sentinels within 1e-9, meaning
    /// no title block box was merged.
    /// </summary>
    private static bool IsUnset(BoundingBoxUV box)
    {
        if (Math.Abs(box.Min.U - float.MaxValue) < 1e-09 &&
            Math.Abs(box.Min.V - float.MaxValue) < 1e-09 &&
            Math.Abs(box.Max.U - float.MinValue) < 1e-09)
        {
            return Math.Abs(box.Max.V - float.MinValue) < 1e-09;
        }

        return false;
    }

    /// <summary>
    /// Sets hidden lines for the whole document: enabled if any viewport's view uses a realistic
    /// style, disabled otherwise, including for an empty list.
    /// </summary>
    public static void ApplyDisplayStyleRules(Document document, List<ViewportInfo> viewports)
    {
        if (viewports.Any(ViewportComparerCache.DisplayStyleFilter ??= info => info.Target.DisplayStyle == DisplayStyle.Realistic ||
                                   info.Target.DisplayStyle == DisplayStyle.RealisticWithEdges))
        {
            DisplayStyleHelper.EnableHiddenLines(document);
            return;
        }

        DisplayStyleHelper.DisableHiddenLines(document);
    }

    /// <summary>
    /// Holds lazily created delegates in static fields so each is allocated at most once; Instance
    /// supplies the instance method used for the sort comparison.
    /// </summary>
    [Serializable]
    private sealed class ViewportComparerCache
    {
        public static Comparison<ViewportEntry> SortComparison;

        public static Func<ViewportInfo, bool> DisplayStyleFilter;

        public static readonly ViewportComparerCache Instance = new ViewportComparerCache();

        /// <summary>
        /// Reversed argument order gives a descending sort by SortArea.
        /// </summary>
        internal int Compare(ViewportEntry first, ViewportEntry second)
        {
            return second.SortArea.CompareTo(first.SortArea);
        }
    }

    /// <summary>
    /// Frame of one plan-like viewport: Min and Max are its inset box in sheet metres, and Origin,
    /// UVec and VVec map sheet coordinates to model coordinates in the reordered axis layout.
    /// </summary>
    public class ViewportInfo
    {
        public Viewport VP;

        public View Target;

        public bool Selected;

        public UV Min;

        public UV Max;

        public XYZ Origin;

        public XYZ UVec;

        public XYZ VVec;

        /// <summary>
        /// Gets the area this viewport occupies on the sheet 
        /// </summary>
        /// <returns>The size of the viewport</returns>
        public double GetArea()
        {
            // Uses the inset box, so the result is slightly smaller than the drawn viewport area.
            return (Max.U - Min.U) * (Max.V - Min.V);
        }

        /// <summary>
        /// Writes the viewport frame as XML attributes; only the origin is shifted by project2Dbe,
        /// while the direction vectors are written unchanged.
        /// </summary>
        public XElement GetXml(byte[] salt, Vector3 project2Dbe)
        {
            var xelement = new XElement(StringResolver.Resolve(539619560));
            xelement.SetAttributeValue(StringResolver.Resolve(539619545), GeometryConversion.FormatUV(Min));
            xelement.SetAttributeValue(StringResolver.Resolve(539619535), GeometryConversion.FormatUV(Max));
            xelement.SetAttributeValue(StringResolver.Resolve(539591293), TextSanitizer.Sanitize(Target.Name, StringResolver.Resolve(539593483)));
            xelement.SetAttributeValue(StringResolver.Resolve(539619831), Target.UniqueId);
            xelement.SetAttributeValue(StringResolver.Resolve(539622466),
                GeometryConversion.FormatXYZ(Origin + XyzConversions.ToXyz(project2Dbe)));
            xelement.SetAttributeValue(StringResolver.Resolve(539619525), GeometryConversion.FormatXYZ(UVec));
            xelement.SetAttributeValue(StringResolver.Resolve(539619386), GeometryConversion.FormatXYZ(VVec));
            // The selected attribute is written only when true, so unselected viewports omit it.
            if (Selected)
            {
                xelement.SetAttributeValue(StringResolver.Resolve(539619375), Selected);
            }

            return xelement;
        }
    }

    /// <summary>
    /// Listing record produced by CollectViewportEntries; SortArea is -1 unless sorting was
    /// requested with more than one viewport.
    /// </summary>
    public sealed class ViewportEntry
    {
        public Viewport SheetViewport;
        public View ViewTarget;
        public long ViewportIdValue;
        public bool IsPlanLike;
        public double SortArea;
    }
}
