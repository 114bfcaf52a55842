/*
 * Reads the viewports on a Revit sheet and works out, for each qualifying view, how sheet
 * coordinates in meters map to model coordinates. It then exports the sheet as DWFX and packs the
 * sheet bounds, one chosen viewport's mapping and the full viewport list into a DbeSheetFile.
 * CreateSheetFile drives the flow: BuildViewportInfos, then ValidateViewports to adjust print
 * settings before the export, then title-block bounds with a fallback to the sheet outline, then
 * the export, and finally the viewport choice. CollectViewportCandidates runs on its own and lists
 * viewports, optionally sorted with the largest first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;

public sealed class SheetViewportExporter {

    /// <summary>
    /// One viewport's sheet rectangle (Min/Max, in meters) and its mapping to the model: a sheet
    /// point (U, V) lands at Origin + U·UVec + V·VVec, with vector components stored in (Y, Z, X)
    /// order.
    /// </summary>
    public class ViewportInfo {
        public Viewport VP;
        public View Target;
        public bool Selected;
        public UV Min, Max;
        public XYZ Origin, UVec, VVec;

        /// <summary>
        /// Sheet-space area in square meters; CreateSheetFile uses it to fall back to the largest
        /// viewport.
        /// </summary>
        public double GetArea() => (Max.U - Min.U) * (Max.V - Min.V);

        /// <summary>
        /// Builds a "VP" element. The origin is shifted by project2Dbe converted to an XYZ, and
        /// "selected" is written only when it is true.
        /// </summary>
        public System.Xml.Linq.XElement GetXml(byte[] salt, Vector32 project2Dbe) {
            var result = new XElement("VP");
            result.SetAttributeValue("min", UnitConverter.FormatUV(Min));
            result.SetAttributeValue("max", UnitConverter.FormatUV(Max));
            result.SetAttributeValue("name", ReplacementTable.ApplyReplacements(Target.Name, ResourceStringLoader.LookupString(1372535153)));
            result.SetAttributeValue("guid", Target.UniqueId);
            result.SetAttributeValue("origin", UnitConverter.FormatXYZ(Origin + PointConverter.ToXYZ(project2Dbe)));
            result.SetAttributeValue("uVec", UnitConverter.FormatXYZ(UVec));
            result.SetAttributeValue("vVec", UnitConverter.FormatXYZ(VVec));
            if (Selected)
                result.SetAttributeValue("selected", Selected);
            return result;
        }
    }

    /// <summary>
    /// The Area field keeps its -1 default unless CollectViewportCandidates sorts the list; once
    /// set, it holds the squared diagonal.
    /// </summary>
    public sealed class ViewportCandidate {
        public Viewport Viewport;
        public long ViewportId;
        public View View;
        public bool HasPlanView;
        public double Area = -1;
    }
    /// <summary>
    /// Accepts views whose view direction has a Z component above 0.99 and that have a level, plus
    /// every elevation, section and detail view. For example, a top-down view with no GenLevel is
    /// rejected.
    /// </summary>
    internal static bool IsPlanView(View view) {
        if (view.ViewDirection.Z > 0.99 && view.GenLevel != null) return true;
        if (view.ViewType == ViewType.Elevation) return true;
        if (view.ViewType == ViewType.Section) return true;
        return view.ViewType == ViewType.Detail;
    }
    /// <summary>
    /// Skips anything that doesn't resolve to a Viewport and View, and also skips views of exactly
    /// the base View type or of ViewSchedule.
    /// </summary>
    public static List<ViewportCandidate> CollectViewportCandidates(ViewSheet vs, bool sortList) {
        List<ViewportCandidate> vpList = new List<ViewportCandidate>();
        foreach (var vpid in vs.GetAllViewports().ToArray()) {
            var vp = vs.Document.GetElement(vpid) as Viewport;
            if (vp == null) continue;
            var view = vs.Document.GetElement(vp.ViewId) as View;
            if (view == null) continue;
            if (view.GetType() == typeof(View)) continue;
            if (view.GetType() == typeof(ViewSchedule)) continue;
            bool top = IsPlanView(view);
            vpList.Add(new ViewportCandidate() {Viewport = vp, ViewportId = vp.Id.ToLong(), HasPlanView = top, View = view});
        }
        // Sorting needs at least two candidates and sortList. The key is the squared diagonal of
        // the outline, so a 2×1 ft box scores 5, and the list is ordered largest first.
        if (vpList.Count > 1 && sortList) {
            foreach (var candidate in vpList) {
                var box = candidate.Viewport.GetBoxOutline();
                var diagonal = box.MaximumPoint - box.MinimumPoint;
                candidate.Area = diagonal.X * diagonal.X + diagonal.Y * diagonal.Y;
            }
            vpList.Sort((a, b) => b.Area.CompareTo(a.Area));
        }
        return vpList;
    }
    /// <summary>
    /// Only views accepted by IsPlanView get an entry. Each entry is built in meters. If bounds is
    /// given and at least one entry was made, bounds is overwritten with the sheet outline.
    /// </summary>
    public static List<ViewportInfo> BuildViewportInfos(ViewSheet vs, BoundingBoxUV bounds = null) {
        const double ftInM = 0.3048;
        // Inset of 0.01 ft (0.003048 m) applied to each side of the viewport box. For example, a
        // minimum X of 1 ft becomes 0.3048 + 0.003048 = 0.307848 m.
        const double r = 0.01 * ftInM;
        List<ViewportInfo> result = new List<ViewportInfo>();
        bool addBounds = false;
        foreach (var vpid in vs.GetAllViewports()) {
            var vp = vs.Document.GetElement(vpid) as Viewport;
            if (vp == null) continue;
            var view = vs.Document.GetElement(vp.ViewId) as View;
            if (view == null) continue;
            if (!IsPlanView(view)) continue;

            var vpBox = vp.GetBoxOutline();
            double ox = vpBox.MinimumPoint.X * ftInM + r, oy = vpBox.MinimumPoint.Y * ftInM + r;
            var vpMin = new UV(ox, oy);
            double ox2 = vpBox.MaximumPoint.X * ftInM - r, oy2 = vpBox.MaximumPoint.Y * ftInM - r;
            var vpMax = new UV(ox2, oy2);

            // The view outline is converted to meters and then multiplied by view.Scale. At a
            // scale of 100, an extent of 0.2 m becomes 20 m.
            var crop = UnitConverter.FeetToMeters(view.Outline);
            
           
            crop.Min *= view.Scale;
            crop.Max*=view.Scale;

            var o = UnitConverter.FeetToMeters(view.Origin);
            var u = view.RightDirection;
            var v = view.UpDirection;

            var angle = vp.Rotation;

            // The model extent lying along the sheet's horizontal axis: the crop width when the
            // viewport is unrotated, and the crop height when it is turned either way.
            double vcPx = angle == ViewportRotation.None ? crop.Max.U - crop.Min.U : crop.Max.V - crop.Min.V;

            // Model meters per sheet meter. For example, 20 m across a 0.2 m wide viewport gives
            // 100.
            double cPxPerDu = vcPx / (vpMax - vpMin).U;

            // Moves p to the model point at the viewport's lower-left sheet corner, and turns u
            // and v to follow the sheet's right and up directions. Counterclockwise takes the
            // crop's (max U, min V) corner, and clockwise takes its (min U, max V) corner.
            var p = o;
            switch (angle) {
                case ViewportRotation.Counterclockwise: // CCW
                    p += u * crop.Max.U;
                    p += v * crop.Min.V;
                    (u, v) = (v, -view.RightDirection);
                    break;
                case ViewportRotation.Clockwise: // CW
                    p += u * crop.Min.U;
                    p += v * crop.Max.V;
                    (u, v) = (-v, view.RightDirection);
                    break;
                default: // None
                    p += u * crop.Min.U;
                    p += v * crop.Min.V;
                    break;
            }

            // After scaling, one sheet meter along U or V corresponds to a model step of u or v.
            u *= cPxPerDu;
            v *= cPxPerDu;

            // Chooses the origin so that the sheet point vpMin maps exactly onto p.
            o = p - vpMin.U * u - vpMin.V * v;
            
            // The height combines the bottom clip plane offset with the level's project elevation,
            // both converted to meters. If there is no offset, the level elevation is used alone.
            // Views without a GenLevel keep the Z of the projected origin.
            var level = RevitHelpers.GetPlanViewOffset(view, PlanViewPlane.BottomClipPlane);
            if (view != null && view.GenLevel != null) {
                if (level != null) {
                    level = UnitConverter.FeetToMeters(level.Value) + UnitConverter.FeetToMeters(view.GenLevel.ProjectElevation);
                }
                var l = level ?? UnitConverter.FeetToMeters(view.GenLevel.ProjectElevation);

                o = new XYZ(o.X, o.Y, l);

            }
            // Each vector is reordered from (X, Y, Z) to (Y, Z, X), so the model height ends up in
            // the middle component.
            result.Add(new ViewportInfo {
                Origin = new XYZ(o.Y, o.Z, o.X),
                UVec = new XYZ(u.Y, u.Z, u.X),
                VVec = new XYZ(v.Y, v.Z, v.X),
                Min = vpMin,
                Max = vpMax,
                Target = view,
                VP = vp
            });
            addBounds = true;
        }
        if (addBounds && bounds != null) {
            var o = UnitConverter.FeetToMeters(vs.Outline);
            bounds.Min = o.Min;
            bounds.Max = o.Max;
        }
        return result;
    }
    /// <summary>
    /// Builds the viewport infos and applies print settings before exporting. It then measures the
    /// sheet through its title blocks and chooses the viewport whose mapping goes into the file.
    /// viewportLevel is set only when a viewport is chosen, its view has a level and _3dSheets is
    /// true.
    /// </summary>
    public static Calbedex.Plugins.Revit.DbeSheetFile CreateSheetFile(
        Document document, string arsFolder, string revitFileName, ViewSheet vs,
        byte[] salt, long? preferedViewportId, string revitFilePath, out Level viewportLevel, bool _3dSheets) {
        var viewportInfos = BuildViewportInfos(vs);
        ValidateViewports(document, viewportInfos);
        // Title block family instances owned by the sheet view.
        var collector = new FilteredElementCollector(document, vs.Id)
            .OfCategory(BuiltInCategory.OST_TitleBlocks)
            .OfClass(typeof(FamilyInstance));
        // The bounds start inverted at ±float.MaxValue, so the first box merged replaces them.
        // HasMaxBounds detects when no box was ever merged.
        var bounds = new BoundingBoxUV(float.MaxValue, float.MaxValue, -float.MaxValue, -float.MaxValue);
        bool valid = true;
        foreach (FamilyInstance gi in collector) {
            // A null entry or an exception while reading a bounding box stops the merge and forces
            // the fallback below.
            if (gi == null) {
                valid = false;
                break;
            }
            try {
                var box = gi.get_BoundingBox(vs);
                bounds.Min = new UV(Math.Min(bounds.Min.U, box.Min.X), Math.Min(bounds.Min.V, box.Min.Y));
                bounds.Max = new UV(Math.Max(bounds.Max.U, box.Max.X), Math.Max(bounds.Max.V, box.Max.Y));
            } catch (Exception e) {
                Logger.LogError("bounds of "+gi.Name+" exception: "+e.Message, null);
                valid = false;
                break;
            }
        }
        // Falls back to the sheet outline when there are no title blocks, no box was merged, or
        // the merge failed. The bounds stay in feet here and are converted when the file is built.
        if (!collector.Any() || HasMaxBounds(bounds) || !valid) {
            bounds.Min = vs.Outline.Min;
            bounds.Max = vs.Outline.Max;
        }
        var dwfxOptions = new DWFXExportOptions() {
            CropBoxVisible = false,
            ExportingAreas = true,
            ExportObjectData = false,
            ImageFormat = DWFImageFormat.Lossless,
            StopOnError = false,
            PortraitLayout = (bounds.Max - bounds.Min).U < (bounds.Max - bounds.Min).V,
            PaperFormat = ExportPaperFormat.Default,
            ImageQuality = DWFImageQuality.High
        };
        ViewExporter.ExportView(document, arsFolder, revitFileName, vs, dwfxOptions);

        // Defaults used when no viewport is chosen: the origin at zero, U along model X, and V
        // along negative model Z.
        XYZ o = XYZ.Zero, u = new XYZ(1, 0, 0), v = new XYZ(0, 0, -1);
        double? planeHeight = null;
        double bestArea = 0;

        ViewportInfo best = null;
        // A viewport is chosen only when a nonzero id is given. A viewport with that id wins
        // straight away. Otherwise the largest-area viewport seen so far is kept, so when no id
        // matches, the largest overall is used.
        if (preferedViewportId != null && preferedViewportId.Value!=0) {
            foreach (var vp1 in viewportInfos) {
                if (vp1.VP.Id.ToLong() == preferedViewportId.Value) {
                    best = vp1;
                    break;
                }
                if (vp1.GetArea() > bestArea) {
                    best = vp1;
                    bestArea = vp1.GetArea();
                }
            }
            if (best != null) {
                o = best.Origin;
                u = best.UVec;
                v = best.VVec;
                planeHeight = best.Target.GenLevel != null && _3dSheets ? UnitConverter.FeetToMeters(best.Target.GenLevel.ProjectElevation) : (double?)null;
                viewportLevel = best.Target.GenLevel != null && _3dSheets ? best.Target.GenLevel : null;
                // Marks the chosen viewport so that GetXml writes its "selected" attribute.
                best.Selected = true;
            } else {
                viewportLevel = null;
            }
        } else {
            viewportLevel = null;
        }

        // The bounds are converted to meters here. The sheet number and name pass through
        // ReplacementTable with a looked-up string before they are stored.
        return new Calbedex.Plugins.Revit.DbeSheetFile(
            revitFileName, vs.UniqueId,
            UnitConverter.FeetToMeters(bounds), o, u, v, planeHeight,
            salt, ReplacementTable.ApplyReplacements(vs.SheetNumber, ResourceStringLoader.LookupString(1372535153))) {
            Viewports = viewportInfos,
            qrm = true,
            qrn = ReplacementTable.ApplyReplacements(vs.Name, ResourceStringLoader.LookupString(1372535153)),
            qro = revitFilePath
        };
    }

    /// <summary>
    /// True only when all four corners still hold their initial ±float.MaxValue values, within
    /// 1E-9.
    /// </summary>
    private static bool HasMaxBounds(BoundingBoxUV bounds) {
        if (Math.Abs(bounds.Min.U - float.MaxValue) < 1E-9)
            if (Math.Abs(bounds.Min.V - float.MaxValue) < 1E-9)
                if (Math.Abs(bounds.Max.U + float.MaxValue) < 1E-9)
                    if (Math.Abs(bounds.Max.V + float.MaxValue) < 1E-9)
                        return true;
        return false;
    }

    /// <summary>
    /// Calls EnableHiddenLines on the document if any viewport's view uses the Realistic or
    /// RealisticWithEdges display style, and DisableHiddenLines otherwise.
    /// </summary>
    public static void ValidateViewports(Document document, List<ViewportInfo> viewportInfos) {
        if (viewportInfos.Any(vp => vp.Target.DisplayStyle == DisplayStyle.Realistic || vp.Target.DisplayStyle == DisplayStyle.RealisticWithEdges)) {
            PrintSettingsHelper.EnableHiddenLines(document);
        } else {
            PrintSettingsHelper.DisableHiddenLines(document);
        }
    }
}
