/*
 * Captures the active Revit view as a comment location model and restores a stored model back into
 * the view. GetModel runs the export steps through ActionRunner.Run and returns null if any step
 * throws. SelectModel maps the model's IfcGuid strings to element ids, then raises a "SetView"
 * event carrying a camera, a peeling list, highlighted elements and clipping planes. That mapping
 * comes from a static cache of element id to encoded export GUID, which CacheElements must refresh
 * before each lookup. SelectFile matches a drawing's box file id to a view's UniqueId.
 */
using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Collections.Generic;
using System.Linq.Expressions;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Core.RPC;
using System.Windows;

namespace Calbedex.Plugins.Revit.Comments
{
	internal class RevitCommentsCommands : ICommentCreator
	{
		private readonly CommentsApplication _host;
		/// <summary>
		/// Static, so every instance shares it; each new instance replaces it with an empty
		/// dictionary. Values are the strings compared against IfcGuid in SelectModel.
		/// </summary>
		private static Dictionary<ElementId, string> _ElementCache;
		/// <summary>
		/// The document the cache was built from; a different or invalid document makes
		/// CacheElements start over.
		/// </summary>
		private static Document _ElementCacheDocument;

		public RevitCommentsCommands(CommentsApplication host)
		{
			_host = host;
			_ElementCache = new Dictionary<ElementId, string>();
		}

		public bool CanCreate()
		{
			return true;
		}

		/// <summary>
		/// The flag records a failure inside the action, and null is then returned instead of a
		/// partly filled model. Views that are not 3D, and family documents, only get the image and
		/// camera-independent steps.
		/// </summary>
		public BoxCommentLocationModel GetModel()
		{
		  ExportContext context = new ExportContext();
		  var taskReturnedForNextStep = false;
		  ActionRunner.Run(() => {
        try
        {
          ViewExportExtensions.ExportViewImage(context, CommentsApplication.UiApplication.ActiveUIDocument);
          View3D view = CommentsApplication.UiApplication.ActiveUIDocument.ActiveView as View3D;
          if (view != null)
          {
            if (!view.Document.IsFamilyDocument)
            {
              _host.Exporter().Export(view);
              // These values are read only after Export(view) has run on the same view, so the
              // exporter call must stay first.
              context.ElementsDefaultHidden = _host.ExportContext().ElementsDefaultHidden;
              context.PeelingElements = _host.ExportContext().PeelingElements;
              context.SelectedElements = _host.ExportContext().SelectedElements;
              ViewExportExtensions.ApplySectionBoxClipping(context, CommentsApplication.UiApplication.ActiveUIDocument);
              ViewExportExtensions.SetCameraFromView(context, CommentsApplication.UiApplication.ActiveUIDocument);
            }
          }
        }
        catch (Exception x)
        {
          Logger.Error("Error when trying to get view settings: " + x.Message, x);
          _host.MessageBridge.ShowWithKind(NotificationKind.info);
          taskReturnedForNextStep = true;
        }
      }, null);
      if (taskReturnedForNextStep)
        return null;
      return context.ToModel();

    }

		public string GetScreenShot()
		{
			return string.Empty;
		}

		/// <summary>
		/// Any failure, including an empty id, is logged and reported through ShowSecondaryInfo
		/// rather than thrown.
		/// </summary>
		public void SelectFile(string drawingId)
		{
			try
			{
				Handle_SelectFile(drawingId);
			}
			catch (Exception e)
			{
				Logger.Error("Select file, failed" + e, e);
				_host.MessageBridge.ShowSecondaryInfo();
			}
		}

		public void SelectModel(BoxCommentLocationModel model)
		{
			try
			{
				Handle_SelectModel(model);
			}
			catch (Exception e)
			{
				Logger.Error("Select model, failed" + e.Message, e);
				_host.MessageBridge.ShowDefaultInfo();
			}
		}

    private void Handle_SelectFile(string drawingId)
    {
      string boxFileId;
      bool fileOpened = false;

      if (string.IsNullOrEmpty(drawingId))
        throw new ArgumentException("Handle_SelectFile: Drawing id is null or empty");

      ModelSnapshot drawing = _host.GetUiState().GetDrawingService().GetDrawingBydrawingId(_host.GetViewState().ProjectId, drawingId);

      boxFileId = drawing?.GetBoxFileId();

      // A missing drawing, a blank file id or no view with that UniqueId all end in
      // ShowSecondaryInfo; a match raises an event named by the id.
      if ((drawing != null) && (!string.IsNullOrWhiteSpace(boxFileId)))
      {
        if (null != RevitElementHelpers.GetViews((CommentsApplication.UiApplication?.ActiveUIDocument).Document, true, true).Where(a => boxFileId == a.UniqueId.ToString()).FirstOrDefault())
        {
          _host.CommentsModel().RaiseEvent(new ItemSink<ElementId> { Name = boxFileId });
          fileOpened = true;
        }
      }

      if (!fileOpened)
        _host.MessageBridge.ShowSecondaryInfo();
    }

    private void Handle_SelectModel(BoxCommentLocationModel model)
    {
      UIDocument doc = CommentsApplication.UiApplication?.ActiveUIDocument;
      if (doc == null)
        throw new NullReferenceException("Active document is not set");

      ILookup<string, ElementId> elementLookup;
      {
        Document revitDoc = doc.Document;
        // Non-finite vectors only show a message; the view is still restored with them.
        if (!model.ViewPoint.IsFinite() || !model.Direction.IsFinite())
          _host.MessageBridge.ShowDefaultInfo();
        CacheElements(revitDoc);
        // Inverted to string → ids; several elements with the same string form one group, and
        // First() picks one of them.
        var _ElementCacheG = _ElementCache.ToLookup(a => a.Value, a => a.Key);
        elementLookup = _ElementCacheG;
      }

      // Consider that the model components can contain elements outside the IFC export - these should be ignored
      List<ElementId> highlightedElements = model.SelectedElements.Where(a => elementLookup.Contains(a.IfcGuid)).Select(a => elementLookup[a.IfcGuid].First()).ToList();
      {
        var peelingElements = new List<ElementId>();
        Logger.Info(string.Format("Found {0} peeling elements", model.PeelingElements.Count), null);
        if (model.PeelingElements.Count > 0)
        {
          // Hidden mode peels every cached element whose string is not listed, taking all ids in
          // its group. Otherwise only listed, cached strings are peeled. With cache A, B, C and
          // peeling [B]: hidden mode gives A and C, otherwise B.
          if (model.ElementsDefaultHidden)
          {
            foreach (var peelingElement in elementLookup)
              if (!model.PeelingElements.Any(a => a.IfcGuid == peelingElement.Key))
                peelingElements.AddRange(peelingElement); // -ve peel mode
          }
          else
            peelingElements = model.PeelingElements.Where(a => elementLookup.Contains(a.IfcGuid)).Select(a => elementLookup[a.IfcGuid].First()).ToList(); // +ve peel mode

          // The event is still raised with an empty peeling list.
          if (peelingElements.Count == 0)
          {
            Logger.Warning("None of the peeling elements are visible in this view. No peeling will be performed", null);
            _host.MessageBridge.ShowThirdInfo();
          }
        }

        PositionedElement camera;
        // AspectRatio defaults to 1.0; perspective uses FieldOfView, orthographic uses
        // ViewToWorldScale, also defaulting to 1.0.
        if (model.CameraProjectionType == CameraProjectionTypeEnum.Perspective)
          camera = new AngleOffsetConstraint(model.UpVector, model.ViewPoint, model.Direction, model.AspectRatio ?? 1.0, model.FieldOfView);
        else
          camera = new OrthographicCamera(model.UpVector, model.ViewPoint, model.Direction, model.AspectRatio ?? 1.0, model.ViewToWorldScale ?? 1.0);

        var modelEvent = new ItemSink<ElementId>()
        {
          Name = "SetView",
          Content = camera,
          Elements = peelingElements,
          HighlightedElements = highlightedElements,
          ClippingPlanes = model.ClippingPlanes
        };

        // Any result other than Accepted is only logged.
        var eventResult = _host.CommentsModel().RaiseEvent(modelEvent);
        if (eventResult != ExternalEventRequest.Accepted)
          Logger.Info("RaiseEvent by model returned:" + eventResult, null);

        ActionRunner.Run(() =>
        {
          _host.ClearSelection();
        }, null);
      }

  }

    private void CacheElements(Document doc)
    {
      if (_ElementCacheDocument == null || !_ElementCacheDocument.IsValidObject || !_ElementCacheDocument.Equals(doc))
      {
        _ElementCache = new Dictionary<ElementId, string>();
        _ElementCacheDocument = doc;
      }
      // A filter OR'ed with its inverse matches every element, types and instances alike.
      LogicalOrFilter filterParentElements = new LogicalOrFilter(
        new ElementIsElementTypeFilter(inverted:false),
        new ElementIsElementTypeFilter(inverted:true));

      IList<Element> unsorted = new FilteredElementCollector(doc).WherePasses(filterParentElements).ToElements();
      // Deferred: the query reads _ElementCache when the foreach runs, after the next line
      // rebuilds it. The rebuild keeps exactly the old ids that still exist, so the same new
      // elements are selected.
      var idList = unsorted.Where(a => !_ElementCache.ContainsKey(a.Id)).Select(a => new Pair2<Element, Guid>(a, ExportUtils.GetExportId(a.Document, a.Id)));
      // Drops ids no longer in the document and keeps stored strings, so only new elements pay for
      // GetExportId.
      _ElementCache = unsorted.Where(a => _ElementCache.ContainsKey(a.Id)).ToDictionary(a => a.Id, a => _ElementCache[a.Id]);
      foreach (var el in idList)
        _ElementCache.Add(el.First().Id, GuidShortCodec.ToShortGuid(el.Second()));
    }
	}
}
