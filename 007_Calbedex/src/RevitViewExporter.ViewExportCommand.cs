/*
 * Exports a Revit 3D view and its sheets or plan views as files, and lists those files on a
 * DataRecord for an upload handler. CreateItem shifts the geometry so that a rounded model center
 * sits at the origin. It then writes the scene file, keeps the element filter and key builder that
 * ExportSchedules and LinkItem reuse, and compares an oriented view box with stored checkpoints.
 * CreateSubItem runs PrepareSheetExport, which packages, converts and hashes a drawing, skips
 * empty or off-sheet results, and writes PDF or DWG output. Apart from GetFormats, all document
 * access goes through GetDocument, which only answers on the thread that bound the document.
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
using TalbeZa.Core.SharedCommands.MessageBoxCommands;

internal sealed partial class RevitViewExporter
{
    public sealed class ViewExportCommand : UploadHandler<ExportRequest>
    {
        /// <summary>
        /// Revit document the commands work on. Read it through GetDocument so the thread check
        /// applies.
        /// </summary>
        private Document document;
        /// <summary>
        /// Thread that called BindDocument. GetDocument compares the calling thread with it.
        /// </summary>
        private Thread documentThread;
        /// <summary>
        /// Created anew by each CreateItem call that has a 3D view, and passed to the scene
        /// exporter as its id mapper. It stays null until then, yet ExportSchedules and LinkItem
        /// pass it on.
        /// </summary>
        private ElementFilter2 elementFilter;
        /// <summary>
        /// Built in CreateItem from the model offset, so its keys match the shifted geometry.
        /// ExportSchedules reuses it, and its failureCount is read straight after the scene export.
        /// </summary>
        private GeometryKeyBuilder keyBuilder;

        /// <summary>
        /// Routes Diagnostics2 log output to Logger before the document is bound, so messages from
        /// later calls are captured.
        /// </summary>
        public ViewExportCommand(Document document) : base(CadSessionState.GetCadVersion(), CadSessionState.GetPluginVersionText())
        {
            Diagnostics2.SetLogHandler(Logger.LogRaw);
            BindDocument(document);
        }

        /// <summary>
        /// Rebinding moves ownership to the calling thread. After this, GetDocument throws on the
        /// thread that held the document before.
        /// </summary>
        public void BindDocument(Document document)
        {
            documentThread = Thread.CurrentThread;
            this.document = document;
        }

        /// <summary>
        /// Guards Revit API access. A call from any thread other than the one recorded by
        /// BindDocument throws instead of returning the document.
        /// </summary>
        public Document GetDocument()
        {
            var currentThread = Thread.CurrentThread;

            if (currentThread != documentThread)
                throw new InvalidOperationException(ResourceStringLoader.LookupString(1372485590));

            return document;
        }

        public override void RegenerateDocument(ExportRequest request)
        {
            GetDocument().Regenerate();
        }

        /// <summary>
        /// Adds a schedule file only when the record already holds a PdfExportItem, meaning
        /// CreateItem wrote a scene, and the request names a 3D view.
        /// </summary>
        public override void ExportSchedules(DataRecord record, ExportRequest request, IfcUploadContext context)
        {
            if (!record.Items.Exists(item => item is PdfExportItem)) return;

            // The view id is nullable. Without one, or when the element is not a View3D, nothing
            // is written.
            var viewId = request.GetViewId();
            var view = viewId.HasValue ? GetDocument().GetElement(ElementIdExtensions.ToElementId(viewId.Value)) as View3D : null;
            if (view == null) return;

            var scheduleItem = WriteScheduleFile(GetDocument(), record.OutputFolder, elementFilter, view, keyBuilder);
            record.Items.Add(scheduleItem);
        }

        /// <summary>
        /// Writes a grids file for the view or sheet named in the sheet item's note. It runs only
        /// when the record already has a SheetElement to attach the grids to.
        /// </summary>
        public override void DeleteSubItem(DataRecord record, ExportRequest request, SheetItem sheetItem)
        {
            int viewId;
            // If the note is null or not a number, TryParse leaves viewId at 0, and the lookup
            // then uses element id 0.
            int.TryParse(sheetItem?.GetNote(), out viewId);
            var view = GetDocument().GetElement(ElementIdExtensions.ToElementId(viewId)) as View;
            var sheet = view as ViewSheet;

            var sheetElement = record.Items.FirstOrDefault(item => item is SheetElement) as SheetElement;
            if (sheetElement == null) return;

            // A plain view writes grids for itself with no sheet. A sheet writes grids for the
            // view inside the viewport the sheet item names.
            if (sheet == null)
            {
                var gridsItem = WriteGridsFile(GetDocument(), view, sheetElement, record.OutputFolder, null);
                if (gridsItem != null)
                {
                    record.Items.Add(gridsItem);
                    return;
                }
            }
            else if (sheetItem != null)
            {
                if (sheetItem.GetViewportId().HasValue)
                {
                    // The viewport id is resolved to its Viewport, and that viewport's ViewId
                    // gives the view whose grids are written in sheet coordinates.
                    var viewport = (Viewport)GetDocument().GetElement(ElementIdExtensions.ToElementId(sheetItem.GetViewportId().Value));
                    var viewportView = (View)GetDocument().GetElement(viewport.ViewId);
                    var gridsItem = WriteGridsFile(GetDocument(), viewportView, sheetElement, record.OutputFolder, sheet);
                    if (gridsItem != null)
                        record.Items.Add(gridsItem);
                }
            }
        }

        /// <summary>
        /// Adds a grid file built from the context's grid XML, shifted by the stored building
        /// bounds. Any exception is logged and swallowed, so a failure here does not stop the
        /// export.
        /// </summary>
        public override void MoveItem(DataRecord record, ExportRequest request, IfcUploadContext context, PluginBuildingData buildingData)
        {
            try
            {
                var viewId = request.GetViewId();
                var view = viewId.HasValue ? GetDocument().GetElement(ElementIdExtensions.ToElementId(viewId.Value)) as View3D : null;
                if (view == null) return;

                if (record.Items.Exists(item => item is PdfExportItem))
                {
                    // The grid XML is passed to WriteGridFile as UTF-8 bytes.
                    byte[] gridData = Encoding.UTF8.GetBytes(context.GridXml);
                    var gridFile = WriteGridFile(GetDocument(), record.OutputFolder, gridData, buildingData.Bounds);
                    if (gridFile != null)
                        record.Items.Add(gridFile);
                }
            }
            catch (Exception e)
            {
                Logger.LogError(ResourceStringLoader.LookupString(1372485548), e);
            }
        }

        /// <summary>
        /// Writes per-level section output for the 3D view, using the element filter and the
        /// building bounds that CreateItem set. Sections that fail are counted and logged as one
        /// error, and the rest are still added.
        /// </summary>
        public override void LinkItem(DataRecord record, ExportRequest request, IfcUploadContext context, PluginBuildingData buildingData)
        {
            if (!record.Items.Exists(item => item is PdfExportItem)) return;

            var viewId = request.GetViewId();
            var view = viewId.HasValue ? GetDocument().GetElement(ElementIdExtensions.ToElementId(viewId.Value)) as View3D : null;
            if (view == null) return;

            int failureCount;
            var levelSections = WriteLevelSections(GetDocument(), record.OutputFolder, elementFilter, view, buildingData.Bounds, out failureCount);

            if (failureCount > 0)
                Logger.LogError(string.Format(ResourceStringLoader.LookupString(1372485500), failureCount), null);
            if (levelSections != null)
                record.Items.Add(levelSections);
        }

        /// <summary>
        /// Runs the export session with the offset taken from the building bounds, which CreateItem
        /// set to the negated model center. The same offset that shifted the scene then applies
        /// here.
        /// </summary>
        public override void UpdateItem(DataRecord record, ExportRequest request, IfcUploadContext context, PluginBuildingData buildingData)
        {
            var offset = new XYZ(buildingData.Bounds.X, buildingData.Bounds.Y, buildingData.Bounds.Z);
            double size;
            string log;
            int elementCount, failedCount;
            var exportItem = RunExportSession(GetDocument(), record.OutputFolder, request.GetFileName(), request.nameById, request.GetFormat(), out size, out log, out elementCount, out failedCount, offset);
            record.Items.Add(exportItem);
            // The session log is appended, not replaced, so logs from earlier items are kept.
            session.ExportLog += log;
            record.ElementCount = elementCount;
            record.FailedCount = failedCount;
        }

        /// <summary>
        /// Lists every room that has a level as a PluginState. The name holds the room's UniqueId
        /// and the category holds its level's UniqueId. Rooms with no level are left out.
        /// </summary>
        public override List<PluginState> GetFormats()
        {
            try
            {
                var states = new List<PluginState>();

                // Reads the document field directly, without going through GetDocument.
                var collector = new FilteredElementCollector(document);
                collector.OfCategory(BuiltInCategory.OST_Rooms);
                if (!collector.Any()) return states;

                var rooms = collector.Where(element => element is Room room && room.Level != null).Select(element => element as Room);
                states.AddRange(rooms.Select(room =>
                {
                    var state = new PluginState();
                    state.SetName(room?.UniqueId);
                    state.SetCategory(room != null ? room.Level.UniqueId : null);
                    return state;
                }));

                return states;
            }
            catch (Exception e)
            {
                Logger.LogError(ResourceStringLoader.LookupString(1372485439), e);
                return new List<PluginState>();
            }
        }

        /// <summary>
        /// Runs the sheet or view export, then fills in the record. If RejectOversizedSheet put the
        /// item in SkippedViews, the record fields are left unset. Both paths return null.
        /// </summary>
        public override ExportReport CreateSubItem(DataRecord record, ExportRequest request, SheetItem sheetItem, PluginBuildingData buildingData)
        {
            // PrepareSheetExport overwrites this through ref with the hash of the converted
            // drawing.
            string sheetHash = string.Empty;
            PrepareSheetExport(sheetItem, record, request, ref sheetHash, buildingData);

            if (session.SkippedViews.ContainsKey(sheetItem.GetId()))
                return null;

            record.SourceId = sheetItem.GetId();
            record.BuildingGuid = buildingData.Guid;
            record.ViewUniqueId = null;
            record.SheetHash = sheetHash;
            return null;
        }

        public bool CheckOptionAvailable(string folder, string fileName, string option, int? viewId, string viewName, out bool available)
        {
            available = false;
            return false;
        }

        /// <summary>
        /// Registers an embedded view file on the record, makes it the main file, and adds a view
        /// XML element with the view's name and detail level. Without a 3D view the record is left
        /// unchanged.
        /// </summary>
        public ExportReport ExportSingleView(DataRecord record, UploadItem item, string option)
        {
            var request = (ExportRequest)item;
            var viewId = request.GetViewId();
            var view = viewId.HasValue ? GetDocument().GetElement(ElementIdExtensions.ToElementId(viewId.Value)) as View3D : null;

            if (view != null)
            {
                Logger.LogDebug(ResourceStringLoader.LookupString(1372485349) + view.Name + ResourceStringLoader.LookupString(1372535498), null);
                string fileName = ResourceStringLoader.LookupString(1372485314);

                if (!CheckOptionAvailable(record.OutputFolder, fileName, option, request.GetViewId(), request.GetViewName(), out record.OptionAvailable))
                    return ExportReport.Build(Calbedex.Plugins.Core.Upload.RPC.Models.ExportStatus.FAILED, MessageFactory.ExportFailed, false, string.Empty);

                var viewItem = new CommentedElement(fileName);
                viewItem.IsEmbedded = true;

                // The record may hold only one embedded item. A second one throws, and the message
                // names the record's source id and both file paths.
                if (record.Items.Any(existing => existing.IsEmbedded))
                    throw new InvalidOperationException(ResourceStringLoader.LookupString(1372485298) + record.SourceId + ResourceStringLoader.LookupString(1372485284) + record.Items.First(existing => existing.IsEmbedded).FilePath + ResourceStringLoader.LookupString(1372485239) + viewItem.FilePath);

                record.Items.Add(viewItem);
                record.MainFile = viewItem.FilePath;

                var viewElement = new XElement(ResourceStringLoader.LookupString(1372485226));
                viewElement.SetAttributeValue(ResourceStringLoader.LookupString(1372485226), view.Name);
                viewElement.SetAttributeValue(ResourceStringLoader.LookupString(1372485207), view.DetailLevel);
                record.ViewElements.Add(viewElement);
                record.ViewUniqueId = view.UniqueId;
            }

            return null;
        }

        public override ExportReport ExportSingleView(DataRecord record, ExportRequest request, string option, IfcUploadContext context, PluginBuildingData buildingData)
        {
            return ExportSingleView(record, request, option);
        }

        /// <summary>
        /// Finds a rounded horizontal center for the model: the mean bounding-box center of up to
        /// 50 elements in the view that sit nearest the origin in plan. A missing view, or a view
        /// with no bounded elements, gives zero.
        /// </summary>
        private static Vector32 ComputeModelCenter(Document doc, View3D view)
        {
            if (view == null)
                return Vector32.Zero();

            var centers = new List<XYZ>();
            // Element types are excluded, so only placed instances in the view give bounding
            // boxes. Elements with no box are dropped below.
            var collector = new FilteredElementCollector(doc, view.Id).WhereElementIsNotElementType();
            try
            {
                centers = collector
                    .Select(element => element.get_BoundingBox(null))
                    .Where(box => box != null)
                    .Select(box => (box.Min + box.Max) / 2d)
                    .ToList();
            }
            catch (Exception e)
            {
                Logger.LogError(ResourceStringLoader.LookupString(1372485189), e);
            }

            if (centers.Count < 1)
            {
                Logger.LogWarning(ResourceStringLoader.LookupString(1372485163) + view.Name + ResourceStringLoader.LookupString(1372549109), null);
                return Vector32.Zero();
            }

            // Sorting by X²+Y² keeps the points closest to the origin in plan, ignoring height.
            // For example, 120 centers average their 50 nearest, while 8 centers average all 8.
            int sampleCount = Math.Min(50, centers.Count);
            var sum = centers.OrderBy(point => point.X * point.X + point.Y * point.Y).Take(sampleCount).Aggregate((a, b) => a + b);
            Vector32 converted = PointConverter.ToPoint3D(UnitConverter.ToMeters(sum / (double)sampleCount));
            Vector32 center = converted.YUp;
            // X and Z are truncated toward zero to multiples of 100, and height is set to 0. For
            // example, (234.7, 12, -150.3) becomes (200, 0, -100). This keeps the offset stable
            // when the model changes a little.
            center.X = Math.Truncate(center.X / 100d) * 100d;
            center.Y = 0d;
            center.Z = Math.Truncate(center.Z / 100d) * 100d;
            return center;
        }

        /// <summary>
        /// Main export for a 3D view. It sets the model offset, writes the scene, computes the
        /// oriented view box, warns when the box overlaps no earlier checkpoint, and records the
        /// scene as the embedded main file. Without a view it only sets the record's ids and
        /// counts.
        /// </summary>
        public override ExportReport CreateItem(DataRecord record, ExportRequest request, IfcUploadContext context, PluginBuildingData buildingData)
        {
            record.SetCadProgram(Calbedex.Plugins.Core.Client.Shared.Models.CadProgram.Revit);
            string viewBox = null;

            var viewId = request.GetViewId();
            var view = viewId.HasValue ? GetDocument().GetElement(ElementIdExtensions.ToElementId(viewId.Value)) as View3D : null;

            // The bounds hold the negated center, so adding them to geometry moves the model
            // center to the origin. UpdateItem and LinkItem read this value later, so this method
            // must run first.
            buildingData.Bounds = -ComputeModelCenter(GetDocument(), view);
            var offset = new XYZ(buildingData.Bounds.X, buildingData.Bounds.Y, buildingData.Bounds.Z);

            int exportedCount;
            if (view != null)
            {
                elementFilter = new ElementFilter2();
                Logger.LogDebug(ResourceStringLoader.LookupString(1372485349) + view.Name + ResourceStringLoader.LookupString(1372535498), null);
                string fileName = ResourceStringLoader.LookupString(1372482022);
                keyBuilder = new GeometryKeyBuilder(offset);

                var exporter = new RevitGeometryExporter();
                exporter.IdMapper = elementFilter;

                double sceneSize;
                var points = new List<XYZ>();
                exportedCount = exporter.ExportScene(GetDocument(), Path.Combine(record.OutputFolder, fileName), false, true, view, out sceneSize, points, 1f, offset, keyBuilder);

                // Keys that failed during the scene export are reported as one error, and the
                // export goes on.
                if (keyBuilder.failureCount > 0)
                    Logger.LogError(ResourceStringLoader.LookupString(1372482006) + keyBuilder.failureCount.ToString() + ResourceStringLoader.LookupString(1372481987), null);

                Logger.LogDebug(ResourceStringLoader.LookupString(1372481961), null);
                string localBox;
                // The offset passed in is the model center again, so the world box can undo the
                // recentering. The local box describes the shifted scene.
                ComputeOrientedBox(points, -buildingData.Bounds, 0.5, buildingData.Origin, buildingData.Rotation, out localBox, out viewBox);
                // The current box gets 20 units of padding on each side before the overlap test,
                // while checkpoint boxes get none.
                Box3D viewBounds = ParseViewBounds(viewBox, 20d);
                Logger.LogDebug(ResourceStringLoader.LookupString(1372481922), null);

                int overlapping = 0;
                int separate = 0;
                // Checkpoints that share this context's version, have no hash, or fail to parse
                // are ignored. Every other one counts as overlapping or separate from the padded
                // view box.
                foreach (CheckpointInfo checkpoint in FeatureFlags.GetInstance().GetCheckpointStore().GetCheckpointsUpTo(request.EndNumber))
                {
                    if (context.GetVersion() != checkpoint.GetVersion())
                    {
                        if (!string.IsNullOrEmpty(checkpoint?.GetHash()))
                        {
                            try
                            {
                                Box3D otherBounds = ParseViewBounds(checkpoint.GetHash(), 0d);
                                if (viewBounds.Intersects(otherBounds))
                                    overlapping++;
                                else
                                    separate++;
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }

                // The user is asked only when at least one checkpoint was compared and none of
                // them overlapped. Button1 ends the export with REFILL_OPTIONS, and any other
                // choice goes on.
                if (separate > 0 && overlapping == 0)
                {
                    MessageBoxResult2? choice = MessageBoxService.ShowChoice(MessageFactory.OffsetWarningTitle.ToLocalizedText(), string.Empty, MessageFactory.OffsetWarningText.ToLocalizedText(), MessageFactory.ChangeOptionsButton.ToDisplayText(), MessageFactory.ContinueButton.ToDisplayText());
                    if (choice == MessageBoxResult2.Button1)
                        return ExportReport.Build(Calbedex.Plugins.Core.Upload.RPC.Models.ExportStatus.REFILL_OPTIONS, new MessageFactory.FormattedMessage(ResourceStringLoader.LookupString(1372481895), Array.Empty<object>()), false, string.Empty);
                }

                int entryCount = elementFilter.CountEntries();
                // At 16,777,216 (2^24) entries or more, a dialog is shown, but the export still
                // goes on.
                if (entryCount >= 16777216)
                    TaskDialog.Show(ResourceStringLoader.LookupString(1372481882), ResourceStringLoader.LookupString(1372542233));

                var pdfItem = new PdfExportItem(fileName, entryCount, exportedCount, sceneSize, localBox);
                pdfItem.IsEmbedded = true;

                // Same single-embedded-item rule as in ExportSingleView. A scene file added to a
                // record that already has an embedded item throws.
                if (record.Items.Any(item => item.IsEmbedded))
                    throw new InvalidOperationException(ResourceStringLoader.LookupString(1372485298) + record.SourceId + ResourceStringLoader.LookupString(1372485284) + record.Items.First(item => item.IsEmbedded).FilePath + ResourceStringLoader.LookupString(1372485239) + pdfItem.FilePath);

                record.Items.Add(pdfItem);
                record.MainFile = pdfItem.FilePath;

                var viewElement = new XElement(ResourceStringLoader.LookupString(1372485226));
                viewElement.SetAttributeValue(ResourceStringLoader.LookupString(1372485226), view.Name);
                viewElement.SetAttributeValue(ResourceStringLoader.LookupString(1372485207), view.DetailLevel);
                record.ViewElements.Add(viewElement);
            }
            else
            {
                exportedCount = 0;
                Logger.LogWarning(ResourceStringLoader.LookupString(1372481867), null);
            }

            // These fields are set in both branches. Without a view, ViewUniqueId is empty,
            // ViewBox is null and the count is 0.
            record.SourceId = context.GetId();
            record.ViewUniqueId = view != null ? view.UniqueId : string.Empty;
            record.ViewBox = viewBox;
            record.ExportedCount = exportedCount;
            return null;
        }

        /// <summary>
        /// Parses a view box XML element into an axis-aligned Box3D. The root name is compared in
        /// lowercase, and any other name throws with the XML in the message.
        /// </summary>
        private static Box3D ParseViewBounds(string xml, double padding)
        {
            XElement element = XElement.Parse(xml);
            if (element.Name.LocalName.ToLower() != ResourceStringLoader.LookupString(1372481824))
                throw new Exception(ResourceStringLoader.LookupString(1372481814) + xml);

            Vector32 center = Vector32.Parse(element.Attribute(ResourceStringLoader.LookupString(1372557565)).Value);
            // Padding is added twice per axis, once for each side. For example, a size of 10 with
            // padding 20 becomes 50.
            Vector32 size = Vector32.Parse(element.Attribute(ResourceStringLoader.LookupString(1372557544)).Value) + new Vector32(padding * 2d, padding * 2d, padding * 2d);
            // The rotation attribute is parsed with the invariant culture, so a '.' decimal
            // separator is expected whatever the machine's locale.
            Matrix4 rotation = Matrix4.RotationY(double.Parse(element.Attribute(ResourceStringLoader.LookupString(1372563396)).Value, CultureInfo.InvariantCulture));

            Vector32[] corners =
            {
                new Vector32(-size.X, -size.Y, -size.Z),
                new Vector32(-size.X, size.Y, size.Z),
                new Vector32(size.X, 0d, -size.Z),
                new Vector32(size.X, 0d, size.Z)
            };

            var box = new Box3D();
            // Each corner offset is halved, rotated about Y by the parsed angle, and moved to the
            // center. The box grows to hold all four resulting points.
            foreach (Vector32 corner in corners)
                box.AddPoint(center + rotation.TransformPoint(corner * 0.5));
            return box;
        }

        /// <summary>
        /// Fits a rectangle around the points in the horizontal plane by trying turns about Y and
        /// keeping the one with the smallest area. Height comes from the Y range. The result is
        /// written as a local box string and as a world box placed with the building origin and
        /// rotation.
        /// </summary>
        private static void ComputeOrientedBox(List<XYZ> points, Vector32 offset, double padding, Vector32 origin, double rotation, out string localBox, out string worldBox)
        {
            Vector32 center = default(Vector32);
            double bestAngle = 0d;
            double bestWidth = double.MaxValue;
            double bestDepth = double.MaxValue;

            // The float angle steps by 0.1 radians from 0 while it stays below π/2, so about 16
            // orientations are tried. A quarter turn is enough, since a rectangle repeats every 90
            // degrees.
            for (float angle = 0f; angle < Math.PI / 2; angle += 0.1f)
            {
                // The points are turned by -angle into the candidate frame. The stored center is
                // turned back by +angle, so it stays in the original frame.
                Matrix4 turn = Matrix4.RotationY(-angle);
                var min = new Vector2(double.MaxValue, double.MaxValue);
                var max = new Vector2(double.MinValue, double.MinValue);

                foreach (XYZ point in points)
                {
                    Vector32 turned = turn.TransformPoint(new Vector32(point.X, point.Y, point.Z));
                    if (turned.X < min.X) min.X = turned.X;
                    if (turned.Z < min.Y) min.Y = turned.Z;
                    if (turned.X > max.X) max.X = turned.X;
                    if (turned.Z > max.Y) max.Y = turned.Z;
                }

                double width = max.X - min.X;
                double depth = max.Y - min.Y;
                // The first angle with a strictly smaller area wins, so ties keep the earlier,
                // smaller angle. With no points the area is infinite, never smaller, and the
                // center stays at zero.
                if (width * depth < bestWidth * bestDepth)
                {
                    bestWidth = width;
                    bestDepth = depth;
                    bestAngle = angle;
                    center = Matrix4.RotationY(angle).TransformPoint(new Vector32((min.X + max.X) / 2d, 0d, (min.Y + max.Y) / 2d));
                }
            }

            double maxY = double.MinValue;
            double minY = double.MaxValue;
            foreach (XYZ point in points)
            {
                if (point.Y < minY) minY = point.Y;
                if (point.Y > maxY) maxY = point.Y;
            }
            // With no points, minY and maxY stay at the extreme doubles and their mean is 0, so
            // the center ends up at the origin.
            center.Y = (maxY + minY) / 2d;

            Vector32 size;
            // The longer horizontal side is always placed in X. When depth is longer, the sides
            // swap and the angle grows by a quarter turn (as a float), so the box describes the
            // same rectangle.
            if (bestWidth >= bestDepth)
            {
                size = new Vector32(bestWidth, maxY - minY, bestDepth);
            }
            else
            {
                size = new Vector32(bestDepth, maxY - minY, bestWidth);
                bestAngle += 1.5707963705062866;
            }
            // The same padding is added to each full dimension. Then, for an empty point list, the
            // size is set to zero.
            size += new Vector32(padding, padding, padding);
            if (points.Count == 0)
                size = Vector32.Zero();

            string format = ResourceStringLoader.LookupString(1372481774);
            localBox = ResourceStringLoader.LookupString(1372481778) + center.Format(format) + ResourceStringLoader.LookupString(1372481754) + size.Format(format) + ResourceStringLoader.LookupString(1372481739) + bestAngle.ToString(format, CultureInfo.InvariantCulture) + ResourceStringLoader.LookupString(1372481720);

            // For the world box, the building rotation is added to the angle. The center is
            // un-shifted by the offset, turned by the building rotation and moved to the building
            // origin.
            bestAngle += rotation;
            center = origin + Matrix4.RotationY(rotation).TransformPoint(offset + center);
            worldBox = ResourceStringLoader.LookupString(1372481778) + center.Format(format) + ResourceStringLoader.LookupString(1372481754) + size.Format(format) + ResourceStringLoader.LookupString(1372481739) + bestAngle.ToString(format, CultureInfo.InvariantCulture) + ResourceStringLoader.LookupString(1372481720);
        }

        /// <summary>
        /// Exports one sheet or view. It converts the drawing, hashes it, drops it when it is empty
        /// or lies off the sheet, and otherwise writes its output file and page options. It ends by
        /// listing stray matching files in the output folder. The hash is returned through
        /// sheetHash.
        /// </summary>
        private void PrepareSheetExport(SheetItem sheetItem, DataRecord record, ExportRequest request, ref string sheetHash, PluginBuildingData buildingData)
        {
            double rotation = buildingData.Rotation;
            Vector32 origin = buildingData.Origin;
            var exportItems = new List<SheetElement>();
            // Rotation is applied before the translation to the building origin. The transform
            // goes to CreateSheetExport for page placement.
            Matrix4 transform = Matrix4.RotationY(rotation) * Matrix4.TranslationFromVector(origin);

            int viewId;
            int.TryParse(sheetItem?.GetNote(), out viewId);
            var view = GetDocument().GetElement(ElementIdExtensions.ToElementId(viewId)) as View;

            // The view's GenLevel is used only when the scope allows levels. For sheets,
            // CreateExportItem replaces it with the level that the PDF export reports.
            Level level = request.ScopeSelection().GetLevelsAllowed() ? view?.GenLevel : null;
            Logger.LogDebug(view?.Name ?? string.Empty, null);

            var sheet = view as ViewSheet;
            SheetElement sheetElement = CreateExportItem(sheetItem, record, request, sheet, view, ref level);
            Dictionary<string, string[]> viewParameters = ViewExporter.BuildViewParameters(new ElementBounds(sheetElement, rotation));
            string filePath = Path.Combine(record.OutputFolder, sheetElement.FilePath);

            var packager = new DocumentPackager();
            // Shape resources are packed into the exported file so that the drawing converter can
            // read them. They are deleted from the zip again once the pages are loaded, before the
            // hash is computed.
            List<ShapeRecord> shapes = MapPackageLoader.LoadPackageShapes(filePath);
            Dictionary<string, byte[]> resources = packager.ExportResources(shapes);
            packager.WriteEntriesToZip(filePath, resources, shapes);

            List<DrawingConverter.DrawingPage> pages = DrawingConverter.LoadDrawingPagesWithFilter(filePath, false, true, true, true, viewParameters, false, Diagnostics2.HasMatchingRole);
            // Only the first converted page supplies the markers and entities used for the hash,
            // the size check and the PDF.
            List<DrawingConverter.PageMarker> markers = pages[0].Markers;
            List<ElementBase> entities = pages[0].Entities;
            packager.DeleteMatchingZipEntries(filePath, resources);
            sheetHash = ComputeSheetHash(filePath, markers, entities);

            // A rejected sheet adds nothing to the record's items here. Its file is already
            // deleted, and the view is listed in SkippedViews for CreateSubItem.
            if (!RejectOversizedSheet(sheetElement, sheet, view, entities, sheetItem, record.OutputFolder))
            {
                exportItems.Add(sheetElement);

                // A locked request writes the PDF under a unique name and marks the sheet element
                // with a comment. As elsewhere, the request throws if an embedded item already
                // exists.
                if (request.IsLocked())
                {
                    record.PdfFileName = GetUniqueFileBase(view, record.OutputFolder, ResourceStringLoader.LookupString(1372559575));
                    WritePdfFile(Path.Combine(record.OutputFolder, record.PdfFileName), sheet, sheetElement, entities, markers, request);
                    sheetElement.Comment = ResourceStringLoader.LookupString(1372562673);

                    var fileItem = new FileExportItem(record.PdfFileName);
                    fileItem.IsEmbedded = true;

                    if (record.Items.Any(item => item.IsEmbedded))
                        throw new InvalidOperationException(ResourceStringLoader.LookupString(1372481702) + record.SourceId + ResourceStringLoader.LookupString(1372481685) + record.Items.First(item => item.IsEmbedded).FilePath + ResourceStringLoader.LookupString(1372485239) + fileItem.FilePath);

                    record.Items.Add(fileItem);
                    record.MainFile = fileItem.FilePath;
                }
                else
                {
                    string fileBase = string.Empty;
                    string separator = ResourceStringLoader.LookupString(1372570649);
                    // Every invalid file-name character acts as a split point, and the pieces are
                    // joined with the separator. For example, a view named "A/B" becomes "A", then
                    // the separator, then "B".
                    string safeName = string.Join(separator, view.Name.Split(Path.GetInvalidFileNameChars()));

                    // The name is made unique by checking the output folder; the first candidate
                    // keeps the cleaned name. In the retry name, the suffix counts from 0 and
                    // follows the cleaned name.
                    if (sheet != null)
                    {
                        int suffix = 0;
                        string extension = ResourceStringLoader.LookupString(1372559575);
                        fileBase = safeName + extension;
                        while (File.Exists(Path.Combine(record.OutputFolder, fileBase)))
                            fileBase = safeName + separator + (suffix++).ToString() + extension;

                        WritePdfFile(Path.Combine(record.OutputFolder, fileBase), sheet, sheetElement, entities, markers, request);
                    }
                    else
                    {
                        int suffix = 0;
                        string extension = ResourceStringLoader.LookupString(1372481639);
                        fileBase = safeName + extension;
                        while (File.Exists(Path.Combine(record.OutputFolder, fileBase)))
                            fileBase = safeName + separator + (suffix++).ToString() + extension;

                        // Non-sheet views get a PDF written with no sheet, so the view-scale rules
                        // in WritePdfFile apply. A DWG export under the same base name follows.
                        WritePdfFile(Path.Combine(record.OutputFolder, fileBase), null, sheetElement, entities, markers, request);
                        ExportFactory.CreateDwgExport(GetDocument(), record.OutputFolder, fileBase, view);
                    }

                    var fileItem = new FileExportItem(fileBase);
                    fileItem.IsEmbedded = true;
                    record.Items.Add(fileItem);
                    record.MainFile = fileItem.FilePath;
                }

                ApplyParameterNames(sheetElement, view, request.ViewFilter.GetZoneParameter(), request.ViewFilter.GetRoomParameter());
                // The page options are stored on the record and also added to the request's
                // attachments, so later steps can reach them through either.
                PageOptions pageOptions = CreateSheetExport(sheetItem, request, origin, rotation, sheet, view, transform, sheetElement, level);
                record.PageOptions = pageOptions;
                request.attachments.Add(pageOptions);
            }

            record.Items.AddRange(exportItems);

            // Files in the output folder that match the pattern and are not yet listed are added
            // as plain file items. The match is by file name, ignoring case, so each file is
            // listed once.
            foreach (string file in Directory.GetFiles(record.OutputFolder, ResourceStringLoader.LookupString(1372481644), SearchOption.TopDirectoryOnly))
            {
                string fileName = Path.GetFileName(file);
                string lowerName = fileName.ToLower();
                if (!record.Items.Any(item => item.FilePath.ToLower() == lowerName))
                    record.Items.Add(new FileExportItem(fileName));
            }
        }

        /// <summary>
        /// Sheets are exported through the PDF path under a name built from the sheet name, number
        /// and discipline index, and that path also sets the level. Other views go through the DWF
        /// path, and the level is left as it was.
        /// </summary>
        private SheetElement CreateExportItem(SheetItem sheetItem, DataRecord record, UploadItem item, ViewSheet sheet, View view, ref Level level)
        {
            SheetElement exportItem;
            if (sheet != null)
            {
                string name = JoinNameParts(sheetItem.SheetName, sheetItem.GetSheetNumber(), item.DisciplineSelection().GetIndex());
                exportItem = ExportSheetToPdf(GetDocument(), record.OutputFolder, sheet, sheetItem.GetViewportId(), name, out level, item);
            }
            else
            {
                exportItem = ExportSheetToDwf(GetDocument(), record.OutputFolder, view, item);
            }
            return exportItem;
        }

        /// <summary>
        /// Fills in the zone, then the room, on the sheet element. An explicit value is used first,
        /// and the named view parameter is read otherwise. The room is set only when a zone was
        /// found, and nothing is set when no zone parameter is given.
        /// </summary>
        private void ApplyParameterNames(SheetElement element, View view, DisciplineValue zoneParameter, DisciplineValue roomParameter)
        {
            if (zoneParameter == null) return;

            if (!string.IsNullOrEmpty(zoneParameter.GetValue()))
                element.Zone = zoneParameter.GetValue();
            else
                element.Zone = ReadParameterValue(view, zoneParameter.GetParameterName());

            if (!string.IsNullOrEmpty(element.Zone) && roomParameter != null)
            {
                if (!string.IsNullOrEmpty(roomParameter.GetValue()))
                {
                    element.Room = roomParameter.GetValue();
                    return;
                }
                element.Room = ReadParameterValue(view, roomParameter.GetParameterName());
            }
        }

        /// <summary>
        /// Returns the display value of the named view parameter. It returns null when the view
        /// lacks that parameter or reading it throws, and a throw is logged with the parameter
        /// name.
        /// </summary>
        private string ReadParameterValue(View view, string parameterName)
        {
            try
            {
                return view.ParametersMap.Contains(parameterName) ? RevitHelpers.GetParameterDisplayValue(view.ParametersMap[parameterName], GetDocument()) : null;
            }
            catch (Exception e)
            {
                Logger.LogError(ResourceStringLoader.LookupString(1372481624) + parameterName, e);
                return null;
            }
        }

        /// <summary>
        /// Rejects a drawing whose entity bounds have almost no width, or, for sheets, whose
        /// entities fall wholly outside the sheet outline. A rejected drawing has its file deleted
        /// and is recorded as skipped.
        /// </summary>
        private bool RejectOversizedSheet(SheetElement element, ViewSheet sheet, View view, List<ElementBase> entities, SheetItem sheetItem, string folder)
        {
            bool rejected = false;
            bool outside = false;
            BoundingBox2 bounds = DrawingConverter.BuildEntityBounds(entities, false, false, null);

            if (sheet != null)
            {
                BoundingBoxUV outline = UnitConverter.ToMeters(sheet.Outline);
                var sheetBounds = new BoundingBox2(new Vector2(outline.Min.U, outline.Min.V), new Vector2(outline.Max.U, outline.Max.V));
                outside = !bounds.Intersects(sheetBounds);
            }

            // The non-short-circuit '|' evaluates both operands. Since both are plain bools
            // already computed, the result is the same as with '||'.
            if (bounds.GetSize().X < 1e-9f | outside)
            {
                rejected = true;
                Logger.LogDebug(ResourceStringLoader.LookupString(1372481571) + (sheet != null ? ResourceStringLoader.LookupString(1372481556) : ResourceStringLoader.LookupString(1372485226)) + ResourceStringLoader.LookupString(1372522377) + view.Name, null);
                // The skip is keyed by the sheet item's id, which is the key CreateSubItem checks.
                // A repeated id overwrites the stored view name.
                session.SkippedViews[sheetItem.GetId()] = view.Name;
                try
                {
                    // If the deletion fails, only a trace is logged, and the drawing still counts
                    // as rejected.
                    File.Delete(Path.Combine(folder, element.FilePath));
                }
                catch (Exception)
                {
                    Logger.LogTrace(ResourceStringLoader.LookupString(1372481536) + element.FilePath, null);
                }
            }

            return rejected;
        }

        /// <summary>
        /// Writes the drawing to a PDF at the given path. Sheets keep scale 1. Views either have
        /// their scale applied to the element or pass the element's scale factor to the writer,
        /// depending on the UnScaledViews flag. Failures are rethrown as ErrorDetailException.
        /// </summary>
        private static void WritePdfFile(string path, ViewSheet sheet, SheetElement element, List<ElementBase> entities, List<DrawingConverter.PageMarker> markers, UploadItem item)
        {
            int scale = 1;
            if (sheet == null)
            {
                if (item.DisciplineSelection().GetModelGeneration().HasFlag(Calbedex.Plugins.Core.Upload.Models.ModelGeneration.UnScaledViews))
                    element.ApplyScale();
                else
                    scale = element.ScaleFactor;
            }

            try
            {
                // The stored setting is cast to PurePdfMode. Any mode other than Disabled marks
                // the output as a sheet, but only when a sheet was given.
                var pureMode = (PurePdfMode)PluginSettings2.GetInt(Calbedex.Plugins.Core.Config.PluginConfigKey.PurePdfState);

                var target = new LogTarget();
                var bounds = new BoundingBox2();
                bounds.Min = new Vector2(element.GetBounds().Min.X, element.GetBounds().Min.Y);
                bounds.Max = new Vector2(element.GetBounds().Max.X, element.GetBounds().Max.Y);
                target.SetBounds(bounds);
                target.SetAnchor(ViewAnchor.Origin);
                target.SetLayout(PageLayout.Default);
                target.SetVectorOutput(true);
                target.SetTempFolder(SessionFolders.GetBaseFolder());
                target.SetScale(scale);
                target.IsSheet = pureMode != PurePdfMode.Disabled && sheet != null;

                Diagnostics2.SendMessage(entities, markers, path, target);
            }
            catch (ResourceBase e)
            {
                throw new ErrorDetailException(e.Message, ElementKindMapper.ToElementKind(e), e);
            }
            catch (Exception e)
            {
                throw new ErrorDetailException(e.Message, MessageFactory.UnknownError, e);
            }
        }
    }
}
