/*
 * Collects the elements of the active Revit view into lists of comment-location components during
 * a custom export walk. Start builds geometry options for the active view and empties the lists.
 * OnElementBegin then records each element with geometry that the walk reaches. Finish uses those
 * recorded ids to gather the hidden elements and the current selection, and keeps the smaller of
 * the visible and hidden sets as PeelingElements. Each element becomes a component holding its
 * Revit id and a shortened export GUID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Core.Comments.Models;

namespace Calbedex.Plugins.Revit.Comments
{
    class RevitCommentsExportContext : IModelExportContext
    {
        /// <summary>
        /// Components for elements reached by the export walk, added in step with visibleIds.
        /// </summary>
        private List<BoxCommentLocationModelComponent> visibleElements;
        private UIDocument uidoc;
        /// <summary>
        /// Ids already recorded as visible; Finish excludes them so the hidden-element search does
        /// not return them again.
        /// </summary>
        private List<ElementId> visibleIds;
        /// <summary>
        /// Built in Start for the active view; the walk and Finish both treat an element whose
        /// geometry is null under these options as having nothing to show.
        /// </summary>
        private Options geomOption;

        public RevitCommentsExportContext(UIDocument uiDocument)
        {
            this.uidoc = uiDocument;
        }

        /// <summary>
        /// The elements to toggle: the visible ones when hidden elements outnumber them, otherwise
        /// the hidden ones.
        /// </summary>
        public List<BoxCommentLocationModelComponent> PeelingElements { get; private set; }
        public List<BoxCommentLocationModelComponent> SelectedElements { get; private set; }
        /// <summary>
        /// True when the hidden-element list is longer than the visible one, which tells which set
        /// PeelingElements holds.
        /// </summary>
        public bool ElementsDefaultHidden { get; private set; }

        /// <summary>
        /// Resets both lists and builds the geometry options, so it has to run before
        /// OnElementBegin and Finish. Returns false when creating the options throws.
        /// </summary>
        public bool Start()
        {
            FileLogger.Info($"MethodCall: 11, 1874189829 (Start) - HidingElements.RevitCommentsExportContext", null);

            var visibleResult = true;
            this.visibleElements = new List<BoxCommentLocationModelComponent>();
            this.visibleIds = new List<ElementId>();


            try
            {
                this.geomOption = uidoc.Document.Application.Create.NewGeometryOptions();
                this.geomOption.View = uidoc.ActiveView;
                this.geomOption.ComputeReferences = false;
            }
            catch (Exception e)
            {
                FileLogger.Error("MethodCall: 11, 1874189868 (Start) - HidingElements.RevitCommentsExportContext " + e.Message, e);
                visibleResult = false;
            }
            return visibleResult;
        }

        public void Finish()
        {
            var doc = uidoc.Document;

            var warning = new PluginUtilities.SizeLimitValidator();
            this.SelectedElements = GetSelectedElements(warning);
            // With nothing recorded, the filter passes every non-type element, which the collector
            // already requires, so nothing extra is removed; otherwise the recorded ids are
            // excluded.
            ElementFilter filter = visibleIds.Count > 0 ? (ElementFilter)new ExclusionFilter(visibleIds) : new ElementIsElementTypeFilter(true);

            // Keeps elements that are hidden in the active view or by its temporary hide/isolate
            // mode and have geometry for this view. In a family document, host objects are
            // dropped. These are the hidden elements, although the list they fill is named
            // allVisibleElements.
            var allElements = new FilteredElementCollector(doc).WhereElementIsNotElementType()
                .WhereElementIsViewIndependent().WherePasses(filter)
                .Where(x => x.IsHidden(doc.ActiveView) || !doc.ActiveView.IsElementVisibleInTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate, x.Id))
                .Where(x => x.get_Geometry(this.geomOption) != null)
                .Where(x => !doc.IsFamilyDocument || !(x is HostObject)).ToList();

            var allVisibleElements = new List<BoxCommentLocationModelComponent>();
            // The hidden elements are converted only when TrySetPairSize returns false; a true
            // result leaves the list empty, as TrySetSingleSize does in GetSelectedElements.
            if (!warning.TrySetPairSize(allElements.Count, visibleElements.Count))
            {
                foreach (var element in allElements)
                {
                    allVisibleElements.Add(CreateModelComponentFromElement(element));
                }
            }
            warning.ReportOversize();

            // Example: 10 recorded visible and 50 hidden elements give true, so PeelingElements is
            // the 10 visible ones; 50 visible and 10 hidden give the 10 hidden ones. An empty
            // hidden list gives false and an empty PeelingElements.
            this.ElementsDefaultHidden = allVisibleElements.Count > visibleElements.Count;

            this.PeelingElements = ElementsDefaultHidden ? visibleElements : allVisibleElements;
            FileLogger.Info($"MethodCall: 11, 1874189822 (Finish) - HidingElements.RevitCommentsExportContext {SelectedElements.Count}, 1874189716 (PeelingElements.Count) - HidingElements.RevitCommentsExportContext {PeelingElements.Count}1874189755 Elements - HidingElements.RevitCommentsExportContext{ElementsDefaultHidden}", null);
        }

        public bool IsCanceled()
        {
            return false;
        }

        /// <summary>
        /// Records each element that exists and has geometry for the view, then returns Skip so its
        /// geometry is not walked; missing or geometry-less elements are skipped without being
        /// recorded.
        /// </summary>
        public RenderNodeAction OnElementBegin(ElementId elementId)
        {
            using (var element = uidoc.Document.GetElement(elementId))
            {
                if (element == null)
                {
                    return RenderNodeAction.Skip;
                }
                if (element.get_Geometry(this.geomOption) == null)
                {
                    return RenderNodeAction.Skip;
                }
                var cat = element.Category;
                // Elements of the category with this id are not recorded, and the walk goes on
                // into their content.
                if (cat?.Id.Value == -2000500){
                    return RenderNodeAction.Proceed;
                }
        
                visibleIds.Add(elementId);
                visibleElements.Add(CreateModelComponentFromElement(element));
            }

            return RenderNodeAction.Skip;
        }

        public void OnElementEnd(ElementId elementId)
        {
        }

        public RenderNodeAction OnCurve(CurveNode node)
        {
            return RenderNodeAction.Proceed;
        }

        public RenderNodeAction OnFaceBegin(FaceNode node)
        {
            return RenderNodeAction.Proceed;
        }

        public void OnFaceEnd(FaceNode node)
        {
        }

        public RenderNodeAction OnInstanceBegin(InstanceNode node)
        {
            return RenderNodeAction.Proceed;
        }

        public void OnInstanceEnd(InstanceNode node)
        {
        }

        public void OnLight(LightNode node)
        {
        }

        public void OnLineSegment(Autodesk.Revit.DB.LineSegment segment)
        {
        }

        public RenderNodeAction OnLinkBegin(LinkNode node)
        {
            return RenderNodeAction.Proceed;
        }

        public void OnLinkEnd(LinkNode node)
        {
        }

        public void OnMaterial(MaterialNode node)
        {
        }

        public RenderNodeAction OnPoint(PointNode node)
        {
            return RenderNodeAction.Proceed;
        }

        public RenderNodeAction OnPolyline(PolylineNode node)
        {
            return RenderNodeAction.Proceed;
        }

        public void OnPolylineSegments(PolylineSegments segments)
        {
        }

        public void OnPolymesh(PolymeshTopology node)
        {
        }

        public void OnRPC(RPCNode node)
        {
        }

        public void OnText(TextNode node)
        {
        }

        /// <summary>
        /// Proceeding into the view lets the walk visit its elements.
        /// </summary>
        public RenderNodeAction OnViewBegin(ViewNode node)
        {
            return RenderNodeAction.Proceed;
        }

        public void OnViewEnd(ElementId elementId)
        {
        }

        /// <summary>
        /// Turns the current UI selection into components; an empty list comes back when
        /// TrySetSingleSize returns true for the selection count.
        /// </summary>
        private List<BoxCommentLocationModelComponent> GetSelectedElements(PluginUtilities.SizeLimitValidator warning)
        {
            var allElements = new List<BoxCommentLocationModelComponent>();
            var elems = uidoc.Selection.GetElementIds();
            if (warning.TrySetSingleSize(elems.Count))
            {
                return allElements;
            }

            foreach (var elemId in elems)
            {
                var element = uidoc.Document.GetElement(elemId);
                allElements.Add(CreateModelComponentFromElement(element));
            }

            return allElements;
        }

        /// <summary>
        /// AuthoringToolID is the Revit element id as text; IfcGuid is the element's export GUID
        /// passed through ShortGuid.ToShortGuid.
        /// </summary>
        private BoxCommentLocationModelComponent CreateModelComponentFromElement(Element e)
        {
            var boxCommentLocationModelComponent = new BoxCommentLocationModelComponent();
            boxCommentLocationModelComponent.AuthoringToolID = e.Id.ToString();
            boxCommentLocationModelComponent.IfcGuid =
                ShortGuid.ToShortGuid(ExportUtils.GetExportId(this.uidoc.Document, e.Id));
            return boxCommentLocationModelComponent;
        }
    }
}
