/*
 * Exports Revit views and sheets into a per-command folder and records each produced file as an
 * item in an ExportState, flagging at most one item as the main file. ExportCalbedexView writes
 * the 3D model file, computes an oriented bounding box from the exported points, and stores the
 * progress tracker and origin holder that the later 3D steps (AddView3DItem, AddExportedView)
 * reuse. ExportSheet runs the PDF path, which analyses pages, drops empty output, and names,
 * prints and places each sheet or view. Document access is tied to the thread that set the
 * document.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;

internal sealed partial class SheetExporter
{
    public sealed partial class ExportSession : ExportMethodBase<ViewContext>
    {
        /// <summary>
        /// Registers the logger hook and binds the document to the constructing thread, so later
        /// GetDocument calls must come from that same thread.
        /// </summary>
        public ExportSession(Document doc)
            : base(DefaultValueFactory.CreateDefault(), DefaultValueFactory.CreateEmpty())
        {
            ExportHooks.RegisterLogger(Logger.LogCall);
            SetDocument(doc);
        }

        /// <summary>
        /// Calling this again rebinds ownership to whichever thread calls it, so moving the session
        /// to another thread means calling it from that thread first.
        /// </summary>
        public void SetDocument(Document doc)
        {
            ownerThread = Thread.CurrentThread;
            document = doc;
        }

        /// <summary>
        /// Every exporter step goes through this guard, except CollectRooms, which reads the field
        /// directly and so skips the thread check.
        /// </summary>
        public Document GetDocument()
        {
            Thread curThread = Thread.CurrentThread;
            if (curThread != ownerThread)
            {
                throw new InvalidOperationException(StringTable.Get(-1738706184));
            }
            return document;
        }

        public override void Regenerate(ViewContext context)
        {
            GetDocument().Regenerate();
        }

        public override void AddView3DItem(ExportState state, ViewContext context, ExportOptions options)
        {
            // The model file is added only after a 3D item already exists in the state, so this
            // step depends on ExportCalbedexView running first.
            if (!state.Items.Exists(item => item is View3DItem))
            {
                return;
            }

            // A missing view id, or an id whose element is not a View3D, ends the step with
            // nothing added.
            int? viewId = context.GetViewId();
            View3D view3D = viewId.HasValue
                ? GetDocument().GetElement(ElementIds.Create(viewId.Value)) as View3D
                : null;
            if (view3D == null)
            {
                return;
            }

            // progressTracker and originHolder are the instances ExportCalbedexView created for
            // this view, so the model export continues that run's progress count and origin
            // offset.
            ExportItem exported = SheetExporter.ExportView3DModel(GetDocument(), state.Folder, progressTracker, view3D, originHolder);
            state.Items.Add(exported);
        }

        public override void AddSheetViewport(ExportState state, ViewContext context, SheetCommand command)
        {
            // TryParse leaves viewId at 0 when the command is null or its id is not an integer, so
            // the lookup then uses element id 0.
            int viewId;
            int.TryParse(command?.GetViewId(), out viewId);
            View view = GetDocument().GetElement(ElementIds.Create(viewId)) as View;
            ViewSheet sheet = view as ViewSheet;

            // The ViewItem comes from ExportSheetPdf, which appends its view items after printing;
            // without one this step adds nothing.
            ViewItem viewItem = state.Items.FirstOrDefault(item => item is ViewItem) as ViewItem;
            if (viewItem == null)
            {
                return;
            }

            if (sheet == null)
            {
                // A plain view is exported by itself with no sheet; a null result adds nothing.
                ExportItem exported = SheetExporter.ExportViewOnSheet(GetDocument(), view, viewItem, state.Folder, null);
                if (exported != null)
                {
                    state.Items.Add(exported);
                    return;
                }
            }
            else if (command != null)
            {
                if (command.GetViewportId().HasValue)
                {
                    // Both are direct casts, so a viewport id that does not resolve to a Viewport,
                    // or a viewport whose ViewId is not a View, throws instead of being skipped.
                    Viewport viewport = (Viewport)GetDocument().GetElement(ElementIds.Create(command.GetViewportId().Value));
                    View viewFromViewport = (View)GetDocument().GetElement(viewport.ViewId);
                    SheetViewItem sheetViewItem = SheetExporter.ExportViewOnSheet(GetDocument(), viewFromViewport, viewItem, state.Folder, sheet);
                    if (sheetViewItem != null)
                    {
                        state.Items.Add(sheetViewItem);
                    }
                }
            }
        }

        public override void AddTextExport(ExportState state, ViewContext context, ExportOptions options, ExportSettings settings)
        {
            // Any failure in the text export is logged and swallowed, so the rest of the export
            // continues without the text file.
            try
            {
                int? viewId = context.GetViewId();
                View3D view3D = viewId.HasValue
                    ? GetDocument().GetElement(ElementIds.Create(viewId.Value)) as View3D
                    : null;
                if (view3D == null)
                {
                    return;
                }

                // Text is written only when a 3D model item already exists; the options text is
                // encoded as UTF-8 and placed using the settings offset.
                if (state.Items.Exists(item => item is View3DItem))
                {
                    byte[] content = Encoding.UTF8.GetBytes(options.Text);
                    TextFile textFile = SheetExporter.WriteTextFile(GetDocument(), state.Folder, content, settings.Offset);
                    if (textFile != null)
                    {
                        state.Items.Add(textFile);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(StringTable.Get(-1738706242), e);
            }
        }

        public override void AddExportedView(ExportState state, ViewContext context, ExportOptions options, ExportSettings settings)
        {
            if (state.Items.Exists(item => item is View3DItem))
            {
                int? viewId = context.GetViewId();
                View3D view3D = viewId.HasValue
                    ? GetDocument().GetElement(ElementIds.Create(viewId.Value)) as View3D
                    : null;
                if (view3D == null)
                {
                    return;
                }

                int skippedCount;
                // skippedCount reports elements the model data export could not include; they are
                // only logged, and the exported item is still added.
                ExportItem exported = SheetExporter.ExportModelData(GetDocument(), state.Folder, progressTracker, view3D, settings.Offset, out skippedCount);
                if (skippedCount > 0)
                {
                    Logger.Error($"{StringTable.Get(-1738706322)}{skippedCount}{StringTable.Get(-1738706331)}", null);
                }
                if (exported != null)
                {
                    state.Items.Add(exported);
                }
            }
        }

        public override void AddCalloutView(ExportState state, ViewContext context, ExportOptions options, ExportSettings settings)
        {
            XYZ offset = new XYZ(settings.Offset.X, settings.Offset.Y, settings.Offset.Z);
            double scale;
            string calloutLog;
            int calloutStart, calloutEnd;
            // Unlike the other 3D steps, this one does not check for a 3D view or an existing
            // item, so whatever ExportCallouts returns is added; the out scale is not stored on
            // the state.
            CalloutItem callout = SheetExporter.ExportCallouts(GetDocument(), state.Folder, context.GetCalloutViews(), context.CalloutOptions, context.GetCalloutFilter(), out scale, out calloutLog, out calloutStart, out calloutEnd, offset);
            state.Items.Add(callout);
            // The callout log accumulates on the session-wide state across commands, while the
            // start and end markers are per command.
            SessionState.CalloutLog += calloutLog;
            state.CalloutStart = calloutStart;
            state.CalloutEnd = calloutEnd;
        }

        public override List<RoomInfo> CollectRooms()
        {
            try
            {
                List<RoomInfo> ret = new List<RoomInfo>();

                FilteredElementCollector col = new FilteredElementCollector(document);
                col.OfCategory(BuiltInCategory.OST_Rooms);
                // Returning early when nothing matches gives callers an empty list rather than
                // null.
                if (!col.Any())
                {
                    return ret;
                }

                // Only rooms placed on a level are kept, which is why room.Level.UniqueId can be
                // read without a level null check below.
                IEnumerable<Room> rooms = col
                    .Where(e => (e as Room)?.Level != null)
                    .Select(e => e as Room);
                ret.AddRange(rooms.Select(room =>
                {
                    RoomInfo info = new RoomInfo();
                    info.SetId(room?.UniqueId);
                    info.SetLevelId(room?.Level.UniqueId);
                    return info;
                }));

                return ret;
            }
            catch (Exception e)
            {
                // Any failure while collecting rooms yields an empty list, so callers cannot tell
                // "no rooms" from an error.
                Logger.Error(StringTable.Get(-1738706385), e);
                return new List<RoomInfo>();
            }
        }

        public override ExportResult ExportSheet(ExportState state, ViewContext context, SheetCommand command, ExportSettings settings)
        {
            string pdfInfo = string.Empty;
            // ExportSheetPdf fills pdfInfo and the state items; when it judged the output empty it
            // recorded the command id in SkippedViews.
            ExportSheetPdf(command, state, context, ref pdfInfo, settings);
            // A skipped command returns before its id, settings and PDF info are stamped onto the
            // state; both paths return null.
            if (SessionState.SkippedViews.ContainsKey(command.GetId()))
            {
                return null;
            }

            state.CommandId = command.GetId();
            state.SettingsGuid = settings.Guid;
            state.ViewUniqueId = null;
            state.PdfInfo = pdfInfo;
            return null;
        }

        public bool TryValidateName(string folder, string fileName, string name, int? viewId, string viewKey, out bool overwritten)
        {
            overwritten = false;
            return false;
        }

        public ExportResult ExportView3D(ExportState state, ViewSource source, string name)
        {
            ViewContext context = (ViewContext)source;
            int? viewId = context.GetViewId();
            View3D view3D = viewId.HasValue
                ? GetDocument().GetElement(ElementIds.Create(viewId.Value)) as View3D
                : null;
            if (view3D == null)
            {
                return null;
            }

            Logger.Info(StringTable.Get(-1738706459) + view3D.Name + StringTable.Get(-1738785545), null);

            string fileName = StringTable.Get(-1738706552);
            // The call writes state.Overwritten through its out parameter; a false result returns
            // a FAILED result with the view-not-found code.
            if (!TryValidateName(state.Folder, fileName, name, context.GetViewId(), context.GetViewKey(), out state.Overwritten))
            {
                return ExportResult.Create(Calbedex.Plugins.Core.Upload.RPC.Models.ExportStatus.FAILED, ErrorCodes.ViewNotFound, false, string.Empty);
            }

            NamedItem namedItem = new NamedItem(fileName);
            namedItem.IsMain = true;
            // Only one main item may exist per state; a second one throws with the command id and
            // both file names rather than replacing the first.
            if (state.Items.Any(item => item.IsMain))
            {
                throw new Exception($"{StringTable.Get(-1738706536)}{state.CommandId}{StringTable.Get(-1738706526)}{state.Items.First(item => item.IsMain).FileName}{StringTable.Get(-1738706604)}{namedItem.FileName}");
            }

            state.Items.Add(namedItem);
            state.MainFileName = namedItem.FileName;

            // The view element records the view name and its detail level for the view list on the
            // state.
            XElement viewElement = new XElement(StringTable.Get(-1738706591));
            viewElement.SetAttributeValue(StringTable.Get(-1738706591), view3D.Name);
            viewElement.SetAttributeValue(StringTable.Get(-1738706572), view3D.DetailLevel);
            state.ViewElements.Add(viewElement);
            state.ViewUniqueId = view3D.UniqueId;
            return null;
        }

        public override ExportResult ExportView3D(ExportState state, ViewContext context, string name, ExportOptions options, ExportSettings settings)
        {
            return ExportView3D(state, context, name);
        }

        public override ExportResult ExportCalbedexView(ExportState state, ViewContext context, ExportOptions options, ExportSettings settings)
        {
            // The state is marked as coming from Revit before anything else, even when no 3D view
            // is found.
            state.SetSource(DefaultValue.Revit);
            string boundsXml = null;
            XYZ offset = new XYZ(settings.Offset.X, settings.Offset.Y, settings.Offset.Z);

            int? viewId = context.GetViewId();
            View3D view3D = viewId.HasValue
                ? GetDocument().GetElement(ElementIds.Create(viewId.Value)) as View3D
                : null;

            int elementCount;
            if (view3D != null)
            {
                // These two fields are created fresh for each 3D export and are read later by
                // AddView3DItem and AddExportedView, so those steps depend on this one running
                // first.
                progressTracker = new ProgressTracker();
                Logger.Info(StringTable.Get(-1738706459) + view3D.Name + StringTable.Get(-1738785545), null);
                string fileName = StringTable.Get(-1738706686);
                originHolder = new OriginHolder(offset);

                PdfExporter exporter = new PdfExporter();
                exporter.Progress = progressTracker;
                double extent;
                List<XYZ> points = new List<XYZ>();
                // The exporter fills points with the exported geometry positions; they become the
                // input to ComputeOrientedBounds.
                elementCount = exporter.Export(GetDocument(), Path.Combine(state.Folder, fileName), false, true, view3D, out extent, points, 1f, offset, originHolder);
                if (originHolder.SkippedCount > 0)
                {
                    Logger.Error(StringTable.Get(-1738706322) + originHolder.SkippedCount.ToString() + StringTable.Get(-1738706670), null);
                }

                Logger.Info(StringTable.Get(-1738706744), null);
                string localBoundsXml;
                // Passing the negated offset lets the world bounds move the local center back by
                // the export offset before applying the settings origin and angle.
                ComputeOrientedBounds(points, -settings.Offset, 0.5, settings.Origin, settings.Angle, out localBoundsXml, out boundsXml);
                // A margin of 20 grows the view box on each side before the overlap test, so
                // near-misses with other models still count as overlapping.
                BoundsBox viewBounds = ParseBounds(boundsXml, 20d);

                Logger.Info(StringTable.Get(-1738706733), null);
                int overlapping = 0;
                int separate = 0;
                // Every other model in the project that has stored bounds is counted as
                // overlapping or separate; the model being exported is skipped by id, and
                // unparseable bounds are ignored.
                foreach (ModelInfo model in FeatureFlags.GetInstance().GetModelRegistry().GetModels(context.ProjectId))
                {
                    if (options.GetModelId() != model.GetId())
                    {
                        if (!string.IsNullOrEmpty(model?.GetBoundsXml()))
                        {
                            try
                            {
                                BoundsBox modelBounds = ParseBounds(model.GetBoundsXml(), 0d);
                                if (viewBounds.Intersects(modelBounds))
                                {
                                    overlapping++;
                                }
                                else
                                {
                                    separate++;
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }

                // The prompt appears only when other models exist and none overlap this view, for
                // example 3 separate and 0 overlapping; one overlap suppresses it.
                if (separate > 0 && overlapping == 0)
                {
                    TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxChoice? choice = MessageBoxHelper.Show(
                        Localizer.Get(StringTable.Get(-1738706802)),
                        string.Empty,
                        Localizer.Get(StringTable.Get(-1738706790)) + StringTable.Get(-1738784948) + Localizer.Get(StringTable.Get(-1738706853)),
                        Localizer.Get(StringTable.Get(-1738706829)),
                        Localizer.Get(StringTable.Get(-1738706913)));
                    if (choice == TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxChoice.First)
                    {
                        // Choosing the first button aborts this export with a REFILL_OPTIONS
                        // result so the options can be entered again; any other choice continues.
                        return ExportResult.Create(Calbedex.Plugins.Core.Upload.RPC.Models.ExportStatus.REFILL_OPTIONS, new ErrorCodes.MessageArgs(StringTable.Get(-1738706903), Array.Empty<object>()), false, string.Empty);
                    }
                }

                int count = progressTracker.GetCount();
                // The dialog is only a notice; the export continues and the count is still stored
                // on the item.
                if (count >= 16777216)
                {
                    TaskDialog.Show(StringTable.Get(-1738706894), StringTable.Get(-1738781633));
                }

                View3DItem view3DItem = new View3DItem(fileName, count, elementCount, extent, localBoundsXml);
                view3DItem.IsMain = true;
                if (state.Items.Any(item => item.IsMain))
                {
                    throw new Exception($"{StringTable.Get(-1738706536)}{state.CommandId}{StringTable.Get(-1738706526)}{state.Items.First(item => item.IsMain).FileName}{StringTable.Get(-1738706604)}{view3DItem.FileName}");
                }

                state.Items.Add(view3DItem);
                state.MainFileName = view3DItem.FileName;

                XElement viewElement = new XElement(StringTable.Get(-1738706591));
                viewElement.SetAttributeValue(StringTable.Get(-1738706591), view3D.Name);
                viewElement.SetAttributeValue(StringTable.Get(-1738706572), view3D.DetailLevel);
                state.ViewElements.Add(viewElement);
            }
            else
            {
                // Without a 3D view no file or item is produced, but the state fields below are
                // still set, with an empty unique id, null bounds and zero elements.
                elementCount = 0;
                Logger.Warning(StringTable.Get(-1738707003), null);
            }

            state.CommandId = options.GetId();
            state.ViewUniqueId = view3D != null ? view3D.UniqueId : string.Empty;
            state.BoundsXml = boundsXml;
            state.ElementCount = elementCount;
            return null;
        }

        /// <summary>
        /// Reads a bounds element holding center, size and angle attributes and returns an
        /// axis-aligned box around the rotated shape; the root name is compared lowercased and any
        /// other root throws.
        /// </summary>
        private static BoundsBox ParseBounds(string xml, double margin)
        {
            XElement element = XElement.Parse(xml);
            if (element.Name.LocalName.ToLower() != StringTable.Get(-1738706968))
            {
                throw new Exception(StringTable.Get(-1738706954) + xml);
            }

            Point3D center = Point3D.Parse(element.Attribute(StringTable.Get(-1738763454)).Value);
            // The margin is added twice per axis, once for each side; with margin 20, a size of
            // (10, 4, 6) becomes (50, 44, 46).
            Point3D size = Point3D.Parse(element.Attribute(StringTable.Get(-1738763433)).Value) + new Point3D(margin * 2d, margin * 2d, margin * 2d);
            // The angle is parsed with the invariant culture, matching how ComputeOrientedBounds
            // writes it.
            Rotation rotation = Rotation.FromAngle(double.Parse(element.Attribute(StringTable.Get(-1738760336)).Value, CultureInfo.InvariantCulture));

            Point3D[] corners = new Point3D[]
            {
                new Point3D(-size.X, -size.Y, -size.Z),
                new Point3D(-size.X, size.Y, size.Z),
                new Point3D(size.X, 0d, -size.Z),
                new Point3D(size.X, 0d, size.Z)
            };

            BoundsBox box = new BoundsBox();
            foreach (Point3D corner in corners)
            {
                // Corners are halved, since they were built from the full size, then rotated and
                // moved to the center before growing the box.
                box.Add(center + rotation.Apply(corner * 0.5));
            }
            return box;
        }

        /// <summary>
        /// Finds the smallest-footprint box around the points by turning them about the vertical
        /// axis, then writes it twice as XML: once in local coordinates and once moved by offset,
        /// rotated by angle and placed at origin.
        /// </summary>
        private static void ComputeOrientedBounds(List<XYZ> points, Point3D offset, double padding, Point3D origin, double angle, out string localXml, out string worldXml)
        {
            Point3D center = default(Point3D);
            double bestAngle = 0d;
            double bestWidth = double.MaxValue;
            double bestDepth = double.MaxValue;

            // Candidate angles run from 0 in 0.1 radian steps while below a quarter turn, which
            // gives 16 tries (0 to 1.5); a quarter turn is enough because a box rotated further
            // only swaps its sides.
            for (float step = 0f; step < Math.PI / 2; step += 0.1f)
            {
                Rotation rotation = Rotation.FromAngle(-step);
                Point2D min = new Point2D(double.MaxValue, double.MaxValue);
                Point2D max = new Point2D(double.MinValue, double.MinValue);
                foreach (XYZ point in points)
                {
                    // After rotation, X and Z form the footprint and Y is the height, so min and
                    // max track X and Z only.
                    Point3D rotated = rotation.Apply(new Point3D(point.X, point.Y, point.Z));
                    if (rotated.X < min.X)
                    {
                        min.X = rotated.X;
                    }
                    if (rotated.Z < min.Y)
                    {
                        min.Y = rotated.Z;
                    }
                    if (rotated.X > max.X)
                    {
                        max.X = rotated.X;
                    }
                    if (rotated.Z > max.Y)
                    {
                        max.Y = rotated.Z;
                    }
                }

                double width = max.X - min.X;
                double depth = max.Y - min.Y;
                // The smallest footprint area wins; the comparison is strict, so on a tie the
                // earlier angle is kept.
                if (width * depth < bestWidth * bestDepth)
                {
                    bestWidth = width;
                    bestDepth = depth;
                    bestAngle = step;
                    // The footprint center is found in rotated space and turned back by the same
                    // step, so center is in the points' own frame.
                    center = Rotation.FromAngle(step).Apply(new Point3D((min.X + max.X) / 2d, 0d, (min.Y + max.Y) / 2d));
                }
            }

            double maxY = double.MinValue;
            double minY = double.MaxValue;
            foreach (XYZ point in points)
            {
                if (point.Y < minY)
                {
                    minY = point.Y;
                }
                if (point.Y > maxY)
                {
                    maxY = point.Y;
                }
            }
            // Height is taken separately from the unrotated Y range because turning about the
            // vertical axis does not change it.
            center.Y = (maxY + minY) / 2d;

            Point3D size;
            // The longer footprint side is always reported first: a 4 by 10 footprint becomes size
            // (10, height, 4) and the angle grows by a quarter turn to match.
            if (bestWidth >= bestDepth)
            {
                size = new Point3D(bestWidth, maxY - minY, bestDepth);
            }
            else
            {
                size = new Point3D(bestDepth, maxY - minY, bestWidth);
                bestAngle += 1.5707964f;
            }
            // Padding is added once to each axis, not to each side.
            size += new Point3D(padding, padding, padding);
            if (points.Count == 0)
            {
                // With no points, no angle improves on the starting area, so the center stays at
                // its default and the size is forced to zero.
                size = Point3D.Zero();
            }

            localXml = string.Concat(new string[]
            {
                StringTable.Get(-1738707046), center.Format(StringTable.Get(-1738707010)),
                StringTable.Get(-1738707022), size.Format(StringTable.Get(-1738707010)),
                StringTable.Get(-1738707131), bestAngle.ToString(StringTable.Get(-1738707010), CultureInfo.InvariantCulture),
                StringTable.Get(-1738707120)
            });

            // The world version adds the settings angle and transforms the center, while the size
            // is the same in both outputs.
            bestAngle += angle;
            center = origin + Rotation.FromAngle(angle).Apply(offset + center);

            worldXml = string.Concat(new string[]
            {
                StringTable.Get(-1738707046), center.Format(StringTable.Get(-1738707010)),
                StringTable.Get(-1738707022), size.Format(StringTable.Get(-1738707010)),
                StringTable.Get(-1738707131), bestAngle.ToString(StringTable.Get(-1738707010), CultureInfo.InvariantCulture),
                StringTable.Get(-1738707120)
            });
        }

        private void ExportSheetPdf(SheetCommand command, ExportState state, ViewContext context, ref string pdfInfo, ExportSettings settings)
        {
            double angle = settings.Angle;
            Point3D origin = settings.Origin;
            List<ViewItem> viewItems = new List<ViewItem>();
            // The transform combines the settings rotation and origin and is passed on to
            // placement creation.
            Rotation transform = Rotation.FromAngle(angle) * Rotation.FromOffset(origin);

            int viewId;
            int.TryParse(command?.GetViewId(), out viewId);
            View view = GetDocument().GetElement(ElementIds.Create(viewId)) as View;

            // A level is used only when the options ask for it; for sheets CreateViewItem may
            // replace it through the ref parameter.
            Level level = context.GetOptions().IncludeLevel() ? view?.GenLevel : null;

            string viewName = view != null ? view.Name : null;
            if (viewName == null)
            {
                viewName = string.Empty;
            }
            Logger.Info(viewName, null);

            ViewSheet sheet = view as ViewSheet;
            // Sheets go through the sheet exporter, with the formatted sheet name and viewport id;
            // other views use the plain view exporter.
            ViewItem viewItem = CreateViewItem(command, state, context, sheet, view, ref level);
            Dictionary<string, string[]> metadata = MetadataBuilder.Build(new SheetMetadata(viewItem, angle));
            string pdfPath = Path.Combine(state.Folder, viewItem.FileName);

            FileSaver saver = new FileSaver();
            List<FileEntry> entries = FileHelper.GetEntries(pdfPath);
            // Files next to the PDF are backed up before analysis and restored after it, so any
            // files the analysis writes or changes there are put back.
            Dictionary<string, byte[]> backup = saver.Backup(entries);
            saver.Prepare(pdfPath, backup, entries);
            List<PdfTools.PdfSheetInfo> sheetInfos = PdfTools.Analyze(pdfPath, false, true, true, true, metadata, false, ExportHooks.FilterPages);
            // Only the first analysed sheet's pages and page infos are used, so an empty analysis
            // result would throw here.
            List<PdfTools.PdfPageInfo> pageInfos = sheetInfos[0].PageInfos;
            List<PdfPage> pages = sheetInfos[0].Pages;
            saver.Restore(pdfPath, backup);

            pdfInfo = SheetExporter.BuildPdfInfo(pdfPath, pageInfos, pages);

            // Empty output is dropped here: no item, no printed file and no placement, but the
            // extra-file scan at the end still runs.
            if (!IsEmptyOutput(viewItem, sheet, view, pages, command, state.Folder))
            {
                viewItems.Add(viewItem);

                if (context.ExportAsSingleFile())
                {
                    // In single-file mode the printed file becomes the main item and the view
                    // item's format is changed to match.
                    state.PdfFileName = SheetExporter.GetFileName(view, state.Folder, StringTable.Get(-1738761115));
                    PrintPdf(Path.Combine(state.Folder, state.PdfFileName), sheet, viewItem, pages, pageInfos, context);
                    viewItem.Format = StringTable.Get(-1738760121);

                    ExportFile exportFile = new ExportFile(state.PdfFileName);
                    exportFile.IsMain = true;
                    if (state.Items.Any(item => item.IsMain))
                    {
                        throw new Exception($"{StringTable.Get(-1738707098)}{state.CommandId}{StringTable.Get(-1738706526)}{state.Items.First(item => item.IsMain).FileName}{StringTable.Get(-1738706604)}{exportFile.FileName}");
                    }
                    state.Items.Add(exportFile);
                    state.MainFileName = exportFile.FileName;
                }
                else
                {
                    string fileName = string.Empty;
                    // Characters that are invalid in file names split the view name and are
                    // replaced by the separator string.
                    string baseName = string.Join(StringTable.Get(-1738753744), view.Name.Split(Path.GetInvalidFileNameChars()));
                    if (sheet != null)
                    {
                        int index = 0;
                        string extension = StringTable.Get(-1738761115);
                        fileName = baseName + extension;
                        // The loop checks the name as it is printed, and a renamed candidate uses
                        // the cleaned name with a counter and the extension.
                        while (File.Exists(Path.Combine(state.Folder, fileName)))
                        {
                            fileName = baseName + StringTable.Get(-1738753744) + (index++).ToString() + extension;
                        }
                        PrintPdf(Path.Combine(state.Folder, fileName), sheet, viewItem, pages, pageInfos, context);
                    }
                    else
                    {
                        int index = 0;
                        string extension = StringTable.Get(-1738707081);
                        fileName = baseName + extension;
                        while (File.Exists(Path.Combine(state.Folder, fileName)))
                        {
                            fileName = baseName + StringTable.Get(-1738753744) + (index++).ToString() + extension;
                        }
                        PrintPdf(Path.Combine(state.Folder, fileName), null, viewItem, pages, pageInfos, context);
                        // Plain views also get a data file written next to the printed file under
                        // the same name.
                        SheetExporter.ViewDataWriter.Write(GetDocument(), state.Folder, fileName, view);
                    }

                    ExportFile exportFile = new ExportFile(fileName);
                    exportFile.IsMain = true;
                    // The printed file is marked as the main item in this branch as well.
                    state.Items.Add(exportFile);
                    state.MainFileName = exportFile.FileName;
                }

                // Title and subtitle are applied only for output that was kept, before the
                // placement is built from the view item.
                ApplyTitleParameters(viewItem, view, context.NamingParameters.GetTitleParameter(), context.NamingParameters.GetSubtitleParameter());
                SheetPlacement placement = SheetExporter.CreatePlacement(command, context, origin, angle, sheet, view, transform, viewItem, level);
                state.Placement = placement;
                // The placement is stored on the state for this command and also collected on the
                // context across commands.
                context.Placements.Add(placement);
            }

            // View items are appended after the main file, which is where AddSheetViewport later
            // finds them.
            state.Items.AddRange(viewItems);
            // Any file in the folder that matches the pattern and is not yet listed is added as a
            // plain export file; names are compared case-insensitively, so "A.pdf" and "a.PDF"
            // count as one.
            foreach (string path in Directory.GetFiles(state.Folder, StringTable.Get(-1738707190), SearchOption.TopDirectoryOnly))
            {
                string fileName = Path.GetFileName(path);
                string lowerName = fileName.ToLower();
                if (!state.Items.Any(item => item.FileName.ToLower() == lowerName))
                {
                    state.Items.Add(new ExportFile(fileName));
                }
            }
        }

        private ViewItem CreateViewItem(SheetCommand command, ExportState state, ViewSource source, ViewSheet sheet, View view, ref Level level)
        {
            ViewItem item;
            if (sheet != null)
            {
                // The sheet name follows the name format in the source settings; the sheet export
                // also returns the level through its out parameter.
                string sheetName = SheetExporter.FormatSheetName(command.SheetName, command.GetSheetNumber(), source.GetSettings().GetNameFormat());
                item = SheetExporter.ExportSheet(GetDocument(), state.Folder, sheet, command.GetViewportId(), sheetName, out level, source);
            }
            else
            {
                item = SheetExporter.ExportView(GetDocument(), state.Folder, view, source);
            }
            return item;
        }

        /// <summary>
        /// A literal value in the parameter set wins over reading the named view parameter; a
        /// subtitle is set only once a non-empty title exists, and with no title set nothing
        /// changes.
        /// </summary>
        private void ApplyTitleParameters(ViewItem item, View view, ParameterSet title, ParameterSet subtitle)
        {
            if (title == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(title.GetValue()))
            {
                item.Title = title.GetValue();
            }
            else
            {
                item.Title = ReadParameter(view, title.GetParameterName());
            }

            if (!string.IsNullOrEmpty(item.Title) && subtitle != null)
            {
                if (!string.IsNullOrEmpty(subtitle.GetValue()))
                {
                    item.Subtitle = subtitle.GetValue();
                    return;
                }
                item.Subtitle = ReadParameter(view, subtitle.GetParameterName());
            }
        }

        /// <summary>
        /// Returns null when the view lacks the parameter or reading it fails; failures are logged
        /// with the parameter name.
        /// </summary>
        private string ReadParameter(View view, string parameterName)
        {
            try
            {
                return view.ParametersMap.Contains(parameterName)
                    ? ParameterReader.ReadValue(view.ParametersMap[parameterName], GetDocument())
                    : null;
            }
            catch (Exception e)
            {
                Logger.Error(StringTable.Get(-1738707170) + parameterName, e);
                return null;
            }
        }

        private bool IsEmptyOutput(ViewItem item, ViewSheet sheet, View view, List<PdfPage> pages, SheetCommand command, string folder)
        {
            bool isEmpty = false;
            bool outsideSheet = false;
            // Content bounds come from the analysed pages; for sheets they must also overlap the
            // sheet outline.
            Bounds2D contentBounds = PdfTools.GetBounds(pages, false, false, null);
            if (sheet != null)
            {
                BoundingBoxUV outline = BoundingBoxHelper.Normalize(sheet.Outline);
                Bounds2D sheetBounds = new Bounds2D(new Point2D(outline.Min.U, outline.Min.V), new Point2D(outline.Max.U, outline.Max.V));
                outsideSheet = !contentBounds.Overlaps(sheetBounds);
            }

            // Output counts as empty when its content width is below 1e-9 or it lies wholly
            // outside the sheet; a plain view is never judged outside.
            if (contentBounds.GetSize().X < 1e-9f || outsideSheet)
            {
                isEmpty = true;
                Logger.Info(StringTable.Get(-1738707141) + (sheet != null ? StringTable.Get(-1738707262) : StringTable.Get(-1738706591)) + StringTable.Get(-1738797126) + view.Name, null);
                // Recording the command id here is what makes ExportSheet return early for this
                // command.
                SessionState.SkippedViews[command.GetId()] = view.Name;
                try
                {
                    // The already written output file is removed; a failed delete is ignored.
                    File.Delete(Path.Combine(folder, item.FileName));
                }
                catch (Exception)
                {
                }
            }
            return isEmpty;
        }

        private static void PrintPdf(string path, ViewSheet sheet, ViewItem item, List<PdfPage> pages, List<PdfTools.PdfPageInfo> pageInfos, ViewSource source)
        {
            // Sheets always print at scale 1; plain views use their own scale unless unscaled
            // views are requested, in which case the item scale is reset and 1 is kept.
            int scale = 1;
            if (sheet == null)
            {
                if (source.GetSettings().GetViewFlags().HasFlag(ViewFlag.UnScaledViews))
                {
                    item.ResetScale();
                }
                else
                {
                    scale = item.Scale;
                }
            }

            try
            {
                // Pure PDF output is used only for sheets and only when the configured mode is not
                // Disabled.
                ExportMode mode = (ExportMode)ConfigReader.GetInt(Calbedex.Plugins.Core.Config.PluginConfigKey.PurePdfState);

                PrintSetup setup = new PrintSetup();
                setup.SetBounds(new Bounds2D
                {
                    Min = new Point2D(item.GetBounds().Min.X, item.GetBounds().Min.Y),
                    Max = new Point2D(item.GetBounds().Max.X, item.GetBounds().Max.Y)
                });
                setup.SetOrigin(PlotOrigin.Origin);
                setup.SetPaperSize(PaperSize.Default);
                // Printing fits the item's bounds to the default paper size from the plot origin.
                setup.SetFitToPage(true);
                setup.SetQuality(PrintDefaults.GetQuality());
                setup.SetScale(scale);
                setup.UsePurePdf = mode != ExportMode.Disabled && sheet != null;

                ExportHooks.PrintPages(pages, pageInfos, path, setup);
            }
            catch (ExportError e)
            {
                throw new ExportException(e.Message, ErrorHelper.GetCode(e), e);
            }
            catch (Exception e)
            {
                throw new ExportException(e.Message, ErrorCodes.PrintFailed, e);
            }
        }
    }
}
