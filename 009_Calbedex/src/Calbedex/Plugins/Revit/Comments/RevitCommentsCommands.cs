/*
 * Links comment locations to the active Revit document. GetModel captures the current 3D view's
 * image, camera, section box and element visibility into a location model. SelectFile and
 * SelectModel work the other way: they find the matching drawing, or the elements and camera for a
 * saved model, and post a request to the host's ViewRestorer. GetModel runs its Revit API work
 * through ThreadHelper.Send, and the selection handlers post ItemsChangedEventArgs rather than
 * changing the view themselves. Elements are matched by IFC GUID through a static cache, shared by
 * every instance and rebuilt when the active document changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Core.Comments.Models;

namespace Calbedex.Plugins.Revit.Comments
{
    internal class RevitCommentsCommands : ILocationPicker
    {
        private readonly RevitCommentsApplication _host;
        public RevitCommentsCommands(RevitCommentsApplication host)
        {
            _host = host;
        }

        /// <summary>
        /// Static, so every instance shares it. It maps each ElementId to the short-form string of
        /// its IFC export GUID and is valid only for _ElementCacheDocument.
        /// </summary>
        private static Dictionary<ElementId, string> _ElementCache = new Dictionary<ElementId, string>();
        private static Document? _ElementCacheDocument;
        public bool CanCreate()
        {
            return true;
        }

        public BoxCommentLocationModel? GetModel()
        {
            var model = new RequestTypes.BoxCommentLocation();
            // This flag is set inside the delegate and read only after Send returns, so the null
            // result depends on the delegate having run by then.
            bool hasFailed = false;

            // We must run this code on main thread as calling Revit API code from another thread is prohibited.
            ThreadHelper.Send(() =>
            {
                try
                {
                    ViewCameraExporter.AttachViewImage(model, RevitCommentsApplication.UiApplication.ActiveUIDocument);
                    var view3d = RevitCommentsApplication.UiApplication.ActiveUIDocument.ActiveView as View3D;

                    // If the active view is not a 3D view, or belongs to a family document, the
                    // returned model carries only the view image attached above.
                    if (view3d != null)
                    {
                        // If editing a family, don't create a plugin model.
                        if (!view3d.Document.IsFamilyDocument)
                        {
                            _host.GetExporter().Export(view3d);
                            // These three values come from the export context that the Export call
                            // just above fills, so that call must come first.
                            model.IsVisible = _host.GetExportContext().ElementsDefaultHidden;
                            model.HiddenComponents = _host.GetExportContext().PeelingElements;
                            model.Components = _host.GetExportContext().SelectedElements;

                            ViewCameraExporter.AttachSectionBoxPlanes(model, RevitCommentsApplication.UiApplication.ActiveUIDocument);
                            ViewCameraExporter.ApplyViewCamera(model, RevitCommentsApplication.UiApplication.ActiveUIDocument);
                        }
                    }
                }
                catch (Exception ex)
                {
                    FileLogger.Error("Plugin error in GetModel(). Message: " + ex.Message, ex);
                    _host.Connection.ReportWithKind(MessageNotifier.MessageKind.info);
                    hasFailed = true;
                }
            }, null);

            // A failure anywhere in the delegate discards the partly filled model.
            if (hasFailed)
            {
                return null;
            }
            return model.ToModel();
        }

        public string GetScreenShot()
        {
            return string.Empty;
        }

        public void SelectFile(string drawingId)
        {
            try
            {
                Handle_SelectFile(drawingId);
            }
            catch (Exception ex)
            {
                FileLogger.Error("Plugin error in SelectFile(string)", ex);
                _host.Connection.ReportStop();
            }
        }

        private void Handle_SelectFile(string drawingId)
        {
            // The exception is caught in SelectFile, which logs it and calls ReportStop.
            if (string.IsNullOrEmpty(drawingId))
            {
                throw new ArgumentException("Parameter cannot be null or empty");
            }
            bool openDrawing = false;
            // A null record or a blank external id falls through to ReportStop below.
            UploadRecord3 drOptions = _host.GetSession()
                .GetToolbar()
                .GetDocument()
                .GetBuildingModel(_host.GetItemState().Key.Value, drawingId);
            var fileUniqueId = drOptions?.GetFileExternalId();
            if (!string.IsNullOrWhiteSpace(fileUniqueId))
            {
                // The external id is compared with the UniqueId of each drawing in the active
                // document, and the first match wins.
                var matchedView = RevitDocumentHelpers.GetAllDrawings(RevitCommentsApplication.UiApplication.ActiveUIDocument.Document, true, true)
                    .FirstOrDefault(e => fileUniqueId == e.UniqueId);
                if (matchedView != null)
                {
                    ViewRestorer restorer = _host.GetModel();
                    // Only the label carries data here: the restorer receives the drawing's
                    // UniqueId, with no camera and no element lists.
                    restorer.Post(new ItemsChangedEventArgs<ElementId>()
                    {
                        label = fileUniqueId,
                        source = null,
                        addedItems = null,
                        removedItems = null
                    });
                    openDrawing = true;
                }
            }

            if (!openDrawing)
            {
                // No file in project with matching crc.
                _host.Connection.ReportStop();
            }
        }

        public void SelectModel(BoxCommentLocationModel model)
        {
            try
            {
                Handle_SelectModel(model);
            }
            catch (Exception ex)
            {
                FileLogger.Error("Plugin error in SelectModel(BoxCommentLocationModel) Message: " + ex.Message, ex);
                // A failure here reports ReportStart, the same call the camera check below makes
                // on success.
                _host.Connection.ReportStart();
            }
        }

        private void Handle_SelectModel(BoxCommentLocationModel model)
        {
            var doc = RevitCommentsApplication.UiApplication?.ActiveUIDocument;
            if (doc == null)
            {
                throw new InvalidOperationException("Active document is null");
            }
            Document app = doc.Document;
            // ReportStart is sent when at least one of ViewPoint and Direction is not non-finite.
            // The camera is built below in either case.
            if (!model.ViewPoint.IsNonFinite() || !model.Direction.IsNonFinite())
            {
                _host.Connection.ReportStart();
            }

            CacheElements(app);

            // Inverts the cache, so one IFC GUID string can map to several ElementIds.
            var elementsByIfcGuid = _ElementCache.ToLookup(e => e.Value, e => e.Key);

            // Get the ID of related elements.
            var matchingIds = model.SelectedElements
                .Where(e => elementsByIfcGuid.Contains(e.IfcGuid))
                .Select(e => elementsByIfcGuid[e.IfcGuid].First()).ToList();

            // A selected element with no match in the document is dropped silently. A GUID shared
            // by several elements selects only the first of them.
            List<ElementId>? idsToHide = new List<ElementId>();
            FileLogger.Debug($"There are {model.PeelingElements.Count} peeling elements in the model.", null);
            if (model.PeelingElements.Count > 0)
            {
                // With ElementsDefaultHidden, the peeling list names the elements to keep, and
                // every id of each GUID not in it is hidden. For example, GUIDs {a,b,c} with
                // peeling {b} hide all ids of a and c. Otherwise the peeling list names the
                // elements to hide, one id per matched GUID.
                if (model.ElementsDefaultHidden)
                {
                    foreach (var grp in elementsByIfcGuid)
                    {
                        if (!model.PeelingElements.Any(e => e.IfcGuid == grp.Key))
                        {
                            idsToHide.AddRange(grp);
                        }
                    }
                }
                else
                {
                    idsToHide = model.PeelingElements
                        .Where(e => elementsByIfcGuid.Contains(e.IfcGuid))
                        .Select(e => elementsByIfcGuid[e.IfcGuid].First())
                        .ToList();
                }

                // This check runs only when peeling elements exist, so an empty peeling list
                // leaves idsToHide empty without a warning.
                if (idsToHide.Count == 0)
                {
                    FileLogger.Warn("PeelingElements had objects, but non matched the current document.", null);
                    _host.Connection.ReportDone();
                }
            }
            Measurement viewPoint;

            // Perspective views use FieldOfView and other projections use ViewToWorldScale. A
            // missing aspect ratio or scale falls back to 1.
            if (model.CameraProjectionType == CameraProjection.Perspective)
            {
                viewPoint = new ToleranceSetting(model.UpVector, model.ViewPoint, model.Direction, model.AspectRatio ?? 1, model.FieldOfView);
            }
            else
            {
                viewPoint = new ScaledMeasure(model.UpVector, model.ViewPoint, model.Direction, model.AspectRatio ?? 1, model.ViewToWorldScale ?? 1);
            }

            // The ids to hide go in addedItems and the matched selection goes in removedItems.
            // Whatever handles this request changes the view, not this method.
            ItemsChangedEventArgs<ElementId> cmd = new ItemsChangedEventArgs<ElementId>()
            {
                label = "ZoomIfc",
                source = viewPoint,
                addedItems = idsToHide,
                removedItems = matchingIds,
                clippingPlanes = model.ClippingPlanes
            };
            ExternalEventRequest extReqId = _host.GetModel().Post(cmd);
            // A request that is not Accepted is only logged, and the selection is still cleared
            // below.
            if (extReqId != ExternalEventRequest.Accepted)
            {
                FileLogger.Debug($"The ID of the external event request: {extReqId}", null);
            }
            ThreadHelper.Send(() =>
            {
                _host.ClearSelection();
            }, null);
        }

        private static void CacheElements(Document doc)
        {
            // The cache is dropped when there is no cached document, when the cached one is no
            // longer a valid object, or when a different document is active.
            if (_ElementCacheDocument == null || !_ElementCacheDocument.IsValidObject || !_ElementCacheDocument.Equals(doc))
            {
                _ElementCache = new Dictionary<ElementId, string>();
                _ElementCacheDocument = doc;
            }
            // Combining the type filter with its opposite collects every element in the document,
            // types and non-types alike.
            var collector = new LogicalOrFilter(new ElementIsElementTypeFilter(false), new ElementIsElementTypeFilter(true));

            var elements = new FilteredElementCollector(doc)
                .WherePasses(collector)
                .ToElements();

            // This query is deferred. Its Where reads the _ElementCache field when the foreach
            // runs, and by then the field holds the pruned dictionary built next.
            var elementsToSearch = elements
                .Where(e => !_ElementCache.ContainsKey(e.Id))
                .Select(e => new Pair3<Element, Guid>(e, ExportUtils.GetExportId(e.Document, e.Id)));

            // Keeps only cached entries whose element still exists, which drops deleted elements.
            // For example, cache {A,B} with the document now holding {B,C} is pruned to {B}, and
            // the loop below adds C to give {B,C}.
            _ElementCache = elements
                .Where(e => _ElementCache.ContainsKey(e.Id))
                .ToDictionary(e => e.Id, e => _ElementCache[e.Id]);

            foreach (var item in elementsToSearch)
            {
                // Each id appears once in elements and is absent from the pruned cache, so Add
                // never meets a duplicate key.
                _ElementCache.Add(item.GetFirst().Id, ShortGuid.ToShortGuid(item.GetSecond()));
            }
        }
    }
}
