/*
 * Turns a Revit sheet's viewports into placement data and wraps them in a DbeSheetFile.
 * GetViewportsInfo takes each plan-like view (by IsPlan), converts the viewport's sheet box from
 * feet to metres, and maps it onto the view's model origin and axes, allowing for viewport
 * rotation and view scale. CreateDbe calls it, logs whether any view is realistic, sizes the paper
 * from title block bounding boxes or the sheet outline, and applies DWFX export options through
 * CsAPI. It then picks a target viewport whose origin and axes become the file's frame.
 * GetScheduledViewports is a separate listing that can sort the viewports by kind and size.
 */
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core;
using Calbedex.Plugins.Revit.Dbe.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calbedex.Plugins.Revit.Dbe
{
    public sealed class JsonProjectFolder
    {
        /// <summary>
        /// Passed to Salted for every view title, sheet name and sheet number this class writes
        /// out.
        /// </summary>
        private const string NameSalt = "NAME_SALT_PLACEHOLDER";

        /// <summary>
        /// Placement of one viewport: Min/Max is its sheet box in metres, inset slightly, and
        /// Origin, UVec and VVec map sheet points into model space, with components stored in (Y,
        /// Z, X) order.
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
            /// Area of the Min/Max box, used by CreateDbe to find the largest viewport. E.g. Min
            /// (0.1, 0.1) and Max (0.5, 0.3) give 0.4 * 0.2 = 0.08.
            /// </summary>
            public double GetArea()
            {
                return (Max.U - Min.U) * (Max.V - Min.V);
            }

            /// <summary>
            /// Writes the fields as attributes of one element. Only the origin is shifted by the
            /// project2Dbe offset; the axes are directions and are written as they are.
            /// </summary>
            public System.Xml.Linq.XElement GetXml(byte[] salt, CsTransform project2Dbe)
            {
                var xml = new System.Xml.Linq.XElement("ViewportInfo");
                xml.SetAttributeValue("Min", Min.ToDataString());
                xml.SetAttributeValue("Max", Max.ToDataString());
                xml.SetAttributeValue("Title", Target.Name.Salted(NameSalt));
                xml.SetAttributeValue("ViewUID", Target.UniqueId);
                xml.SetAttributeValue("Origin", (Origin + project2Dbe.GetOffset()).ToDataString());
                xml.SetAttributeValue("UVec", UVec.ToDataString());
                xml.SetAttributeValue("VVec", VVec.ToDataString());
                // The attribute is added only for the chosen viewport, so other viewports carry no
                // Selected attribute.
                if (Selected)
                    xml.SetAttributeValue("Selected", Selected);
                return xml;
            }
        }

        /// <summary>
        /// Entry returned by GetScheduledViewports; Area stays -1 unless sorting computed it.
        /// </summary>
        public sealed class SheetViewport
        {
            public Viewport Viewport;

            public View View;

            public long Id;

            public bool IsPlan;

            public double Area;
        }

        /// <summary>
        /// Gets the viewports of the revit sheet
        /// </summary>
        /// <param name="sheet">The revit sheet</param>
        /// <param name="filterViewports">If true and there is more than one viewport, sorts the viewports by area, largest first</param>
        public static List<SheetViewport> GetScheduledViewports(ViewSheet sheet, bool filterViewports)
        {
            var viewPorts = new List<SheetViewport>();

            foreach (var id in sheet.GetAllViewports().ToArray())
            {
                // Ids that do not resolve to a Viewport, or whose view is not a View, are skipped.
                if (!(sheet.Document.GetElement(id) is Viewport vp)) continue;

                if (!(sheet.Document.GetElement(vp.ViewId) is View v)) continue;
                // These are exact type checks. Plain View instances and schedules are dropped,
                // while View subclasses such as plans or sections pass.
                if (v.GetType() == typeof(View) || v.GetType() == typeof(Autodesk.Revit.DB.ViewSchedule)) continue;

                bool isPlan = IsPlan(v);
                viewPorts.Add(new SheetViewport {
                    Viewport = vp,
                    Id = vp.Id.Id(),
                    IsPlan = isPlan,
                    Area = -1.0,
                    View = v
                });
            }

            // Sorting needs the flag and at least two entries. Otherwise the list keeps the
            // sheet's order and every Area stays -1.
            if (viewPorts.Count > 1 && filterViewports)
            {
                foreach (var vpInfo in viewPorts)
                {
                    var bounds = vpInfo.Viewport.GetBoxOutline();
                    var size = bounds.MaximumPoint - bounds.MinimumPoint;

                    // This is the squared diagonal of the outline, not its width times height, and
                    // serves only as a sort key. E.g. a 3 by 4 box gives 9 + 16 = 25.
                    vpInfo.Area = size.X * size.X + size.Y * size.Y;
                }

                // Non-plan views (false) sort before plan views; among views of the same kind,
                // larger areas come first. The area is only compared when the kinds are equal.
                viewPorts.Sort((a, b) => {
                    int compare = 0;
                    compare += a.IsPlan.CompareTo(b.IsPlan);
                    if (compare == 0)
                        compare = b.Area.CompareTo(a.Area);
                    return compare;
                });
            }

            return viewPorts;
        }

        /// <summary>
        /// A view counts as plan-like when its ViewDirection.Z exceeds 0.99 and it has a level.
        /// Every elevation, section and detail view also counts, whatever its direction.
        /// </summary>
        internal static bool IsPlan(View v) =>
            (v.ViewDirection.Z > 0.99 && v.GenLevel != null) ||
            v.ViewType == ViewType.Elevation || v.ViewType == ViewType.Section ||
            v.ViewType == ViewType.Detail;

        /// <summary>
        /// Builds one ViewportInfo per viewport whose view passes IsPlan. When at least one is
        /// built and targetUV is given, targetUV is overwritten with the sheet outline.
        /// </summary>
        public static List<ViewportInfo> GetViewportsInfo(ViewSheet sheet, BoundingBoxUV targetUV)
        {
            var viewports = new List<ViewportInfo>();
            bool anyGood = false;
            foreach (var id in sheet.GetAllViewports())
            {
                if (!(sheet.Document.GetElement(id) is Viewport viewport)) continue;

                if (!(sheet.Document.GetElement(viewport.ViewId) is View targetView)) continue;

                if (IsPlan(targetView))
                {
                    var outline = viewport.GetBoxOutline();

                    // Inset of 1e-2 feet, converted to metres, applied on every side so Min/Max
                    // lie just inside the viewport outline.
                    double offset = 1.0e-02 * 0.3048;
                    // 0.3048 converts feet to metres. E.g. an outline minimum X of 1.0 ft gives
                    // 0.3048 + 0.003048 = 0.307848.
                    double minU = outline.MinimumPoint.X * 0.3048 + offset;
                    double minV = outline.MinimumPoint.Y * 0.3048 + offset;
                    var uvIN = new UV(minU, minV);
                    double maxU = outline.MaximumPoint.X * 0.3048 - offset;
                    double maxV = outline.MaximumPoint.Y * 0.3048 - offset;
                    var uvOUT = new UV(maxU, maxV);

                    // The view outline is multiplied by the view Scale, so e.g. a width of 0.5 at
                    // scale 100 becomes 50.
                    var bounds = targetView.Outline.ToDataBUV();
                    bounds.Min *= targetView.Scale;
                    bounds.Max *= targetView.Scale;

                    var vOrigin = targetView.Origin.ToDataXYZ();
                    var vUvec = targetView.RightDirection;
                    var vVvec = targetView.UpDirection;
                    var rotation = viewport.Rotation;
                    // In a quarter-turned viewport the view's V extent runs along the sheet's
                    // horizontal axis, so that extent is matched against the sheet width.
                    double uv = rotation == ViewportRotation.None ? bounds.Max.U - bounds.Min.U : bounds.Max.V - bounds.Min.V;
                    // Model units per sheet unit, e.g. a view width of 30 over a sheet width of
                    // 0.3 gives 100.
                    double scale = uv / (uvOUT.U - uvIN.U);

                    var o = vOrigin;
                    // Moves the origin to the view corner that lands at the viewport's lower-left
                    // on the sheet. It also swaps or negates the axes so that U and V follow the
                    // rotated viewport.
                    switch (rotation)
                    {
                        case ViewportRotation.Clockwise: o += vUvec * bounds.Max.U + vVvec * bounds.Min.V; vUvec = vVvec; vVvec = -targetView.RightDirection; break;
                        case ViewportRotation.Counterclockwise: o += vUvec * bounds.Min.U + vVvec * bounds.Max.V; vUvec = -vVvec; vVvec = targetView.RightDirection; break;
                        case ViewportRotation.None: o += vUvec * bounds.Min.U + vVvec * bounds.Min.V; break;
                    }
                    vUvec *= scale;
                    vVvec *= scale;
                    // Backs off by the inset Min so that sheet point (u, v) maps to vOrigin + u *
                    // vUvec + v * vVvec.
                    vOrigin = o - uvIN.U * vUvec - uvIN.V * vVvec;
                    // When the view has a level, Z becomes the bottom clip offset plus the level
                    // elevation, or the level elevation alone if there is no offset.
                    double? targetElevation = targetView.GetViewRangeOffset(PlanViewPlane.BottomClipPlane);
                    if (targetView != null && targetView.GenLevel != null)
                    {
                        if (targetElevation.HasValue)
                            targetElevation = targetElevation.Value.ToDataZ() + targetView.GenLevel.ProjectElevation.ToDataZ();
                        vOrigin = new XYZ(vOrigin.X, vOrigin.Y, targetElevation ?? targetView.GenLevel.ProjectElevation.ToDataZ());
                    }

                    // Components are reordered to (Y, Z, X) for the output frame, while Min/Max
                    // keep the inset sheet box in metres.
                    viewports.Add(new ViewportInfo {
                        Origin = new XYZ(vOrigin.Y, vOrigin.Z, vOrigin.X),
                        UVec = new XYZ(vUvec.Y, vUvec.Z, vUvec.X),
                        VVec = new XYZ(vVvec.Y, vVvec.Z, vVvec.X),
                        Min = uvIN,
                        Max = uvOUT,
                        Target = targetView,
                        VP = viewport
                    });

                    anyGood = true;
                }
            }
            if (anyGood && targetUV != null)
            {
                var bbox = sheet.Outline.ToDataBUV();
                // BB of sheet / sheet file is our target.
                targetUV.Min = bbox.Min;
                targetUV.Max = bbox.Max;
            }
            return viewports;
        }

        /// <summary>
        /// True when the box still holds the float.MaxValue/MinValue start values from CreateDbe,
        /// meaning no title block widened it.
        /// </summary>
        private static bool HasNoBounds(BoundingBoxUV bounds)
        {
            if (Math.Abs(bounds.Min.U - float.MaxValue) < 1e-9 &&
                Math.Abs(bounds.Min.V - float.MaxValue) < 1e-9 &&
                Math.Abs(bounds.Max.U - float.MinValue) < 1e-9 &&
                Math.Abs(bounds.Max.V - float.MinValue) < 1e-9)
                return true;
            return false;
        }

        /// <summary>
        /// Makes one of two log calls, depending on whether any target view uses the Realistic or
        /// RealisticWithEdges display style.
        /// </summary>
        public static void LogPrintViewports(Document doc, List<ViewportInfo> viewports)
        {
            if (viewports.Any(m => m.Target.DisplayStyle == DisplayStyle.Realistic || m.Target.DisplayStyle == DisplayStyle.RealisticWithEdges))
                CsLogger.LogRealisticViewports(doc);
            else
                CsLogger.LogNoRealisticViewports(doc);
        }

        /// <summary>
        /// Builds the sheet file from the viewport placements, paper bounds, DWFX setup and a
        /// chosen viewport frame. primaryLevel is set only when a target is found and
        /// addViewportsElevation is true, and it is null if that view has no level.
        /// </summary>
        public static DbeSheetFile CreateDbe(Document doc, string company, string project, ViewSheet sheet, byte[] salt, long? targetViewQID, string jsonFragment, out Level primaryLevel, bool addViewportsElevation)
        {
            primaryLevel = null;
            var viewports = GetViewportsInfo(sheet, null);
            LogPrintViewports(doc, viewports);

            var paperBoundaries = new FilteredElementCollector(doc, sheet.Id)
                .OfCategory(BuiltInCategory.OST_TitleBlocks)
                .OfClass(typeof(FamilyInstance));

            // Starts inverted so that the first title block's box replaces it; HasNoBounds detects
            // when nothing changed it.
            var bounds = new BoundingBoxUV(float.MaxValue, float.MaxValue, float.MinValue, float.MinValue);
            bool success = true;
            foreach (FamilyInstance fi in paperBoundaries)
            {
                // A null entry or a bounding box failure stops the union and forces the
                // sheet-outline fallback below.
                if (fi == null)
                {
                    success = false;
                    break;
                }

                try
                {
                    var srcBounds = fi.get_BoundingBox(sheet);

                    bounds.Min = new UV(Math.Min(bounds.Min.U, srcBounds.Min.X), Math.Min(bounds.Min.V, srcBounds.Min.Y));
                    bounds.Max = new UV(Math.Max(bounds.Max.U, srcBounds.Max.X), Math.Max(bounds.Max.V, srcBounds.Max.Y));
                }
                catch(Exception e)
                {
                    DalLog.HandleException("Cannot get boundingboard for component " + fi.Name + Environment.NewLine + e.Message, null);
                    success = false;
                    break;
                }
            }
            // Falls back to the sheet outline when there is no title block, none widened the box,
            // or one failed.
            if (!paperBoundaries.Any() || HasNoBounds(bounds) || !success)
            {
                bounds.Min = sheet.Outline.Min;
                bounds.Max = sheet.Outline.Max;
            }
            // Paper counts as portrait only when taller than wide; e.g. size (0.84, 0.59) is
            // landscape.
            UV size = bounds.Max - bounds.Min;
            DWFXExportOptions options = new DWFXExportOptions {
                CropBoxVisible = false,
                ExportingAreas = true,
                ExportObjectData = false,
                ImageFormat = DWFImageFormat.Lossless,
                StopOnError = false,
                PortraitLayout = size.U < size.V,
                PaperFormat = ExportPaperFormat.Default,
                ImageQuality = DWFImageQuality.High
            };

            CsAPI.SetSheetSetupToExportView(doc, company, project, sheet, options);

            // Default frame when no viewport is chosen: origin at zero, U along X and V along -Z.
            var originDWF = XYZ.Zero;
            var uAxis = new XYZ(1.0, 0.0, 0.0);
            var vAxis = new XYZ(0.0, 0.0, -1.0);

            double? initLevelElevation = null;
            double maxArea = 0.0;
            ViewportInfo targetViewport = null;
            // A target is sought only for a present, non-zero id. Otherwise the defaults stay and
            // no viewport is marked Selected.
            if (targetViewQID.HasValue && targetViewQID.Value != 0)
            {
                // An id match wins at once and ends the search. Until then the largest viewport
                // seen so far is kept, so without a match the largest one is used; a zero-area
                // viewport is never picked this way.
                foreach (var info in viewports)
                {
                    if (info.VP.Id.Id() == targetViewQID.Value)
                    {
                        targetViewport = info;
                        break;
                    }
                    if (info.GetArea() > maxArea)
                    {
                        targetViewport = info;
                        maxArea = info.GetArea();
                    }
                }

                if (targetViewport != null)
                {
                    originDWF = targetViewport.Origin;
                    uAxis = targetViewport.UVec;
                    vAxis = targetViewport.VVec;
                    // A level elevation is passed on only when the view has a level and
                    // addViewportsElevation is set.
                    initLevelElevation = targetViewport.Target.GenLevel != null && addViewportsElevation ? targetViewport.Target.GenLevel.ProjectElevation.ToDataZ() : (double?)null;
                    primaryLevel = addViewportsElevation ? targetViewport.Target.GenLevel : null;
                    // Marks the chosen viewport so that GetXml writes Selected for it.
                    targetViewport.Selected = true;
                }
            }

            // jsonFragment ends up as PdfStorageKey; the frame is either the chosen viewport's or
            // the default one.
            return new DbeSheetFile(project, sheet.UniqueId, bounds.ToDataBUV(), originDWF, uAxis, vAxis, level: initLevelElevation, salt, sheet.SheetNumber.Salted(NameSalt)) {
                Viewports = viewports,
                IncludeViewports = true,
                Title = sheet.Name.Salted(NameSalt),
                PdfStorageKey = jsonFragment
            };
        }
    }
}
