/*
 * Exports one Revit document into the list of upload entries held in
 * context.dje_q9XPJ598UBU5R6FUKSZ62YKFVVX_dortatix, by overriding the hooks of
 * UploadProcessorBase. The worker binds a document to the thread that constructed it, and
 * GetDocument throws on any other thread; only GetLevels reads the document directly. ProcessFile
 * exports the 3D geometry, fills elementIndexes and documentContext, and adds a PdfExportItem.
 * FinishFile, FinishItem and CleanupFile add the bundle, grid-level and outline entries only once
 * such an item is in the list, so ProcessFile has to run before them on the same worker. For each
 * drawing, ProcessObject runs ExportSheetPages to build the view or sheet entry, its PDF and its
 * record, and FinalizeObject then adds grid XML for that entry.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Core.Client.Shared.Models;
using TalbeZa.Core.SharedCommands.MessageBoxCommands;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;

internal sealed partial class RevitExportHelpers
{
    /// <summary>
    /// Export worker for one Revit document. It builds the upload entries in
    /// context.dje_q9XPJ598UBU5R6FUKSZ62YKFVVX_dortatix for a request: the 3D geometry package, sheet
    /// and view drawings, grids, levels, outlines and room records.
    /// </summary>
    public sealed class ExportWorker : UploadProcessorBase<ExportRequest2>
    {
        /// <summary>
        /// Revit document that every export step reads. It is set by BindDocument and is normally
        /// reached through GetDocument, which checks the calling thread.
        /// </summary>
        private Document boundDocument;

        /// <summary>
        /// Thread that last called BindDocument. GetDocument compares the current thread against
        /// it.
        /// </summary>
        private Thread ownerThread;

        /// <summary>
        /// Replaced with a new table on each ProcessFile call that has a 3D view, and filled by
        /// GeometryExporter. FinishFile and CleanupFile read it later, so they see the indexes of
        /// the most recent geometry export.
        /// </summary>
        private ElementIndexTable elementIndexes;

        /// <summary>
        /// Created in ProcessFile from the export origin and filled during the geometry export; its
        /// nrz count is logged there. FinishFile passes it on to ExportBundle.
        /// </summary>
        private DocumentContext documentContext;

        /// <summary>
        /// The log handler is set through a static call on ExportPipeline, so it applies beyond
        /// this instance. Binding in the constructor ties the document to the constructing thread,
        /// so the worker must be built on the thread that later runs the export hooks.
        /// </summary>
        public ExportWorker(Document document) : base(Calbedex.Plugins.Core.Client.Shared.Models.CadProgram.Revit, ExportConfig2.GetUploadConfig(), ExportConfig2.GetServiceConfig(), ExportConfig2.GetClientConfig())
        {
            ExportPipeline.SetLogHandler(Logger.RecordEntry);
            BindDocument(document);
        }

        /// <summary>
        /// Rebinding also moves ownership to the calling thread. After that, calls to GetDocument
        /// from the previous owner throw.
        /// </summary>
        public void BindDocument(Document document)
        {
            ownerThread = Thread.CurrentThread;
            boundDocument = document;
        }


        /// <summary>
        /// Every Revit API access in the export hooks passes through here. A call from any thread
        /// other than ownerThread throws InvalidOperationException instead of touching the
        /// document.
        /// </summary>
        public Document GetDocument()
        {
            Thread currentThread = Thread.CurrentThread;
            ExportWorker worker = this;
            return currentThread != worker.ownerThread ? throw new InvalidOperationException(StringResolver.ResolveString(-1736880255)) : worker.boundDocument;
        }


        /// <summary>
        /// Regenerates the document before any export hook runs, so geometry and parameter values
        /// reflect pending model changes.
        /// </summary>
        public override void OnStarting(ExportRequest2 request)
        {
            GetDocument().Regenerate();
        }

        /// <summary>
        /// Adds the bundle entry only when ProcessFile already put a PdfExportItem in the list and
        /// the request index names a View3D. It reuses elementIndexes and documentContext from that
        /// ProcessFile call.
        /// </summary>
        public override void FinishFile(Context context, ExportRequest2 request, Attachment attachment)
        {
            if (!context.dje_q9XPJ598UBU5R6FUKSZ62YKFVVX_dortatix.Exists(PredicateCache.Instance.HasPdfItem))
            {
                return;
            }
            byte[] array = request.GetHelperData();
            // A missing index, or an id that does not resolve to a View3D, gives null and ends the
            // method with nothing added.
            View3D view3D = ((request.GetIndex() == null) ? null : (this.GetDocument().GetElement(ElementIdConverter.ToElementId(request.GetIndex().Value)) as View3D)) as View3D;
            if (view3D == null)
            {
                return;
            }
            this.RaiseProcessing(StringResolver.ResolveString(-1736908169));
            Logger.Debug(StringResolver.ResolveString(-1736917742));
            ExportEntry item = RevitExportHelpers.ExportBundle(this.GetDocument(), array, context.tgn, elementIndexes, view3D, documentContext);
            context.dje_q9XPJ598UBU5R6FUKSZ62YKFVVX_dortatix.Add(item);
        }

        public override void FinalizeObject(Context context, ExportRequest2 request, DrawingUploadItem drawingItem)
        {
            // A revision string that fails to parse leaves viewId at 0 before the lookup; the view
            // is null when the element found is not a View.
            int viewId;
            int.TryParse(drawingItem?.GetRevision(), out viewId);
            View view = this.GetDocument().GetElement(ElementIdConverter.ToElementId(viewId)) as View;

            ViewSheet viewSheet = view as ViewSheet;
            List<ExportEntry> entries = context.dje_q9XPJ598UBU5R6FUKSZ62YKFVVX_dortatix;
            Func<ExportEntry, bool> viewItemSelector;
            // The delegate is created once and kept in a static field, so later calls reuse it.
            if ((viewItemSelector = (PredicateCache.ViewItemSelector)) == null)
            {
                viewItemSelector = (PredicateCache.ViewItemSelector = new Func<ExportEntry, bool>(PredicateCache.Instance.HasViewItem));
            }
            // Takes the first ExportResult4 in the list, which is the view or sheet entry that
            // ExportSheetPages added. When ExportSheetPages skipped the drawing, no such entry
            // exists and nothing is added here.
            ExportResult4 viewItem = entries.FirstOrDefault(viewItemSelector) as ExportResult4;

            if (viewItem == null)
            {
                return;
            }
            // For a plain view, grids are exported for the view itself, with no sheet for
            // placement.
            if (viewSheet == null)
            {
                ExportEntry item = RevitExportHelpers.ExportGridsXml(this.GetDocument(), view, viewItem, context.tgn, null);
                if (item != null)
                {
                    context.dje_q9XPJ598UBU5R6FUKSZ62YKFVVX_dortatix.Add(item);
                    return;
                }
            }
            else if (drawingItem != null && drawingItem.GetSortOrder() != null)
            {
                // For a sheet, the drawing item's sort order must hold the id of a Viewport; the
                // direct casts throw if it or its ViewId resolve to another element type. Grids
                // are then exported for the placed view, with the sheet passed for positioning.
                Viewport viewport = (Viewport)this.GetDocument().GetElement(ElementIdConverter.ToElementId(drawingItem.GetSortOrder().Value));
                View placedView = (View)this.GetDocument().GetElement(viewport.ViewId);
                ExportPathResult pathResult = RevitExportHelpers.ExportGridsXml(this.GetDocument(), placedView, viewItem, context.tgn, viewSheet);
                if (pathResult != null)
                {
                    context.dje_q9XPJ598UBU5R6FUKSZ62YKFVVX_dortatix.Add(pathResult);
                }
            }
        }

        /// <summary>
        /// Exceptions anywhere in this method are logged and swallowed, so a failed grid-level
        /// export does not stop the remaining hooks.
        /// </summary>
        public override void FinishItem(Context context, ExportRequest2 request, Attachment attachment, ExportContext3 exportContext)
        {
            try
            {
                int? viewId;
                if ((viewId = request.GetIndex()) == null)
                {
                    return;
                }
                View3D view3D = (this.GetDocument().GetElement(ElementIdConverter.ToElementId(viewId.Value)) as View3D);
                if (view3D == null)
                {
                    return;
                }
                List<ExportEntry> entries = context.dje_q9XPJ598UBU5R6FUKSZ62YKFVVX_dortatix;
                Predicate<ExportEntry> pdfEntryPredicate;
                if ((pdfEntryPredicate = (PredicateCache.HasPdfEntryPredicate)) == null)
                {
                    pdfEntryPredicate = (PredicateCache.HasPdfEntryPredicate = new Predicate<ExportEntry>(PredicateCache.Instance.HasPdfEntry));
                }
                if (!entries.Exists(pdfEntryPredicate))
                {
                    return;
                }
                this.RaiseProcessing(StringResolver.ResolveString(-1736908203));
                Logger.Info(StringResolver.ResolveString(-1736917643));
                // The attachment's tfy text is passed to ExportGridLevels as UTF-8 bytes, together
                // with the tgz offset from the export context.
                byte[] bytes = Encoding.UTF8.GetBytes(attachment.tfy);
                ArchiveExportItem archiveItem = RevitExportHelpers.ExportGridLevels(this.GetDocument(), context.tgn, bytes, exportContext.tgz);
                if (archiveItem != null)
                {
                    context.dje_q9XPJ598UBU5R6FUKSZ62YKFVVX_dortatix.Add(archiveItem);
                    return;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(StringResolver.ResolveString(-1736908354), ex);
            }
        }

        /// <summary>
        /// Adds the family outline entry for the request's 3D view, and only when a PdfExportItem
        /// from ProcessFile is already in the list.
        /// </summary>
        public override void CleanupFile(Context context, ExportRequest2 request, Attachment attachment, ExportContext3 exportContext)
        {
            List<ExportEntry> entries = context.dje_q9XPJ598UBU5R6FUKSZ62YKFVVX_dortatix;
            Predicate<ExportEntry> pdfRecordPredicate;
            if ((pdfRecordPredicate = (PredicateCache.HasPdfRecordPredicate)) == null)
            {
                pdfRecordPredicate = (PredicateCache.HasPdfRecordPredicate = new Predicate<ExportEntry>(PredicateCache.Instance.HasPdfRecord));
            }
            if (!entries.Exists(pdfRecordPredicate))
            {
                return;
            }
            int? viewId;
            if ((viewId = request.GetIndex()) == null)
            {
                return;
            }
            View3D view3D = (this.GetDocument().GetElement(ElementIdConverter.ToElementId(viewId.Value)) as View3D);
            if (view3D == null)
            {
                return;
            }
            int outlineCount;
            ExportEntry outlineItem = RevitExportHelpers.ExportFamilyOutlines(this.GetDocument(), context.tgn, elementIndexes, view3D, exportContext.tgz, out outlineCount);
            // A non-zero outlineCount is logged as an error, but the outline entry is still added
            // when one was returned.
            if (outlineCount > 0)
            {
                Logger.Error(string.Format(StringResolver.ResolveString(-1736908306), outlineCount));
            }
            if (outlineItem != null)
            {
                context.dje_q9XPJ598UBU5R6FUKSZ62YKFVVX_dortatix.Add(outlineItem);
            }
        }

        /// <summary>
        /// Runs the sheet export with the request's code, feu value and description, using the tgz
        /// point as origin. The entry is added without a null check.
        /// </summary>
        public override void PrepareFile(Context context, ExportRequest2 request, Attachment attachment, ExportContext3 exportContext)
        {
            byte[] array = request.GetHelperData();
            XYZ ptOrigin = new XYZ(exportContext.tgz.X, exportContext.tgz.Y, exportContext.tgz.Z);
            this.RaiseProcessing(StringResolver.ResolveString(-1736908333));
            Logger.Info(StringResolver.ResolveString(-1736921017));
            double size;
            string ptView;
            int widthPixels;
            int heightPixels;
            ModelExportItem modelItem = RevitExportHelpers.RunSheetExport(this.GetDocument(), array, context.tgn, request.GetCode(), request.feu, request.GetDescription(), out size, out ptView, out widthPixels, out heightPixels, ptOrigin);
            context.dje_q9XPJ598UBU5R6FUKSZ62YKFVVX_dortatix.Add(modelItem);
            // The ptView text returned by the export is appended to batch.ojs, and the pixel width
            // and height are stored on the context as gys and gyt.
            batch.ojs += ptView;
            context.gys = widthPixels;
            context.gyt = heightPixels;
        }

        /// <summary>
        /// Returns one record per room that has a Level. Each record's name is the room UniqueId
        /// and its description is the level UniqueId. Any exception is logged and gives an empty
        /// list. This method reads boundDocument directly, without the thread check in GetDocument.
        /// </summary>
        public override List<LevelRecord> GetLevels()
        {
            List<LevelRecord> result;
            try
            {
                List<LevelRecord> list = new List<LevelRecord>();
                FilteredElementCollector filteredElementCollector = new FilteredElementCollector(this.boundDocument);
                filteredElementCollector.OfCategory(BuiltInCategory.OST_Rooms);
                // With no rooms in the document, this returns the empty list early.
                if (!filteredElementCollector.Any<Element>())
                {
                    result = list;
                }
                else
                {
                    // The rooms are filtered to those on a level before projection, which is why
                    // CreateRoomRecord can dereference room.Level.
                    IEnumerable<Room> selection = filteredElementCollector
                        .Where(PredicateCache.PlacedRoomFilter ?? (PredicateCache.PlacedRoomFilter = new Func<Element, bool>(PredicateCache.Instance.IsPlacedRoom)))
                        .Select(PredicateCache.RoomSelector ?? (PredicateCache.RoomSelector = new Func<Element, Room>(PredicateCache.Instance.AsRoom)));
                    list.AddRange(selection.Select(PredicateCache.RoomRecordSelector ?? (PredicateCache.RoomRecordSelector = new Func<Room, LevelRecord>(PredicateCache.Instance.CreateRoomRecord))));
                    result = list;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(StringResolver.ResolveString(-1736908492), ex);
                result = new List<LevelRecord>();
            }
            return result;
        }

        /// <summary>
        /// ExportSheetPages always runs first and fills ptExport with the drawing fingerprint. The
        /// method returns null in both branches; its effect is the entries and context fields it
        /// sets.
        /// </summary>
        public override UploadResult ProcessObject(Context context, ExportRequest2 request, DrawingUploadItem drawingItem, ExportContext3 exportContext)
        {
            string ptExport = string.Empty;
            this.ExportSheetPages(drawingItem, context, request, ref ptExport, exportContext);
            // ValidateSheetBounds records the drawing guid in batch.ojq when the drawing is empty
            // or falls off its sheet. Such drawings, and guids already present from earlier, leave
            // the context fields below unchanged.
            if (batch.ojq.ContainsKey(drawingItem.GetNativeFileGuid()))
            {
                return null;
            }
            // For a kept drawing, the context gets the drawing guid, the exportContext Guid, a
            // cleared gyy and the fingerprint in gzb.
            context.dje_q2573SBV7J56BVPZ6Q2CLA5HM4S_dortatix = drawingItem.GetNativeFileGuid();
            context.gzc = exportContext.Guid;
            context.gyy = null;
            context.gzb = ptExport;
            return null;
        }

        public bool TryValidateName(string outputFolder, string fileName, string viewName, int? viewId, string suffix, out bool handled)
        {
            
                handled = false;
            
            return false;
        }

        /// <summary>
        /// Registers a PendingFileItem and an XML element for the request's 3D view, with no
        /// geometry export. It returns null when the index does not resolve to a View3D. When
        /// TryValidateName reports false, it returns a FAILED result with Messages.hpo, and the
        /// handled flag lands in context.gyw.
        /// </summary>
        public UploadResult ExportViewContent(Context context, ExportRequest request, string viewName)
        {
            ExportRequest2 exportRequest = (ExportRequest2)request;
            View3D view3D = (exportRequest.GetIndex() == null ? null : (this.GetDocument().GetElement(ElementIdConverter.ToElementId(exportRequest.GetIndex().Value)) as View3D));
            if (view3D == null)
            {
                return null;
            }
            Logger.Debug(StringResolver.ResolveString(-1736917075) + view3D.Name + StringResolver.ResolveString(-1736854329));
            string text = StringResolver.ResolveString(-1736908466);
            if (!this.TryValidateName(context.tgn, text, viewName, exportRequest.GetIndex(), exportRequest.GetTitle(), out context.gyw))
            {
                return UploadResult.CreateWithFlag(Calbedex.Plugins.Core.Upload.RPC.Models.ExportStatus.FAILED, Messages.hpo, false, string.Empty);
            }
            PendingFileItem pendingItem = new PendingFileItem(text);
            pendingItem.mtq = true;
            // Only one entry at a time may carry mtq. If an existing entry already has it, this
            // throws, naming the context's dje_q2573SBV7J56BVPZ6Q2CLA5HM4S_dortatix value, that
            // entry's mtp and the new item's mtp.
            if (context.dje_q9XPJ598UBU5R6FUKSZ62YKFVVX_dortatix.Any(PredicateCache.Instance.IsEnabled))
            {
                throw new Exception(StringResolver.ResolveString(-1736917879) + context.dje_q2573SBV7J56BVPZ6Q2CLA5HM4S_dortatix + StringResolver.ResolveString(-1736917865) + context.dje_q9XPJ598UBU5R6FUKSZ62YKFVVX_dortatix.First(PredicateCache.Instance.IsVisible).mtp + StringResolver.ResolveString(-1736917819) + pendingItem.mtp);
            }
            context.dje_q9XPJ598UBU5R6FUKSZ62YKFVVX_dortatix.Add(pendingItem);
            // The new item's mtp becomes the context's dje_q267MFDT6GUHF62QG6YWS4J2PKA_dortatix
            // value. An XML element carrying the view name and detail level goes into gyn, and the
            // view UniqueId goes into gyy.
            context.dje_q267MFDT6GUHF62QG6YWS4J2PKA_dortatix = pendingItem.mtp;
            XElement xelement = new XElement(StringResolver.ResolveString(-1736917806));
            xelement.SetAttributeValue(StringResolver.ResolveString(-1736917806), view3D.Name);
            xelement.SetAttributeValue(StringResolver.ResolveString(-1736917979), view3D.DetailLevel);
            context.gyn.Add(xelement);
            context.gyy = view3D.UniqueId;
            return null;
        }

        public override UploadResult ExportView(Context context, ExportRequest2 request, string viewName, Attachment attachment, ExportContext3 exportContext)
        {
            return this.ExportViewContent(context, request, viewName);
        }

        /// <summary>
        /// Main 3D export. It writes the geometry file, derives the model's footprint, checks it
        /// against sibling models, enforces size limits and registers a PdfExportItem. Without a 3D
        /// view it only logs a warning; the context still gets the attachment guid, an empty gyy, a
        /// null gyv and a size of 0, and the method returns null.
        /// </summary>
        public override UploadResult ProcessFile(Context context, ExportRequest2 request, Attachment attachment, ExportContext3 exportContext)
        {
            context.SetProgramType(CadProgram.Revit);
            string localPtView = null;
            XYZ ptOrigin = new XYZ(exportContext.tgz.X, exportContext.tgz.Y, exportContext.tgz.Z);
            View3D view3D = ((request.GetIndex() == null) ? null : (this.GetDocument().GetElement(ElementIdConverter.ToElementId(request.GetIndex().Value)) as View3D));
            int fileSize;
            if (view3D == null)
            {
                fileSize = 0;
                Logger.Warn(StringResolver.ResolveString(-1736917961));
            }
            else
            {
                // New tables are created per call, so FinishFile and CleanupFile see the indexes
                // of this export only.
                this.elementIndexes = new ElementIndexTable();
                Logger.Debug(StringResolver.ResolveString(-1736917075) + view3D.Name + StringResolver.ResolveString(-1736854329));
                string fileName = StringResolver.ResolveString(-1736917072);
                this.documentContext = new DocumentContext(ptOrigin);

                GeometryExporter exporter = new GeometryExporter();
                exporter.ElementIndexes = this.elementIndexes;
                double size;
                List<XYZ> dxfPts = new List<XYZ>();
                // The geometry is written to context.tgn joined with fileName. The returned int
                // file size drives the limit checks below. dxfPts collects the points used to
                // compute the footprint, and size goes into the PdfExportItem.
                fileSize = exporter.ExportGeometry(this.GetDocument(), System.IO.Path.Combine(context.tgn, fileName), false, true, view3D, out size, dxfPts, 1.0f, ptOrigin, this.documentContext);
                // A positive nrz count after the export is only logged as an error; the export
                // continues.
                if (this.documentContext.nrz > 0)
                {
                    Logger.Error(StringResolver.ResolveString(-1736917120) + this.documentContext.nrz.ToString() + StringResolver.ResolveString(-1736917093));
                }
                Logger.Debug(StringResolver.ResolveString(-1736917043));
                string ptRoomsMinimal;
                // ptRoomsMinimal describes the bounding box in the exported coordinates.
                // localPtView describes it after shifting by -tgz, rotating by tgy and moving to
                // tgx, which puts it in the same frame as other models' stored bounds.
                ComputeOrientation(dxfPts, -exportContext.tgz, 0.5, exportContext.tgx, exportContext.tgy, out ptRoomsMinimal, out localPtView);
                // A margin of 20 widens each side of the footprint by 20. For example, a box 10
                // wide becomes 50 wide, spanning ±25 around the center.
                BoundingBox2 rv = ParseFootprint(localPtView, 20.0);
                Logger.Debug(StringResolver.ResolveString(-1736917036));
                int insideCount = 0;
                int outsideCount = 0;
                // Compares this model's widened footprint with every other record in the folder
                // tree; the record whose identifier equals tkc is skipped. Records without bounds
                // are not counted, and bounds that fail to parse are silently ignored.
                foreach (ModelRecord record in this.CreateUploadJob(request).GetFolderTree(request.tgg.tdu.tkb))
                {
                    if (request.tgg.tdu.tkc != record.GetIdentifier())
                    {
                        if (!string.IsNullOrEmpty(record.GetMetadata()?.GetBounds()))
                        {
                            try
                            {
                                BoundingBox2 otherBounds = ParseFootprint(record.GetMetadata().GetBounds(), 0.0);
                                if (rv.Overlaps(otherBounds))
                                {
                                    insideCount++;
                                }
                                else
                                {
                                    outsideCount++;
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                // The dialog appears only when at least one sibling has bounds and none of them
                // overlap. Choosing Button1 returns REFILL_OPTIONS and stops the export; any other
                // answer, or a null answer, continues.
                if (outsideCount > 0 && insideCount == 0)
                {
                    btk? answer = bdq.Show(StringResolver.ResolveString(-1736917350) == null ? null : Localizer.fqo(StringResolver.ResolveString(-1736917350)), string.Empty, string.Concat(new string[]
                    {
                        Localizer.fqo(StringResolver.ResolveString(-1736908450)),
                        StringResolver.ResolveString(-1736853736),
                        Localizer.fqo(StringResolver.ResolveString(-1736908641))
                    }), Localizer.fqo(StringResolver.ResolveString(-1736908553)), Localizer.fqo(StringResolver.ResolveString(-1736908605)));
                    if (answer.GetValueOrDefault() == btk.Button1 & answer != null)
                    {
                        return UploadResult.CreateWithFlag(Calbedex.Plugins.Core.Upload.RPC.Models.ExportStatus.REFILL_OPTIONS, new Messages.ExportMessageArgs(StringResolver.ResolveString(-1736917274)), false, string.Empty);
                    }
                }
                Logger.Debug(StringResolver.ResolveString(-1736917261));
                // A geometry file over 120000000 fails the export at once, whatever the sync
                // options say.
                if (fileSize > 120000000)
                {
                    return UploadResult.CreateWithFlag(Calbedex.Plugins.Core.Upload.RPC.Models.ExportStatus.FAILED, Messages.hqr(new Messages.ErrorCode[]
                    {
                        Messages.hpp,
                        Messages.hqi(fileSize),
                        Messages.hpq
                    }), false, string.Empty);
                }
                // Fails when the file size plus fix() exceeds fiv(). The first message value is
                // the fractional excess, rounded up to whole percent. For example, with a file
                // size of 60, fix() of 50 and fiv() of 100: 110·100/100 − 100 = 10, then Ceiling
                // gives 10, and 10/100 gives 0.1.
                if (fileSize + request.GetSyncOptions().fix() > request.GetSyncOptions().fiv())
                {
                    return UploadResult.CreateWithFlag(Calbedex.Plugins.Core.Upload.RPC.Models.ExportStatus.FAILED, Messages.hqr(new Messages.ErrorCode[]
                    {
                        Messages.hqj(Math.Ceiling((double)(fileSize + request.GetSyncOptions().fix()) * 100.0 / (double)request.GetSyncOptions().fiv() - 100.0) / 100.0),
                        Messages.hqk(request.GetSyncOptions().fiv()),
                        Messages.hql(request.GetSyncOptions().fix()),
                        Messages.hqm(fileSize)
                    }), false, string.Empty);
                }
                int elementCount = this.elementIndexes.EntryCount();
                // Reaching 16777216 index entries only shows a TaskDialog; the export still goes
                // on.
                if (elementCount >= 16777216)
                {
                    TaskDialog.Show(StringResolver.ResolveString(-1736841953), StringResolver.ResolveString(-1736841205));
                }
                // The PdfExportItem records the file name, index entry count, file size, size
                // value and local footprint. Its presence is what FinishFile, FinishItem and
                // CleanupFile test for.
                PdfExportItem pdfItem = new PdfExportItem(fileName, elementCount, fileSize, size, ptRoomsMinimal);
                pdfItem.mtq = true;
                // Same single-mtq guard as in ExportViewContent: an existing entry with mtq makes
                // this throw before the new item is added.
                if (context.dje_q9XPJ598UBU5R6FUKSZ62YKFVVX_dortatix.Any(PredicateCache.Instance.IsMarked))
                {
                    throw new Exception(StringResolver.ResolveString(-1736917879) + context.dje_q2573SBV7J56BVPZ6Q2CLA5HM4S_dortatix + StringResolver.ResolveString(-1736917865) + context.dje_q9XPJ598UBU5R6FUKSZ62YKFVVX_dortatix.First(PredicateCache.Instance.IsActive).mtp + StringResolver.ResolveString(-1736917819) + pdfItem.mtp);
                }
                context.dje_q9XPJ598UBU5R6FUKSZ62YKFVVX_dortatix.Add(pdfItem);
                context.dje_q267MFDT6GUHF62QG6YWS4J2PKA_dortatix = pdfItem.mtp;
                XElement xelement = new XElement(StringResolver.ResolveString(-1736917806));
                xelement.SetAttributeValue(StringResolver.ResolveString(-1736917806), view3D.Name);
                xelement.SetAttributeValue(StringResolver.ResolveString(-1736917979), view3D.DetailLevel);
                context.gyn.Add(xelement);
            }
            // These context fields are set on both paths, with or without a 3D view.
            context.dje_q2573SBV7J56BVPZ6Q2CLA5HM4S_dortatix = attachment.GetNativeFileGuid();
            context.gyy = ((view3D != null) ? view3D.UniqueId : string.Empty);
            context.gyv = localPtView;
            context.gyu = fileSize;
            return null;
        }

        /// <summary>
        /// Parses a footprint string in the form ComputeOrientation writes and returns world bounds
        /// around it. The root name is compared in lower case. Center and size come from
        /// attributes, and the Y rotation angle is parsed with the invariant culture. Malformed
        /// XML, a wrong root name or a missing attribute raises an exception. Each size component
        /// is grown by 2·margin and then halved at the corners, so each side moves out by margin.
        /// </summary>
        private static BoundingBox2 ParseFootprint(string footprint, double margin)
        {
            XElement element = XElement.Parse(footprint);
            if (element.Name.LocalName.ToLower() != StringResolver.ResolveString(-1736923431))
            {
                throw new Exception(StringResolver.ResolveString(-1736923605) + footprint);
            }
            Vector3 center = Vector3.Parse(element.Attribute(StringResolver.ResolveString(-1736887795)).Value);
            Vector3 halfSize = Vector3.Parse(element.Attribute(StringResolver.ResolveString(-1736887806)).Value) + new Vector3(margin * 2.0, margin * 2.0, margin * 2.0);
            FontMetrics rotation = FontMetrics.CreateRotationY(double.Parse(element.Attribute(StringResolver.ResolveString(-1736847810)).Value, CultureInfo.InvariantCulture));
            Vector3[] array = new Vector3[]
            {
                new Vector3(-halfSize.X, -halfSize.Y, -halfSize.Z),
                new Vector3(-halfSize.X, halfSize.Y, halfSize.Z),
                new Vector3(halfSize.X, 0.0, -halfSize.Z),
                new Vector3(halfSize.X, 0.0, halfSize.Z)
            };
            // The bounds grow from the four listed corners, each rotated about Y and offset by the
            // center.
            BoundingBox2 bounds = new BoundingBox2();
            foreach (Vector3 corner in array)
            {
                bounds.Encapsulate(center + rotation.TransformPoint(corner * 0.5));
            }
            return bounds;
        }

        /// <summary>
        /// Searches rotation angles about Y for the smallest-area rectangle around the points in
        /// the X–Z plane, with Y taken as height. Step runs 0, 0.1, …, 1.5 as a float, which gives
        /// 16 trials below π/2. It writes the same box twice: once in local coordinates, and once
        /// placed by offset, rotationAngle and origin. For example, points filling an axis-aligned
        /// 4 by 2 rectangle win at step 0 with area 8; width is at least depth, so angle stays 0,
        /// and margin 0.5 gives size 4.5, height+0.5, 2.5.
        /// </summary>
        private static void ComputeOrientation(List<XYZ> points, Vector3 offset, double margin, Vector3 origin, double rotationAngle, out string localFootprint, out string placedFootprint)
        {
            Vector3 center = default(Vector3);
            double angle = 0.0;
            double bestWidth = double.MaxValue;
            double bestDepth = double.MaxValue;
            for (float step = 0f; step < 1.5707963267948966; step += 0.1f)
            {
                FontMetrics rotation = FontMetrics.CreateRotationY((double)(-step));
                Point2D2 min = new Point2D2(double.MaxValue, double.MaxValue);
                Point2D2 max = new Point2D2(double.MinValue, double.MinValue);
                foreach (XYZ xyz in points)
                {
                    Vector3 rotated = rotation.TransformPoint(new Vector3(xyz.X, xyz.Y, xyz.Z));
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
                // The strict comparison keeps the earliest angle among equal areas.
                if (width * depth < bestWidth * bestDepth)
                {
                    bestWidth = width;
                    bestDepth = depth;
                    angle = (double)step;
                    // The midpoint of the rotated extents is rotated back by +step to get the
                    // center in the original frame.
                    center = FontMetrics.CreateRotationY((double)step).TransformPoint(new Vector3((min.X + max.X) / 2.0, 0.0, (min.Y + max.Y) / 2.0));
                }
            }
            double maxY = double.MinValue;
            double minY = double.MaxValue;
            foreach (XYZ xyz2 in points)
            {
                if (xyz2.Y < minY)
                {
                    minY = xyz2.Y;
                }
                if (xyz2.Y > maxY)
                {
                    maxY = xyz2.Y;
                }
            }
            // Rotation about Y leaves Y unchanged, so height comes from the raw points. With no
            // points, MinValue plus MaxValue sums to 0, leaving center.Y at 0.
            center.Y = (maxY + minY) / 2.0;
            Vector3 size;
            // The longer horizontal side always goes in X. When depth is longer, the sides are
            // swapped and π/2 is added to the angle to match.
            if (bestWidth >= bestDepth)
            {
                size = new Vector3(bestWidth, maxY - minY, bestDepth);
            }
            else
            {
                size = new Vector3(bestDepth, maxY - minY, bestWidth);
                angle += 1.5707963705062866;
            }
            size += new Vector3(margin, margin, margin);
            // With no points, the size is replaced by Vector3.Zero() so the MaxValue-based extents
            // are not written out.
            if (points.Count == 0)
            {
                size = Vector3.Zero();
            }
            localFootprint = string.Concat(new string[]
            {
                StringResolver.ResolveString(-1736923617),
                center.Format(StringResolver.ResolveString(-1736923549)),
                StringResolver.ResolveString(-1736923529),
                size.Format(StringResolver.ResolveString(-1736923549)),
                StringResolver.ResolveString(-1736923578),
                angle.ToString(StringResolver.ResolveString(-1736923549), CultureInfo.InvariantCulture),
                StringResolver.ResolveString(-1736923567)
            });
            // The placed footprint shifts the center by offset, rotates it by rotationAngle and
            // then adds origin. The same rotationAngle is added to the angle.
            angle += rotationAngle;
            center = origin + FontMetrics.CreateRotationY((double)rotationAngle).TransformPoint(offset + center);
            placedFootprint = string.Concat(new string[]
            {
                StringResolver.ResolveString(-1736923617),
                center.Format(StringResolver.ResolveString(-1736923549)),
                StringResolver.ResolveString(-1736923529),
                size.Format(StringResolver.ResolveString(-1736923549)),
                StringResolver.ResolveString(-1736923578),
                angle.ToString(StringResolver.ResolveString(-1736923549), CultureInfo.InvariantCulture),
                StringResolver.ResolveString(-1736923567)
            });
        }

        /// <summary>
        /// Builds the export for one drawing item. It resolves the view from the item's revision,
        /// creates the view or sheet entry file and reads it back as a drawing. It then computes
        /// the fingerprint and decides, through ValidateSheetBounds, whether the drawing is kept. A
        /// kept drawing gets a PDF file (plus DWG for plain views), labels and a DrawingRecord.
        /// Finally, any top-level files matching the pattern that are not yet listed are added as
        /// entries.
        /// </summary>
        private void ExportSheetPages(DrawingUploadItem drawingItem, Context context, ExportRequest2 request, ref string fingerprint, ExportContext3 exportContext)
        {
            double angle = exportContext.tgy;
            Vector3 origin = exportContext.tgx;
            List<ExportResult4> list = new List<ExportResult4>();
            // Rotation by tgy followed by translation to tgx. It is used only for the
            // DrawingRecord.
            FontMetrics transform = FontMetrics.CreateRotationY(angle) * FontMetrics.CreateTranslation(origin);
            int viewId;
            int.TryParse(drawingItem?.GetRevision(), out viewId);
            View view = this.GetDocument().GetElement(ElementIdConverter.ToElementId(viewId)) as View;
            // Starts from the view's GenLevel; for sheets, CreateViewItem replaces it through the
            // ref parameter.
            Level level = (view == null) ? null : view.GenLevel;
            Logger.Debug(view?.Name ?? string.Empty);
            ViewSheet viewSheet = view as ViewSheet;
            ExportResult4 item = this.CreateViewItem(drawingItem, context, request, viewSheet, view, ref level);
            Dictionary<string, string[]> dictionary = DataLoader.LoadLayerMap(new LayerMapInput(item, angle));
            string filePath = System.IO.Path.Combine(context.tgn, item.mtp);
            FileCache fileCache = new FileCache();
            List<ImageElement> filesInZip = ProjectLoader.ReadLayerList(filePath);
            // The cached file data is taken before loading and restored after with RemoveFromArchive, so loading
            // does not leave the file changed.
            Dictionary<string, byte[]> dataCache = fileCache.LoadEntries(filesInZip);
            fileCache.WriteToArchive(filePath, dataCache, filesInZip);
            List<DrawingLoader.Drawing> drawings = DrawingLoader.LoadFile(filePath, false, true, true, true, dictionary, false, ExportPipeline.Validate);
            // Only the first loaded drawing is used, so LoadFile must return at least one.
            List<DrawingLoader.LayerInfo> layers = drawings[0].Layers;
            List<Element2> entities = drawings[0].Entities;
            fileCache.RemoveFromArchive(filePath, dataCache);
            // Returned to ProcessObject through the ref parameter, which stores it in context.gzb.
            fingerprint = RevitExportHelpers.ComputeFingerprint(filePath, layers, entities);
            // ValidateSheetBounds returns true for a skipped drawing, in which case no file entry
            // or record is created.
            if (!this.ValidateSheetBounds(item, viewSheet, view, entities, drawingItem, context.tgn))
            {
                list.Add(item);
                FileExportItem fileItem;
                if (request.GetIncludeHidden())
                {
                    // With hidden items included, the name comes from GenerateUniqueFileName, elj
                    // is set on the view entry, and the single-mtq guard applies before the entry
                    // is added.
                    context.gyz = RevitExportHelpers.GenerateUniqueFileName(view, context.tgn, StringResolver.ResolveString(-1736848579));
                    WriteSheetPdf(System.IO.Path.Combine(context.tgn, context.gyz), viewSheet, item, entities, layers, request);
                    item.elj = StringResolver.ResolveString(-1736847367);
                    fileItem = new FileExportItem(context.gyz);
                    fileItem.mtq = true;
                    if (context.dje_q9XPJ598UBU5R6FUKSZ62YKFVVX_dortatix.Any(PredicateCache.SelectedFilter ?? (PredicateCache.SelectedFilter = new Func<ExportEntry, bool>(PredicateCache.Instance.IsSelected))))
                    {
                        throw new Exception(StringResolver.ResolveString(-1736924004) + context.dje_q2573SBV7J56BVPZ6Q2CLA5HM4S_dortatix + StringResolver.ResolveString(-1736917865) + context.dje_q9XPJ598UBU5R6FUKSZ62YKFVVX_dortatix.First(PredicateCache.Instance.IsIncluded).mtp + StringResolver.ResolveString(-1736917819) + fileItem.mtp);
                    }
                    context.dje_q9XPJ598UBU5R6FUKSZ62YKFVVX_dortatix.Add(fileItem);
                    context.dje_q267MFDT6GUHF62QG6YWS4J2PKA_dortatix = fileItem.mtp;
                }
                else
                {
                    string fileName = string.Empty;
                    // Splitting on invalid file name characters and joining with the separator
                    // string replaces each invalid character with that separator.
                    string safeName = string.Join(StringResolver.ResolveString(-1736874836), view.Name.Split(System.IO.Path.GetInvalidFileNameChars()));
                    string extension;
                    if (viewSheet != null)
                    {
                        int sheetCounter = 0;
                        extension = StringResolver.ResolveString(-1736848579);
                        fileName = safeName + extension;
                        // Collision check on name plus extension. Later tries use the cleaned
                        // name with a counter.
                        while (File.Exists(System.IO.Path.Combine(context.tgn, fileName)))
                        {
                            // The counter starts at 0. If name+ext exists, the next tries are
                            // name+sep+0+ext, then name+sep+1+ext, and so on until a free name is
                            // found.
                            fileName = safeName + StringResolver.ResolveString(-1736874836) + sheetCounter++.ToString() + extension;
                        }
                        WriteSheetPdf(System.IO.Path.Combine(context.tgn, fileName), viewSheet, item, entities, layers, request);
                    }
                    else
                    {
                        int viewCounter = 0;
                        extension = StringResolver.ResolveString(-1736923923);
                        fileName = safeName + extension;
                        while (File.Exists(System.IO.Path.Combine(context.tgn, fileName)))
                        {
                            fileName = safeName + StringResolver.ResolveString(-1736874836) + viewCounter++.ToString() + extension;
                        }
                        WriteSheetPdf(System.IO.Path.Combine(context.tgn, fileName), null, item, entities, layers, request);
                        // Plain views also get a DWG export under the same file name in the same
                        // folder.
                        SheetFileHelper.ExportDwg(this.GetDocument(), context.tgn, fileName, view);
                    }
                    fileItem = new FileExportItem(fileName);
                    fileItem.mtq = true;
                    context.dje_q9XPJ598UBU5R6FUKSZ62YKFVVX_dortatix.Add(fileItem);
                    context.dje_q267MFDT6GUHF62QG6YWS4J2PKA_dortatix = fileItem.mtp;
                }
                // Title and subtitle come from the request's discipline and sub-discipline pairs.
                this.ApplyLabels(item, view, request.tgh.GetDiscipline(), request.tgh.GetSubDiscipline());
                // The record carries the origin, angle, transform and resolved level. It is kept
                // as context.gza and also appended to request.fes.
                DrawingRecord drawingRecord = RevitExportHelpers.CreateSheetInfo(drawingItem, request, origin, angle, viewSheet, view, transform, item, level);
                context.gza = drawingRecord;
                request.fes.Add(drawingRecord);
            }
            // The view entry reaches the context list only when it was kept; a skipped drawing's
            // entry file was already deleted.
            context.dje_q9XPJ598UBU5R6FUKSZ62YKFVVX_dortatix.AddRange(list);
            // Any matching file in the top folder level is added unless an entry with the same
            // name, compared in lower case, is already listed. This avoids duplicate entries for
            // files written earlier.
            foreach (string file in Directory.GetFiles(context.tgn, StringResolver.ResolveString(-1736924145), SearchOption.TopDirectoryOnly))
            {
                FileNameMatcher matcher = new FileNameMatcher();
                string fileName = System.IO.Path.GetFileName(file);
                matcher.lowerFileName = fileName.ToLower();
                if (!context.dje_q9XPJ598UBU5R6FUKSZ62YKFVVX_dortatix.Any(matcher.MatchesFileName))
                {
                    context.dje_q9XPJ598UBU5R6FUKSZ62YKFVVX_dortatix.Add(new FileExportItem(fileName));
                }
            }
        }

        /// <summary>
        /// For a sheet, the entry id joins the item's file name, sheet number and name-format
        /// index, and BuildSheetEntry also sets level. For a plain view, a DWFX entry is exported
        /// and level is left unchanged.
        /// </summary>
        private ExportResult4 CreateViewItem(DrawingUploadItem drawingItem, Context context, ExportRequest request, ViewSheet viewSheet, View view, ref Level level)
        {
            ExportResult4 result;
            if (viewSheet != null)
            {
                string uid = RevitExportHelpers.JoinNames(drawingItem.FileName, drawingItem.SheetNumber, request.GetDisciplineSource().NameFormatIndex);
                result = RevitExportHelpers.BuildSheetEntry(this.GetDocument(), context.tgn, viewSheet, drawingItem.GetSortOrder(), uid, out level, request.GetSyncOptions().fjl());
            }
            else
            {
                result = RevitExportHelpers.ExportDwfxFile(this.GetDocument(), context.tgn, view);
            }
            return result;
        }

        /// <summary>
        /// Fixed text, the second value of a pair, takes precedence over reading the parameter
        /// named by the first value. The subtitle is set only when the title came out non-empty. A
        /// null title pair leaves both labels untouched.
        /// </summary>
        private void ApplyLabels(ExportResult4 result, View view, StringPair titleLabel, StringPair subtitleLabel)
        {
            if (titleLabel == null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(titleLabel.GetSecond()))
            {
                result.elg = titleLabel.GetSecond();
            }
            else
            {
                result.elg = this.ReadParameter(view, titleLabel.GetFirst());
            }
            if (!string.IsNullOrEmpty(result.elg))
            {
                if (subtitleLabel != null)
                {
                    if (!string.IsNullOrEmpty(subtitleLabel.GetSecond()))
                    {
                        result.elh = subtitleLabel.GetSecond();
                    }
                    else
                    {
                        result.elh = this.ReadParameter(view, subtitleLabel.GetFirst());
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the view has no parameter with that name, or when reading it throws;
        /// in the second case the error is logged with the parameter name.
        /// </summary>
        private string ReadParameter(View view, string parameterName)
        {
            try
            {
                string text = view.ParametersMap.Contains(parameterName) ? IdMapper.GetParameterDisplayValue(view.ParametersMap[parameterName], this.GetDocument()) : null;
                return text;
            }
            catch (Exception ex)
            {
                Logger.Error(StringResolver.ResolveString(-1736908759) + parameterName, ex);
            }
            return null;
        }

        /// <summary>
        /// A drawing is skipped when its entity extents are under about 1e-9 wide, or, for sheets,
        /// when they do not intersect the sheet outline converted from feet to meters. A skipped
        /// drawing maps its guid to the view name in batch.ojq and has its entry file deleted, with
        /// delete failures ignored.
        /// </summary>
        private bool ValidateSheetBounds(ExportResult4 result, ViewSheet viewSheet, View view, List<Element2> entities, DrawingUploadItem drawingItem, string folder)
        {
            bool skipped = false;
            bool outsideSheet = false;
            BoundingBox3 bounds = DrawingLoader.ExpandEntities(entities, false, false, null);
            if (viewSheet != null)
            {
                BoundingBoxUV cropBox = UnitConverter.FeetToMeters(viewSheet.Outline);
                BoundingBox3 sheetBounds = new BoundingBox3(new Point2D2(cropBox.Min.U, cropBox.Min.V), new Point2D2(cropBox.Max.U, cropBox.Max.V));
                outsideSheet = !bounds.Intersects(sheetBounds);
            }
            // Only the X size is tested, so extents with width but no height still count as
            // non-empty.
            if (bounds.Size().X < 9.999999717180685E-10 || outsideSheet)
            {
                skipped = true;
                Logger.Debug(StringResolver.ResolveString(-1736923765) + ((viewSheet != null) ? StringResolver.ResolveString(-1736923758) : StringResolver.ResolveString(-1736917806)) + StringResolver.ResolveString(-1736861986) + view.Name);
                batch.ojq[drawingItem.GetNativeFileGuid()] = view.Name;
                try
                {
                    File.Delete(System.IO.Path.Combine(folder, result.mtp));
                }
                catch (Exception)
                {
                }
            }
            return skipped;
        }

        /// <summary>
        /// Writes the drawing to PDF. Sheets always use scale 1. Views use their own scale unless
        /// unscaled views are requested, in which case result.Apply() is called and the scale stays
        /// 1. Failures are rethrown as ExportFailureException.
        /// </summary>
        private static void WriteSheetPdf(string path, ViewSheet viewSheet, ExportResult4 result, List<Element2> entities, List<DrawingLoader.LayerInfo> layers, ExportRequest request)
        {
            PrintStyle printStyle = default(PrintStyle);
            // Sheets keep scale 1. Plain views take result.ekv unless UnScaledViews is set.
            int viewScale = 1;
            if (viewSheet == null)
            {
                if (request.GetDisciplineSource().GetImportMode().HasFlag(Calbedex.Plugins.Core.Upload.Models.ModelGeneration.UnScaledViews))
                {
                    result.Apply();
                }
                else
                {
                    viewScale = result.ekv;
                }
            }
            try
            {
                // The PurePdfState setting is cast to PrintStyle. ohz is true only for sheets
                // whose style differs from the default.
                int pdfState = PluginSettings.GetInt(Calbedex.Plugins.Core.Config.PluginConfigKey.PurePdfState);
                printStyle = (PrintStyle)pdfState;
                ExportOptions2 options = new ExportOptions2();
                options.SetLayer(new BoundingBox3
                {
                    dxv = new Point2D2(result.GetExtent().dxv.X, result.GetExtent().dxv.Y),
                    dxw = new Point2D2(result.GetExtent().dxw.X, result.GetExtent().dxw.Y)
                });
                options.SetTool(AnchorMode.Origin);
                options.SetProjection(ExportStyle.Default);
                options.SetIsEnabled(true);
                options.SetTitle(PdfFormatter.GetBaseFolder());
                options.SetLevel(viewScale);
                options.ohz = printStyle != default(PrintStyle) && viewSheet != null;
                // Any failure in this block is rethrown as ExportFailureException. ExportException
                // is mapped through ErrorKindMapping, and all other exceptions use Messages.hpx.
                ExportPipeline.Export(entities, layers, path, options);
            }
            catch (ExportException ex)
            {
                throw new ExportFailureException(ex.Message, ErrorKindMapping.ToErrorKind(ex), ex);
            }
            catch (Exception ex2)
            {
                throw new ExportFailureException(ex2.Message, Messages.hpx, ex2);
            }
        }

        /// <summary>
        /// Holds one lower-cased file name, so entries can be matched against it case-insensitively
        /// through MatchesFileName.
        /// </summary>
        internal sealed class FileNameMatcher
        {
            internal string lowerFileName;

            internal bool MatchesFileName(ExportEntry entry)
            {
                // ToLower uses the current culture on both sides of the comparison.
                return entry.mtp.ToLower() == this.lowerFileName;
            }
        }

        /// <summary>
        /// Singleton whose instance methods back the static delegate fields. Each field is filled
        /// on first use and reused afterwards. The tests are type checks for PdfExportItem or
        /// ExportResult4, the mtq flag, and the room filters used by GetLevels.
        /// </summary>
        [Serializable]
        internal sealed class PredicateCache
        {
            static PredicateCache()
            {
                Instance = new PredicateCache();
            }

            internal bool HasPdfItem(ExportEntry entry)
            {
                return entry is PdfExportItem;
            }

            internal bool HasViewItem(ExportEntry entry)
            {
                return entry is ExportResult4;
            }

            internal bool HasPdfEntry(ExportEntry entry)
            {
                return entry is PdfExportItem;
            }

            internal bool HasPdfRecord(ExportEntry entry)
            {
                return entry is PdfExportItem;
            }

            /// <summary>
            /// Keeps only rooms that are placed on a level, so CreateRoomRecord can read
            /// room.Level.
            /// </summary>
            internal bool IsPlacedRoom(Element element)
            {
                Room room;
                return (room = (element as Room)) != null && room.Level != null;
            }

            internal Room AsRoom(Element element)
            {
                return element as Room;
            }

            /// <summary>
            /// Name holds the room UniqueId and description holds its level UniqueId; this relies
            /// on the IsPlacedRoom filter running first.
            /// </summary>
            internal LevelRecord CreateRoomRecord(Room room)
            {
                LevelRecord record = new LevelRecord();
                record.SetName((room == null) ? null : room.UniqueId);
                record.SetDescription((room == null) ? null : room.Level.UniqueId);
                return record;
            }

            /// <summary>
            /// This and the other mtq checks below share one body. They back the single-mtq guards
            /// and the lookup of the conflicting entry for the exception message.
            /// </summary>
            internal bool IsMarked(ExportEntry entry)
            {
                return entry.mtq;
            }

            internal bool IsEnabled(ExportEntry entry)
            {
                return entry.mtq;
            }

            internal bool IsVisible(ExportEntry entry)
            {
                return entry.mtq;
            }

            internal bool IsActive(ExportEntry entry)
            {
                return entry.mtq;
            }

            internal bool IsSelected(ExportEntry entry)
            {
                return entry.mtq;
            }

            internal bool IsIncluded(ExportEntry entry)
            {
                return entry.mtq;
            }

            public static readonly PredicateCache Instance;

            /// <summary>
            /// The static delegate fields start null and are filled by the null-coalescing
            /// assignments at their call sites.
            /// </summary>
            public static Func<ExportEntry, bool> ViewItemSelector;

            public static Predicate<ExportEntry> HasPdfEntryPredicate;

            public static Predicate<ExportEntry> HasPdfRecordPredicate;

            public static Func<Element, bool> PlacedRoomFilter;

            public static Func<Element, Room> RoomSelector;

            public static Func<Room, LevelRecord> RoomRecordSelector;

            public static Func<ExportEntry, bool> SelectedFilter;
        }
    }
}
