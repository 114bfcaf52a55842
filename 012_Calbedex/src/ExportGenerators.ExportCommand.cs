/*
 * Turns an export request into files in a job's temp folder by reading and regenerating the Revit
 * document held here, which is reachable only from the thread that last called SetDocument.
 * ExportSheetPdf writes the primary model file and builds the ColorRegistry and GeometryContext
 * that the standalone-view and rooms steps later reuse. ExportSheetContent exports a sheet or view
 * to PDF, reads its geometry and text back, drops empty results, and writes the final PDF and
 * sheet metadata. Each step records its output in the job's ExportedFiles list, where at most one
 * file may be marked primary. Skipped sheets and coordinate logs go into ExportState.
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
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using TalbeZa.Core.SharedCommands.MessageBoxCommands;

internal sealed partial class ExportGenerators
{
    /// <summary>
    /// Runs the export steps against the Revit document on the thread that set it.
    /// </summary>
    public sealed partial class ExportCommand : ExportCommandBase<ExportRequest>
    {
        /// <summary>
        /// Constructing the command calls SetDocument, so the thread that builds it becomes the
        /// only thread GetDocument will serve until SetDocument is called again. It also sends
        /// PdfEngine log output to Logger.Write.
        /// </summary>
        public ExportCommand(Document doc) : base(ValueHolder.Revit, ConfigFactory.GetUploadConfig(), ConfigFactory.GetServiceConfig(), ConfigFactory.GetClientConfig())
        {
            PdfEngine.SetLogger(Logger.Write);
            SetDocument(doc);
        }

        /// <summary>
        /// Updates the main thread and the current document.
        /// </summary>
        public void SetDocument(Document doc)
        {
            // The calling thread is stored together with the document, so a later call from
            // another thread can re-bind both at once.
            _mainThread = Thread.CurrentThread;
            _document = doc;
        }

        public Document GetDocument()
        {
            // The thread check stops Revit API calls from running on a worker thread. Every path
            // in this class that reads the document goes through GetDocument, except CollectRooms.
            Thread th = Thread.CurrentThread;
            if (th != _mainThread)
            {
                throw new InvalidOperationException(StringTable.Get(-1556163269));
            }

            return _document;
        }

        public override void RegenerateDocument(ExportRequest req)
        {
            // Going through GetDocument means a regenerate from the wrong thread throws before
            // Revit is touched.
            GetDocument().Regenerate();
        }

        public override void AddStandaloneViewItem(TransferrableJob c, ExportRequest req, ExportSettings settings)
        {
            // In this file a ModelFile is added only by ExportSheetPdf, which also sets _colors
            // and _geometryContext. This guard therefore keeps the standalone view from being
            // built before those exist.
            if (!c.ExportedFiles.Exists(x => x is ModelFile))
            {
                return;
            }

            byte[] helperBytes = req.GetHelperData();
            int? viewId = req.GetViewId();
            // The view id must resolve to a View3D; a missing id, a missing element or another
            // view type all end the step without adding a file.
            View3D helperView = viewId.HasValue ? GetDocument().GetElement(RevitIdConverter.ToElementId(req.GetViewId().Value)) as View3D : null;
            if (helperView == null)
            {
                return;
            }

            SetProgress(StringTable.Get(-1556121122));
            Logger.Info(StringTable.Get(-1556142272), null);

            // The ColorRegistry and GeometryContext passed here are the ones left by the last
            // ExportSheetPdf run on this instance.
            ExportedFile style = ExportGenerators.CreateStandaloneView(GetDocument(), helperBytes, c.TempFolderPath, _colors, helperView, _geometryContext);
            c.ExportedFiles.Add(style);
        }

        public override void AddSheetViewItem(TransferrableJob c, ExportRequest req, SheetExportItem data)
        {
            // If data is null or the id does not parse, TryParse leaves 0 and that id is looked
            // up.
            int.TryParse(data?.GetElementId(), out int sheetUniqueId);
            View view = GetDocument().GetElement(RevitIdConverter.ToElementId(sheetUniqueId)) as View;
            ViewSheet sheet = view as ViewSheet;
            // The view file is attached to the first SheetFile already in the job; without one
            // nothing is added, even for a valid view.
            SheetFile sheetFile = c.ExportedFiles.FirstOrDefault(x => x is SheetFile) as SheetFile;
            if (sheetFile == null)
            {
                return;
            }
            // A plain view (not a sheet) is exported directly. A sheet only yields a file through
            // one of its viewports, whose referenced view is exported with the sheet as context.
            if (sheet == null)
            {
                var style = ExportGenerators.CreateViewFile(GetDocument(), view, sheetFile, c.TempFolderPath, null);
                if (style != null)
                {
                    c.ExportedFiles.Add(style);
                }
            }
            else if (data != null)
            {
                if (data.GetViewportId().HasValue)
                {
                    // Both casts are direct, so an id that names a non-Viewport element, or a
                    // viewport whose ViewId is not a View, throws instead of being skipped.
                    var vp = (Viewport)GetDocument().GetElement(RevitIdConverter.ToElementId(data.GetViewportId().Value));
                    var referencedView = (View)GetDocument().GetElement(vp.ViewId);
                    var style = ExportGenerators.CreateViewFile(GetDocument(), referencedView, sheetFile, c.TempFolderPath, sheet);
                    if (style != null)
                    {
                        c.ExportedFiles.Add(style);
                    }
                }
            }
        }

        public override void AddImportedItem(TransferrableJob c, ExportRequest req, ExportSettings settings, CoordinateSettings coordinates)
        {
            // Every failure in this step is logged and swallowed, so a failed IFC file never stops
            // the rest of the export.
            try
            {
                int? referencedViewId = req.GetViewId();
                View3D referencedView3d = referencedViewId.HasValue ? GetDocument().GetElement(RevitIdConverter.ToElementId(req.GetViewId().Value)) as View3D : null;
                if (referencedView3d == null)
                {
                    return;
                }

                if (c.ExportedFiles.Exists(x => x is ModelFile))
                {
                    SetProgress(StringTable.Get(-1556121152));
                    Logger.Verbose(StringTable.Get(-1556142233), null);

                    // Unlike the standalone view, which takes helper bytes from the request, the
                    // IFC helper data comes from the settings string encoded as UTF-8.
                    byte[] helperBytes = Encoding.UTF8.GetBytes(settings.HelperData);
                    IfcFile style = ExportGenerators.CreateIfcFile(GetDocument(), c.TempFolderPath, helperBytes, coordinates.Origin);
                    if (style != null)
                    {
                        c.ExportedFiles.Add(style);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(StringTable.Get(-1556121111), ex);
            }
        }

        public override void AddSheetPdfItems(TransferrableJob c, ExportRequest req, ExportSettings settings, CoordinateSettings coordinates)
        {
            // The rooms file is only built when ExportSheetPdf has already added a model. It
            // reuses the same _colors registry, so room colours join the model's palette.
            if (c.ExportedFiles.Exists(x => x is ModelFile))
            {
                int? referencedViewId = req.GetViewId();
                View3D referencedView3d = referencedViewId.HasValue ? GetDocument().GetElement(RevitIdConverter.ToElementId(req.GetViewId().Value)) as View3D : null;
                if (referencedView3d == null)
                {
                    return;
                }

                ExportedFile style = ExportGenerators.CreateRoomsFile(GetDocument(), c.TempFolderPath, _colors, referencedView3d, coordinates.Origin, out int corruptedRooms);
                // Rooms that could not be processed are counted and reported as one error line;
                // the remaining rooms are still written.
                if (corruptedRooms > 0)
                {
                    Logger.Error($"{StringTable.Get(-1556141315)}{corruptedRooms}{StringTable.Get(-1556142191)}", null);
                }

                if (style != null)
                {
                    c.ExportedFiles.Add(style);
                }
            }
        }

        public override void AddSnapshotItem(TransferrableJob c, ExportRequest req, ExportSettings settings, CoordinateSettings coordinates)
        {
            byte[] helperBytes = req.GetHelperData();
            // The coordinate origin is copied into a Revit XYZ because the helper works in Revit's
            // vector type.
            XYZ scOrigin = new XYZ(coordinates.Origin.X, coordinates.Origin.Y, coordinates.Origin.Z);
            SetProgress(StringTable.Get(-1556121543));
            Logger.Verbose(StringTable.Get(-1556141380), null);
            double globalDistance;
            string sharedCoordinateSettings;
            int readRidgeWidth, readRidgeHeight;
            // This step has no guard, so it runs even when no model or view was exported. The
            // helper returns the global distance, a settings text and ridge dimensions through out
            // parameters.
            CoordinatesHelperFile step = ExportGenerators.CreateSharedCoordinatesHelper(GetDocument(), helperBytes, c.TempFolderPath, req.GetSheetNumbers(), req.SheetId, req.GetFilterModelLinks(), out globalDistance, out sharedCoordinateSettings, out readRidgeWidth, out readRidgeHeight, scOrigin);
            c.ExportedFiles.Add(step);
            // The settings text is appended, not assigned, so ExportState.SharedCoordinateLog
            // builds up across every item exported in the same state.
            ExportState.SharedCoordinateLog += sharedCoordinateSettings;
            c.RidgeWidth = readRidgeWidth;
            c.RidgeHeight = readRidgeHeight;
        }

        /// <summary>
        /// Reads _document directly instead of calling GetDocument, so no thread check applies
        /// here. Any exception is logged and turned into an empty list.
        /// </summary>
        public override List<IdentifiableElement> CollectRooms()
        {
            try
            {
                List<IdentifiableElement> lst = new List<IdentifiableElement>();
                var c = new FilteredElementCollector(_document);
                c.OfCategory(BuiltInCategory.OST_Rooms);
                // An empty collector returns the empty list at once.
                if (!c.Any())
                {
                    return lst;
                }

                // Elements that are not Room, or whose Level is null, are dropped, so every
                // IdentifiableElement carries both a room and a level unique id.
                IEnumerable<Room> rooms = c.Where(x => (x as Room)?.Level != null).Select(x => x as Room);
                lst.AddRange(rooms.Select(x =>
                {
                    IdentifiableElement element = new IdentifiableElement();
                    element.SetElementUid(x?.UniqueId);
                    element.SetLevelUid(x?.Level.UniqueId);
                    return element;
                }));

                return lst;
            }
            catch (Exception ex)
            {
                Logger.Error(StringTable.Get(-1556121506), ex);
                return new List<IdentifiableElement>();
            }
        }

        public override ExportResult ResolveSheetExport(TransferrableJob c, ExportRequest req, SheetExportItem item, CoordinateSettings coordinates)
        {
            string pageContent = string.Empty;
            // ExportSheetContent fills pageContent and, when the sheet or view has nothing to
            // draw, records the item key in ExportState.SkippedSheets.
            ExportSheetContent(item, c, req, ref pageContent, coordinates);
            // A skipped item leaves the job fields untouched. Both paths return null, and callers
            // can tell them apart only through SkippedSheets.
            if (ExportState.SkippedSheets.ContainsKey(item.GetKey()))
            {
                return null;
            }

            // ViewUniqueId is cleared because a sheet result is not tied to one 3D view the way a
            // model export is.
            c.ItemKey = item.GetKey();
            c.SettingsGuid = coordinates.Guid;
            c.ViewUniqueId = null;
            c.PageContent = pageContent;
            return null;
        }

        public bool ValidateExport(string folder, string fileName, string itemKey, int? viewId, string viewName, out bool validated)
        {
            validated = false;
            return false;
        }

        public ExportResult ExportView3D(TransferrableJob c, ExportRequestBase request, string itemKey)
        {
            ExportRequest req = (ExportRequest)request;
            int? viewId = req.GetViewId();
            // A null view returns null without touching the job, the same result a successful
            // export gives.
            View3D view = viewId.HasValue ? GetDocument().GetElement(RevitIdConverter.ToElementId(req.GetViewId().Value)) as View3D : null;
            if (view != null)
            {
                Logger.Info(StringTable.Get(-1556141402) + view.Name + StringTable.Get(-1556205963), null);
                string fileName = StringTable.Get(-1556121452);
                // When validation fails, the FAILED result is returned and no file or descriptor
                // is added.
                if (ValidateExport(c.TempFolderPath, fileName, itemKey, req.GetViewId(), req.GetViewName(), out c.IsValidated))
                {
                    View3DFile file = new View3DFile(fileName);
                    file.IsPrimary = true;
                    // A job may hold only one primary file; adding a second throws with both file
                    // names in the message instead of silently replacing the main file.
                    if (c.ExportedFiles.Any(x => x.IsPrimary))
                    {
                        throw new Exception($"{StringTable.Get(-1556142117)}{c.ItemKey}{StringTable.Get(-1556142139)}{c.ExportedFiles.First(x => x.IsPrimary).FileName}{StringTable.Get(-1556142569)}{file.FileName}");
                    }

                    c.ExportedFiles.Add(file);
                    c.MainFileName = file.FileName;
                    // The descriptor element and its first attribute share one name string and
                    // hold the view name; the second attribute holds the view's detail level.
                    XElement descriptor = new XElement(StringTable.Get(-1556142592));
                    descriptor.SetAttributeValue(StringTable.Get(-1556142592), view.Name);
                    descriptor.SetAttributeValue(StringTable.Get(-1556142537), view.DetailLevel);
                    c.ViewDescriptors.Add(descriptor);
                    c.ViewUniqueId = view.UniqueId;
                }
                else
                {
                    return ExportResult.Create(ExportStatus.FAILED, ExportMessages.ViewExportFailed, false, string.Empty);
                }
            }

            return null;
        }

        /// <summary>
        /// This override ignores settings and coordinates and forwards to the untyped overload.
        /// </summary>
        public override ExportResult ExportView3D(TransferrableJob c, ExportRequest req, string itemKey, ExportSettings settings, CoordinateSettings coordinates)
        {
            return ExportView3D(c, req, itemKey);
        }

        /// <summary>
        /// Exports the 3D model, then checks placement, size and storage quota before the model
        /// file is registered as the job's primary output. A FAILED or REFILL_OPTIONS result
        /// returns before any job field is set; a null return means the job was updated.
        /// </summary>
        public override ExportResult ExportSheetPdf(TransferrableJob c, ExportRequest req, ExportSettings settings, CoordinateSettings coordinates)
        {
            c.SetSource(ValueHolder.Revit);
            string boundsXml = null;
            XYZ origin = new XYZ(coordinates.Origin.X, coordinates.Origin.Y, coordinates.Origin.Z);
            int? viewId = req.GetViewId();
            View3D view = viewId.HasValue ? GetDocument().GetElement(RevitIdConverter.ToElementId(req.GetViewId().Value)) as View3D : null;
            int modelSize;
            if (view != null)
            {
                // A new ColorRegistry and GeometryContext are created on every run. Later steps
                // that use _colors or _geometryContext see only this run's model.
                _colors = new ColorRegistry();
                Logger.Info(StringTable.Get(-1556141402) + view.Name + StringTable.Get(-1556205963), null);
                string fileName = StringTable.Get(-1556141363);
                _geometryContext = new GeometryContext(origin);

                ModelExporter exporter = new ModelExporter();
                exporter.Colors = _colors;
                List<XYZ> points = new List<XYZ>();
                // The exporter fills points with model vertices that ComputeBoundingBox uses, and
                // returns the model size that the limits below are checked against.
                modelSize = exporter.Export(GetDocument(), Path.Combine(c.TempFolderPath, fileName), false, true, view, out double modelExtent, points, 1f, origin, _geometryContext);
                if (_geometryContext.InvalidCount > 0)
                {
                    Logger.Error(StringTable.Get(-1556141315) + _geometryContext.InvalidCount.ToString() + StringTable.Get(-1556141328), null);
                }

                Logger.Info(StringTable.Get(-1556142842), null);
                string localBox;
                // The negated origin is passed as the offset and coordinates.Offset as the
                // translation, so the global box is the local box moved back by the origin,
                // rotated, then shifted.
                ComputeBoundingBox(points, -coordinates.Origin, 0.5, coordinates.Offset, coordinates.Rotation, out localBox, out boundsXml);
                // The own bounds get a 20-unit margin on each side, while other files' bounds are
                // parsed with none. This makes an overlap count as long as models are within that
                // margin of each other.
                BoundingShape bounds = ParseBoundingShape(boundsXml, 20d);
                Logger.Info(StringTable.Get(-1556142799), null);

                int overlapping = 0;
                int separate = 0;
                // Every other file in the same project that stores bounds is classed as
                // overlapping or separate. The current file is skipped by id, and bounds that fail
                // to parse are ignored and counted in neither group.
                foreach (ExportSource source in GetSourceProvider(req).GetSources(req.Context.Target.ProjectId))
                {
                    if (req.Context.Target.FileId != source.GetFileId())
                    {
                        if (!string.IsNullOrEmpty(source.GetMetadata()?.GetBounds()))
                        {
                            try
                            {
                                BoundingShape other = ParseBoundingShape(source.GetMetadata().GetBounds(), 0d);
                                if (bounds.Intersects(other))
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

                // The user is asked only when at least one other file exists and none overlaps,
                // which suggests wrong coordinates; with no comparable files there is no prompt.
                if (separate > 0 && overlapping == 0)
                {
                    MessageBoxChoice? answer = MessageBoxService.Show(
                        ResourceText.Get(StringTable.Get(-1556142605)),
                        string.Empty,
                        ResourceText.Get(StringTable.Get(-1556121468)) + StringTable.Get(-1556206166) + ResourceText.Get(StringTable.Get(-1556121403)),
                        ResourceText.Get(StringTable.Get(-1556120803)),
                        ResourceText.Get(StringTable.Get(-1556120823)));
                    // The primary choice stops the export with REFILL_OPTIONS before the size and
                    // quota checks; any other answer carries on.
                    if (answer == MessageBoxChoice.Primary)
                    {
                        return ExportResult.Create(ExportStatus.REFILL_OPTIONS, new ExportMessages.TranslatableMessage(StringTable.Get(-1556143073), Array.Empty<object>()), false, string.Empty);
                    }
                }

                Logger.Info(StringTable.Get(-1556143096), null);
                // A model above 120,000,000 fails outright, whatever quota is left.
                if (modelSize > 120000000)
                {
                    return ExportResult.Create(ExportStatus.FAILED, ExportMessages.Combine(new ExportMessages.MessagePart[] { ExportMessages.ModelTooLarge, ExportMessages.ModelSizeValue(modelSize), ExportMessages.ModelTooLargeHint }), false, string.Empty);
                }

                // The excess is reported as a fraction rounded up to hundredths. For example, used
                // 900, model 300, limit 1000 gives 1200*100/1000 - 100 = 20, ceil 20, /100 = 0.2.
                if (modelSize + req.GetProjectInfo().GetUsedStorage() > req.GetProjectInfo().GetStorageLimit())
                {
                    return ExportResult.Create(ExportStatus.FAILED, ExportMessages.Combine(new ExportMessages.MessagePart[]
                    {
                        ExportMessages.QuotaExceededBy(Math.Ceiling((modelSize + req.GetProjectInfo().GetUsedStorage()) * 100d / req.GetProjectInfo().GetStorageLimit() - 100d) / 100d),
                        ExportMessages.QuotaLimit(req.GetProjectInfo().GetStorageLimit()),
                        ExportMessages.QuotaUsed(req.GetProjectInfo().GetUsedStorage()),
                        ExportMessages.ModelSize(modelSize)
                    }), false, string.Empty);
                }

                int colorCount = _colors.GetCount();
                // Reaching 2^24 (16,777,216) entries only shows a dialog; the export continues
                // with this colour count.
                if (colorCount >= 16777216)
                {
                    TaskDialog.Show(StringTable.Get(-1556185171), StringTable.Get(-1556188487));
                }

                // The local box string is stored with the model, while the global box goes to
                // SharedCoordinatesText below.
                ModelFile modelFile = new ModelFile(fileName, colorCount, modelSize, modelExtent, localBox);
                modelFile.IsPrimary = true;
                if (c.ExportedFiles.Any(x => x.IsPrimary))
                {
                    throw new Exception($"{StringTable.Get(-1556142117)}{c.ItemKey}{StringTable.Get(-1556142139)}{c.ExportedFiles.First(x => x.IsPrimary).FileName}{StringTable.Get(-1556142569)}{modelFile.FileName}");
                }

                c.ExportedFiles.Add(modelFile);
                c.MainFileName = modelFile.FileName;
                XElement descriptor = new XElement(StringTable.Get(-1556142592));
                descriptor.SetAttributeValue(StringTable.Get(-1556142592), view.Name);
                descriptor.SetAttributeValue(StringTable.Get(-1556142537), view.DetailLevel);
                c.ViewDescriptors.Add(descriptor);
            }
            else
            {
                // With no resolvable 3D view, no model file is added. The job still gets its key,
                // an empty ViewUniqueId, a null SharedCoordinatesText and size 0.
                modelSize = 0;
                Logger.Warning(StringTable.Get(-1556142555), null);
            }

            c.ItemKey = settings.GetKey();
            c.ViewUniqueId = view != null ? view.UniqueId : string.Empty;
            c.SharedCoordinatesText = boundsXml;
            c.ModelSize = modelSize;
            return null;
        }

        #region Private functions

        /// <summary>
        /// Turns a bounds XML element, in the format ComputeBoundingBox writes, into a shape of
        /// four corner points. The root name check is case-insensitive. A missing attribute throws,
        /// since XElement.Attribute returns null for it.
        /// </summary>
        private static BoundingShape ParseBoundingShape(string xml, double margin)
        {
            XElement element = XElement.Parse(xml);
            if (element.Name.LocalName.ToLower() != StringTable.Get(-1556136500))
            {
                throw new Exception(StringTable.Get(-1556136454) + xml);
            }

            ExportOptions center = ExportOptions.Parse(element.Attribute(StringTable.Get(-1556174679)).Value);
            // The margin is added twice per axis because corners use half the size; a margin of 20
            // grows a size of 100 to 140, which is 70 each way from the center.
            ExportOptions size = ExportOptions.Parse(element.Attribute(StringTable.Get(-1556174630)).Value) + new ExportOptions(margin * 2d, margin * 2d, margin * 2d);
            // The angle attribute is parsed with the invariant culture, so a decimal point always
            // reads correctly whatever the user's locale.
            RotationMatrix rotation = RotationMatrix.RotationY(double.Parse(element.Attribute(StringTable.Get(-1556196170)).Value, CultureInfo.InvariantCulture));
            ExportOptions[] corners = new ExportOptions[]
            {
                new ExportOptions(-size.X, -size.Y, -size.Z),
                new ExportOptions(-size.X, size.Y, size.Z),
                new ExportOptions(size.X, 0d, -size.Z),
                new ExportOptions(size.X, 0d, size.Z)
            };
            BoundingShape shape = new BoundingShape();
            foreach (ExportOptions corner in corners)
            {
                // Each corner is halved, rotated about Y by the stored angle, then moved to the
                // center, which gives world-space points for the intersection test.
                shape.AddPoint(center + rotation.Apply(corner * 0.5));
            }

            return shape;
        }

        /// <summary>
        /// Finds a Y-axis-aligned box around the points by trying rotations in the X-Z plane and
        /// keeping the one with the smallest footprint. The box is written twice: once in model
        /// space (localBox) and once after the project offset, rotation and translation
        /// (globalBox).
        /// </summary>
        private static void ComputeBoundingBox(List<XYZ> points, ExportOptions offset, double padding, ExportOptions translation, double rotation, out string localBox, out string globalBox)
        {
            ExportOptions center = default(ExportOptions);
            double bestAngle = 0d;
            double bestWidth = double.MaxValue;
            double bestDepth = double.MaxValue;
            // Angles start at 0 and grow by 0.1 radian while below pi/2, ending near 1.5. A
            // quarter turn is enough because a rectangle rotated by 90 degrees has the same
            // footprint with width and depth swapped.
            for (float angle = 0f; angle < Math.PI / 2; angle += 0.1f)
            {
                // Points are rotated by minus the angle, so the axis-aligned extent found here
                // matches a box turned by plus the angle.
                RotationMatrix rotationMatrix = RotationMatrix.RotationY(-angle);
                Vector2 min = new Vector2(double.MaxValue, double.MaxValue);
                Vector2 max = new Vector2(double.MinValue, double.MinValue);
                foreach (XYZ point in points)
                {
                    ExportOptions rotated = rotationMatrix.Apply(new ExportOptions(point.X, point.Y, point.Z));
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
                // With no points, min and max stay at their start values, the product is infinite
                // and never wins, so center stays zero and the best sizes stay at MaxValue.
                if (width * depth < bestWidth * bestDepth)
                {
                    bestWidth = width;
                    bestDepth = depth;
                    bestAngle = angle;
                    // The footprint center is found in the rotated frame and rotated back by the
                    // same angle, so it lies in model coordinates.
                    center = RotationMatrix.RotationY(angle).Apply(new ExportOptions((min.X + max.X) / 2d, 0d, (min.Y + max.Y) / 2d));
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

            // Height is taken from raw Y values because rotation about Y does not change them.
            // With no points this gives (MinValue + MaxValue) / 2, which is 0.
            center.Y = (maxY + minY) / 2d;
            ExportOptions size;
            // The longer side is always stored first. If depth is longer, for example width 4 and
            // depth 10, the size becomes (10, h, 4) and the angle gets a quarter turn so the box
            // still covers the same area.
            if (bestWidth >= bestDepth)
            {
                size = new ExportOptions(bestWidth, maxY - minY, bestDepth);
            }
            else
            {
                size = new ExportOptions(bestDepth, maxY - minY, bestWidth);
                bestAngle += (float)(Math.PI / 2);
            }

            // The padding (0.5 from ExportSheetPdf) is added to all three sizes; an empty point
            // list then resets the size to zero, so padding never makes a box out of nothing.
            size += new ExportOptions(padding, padding, padding);
            if (points.Count == 0)
            {
                size = ExportOptions.Zero();
            }

            localBox = StringTable.Get(-1556136946) + center.Format(StringTable.Get(-1556136910)) + StringTable.Get(-1556136922) + size.Format(StringTable.Get(-1556136910)) + StringTable.Get(-1556136871) + bestAngle.ToString(StringTable.Get(-1556136910), CultureInfo.InvariantCulture) + StringTable.Get(-1556136892);
            bestAngle += rotation;
            // The angle and center are moved by the same rotation, so the global box is the local
            // box carried rigidly into the shared frame.
            center = translation + RotationMatrix.RotationY(rotation).Apply(offset + center);
            globalBox = StringTable.Get(-1556136946) + center.Format(StringTable.Get(-1556136910)) + StringTable.Get(-1556136922) + size.Format(StringTable.Get(-1556136910)) + StringTable.Get(-1556136871) + bestAngle.ToString(StringTable.Get(-1556136910), CultureInfo.InvariantCulture) + StringTable.Get(-1556136892);
        }

        /// <summary>
        /// The order matters: the sheet or view is exported to PDF, fonts are swapped, geometry and
        /// text are read back, fonts are restored, then the content is checked and written out.
        /// pageContent is set even when the result is later skipped as empty.
        /// </summary>
        private void ExportSheetContent(SheetExportItem item, TransferrableJob c, ExportRequest req, ref string pageContent, CoordinateSettings coordinates)
        {
            double rotation = coordinates.Rotation;
            ExportOptions offset = coordinates.Offset;
            List<SheetFile> sheetFiles = new List<SheetFile>();
            // The transform passed into sheet metadata is a rotation about Y combined with a
            // translation by the coordinate offset.
            RotationMatrix transform = RotationMatrix.RotationY(rotation) * RotationMatrix.Translation(offset);
            int.TryParse(item?.GetElementId(), out int elementId);
            View view = GetDocument().GetElement(RevitIdConverter.ToElementId(elementId)) as View;
            // The view's GenLevel is the default; CreateSheetFile replaces it with a level from
            // the sheet export when the item is a sheet.
            Level level = view?.GenLevel;
            Logger.Info(view?.Name ?? string.Empty, null);
            ViewSheet sheet = view as ViewSheet;

            // Writes the initial PDF into the temp folder under sheetFile.FileName, and the steps
            // below read it from there.
            SheetFile sheetFile = CreateSheetFile(item, c, req, sheet, view, ref level);
            Dictionary<string, string[]> textMap = SheetTextMapper.BuildMap(new SheetTextContext(sheetFile, rotation));
            string pdfPath = Path.Combine(c.TempFolderPath, sheetFile.FileName);
            PdfFontFixer fontFixer = new PdfFontFixer();
            List<PdfFontInfo> fonts = PdfFontScanner.Scan(pdfPath);
            Dictionary<string, byte[]> fontData = fontFixer.CollectFonts(fonts);
            // Fonts in the PDF are replaced in place before the geometry is read and put back
            // afterwards, so the reader sees the replacements while the file on disk keeps its own
            // fonts.
            fontFixer.ReplaceFonts(pdfPath, fontData, fonts);
            List<PdfGeometryReader.PageData> pages = PdfGeometryReader.ReadPages(pdfPath, false, true, true, true, textMap, false, PdfEngine.FilterPrimitives);
            // Only the first page is used; the reader must return at least one page or this
            // indexing throws.
            List<PdfGeometryReader.PageText> texts = pages[0].Texts;
            List<DrawingPrimitive> primitives = pages[0].Primitives;
            fontFixer.RestoreFonts(pdfPath, fontData);
            pageContent = ExportGenerators.SerializePageContent(pdfPath, texts, primitives);

            // Only non-empty output gets a final PDF, labels and metadata. The empty check also
            // deletes the intermediate PDF and marks the item as skipped.
            if (!IsEmptyExport(sheetFile, sheet, view, primitives, item, c.TempFolderPath))
            {
                sheetFiles.Add(sheetFile);
                // In combined mode the file is named from the view with a unique-name helper. The
                // sheet file's Target is set, and the PDF becomes the job's single primary file,
                // with the same duplicate check as the model export.
                if (req.IsCombinedPdf())
                {
                    c.CombinedPdfName = ExportGenerators.GetUniqueFileName(view, c.TempFolderPath, StringTable.Get(-1556196935));
                    WritePdf(Path.Combine(c.TempFolderPath, c.CombinedPdfName), sheet, sheetFile, primitives, texts, req);
                    sheetFile.Target = StringTable.Get(-1556195979);
                    PdfFile pdfFile = new PdfFile(c.CombinedPdfName);
                    pdfFile.IsPrimary = true;
                    if (c.ExportedFiles.Any(x => x.IsPrimary))
                    {
                        throw new Exception($"{StringTable.Get(-1556136045)}{c.ItemKey}{StringTable.Get(-1556142139)}{c.ExportedFiles.First(x => x.IsPrimary).FileName}{StringTable.Get(-1556142569)}{pdfFile.FileName}");
                    }

                    c.ExportedFiles.Add(pdfFile);
                    c.MainFileName = pdfFile.FileName;
                }
                else
                {
                    string fileName = string.Empty;
                    // Splitting on invalid file-name characters and joining with the separator
                    // swaps each such character for it, so a name with one forbidden character
                    // becomes the two parts joined by the separator.
                    string safeName = string.Join(StringTable.Get(-1556201084), view.Name.Split(Path.GetInvalidFileNameChars()));
                    if (sheet != null)
                    {
                        int index = 0;
                        string extension = StringTable.Get(-1556196935);
                        fileName = safeName + extension;
                        // The loop tests the name as it is written, and the names built inside it
                        // use the cleaned name with a counter and the extension.
                        while (File.Exists(Path.Combine(c.TempFolderPath, fileName)))
                        {
                            fileName = safeName + StringTable.Get(-1556201084) + (index++).ToString() + extension;
                        }

                        WritePdf(Path.Combine(c.TempFolderPath, fileName), sheet, sheetFile, primitives, texts, req);
                    }
                    else
                    {
                        int index = 0;
                        string extension = StringTable.Get(-1556136064);
                        fileName = safeName + extension;
                        while (File.Exists(Path.Combine(c.TempFolderPath, fileName)))
                        {
                            fileName = safeName + StringTable.Get(-1556201084) + (index++).ToString() + extension;
                        }

                        // A plain view is written with a null sheet, so WritePdf applies the view
                        // scale rules, and extra view data is exported next to the PDF.
                        WritePdf(Path.Combine(c.TempFolderPath, fileName), null, sheetFile, primitives, texts, req);
                        ExportGenerators.ViewExportHelper.ExportViewExtras(GetDocument(), c.TempFolderPath, fileName, view);
                    }

                    PdfFile pdfFile = new PdfFile(fileName);
                    pdfFile.IsPrimary = true;
                    c.ExportedFiles.Add(pdfFile);
                    c.MainFileName = pdfFile.FileName;
                }

                // Labels are applied only to kept items, from the request's naming rules read
                // against the exported view.
                ApplyLabels(sheetFile, view, req.NamingSettings.GetPrimaryRule(), req.NamingSettings.GetSecondaryRule());
                SheetMetadata metadata = ExportGenerators.CreateSheetMetadata(item, req, offset, rotation, sheet, view, transform, sheetFile, level);
                c.SheetMetadata = metadata;
                // The metadata is stored on the job and also appended to the request's shared
                // list, so it builds up across all sheet items in one request.
                req.SheetMetadataList.Add(metadata);
            }

            // Kept sheet files are added after the PDF, and then every file in the temp folder
            // matching the search pattern that is not listed yet is added as a PdfFile, compared
            // without case.
            c.ExportedFiles.AddRange(sheetFiles);
            foreach (string path in Directory.GetFiles(c.TempFolderPath, StringTable.Get(-1556136418), SearchOption.TopDirectoryOnly))
            {
                string name = Path.GetFileName(path);
                string lowerName = name.ToLower();
                if (!c.ExportedFiles.Any(x => x.FileName.ToLower() == lowerName))
                {
                    c.ExportedFiles.Add(new PdfFile(name));
                }
            }
        }

        /// <summary>
        /// Sheets get a formatted name and are exported through their viewport id, which also sets
        /// level. Plain views keep the level the caller passed in, which is why it is a ref
        /// parameter.
        /// </summary>
        private SheetFile CreateSheetFile(SheetExportItem item, TransferrableJob c, ExportRequestBase req, ViewSheet sheet, View view, ref Level level)
        {
            string name;
            SheetFile file;
            if (sheet != null)
            {
                name = ExportGenerators.FormatSheetName(item.FileName, item.SheetNumber, req.GetSheetSettings().NameFormatIndex);
                file = ExportGenerators.ExportSheet(GetDocument(), c.TempFolderPath, sheet, item.GetViewportId(), name, out level, req.GetProjectInfo().GetSheetOption());
            }
            else
            {
                file = ExportGenerators.ExportView(GetDocument(), c.TempFolderPath, view);
            }

            return file;
        }

        /// <summary>
        /// Fixed text wins over a parameter for each label. A secondary label is considered only
        /// when the primary label ends up non-empty, so a missing primary parameter leaves both
        /// labels unset.
        /// </summary>
        private void ApplyLabels(SheetFile file, View view, LabelRule primaryRule, LabelRule secondaryRule)
        {
            if (primaryRule == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(primaryRule.GetFixedText()))
            {
                file.PrimaryLabel = primaryRule.GetFixedText();
            }
            else
            {
                file.PrimaryLabel = ReadParameter(view, primaryRule.GetParameterName());
            }

            if (!string.IsNullOrEmpty(file.PrimaryLabel) && secondaryRule != null)
            {
                if (!string.IsNullOrEmpty(secondaryRule.GetFixedText()))
                {
                    file.SecondaryLabel = secondaryRule.GetFixedText();
                    return;
                }

                file.SecondaryLabel = ReadParameter(view, secondaryRule.GetParameterName());
            }
        }

        /// <summary>
        /// Returns null both when the view has no parameter of that name and when reading it
        /// throws; only the thrown case is logged.
        /// </summary>
        private string ReadParameter(View view, string parameterName)
        {
            try
            {
                return view.ParametersMap.Contains(parameterName) ? ParameterValueReader.Read(view.ParametersMap[parameterName], GetDocument()) : null;
            }
            catch (Exception ex)
            {
                Logger.Error(StringTable.Get(-1556120781) + parameterName, ex);
            }

            return null;
        }

        /// <summary>
        /// An item counts as empty when its drawn content has almost no width (below 1e-9) or, for
        /// a sheet, lies wholly outside the sheet outline. An empty item is recorded in
        /// SkippedSheets under its key and its exported PDF is deleted.
        /// </summary>
        private bool IsEmptyExport(SheetFile file, ViewSheet sheet, View view, List<DrawingPrimitive> primitives, SheetExportItem item, string folder)
        {
            bool skipped = false;
            bool outsideSheet = false;
            Rectangle2 bounds = PdfGeometryReader.GetBounds(primitives, false, false, null);
            if (sheet != null)
            {
                // The outline is normalized before use so its min and max are in a form the
                // rectangle can be built from.
                BoundingBoxUV outline = OutlineHelper.Normalize(sheet.Outline);
                Rectangle2 sheetBounds = new Rectangle2(new Vector2(outline.Min.U, outline.Min.V), new Vector2(outline.Max.U, outline.Max.V));
                outsideSheet = !bounds.Intersects(sheetBounds);
            }

            if (bounds.GetSize().X < 1e-9f || outsideSheet)
            {
                skipped = true;
                Logger.Info(StringTable.Get(-1556136806) + (sheet != null ? StringTable.Get(-1556136827) : StringTable.Get(-1556142592)) + StringTable.Get(-1556214357) + view.Name, null);
                // The indexer overwrites any earlier entry for the same key instead of throwing on
                // a duplicate.
                ExportState.SkippedSheets[item.GetKey()] = view.Name;
                try
                {
                    // Failure to delete the intermediate file is ignored, so a locked file never
                    // turns a skip into an error.
                    File.Delete(Path.Combine(folder, file.FileName));
                }
                catch (Exception)
                {
                }
            }

            return skipped;
        }

        /// <summary>
        /// Writes primitives and text to a PDF at path using the exported file's bounds. Any
        /// failure is rethrown as ExportException, with PDF engine errors mapped to their own
        /// message and all others reported as PdfExportFailed.
        /// </summary>
        private static void WritePdf(string path, ViewSheet sheet, SheetFile file, List<DrawingPrimitive> primitives, List<PdfGeometryReader.PageText> texts, ExportRequestBase req)
        {
            // Sheets always use scale 1. Views use the file's scale unless the UnScaledViews flag
            // is set, which clears the scale on the file and keeps 1.
            int scale = 1;
            if (sheet == null)
            {
                if (req.GetSheetSettings().GetExportFlags().HasFlag(SheetExportFlags.UnScaledViews))
                {
                    file.ClearScale();
                }
                else
                {
                    scale = file.Scale;
                }
            }

            try
            {
                PurePdfMode mode = (PurePdfMode)PluginConfig.GetInt(PluginConfigKey.PurePdfState);
                PdfWriteOptions options = new PdfWriteOptions();
                Rectangle2 bounds = new Rectangle2();
                bounds.Min = new Vector2(file.GetBounds().Min.X, file.GetBounds().Min.Y);
                bounds.Max = new Vector2(file.GetBounds().Max.X, file.GetBounds().Max.Y);
                options.SetBounds(bounds);
                options.SetAnchor(PageAnchor.Origin);
                options.SetRotation(PageRotation.None);
                options.SetEmbedFonts(true);
                options.SetFont(PdfFonts.GetDefault());
                options.SetScale(scale);
                // Pure PDF output is used only for sheets, and only when the configured mode is
                // not Disabled.
                options.UsePurePdf = mode != PurePdfMode.Disabled && sheet != null;
                PdfEngine.WritePdf(primitives, texts, path, options);
            }
            catch (PdfGenerationException ex)
            {
                throw new ExportException(ex.Message, ExportErrorMapper.FromPdfError(ex), ex);
            }
            catch (Exception ex)
            {
                throw new ExportException(ex.Message, ExportMessages.PdfExportFailed, ex);
            }
        }
        #endregion

    }
}
