/*
 * Connects the comments feature to Revit: it captures the active 3D view's camera, visibility and
 * selection state as a comment location model, and it restores a saved location or a linked view
 * by dispatching view requests. Capture runs through UiThreadInvoker and reports failure as a null
 * model. Restoring a model maps the model's IFC GUID strings back to element ids through a static
 * cache of the active document's elements, which CacheElements refreshes before each lookup.
 * Failures on the restore paths are logged and reported to the notifier as cancellations.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using Autodesk.Revit.DB;

using Autodesk.Revit.UI;
using Calbedex.Plugins.Core.Comments.Models;

namespace Calbedex.Plugins.Revit.Comments
{
    internal class RevitCommentsCommands : ICommentLocationPicker
    {
        private readonly PluginHost2 _host;

        public RevitCommentsCommands(PluginHost2 host)
        {
            _host = host;
        }

        /// <summary>
        /// Static, so every instance shares it: maps each element id of _ElementCacheDocument to
        /// its formatted export GUID, and is rebuilt from scratch when that document changes.
        /// </summary>
        private static Dictionary<ElementId, string> _ElementCache = new();
        /// <summary>
        /// The document the cache was built for, compared by CacheElements to decide whether cached
        /// entries can be reused.
        /// </summary>
        private static Document _ElementCacheDocument;

        public bool CanCreate()
        {
            return true;
        }

        public BoxCommentLocationModel GetModel()
        {
            var ret = new ExportModels.ExportModelBuilder();
            bool HasFailures = false;
            // The capture work runs inside this delegate; an exception there is logged, ends the
            // active model on the notifier and sets HasFailures so that null is returned instead
            // of a partial model.
            UiThreadInvoker.SafeCall(() =>
            {
                try
                {
                    ViewSyncHelper.SetViewInfo(ret, PluginHost2.UiApplication.ActiveUIDocument);

                    // Export, camera and visibility data are filled only for a 3D view of a
                    // project document; other views and family documents keep just the view info
                    // set above.
                    if (PluginHost2.UiApplication.ActiveUIDocument.ActiveView is View3D v3D)
                    {
                        if (!v3D.Document.IsFamilyDocument)
                        {
                            _host.GetViewExporter().Export(v3D);
                            // These three sets are read from the export manager after the Export
                            // call above.
                            ret.ElementsDefaultHidden = _host.GetViewExportManager().ElementsDefaultHidden;
                            ret.PeelingElements = _host.GetViewExportManager().PeelingElements;
                            ret.SelectedElements = _host.GetViewExportManager().SelectedElements;
                            ViewSyncHelper.SetProjectionType(ret, PluginHost2.UiApplication.ActiveUIDocument);
                            ViewSyncHelper.SetHorizontalFov(ret, PluginHost2.UiApplication.ActiveUIDocument);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError("Error during GetModel" + ex.Message, ex);
                    _host.Notifier.CancelActiveModel(UserNotifier.NotifierLevel.info);
                    HasFailures = true;
                }
            }, null);

            return HasFailures ? null : ret.Build();
        }

        public string GetScreenShot()
        {
            return string.Empty;
        }

        public void SelectFile(string drawingId)
        {
            try
            {
                // Any exception, including the one thrown for an empty drawing id, ends in
                // CancelFileSelection.
                Handle_SelectFile(drawingId);
            }
            catch (Exception ex)
            {
                Logger.LogError("Error during SelectFile", ex);
                _host.Notifier.CancelFileSelection();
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
                Logger.LogError(String.Format("Error during SelectModel{0}", ex.Message), ex);
                _host.Notifier.CancelModelSelection();
            }
        }

        private void Handle_SelectFile(string drawingId)
        {
            if (string.IsNullOrEmpty(drawingId))
            {
                throw new ArgumentException(Resource.STR_Cannot_handle_select_file_action_because_no_drawing_id_provided);
            }

            bool successfull = false;
            // Resolves the drawing id to a link entry of the currently selected model; a missing
            // entry or an empty Revit unique id leads to the cancellation below.
            var link = _host.GetSelectedProject().GetProjectData().GetProjectLinks().GetLinkEntryById(_host.GetCredentials().SelectedModel, drawingId);

            string rvtId = link?.GetRevitUniqueId();

            if (!string.IsNullOrWhiteSpace(rvtId))
            {
                // Searches the views of the active document for the one whose UniqueId equals the
                // linked id.
                var selectedView = ViewCollector.GetAllViewsInModel((PluginHost2.UiApplication?.ActiveUIDocument).Document, true, true).
                    FirstOrDefault(e => rvtId == e.UniqueId.ToString());

                if (selectedView != null)
                {
                    // Only the view id is sent; the camera, peeling and exclusion lists are left
                    // null.
                    _host.GetRequestDispatcher().Dispatch(new ViewRequest<ElementId>
                    {
                        ViewId = rvtId,
                        CameraParameters = null,
                        PeelingElementIds = null,
                        GlobalExcludedElementIds = null
                    });
                    successfull = true;
                }
            }

            if (!successfull)
            {
                _host.Notifier.CancelFileSelection();
            }
        }

        private void Handle_SelectModel(BoxCommentLocationModel model)
        {
            UIDocument uiDoc = PluginHost2.UiApplication?.ActiveUIDocument;
            if (uiDoc == null)
            {
                throw new InvalidOperationException("No Revit model has been opened.");
            }

            Document doc = uiDoc.Document;

            // An invalid view point or direction is reported to the notifier as a cancelled model
            // selection.
            if (!model.ViewPoint.IsValid() || !model.Direction.IsValid())
            {
                _host.Notifier.CancelModelSelection();
            }

            // The cache must be current before the lookup below is built from it.
            CacheElements(doc);

            // Inverts the cache to GUID text → element ids; several elements can share one GUID,
            // and the lookups below take only the first. Model elements whose GUID is not in the
            // document are left out of the results.
            ILookup<string, ElementId> lkElements = _ElementCache.ToLookup(e => e.Value, e => e.Key);
            List<ElementId> selectedElementIds = model.SelectedElements.Where(e => lkElements.Contains(e.IfcGuid)).Select(e => lkElements[e.IfcGuid].First()).ToList();
            List<ElementId> peelingElementIds = new List<ElementId>();

            Logger.LogInfo(String.Format("Received HandleSelectComment request with peeling elements {0}", model.PeelingElements.Count), null);

            if (model.PeelingElements.Count > 0)
            {
                // With elements hidden by default, the peeling list names the elements to keep, so
                // the ids sent are every cached element whose GUID is not in it. Example: cached
                // GUIDs {a, b, c} and peeling {a} gives the ids of b and c.
                if (model.ElementsDefaultHidden)
                {
                    foreach (var group in lkElements)
                    {
                        if (!model.PeelingElements.Any(p => p.IfcGuid == group.Key))
                        {
                            peelingElementIds.AddRange(group);
                        }
                    }
                }
                else
                {
                    // Otherwise each peeling GUID maps directly to its first matching element id.
                    peelingElementIds = model.PeelingElements.Where(p => lkElements.Contains(p.IfcGuid)).Select(p => lkElements[p.IfcGuid].First()).ToList();
                }

                // When no GUID resolves, peeling is cancelled through the notifier, while the view
                // request below is still sent.
                if(peelingElementIds.Count == 0)
                {
                    Logger.LogWarning(Resource.STR_PeelingFailedCheckElementsHaveSameGuids, null);
                    _host.Notifier.CancelPeeling();
                }
            }

            // A missing aspect ratio or view-to-world scale defaults to 1.0; a perspective camera
            // takes the field of view in place of a scale.
            CameraSettings camera = model.CameraProjectionType == CameraProjection.Perspective
                ? (CameraSettings)new PerspectiveCamera(model.UpVector, model.ViewPoint, model.Direction, model.AspectRatio ?? 1.0, model.FieldOfView)
                : new OrthographicCamera(model.UpVector, model.ViewPoint, model.Direction, model.AspectRatio ?? 1.0, model.ViewToWorldScale ?? 1.0);

            // The selected elements are passed as GlobalExcludedElementIds, and ViewId is a fixed
            // label rather than a view's unique id.
            ViewRequest<ElementId> request = new ViewRequest<ElementId>
            {
                ViewId = "HandleSelectComment",
                CameraParameters = camera,
                PeelingElementIds = peelingElementIds,
                GlobalExcludedElementIds = selectedElementIds,
                ClippingPlanes = model.ClippingPlanes
            };
            ExternalEventRequest status = _host.GetRequestDispatcher().Dispatch(request);
            // A dispatch status other than Accepted is only logged; the cleanup below still runs.
            if (status != ExternalEventRequest.Accepted)
            {
                Logger.LogInfo(String.Format("External Event request status is {0}", status), null);
            }

            UiThreadInvoker.SafeCall(delegate
            {
                _host.CleanupRevitDocumentsAfterProcessingRequest();
            }, null);
        }

        /// <summary>
        /// Keeps _ElementCache in step with doc: entries for elements still present are reused,
        /// entries for deleted elements are dropped, and only new elements get their export GUID
        /// computed.
        /// </summary>
        private static void CacheElements(Document doc)
        {
            if (_ElementCacheDocument == null || !_ElementCacheDocument.IsValidObject || !_ElementCacheDocument.Equals(doc))
            {
                _ElementCache = new Dictionary<ElementId, string>();
                _ElementCacheDocument = doc;
            }
            // Combining "is a type" with "is not a type" lets the collector yield every element in
            // the document.
            var multiCatFilter = new LogicalOrFilter(
                    new ElementIsElementTypeFilter(false),
                    new ElementIsElementTypeFilter(true));
            var elementCollector =
                    (new FilteredElementCollector(doc)).WherePasses(multiCatFilter);
            var allElements = elementCollector.ToElements();

            // Deferred query: it is enumerated only in the loop below, after _ElementCache has
            // been reassigned, so the ContainsKey test reads the trimmed dictionary and
            // GetExportId runs only for ids missing from it.
            var exportableElements = allElements.Where(e => !_ElementCache.ContainsKey(e.Id)).Select(e => new ElementExportPair<Element, Guid>(e, ExportUtils.GetExportId(e.Document, e.Id)));

            // Keeps only the cached entries whose elements still exist. Example: a cache of {A, B}
            // and a document holding {B, C} gives {B} here, and the loop then adds C.
            _ElementCache = allElements.Where(e => _ElementCache.ContainsKey(e.Id)).ToDictionary(e => e.Id, e => _ElementCache[e.Id]);

            foreach (var exportableElement in exportableElements)
            {
                // Stores the export GUID as text, which Handle_SelectModel matches against the
                // model's IfcGuid values.
                _ElementCache.Add(exportableElement.GetFirst().Id, GuidText.Format(exportableElement.GetSecond()));
            }
        }
    }
}
