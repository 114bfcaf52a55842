/*
 * Turns a Revit sheet into an exported file description. GetViewportInfos gathers, for each
 * viewport whose view passes IsTopDownView, its sheet rectangle in meters and a frame mapping
 * sheet coordinates to model coordinates. BuildSheetFile collects those frames first, sets
 * hidden-line handling from their display styles, sizes the sheet from its first title block or
 * its outline, exports it as DWFx, and copies the chosen viewport's frame into the returned
 * DbeSheetFile. GetViewportCandidates lists viewports for selection, optionally ranking top-down
 * ones and larger ones first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Calbedex.Plugins.Revit;

/// <summary>
/// Utilities for extracting DBE from Revit sheets.
/// </summary>
public sealed class SheetViewportExporter
{
    /// <summary>
    /// Utility class used for defining default viewport information.
    /// </summary>
    public class ViewportInfo
    {
        /// <summary>
        /// Viewport instance from Revit.
        /// </summary>
        public Viewport VP;
        
        /// <summary>
        /// View that the viewport is based on.
        /// </summary>
        public View Target;

        /// <summary>
        /// Set only by BuildSheetFile when the requested viewport id matches; GetXml writes the "s"
        /// attribute only when this is true.
        /// </summary>
        public bool Selected;
        /// <summary>
        /// Min and Max are the viewport's box outline on the sheet in meters, each pulled inward by
        /// 0.003048 m, so Min is below Max only when the box is wider and taller than twice that
        /// inset.
        /// </summary>
        public UV Min;
        public UV Max;

        /// <summary>
        /// For a sheet point (u, v) in meters, Origin + u * UVec + v * VVec gives the model point;
        /// all three are stored with components reordered from (X, Y, Z) to (Y, Z, X).
        /// </summary>
        public XYZ Origin;
        public XYZ UVec;
        public XYZ VVec;

        /// <summary>
        /// Calculate the area of the viewport in UV space -
        /// used when selecting the largest viewport.
        /// </summary>
        public double GetArea()
        {
            // Negative when Max lies below Min on an axis; for Min (0.1, 0.1) and Max (0.5, 0.3)
            // this gives 0.4 * 0.2 = 0.08.
            return (Max.U - Min.U) * (Max.V - Min.V);
        }

        public System.Xml.Linq.XElement GetXml(byte[] salt, Vector3 project2Dbe)
        {
            var result = new System.Xml.Linq.XElement("v");
            result.SetAttributeValue("min", UnitConverter.FormatUV(Min));
            result.SetAttributeValue("max", UnitConverter.FormatUV(Max));
            result.SetAttributeValue("dt", TextSanitizer.Scrub(Target.Name, ""));
            result.SetAttributeValue("di", Target.UniqueId);
            // Only the origin is shifted by project2Dbe; UVec and VVec are directions and are
            // written unshifted.
            result.SetAttributeValue("oe", UnitConverter.FormatXYZ(Origin + XyzPointExtensions.ToXYZ(project2Dbe)));
            result.SetAttributeValue("du", UnitConverter.FormatXYZ(UVec));
            result.SetAttributeValue("dv", UnitConverter.FormatXYZ(VVec));
            // Unselected viewports omit the attribute entirely instead of writing false.
            if (Selected)
            {
                result.SetAttributeValue("s", Selected);
            }
            return result;
        }
    }
    
    /// <summary>
    /// One selectable viewport; Area stays -1 unless GetViewportCandidates sorts, and then holds a
    /// squared diagonal, not an area.
    /// </summary>
    public sealed class ViewportCandidate
    {
        public Viewport Viewport;
        public View View;
        public long ViewportIdValue;
        public bool IsTopDown;
        public double Area;
    }

    /// <summary>
    /// True when the view looks almost straight along +Z (Z component above 0.99) and has a level,
    /// or for any elevation, section or detail view whatever its direction; a +Z view with no level
    /// of another type returns false.
    /// </summary>
    internal static bool IsTopDownView(View view)
    {
        if (view.ViewDirection.Z > 0.99 && view.GenLevel != null)
        {
            return true;
        }

        return view.ViewType == ViewType.Elevation
               || view.ViewType == ViewType.Section
               || view.ViewType == ViewType.Detail;
    }
    
    /// <summary>
    /// Captures the DWFx from the current sheet and gathers the required
    /// mapping information from the sheet.
    /// </summary>
    /// <returns>The description of the exported sheet.</returns>
    public static DbeSheetFile BuildSheetFile(Document document, string tempFolder, string dbeId, ViewSheet sheet, byte[] salt,
        long? selectedProjectedViewId, string userName, out Level savedLevel, bool style3D)
    {
        // Stays null unless a viewport frame is used and style3D is set.
        savedLevel = null;

        // Get the vp info before potentially changing sheet.
        List<ViewportInfo> viewports = GetViewportInfos(sheet, null);
        
        // Update appearance when required.
        ValidateViewports(document, viewports);

        // Restricted to elements owned by the sheet, so only this sheet's title blocks are found.
        var fec = new FilteredElementCollector(document, sheet.Id)
            .OfCategory(BuiltInCategory.OST_TitleBlocks)
            .OfClass(typeof(FamilyInstance));

        // Starts inverted at plus and minus float.MaxValue so the first Min and Max calls take the
        // title block values; ContainsInfinityBoundingBox detects a box left untouched.
        var bbox = new BoundingBoxUV(float.MaxValue, float.MaxValue, -float.MaxValue, -float.MaxValue);

        FamilyInstance titleBlock = null;

        BoundingBoxXYZ elementBBox = null;

        bool bboxesAreValid = true;

        // Only the first title block is measured: the second iteration hits the break before any
        // bounding box work.
        foreach (FamilyInstance titleBlockInstance in fec)
        {
            if (titleBlock == null)
            {
                titleBlock = titleBlockInstance;
            } else
            {
                break;
            }

            // A failing bounding box is logged and marks the boxes invalid, which sends the code
            // to the sheet outline below.
            try
            {
                elementBBox = titleBlock.get_BoundingBox(sheet);

                bbox.Min = new UV(Math.Min(bbox.Min.U, elementBBox.Min.X), Math.Min(bbox.Min.V, elementBBox.Min.Y));
                bbox.Max = new UV(Math.Max(bbox.Max.U, elementBBox.Max.X), Math.Max(bbox.Max.V, elementBBox.Max.Y));
            } catch (Exception ex)
            {
                Logger.Error("Failed to get the bounding box for title block " + titleBlock.Name + ": " + ex.Message, null);
                bboxesAreValid = false;

                break;
            }
        }

        // Falls back to the sheet outline when there is no title block, the box was never filled,
        // or measuring failed; bbox stays in feet until the conversion before the return.
        if (!fec.Any() || ContainsInfinityBoundingBox(bbox) || !bboxesAreValid)
        {
            bbox.Min = sheet.Outline.Min;
            bbox.Max = sheet.Outline.Max;
        }

        // Portrait is chosen only when the width is less than the height, so a 2.76 by 1.95 box,
        // or a square one, exports as landscape.
        var size = bbox.Max - bbox.Min;

        var options = new DWFXExportOptions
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

        // The export runs after the viewports were captured, so the viewport frames reflect the
        // sheet before any change the export makes.
        DataLoader.ExportView(document, tempFolder, dbeId, sheet, options);

        // Default frame used when no viewport id is given or none is found: origin at zero, U
        // along +X and V along -Z.
        var origin = XYZ.Zero;
        var uVec = new XYZ(1, 0, 0);
        var vVec = new XYZ(0, 0, -1);
        double? elevation = null;

        // An id of 0 is treated the same as no selection.
        if (selectedProjectedViewId.HasValue && selectedProjectedViewId.Value != 0)
        {
            var vpInformation = viewports.FirstOrDefault(vp => vp.VP.Id.IntegerValue == selectedProjectedViewId);

            // If this didn't work then we fall back on the largest viewport - even if it isn't the closest viewport.
            if (vpInformation == null)
            {
                // Fallback keeps the first viewport with the largest area above 0; with no
                // viewports or none of positive area the default frame remains, and a fallback
                // viewport is never marked Selected.
                double tempArea = 0;

                foreach (var v in viewports)
                {
                    if (v.GetArea() > tempArea)
                    {
                        vpInformation = v;
                        tempArea = v.GetArea();
                    }
                }
            } else
            {
                vpInformation.Selected = true;
            }

            if (vpInformation != null)
            {
                origin = vpInformation.Origin;
                uVec = vpInformation.UVec;
                vVec = vpInformation.VVec;
                // Elevation is set only in 3D style and when the view has a level, converting the
                // level's project elevation from feet to meters.
                elevation = (vpInformation.Target.GenLevel != null && style3D) ? (double?)UnitConverter.FeetToMeters(vpInformation.Target.GenLevel.ProjectElevation) : null;
                savedLevel = style3D ? vpInformation.Target.GenLevel : null;
            }
        }

        // Converts the sheet box from feet to meters before it is stored.
        var boundingBoxUV = UnitConverter.FeetToMeters(bbox);
        return new DbeSheetFile(dbeId, sheet.UniqueId, boundingBoxUV, origin, uVec, vVec, elevation, salt, TextSanitizer.Scrub(sheet.SheetNumber, ""))
        {
            Viewports = viewports,
            cvp = true,
            cvq = TextSanitizer.Scrub(sheet.Name, ""),
            cvr = userName
        };
    }

    /// <summary>
    /// True only when all four coordinates still equal their starting sentinels within 1e-9; a box
    /// changed on any side returns false.
    /// </summary>
    private static bool ContainsInfinityBoundingBox(BoundingBoxUV bbox)
    {
        return Math.Abs(bbox.Min.U - float.MaxValue) < 0.000000001 &&
               Math.Abs(bbox.Min.V - float.MaxValue) < 0.000000001
               && Math.Abs(bbox.Max.U - -float.MaxValue) < 0.000000001 &&
               Math.Abs(bbox.Max.V - -float.MaxValue) < 0.000000001;
    }

    /// <summary>
    /// An empty list takes the DisableHiddenLines path.
    /// </summary>
    public static void ValidateViewports(Document document, List<ViewportInfo> viewports)
    {
        // Any Realistic-style viewport picks the EnableHiddenLines path for the whole document; otherwise DisableHiddenLines.
        if (viewports.Any(vp => vp.Target.DisplayStyle == DisplayStyle.Realistic
                                || vp.Target.DisplayStyle == DisplayStyle.RealisticWithEdges))
        {
            // Returning here keeps DisableHiddenLines from running as well.
            ExportGuard.EnableHiddenLines(document);
            return;
        }

        ExportGuard.DisableHiddenLines(document);
    }

    /// <summary>
    /// Skips elements that are not viewports and views that fail IsTopDownView, so the result can
    /// be empty.
    /// </summary>
    public static List<ViewportInfo> GetViewportInfos(ViewSheet sheet, BoundingBoxUV boundingBox)
    {
        ElementId elementId = null;
        var viewports = new List<ViewportInfo>();
        var success = false;
        foreach (var item in sheet.GetAllViewports())
        {
            elementId = item;
            var viewport = sheet.Document.GetElement(elementId) as Viewport;
            if (viewport == null)
            {
                continue;
            }
            var view = sheet.Document.GetElement(viewport.ViewId) as View;
            if (view == null || !IsTopDownView(view))
            {
                continue;
            }
            
            var vpBounds = viewport.GetBoxOutline();
            // Inset of 0.003048 m (0.01 ft) applied to every side of the viewport box.
            var scale = 0.003048;

            // Feet to meters plus the inset: a minimum X of 0.5 ft gives 0.1524 + 0.003048 =
            // 0.155448.
            var originU = (vpBounds.MinimumPoint.X * 0.3048) + scale;
            var originV = (vpBounds.MinimumPoint.Y * 0.3048) + scale;
            var uvMin = new UV(originU, originV);

            var paddingU = (vpBounds.MaximumPoint.X * 0.3048) - scale;
            var paddingV = (vpBounds.MaximumPoint.Y * 0.3048) - scale;
            var uvMax = new UV(paddingU, paddingV);

            // View outline in meters multiplied by the view scale gives the viewport's extent in
            // model units.
            var vpBoundingBox = UnitConverter.FeetToMeters(view.Outline);
            vpBoundingBox.Min *= view.Scale;
            vpBoundingBox.Max *= view.Scale;

            var origin = UnitConverter.FeetToMeters(view.Origin);
            var uVec = view.RightDirection;
            var vVec = view.UpDirection;

            var rotation = viewport.Rotation;
            // With a 90 degree rotation the sheet's horizontal runs along the view's vertical, so
            // the V extent is used; the factor is model meters per sheet meter, for example 20 m
            // of model over 0.2 m of sheet gives 100.
            var vpPrintHeight = rotation == ViewportRotation.None ? vpBoundingBox.Max.U - vpBoundingBox.Min.U : vpBoundingBox.Max.V - vpBoundingBox.Min.V;
            var scaleFactor = vpPrintHeight / (uvMax.U - uvMin.U);

            // Moves the origin to the model corner that lands at the viewport's lower left on the
            // sheet and turns the axes to match: clockwise makes U the view's up and V its left,
            // counterclockwise makes U its down and V its right.
            switch (rotation)
            {
                case ViewportRotation.Clockwise:
                    origin += (uVec * vpBoundingBox.Max.U) + (vVec * vpBoundingBox.Min.V);
                    uVec = vVec;
                    vVec = -view.RightDirection;
                    break;
                case ViewportRotation.Counterclockwise:
                    origin += (uVec * vpBoundingBox.Min.U) + (vVec * vpBoundingBox.Max.V);
                    uVec = -vVec;
                    vVec = view.RightDirection;
                    break;
                case ViewportRotation.None:
                    origin += (uVec * vpBoundingBox.Min.U) + (vVec * vpBoundingBox.Min.V);
                    break;
            }

            // Scaling the axes makes one sheet meter step cover the matching model distance.
            uVec *= scaleFactor;
            vVec *= scaleFactor;

            // Shifts the origin so sheet point (0, 0), not uvMin, maps to it, which lets GetXml
            // and callers use absolute sheet coordinates.
            origin = origin - uvMin.U * uVec - uvMin.V * vVec;

            // Z becomes the level's elevation plus the bottom clip offset, or the level's
            // elevation alone when there is no offset; views without a level keep the view
            // origin's Z.
            var elevation = IdMapper.GetViewRangeOffset(view, PlanViewPlane.BottomClipPlane);
            if (view?.GenLevel != null)
            {
                if (elevation != null)
                {
                    elevation = UnitConverter.FeetToMeters(elevation.Value) + UnitConverter.FeetToMeters(view.GenLevel.ProjectElevation);
                }
                origin = new XYZ(origin.X, origin.Y, elevation ?? UnitConverter.FeetToMeters(view.GenLevel.ProjectElevation));
            }

            viewports.Add(new ViewportInfo
            {
                Origin = new XYZ(origin.Y, origin.Z, origin.X),
                UVec = new XYZ(uVec.Y, uVec.Z, uVec.X),
                VVec = new XYZ(vVec.Y, vVec.Z, vVec.X),
                Min = uvMin,
                Max = uvMax,
                Target = view,
                VP = viewport
            });
            success = true;
        }

        // The caller's box gets the sheet outline in meters only if at least one viewport was
        // added; BuildSheetFile passes null and skips this.
        if (success && boundingBox != null)
        {
            var viewOutline = UnitConverter.FeetToMeters(sheet.Outline);
            boundingBox.Min = viewOutline.Min;
            boundingBox.Max = viewOutline.Max;
        }
        
        return viewports;
    }

    /// <summary>
    /// Unlike GetViewportInfos, keeps views that fail IsTopDownView and records the result in
    /// IsTopDown; only plain View objects and schedules, matched by exact type, are skipped.
    /// </summary>
    public static List<ViewportCandidate> GetViewportCandidates(ViewSheet sheet, bool sort)
    {
        var options = new List<ViewportCandidate>();
        
        foreach (var item in sheet.GetAllViewports())
        {
            var vp = sheet.Document.GetElement(item) as Viewport;
            if (vp == null)
            {
                continue;
            }

            View view = sheet.Document.GetElement(vp.ViewId) as View;
            // Skip plain views and schedules
            if (view == null || view.GetType() == typeof (View) || view.GetType() == typeof (ViewSchedule))
            {
                continue;
            }
            
            var Is3D = IsTopDownView(view);
            
            var candidate = new ViewportCandidate
            {
                Viewport = vp,
                ViewportIdValue = ElementIdConverter.ToLong(vp.Id),
                IsTopDown = Is3D,
                Area = -1,
                View = view
            };

            options.Add(candidate);
        }

        // Ranking runs only when requested and there is more than one candidate; otherwise Area
        // stays -1.
        if (options.Count > 1 && sort)
        {
            foreach (var option in options)
            {
                var viewOut = option.Viewport.GetBoxOutline();
                var vpPrintHeight = viewOut.MaximumPoint - viewOut.MinimumPoint;
                // Squared diagonal of the sheet box: 0.5 by 0.3 ft gives 0.25 + 0.09 = 0.34.
                option.Area = (vpPrintHeight.X * vpPrintHeight.X) + (vpPrintHeight.Y * vpPrintHeight.Y);
            }
            // Descending order: top-down candidates come before the others, and within each group
            // larger Area comes first.
            options.Sort((a, b) =>
            {
                var cmp = b.IsTopDown.CompareTo(a.IsTopDown);
                return cmp != 0 ? cmp : b.Area.CompareTo(a.Area);
            });
        }
        return options;
    }
}
