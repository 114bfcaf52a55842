/*
 * Gathers element identifiers for comment placement by acting as a Revit custom-export context
 * over the active view. The exporter calls Start first, which resets the visible lists and builds
 * geometry options bound to the active view. OnElementBegin then records each element that has
 * geometry and is not a camera, while every geometry-level callback returns Skip so traversal
 * stays at element level. Finish runs last: it reads the current selection, collects unvisited
 * view-independent elements with geometry that are hidden in the view, and publishes whichever of
 * the visible or hidden set is smaller as the peeling list.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Core.RPC;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calbedex.Plugins.Revit.Comments
{
    class RevitCommentsExportContext : IModelExportContext
    {
        /// <summary>
        /// Supplies the document, active view and selection that every callback reads.
        /// </summary>
        UIDocument uidoc;

        List<BoxCommentLocationModelComponent> _peelingElements;
        /// <summary>
        /// Set in Finish to either the visible list or the hidden list, whichever is shorter; it is
        /// only meaningful after Finish has run.
        /// </summary>
        public List<BoxCommentLocationModelComponent> PeelingElements { get { return _peelingElements; } private set { _peelingElements = value; } }

        List<BoxCommentLocationModelComponent> _selectedElements;
        public List<BoxCommentLocationModelComponent> SelectedElements { get { return _selectedElements; } private set { _selectedElements = value; } }

        bool _elementsDefaultHidden;
        /// <summary>
        /// True when the hidden candidates outnumber the visible ones, meaning PeelingElements
        /// holds the visible elements rather than the hidden ones.
        /// </summary>
        public bool ElementsDefaultHidden { get { return _elementsDefaultHidden; } private set { _elementsDefaultHidden = value; } }

        /// <summary>
        /// Filled during traversal by OnElementBegin; visibleIds mirrors it by id and feeds the
        /// exclusion filter in Finish.
        /// </summary>
        List<BoxCommentLocationModelComponent> visibleElements;
        List<ElementId> visibleIds;
        /// <summary>
        /// Bound to the active view, so get_Geometry reflects that view; a null result is the test
        /// for elements without geometry.
        /// </summary>
        Options geomOption;

        public RevitCommentsExportContext(UIDocument uiDocument)
        {
            this.uidoc = uiDocument;
        }

        /// <summary>
        /// After logging, returns false when setup throws, so the exporter does not traverse.
        /// Calling it again clears the results of an earlier run.
        /// </summary>
        public bool Start()
        {
            Logger.Debug("Starting revit comments model traversial.", null);

            try
            {
                visibleElements = new List<BoxCommentLocationModelComponent>();
                visibleIds = new List<ElementId>();

                geomOption = uidoc.Document.Application.Create.NewGeometryOptions();
                geomOption.View = uidoc.ActiveView;
                geomOption.ComputeReferences = false;
            }
            catch (Exception ex)
            {
                Logger.Error("Error occured when starting model traversial: " + ex.Message, ex);
                return false;
            }

            return true;
        }

        public void Finish()
        {
            Document doc = uidoc.Document;

            // Get all selected elements
            UtilityHelpers.SizeLimitValidator w = new UtilityHelpers.SizeLimitValidator();
            SelectedElements = GetSelectedElements(w);

            // Get all pealing elements
            ElementFilter exclusionFilter = visibleIds.Count > 0 ? (ElementFilter)new ExclusionFilter(visibleIds) : new ElementIsElementTypeFilter(true);

            // When nothing was visited, the inverted element-type filter passes every non-type
            // element, which the collector already requires, so nothing is excluded. The lambdas
            // after WherePasses run in memory. They keep elements that are hidden in the view or
            // hidden by temporary hide/isolate, that have geometry, and that are not host objects
            // when the document is a family.
            ICollection<Element> elements =
                new FilteredElementCollector(doc)
                .WhereElementIsNotElementType()
                .WhereElementIsViewIndependent()
                .WherePasses(exclusionFilter)
                .Where(a => a.IsHidden(doc.ActiveView) || doc.ActiveView.IsElementVisibleInTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate, a.Id) == false)
                .Where(a => a.get_Geometry(geomOption) != null) // exclude non geometry
                .Where(a => doc.IsFamilyDocument == false || (a is HostObject) == false) // exclude contextual building checking no builing in loaded family documents.
                .ToList();

            List<BoxCommentLocationModelComponent> boxes = new List<BoxCommentLocationModelComponent>();
            // The hidden boxes are built only when TrySetSize returns false. Otherwise the list
            // stays empty, so ElementsDefaultHidden becomes false and PeelingElements is that
            // empty list.
            if (w.TrySetSize(elements.Count, visibleElements.Count) == false)
            {
                foreach (Element e in elements)
                {
                    boxes.Add(CreateModelComponentFromElement(e));
                }
            }
            w.ReportIfOversized();

            ElementsDefaultHidden = boxes.Count > visibleElements.Count;
            // Example: 5 visible and 200 hidden gives ElementsDefaultHidden true and a peeling
            // list of the 5 visible elements. 300 visible and 12 hidden gives false and the 12
            // hidden ones. A tie picks the hidden list.
            PeelingElements = (ElementsDefaultHidden) ? visibleElements : boxes;

            Logger.Debug(String.Format("Found {0} selected elements and {1} elements available for peeling. ElementsDefaultHidden = {2}", SelectedElements.Count, PeelingElements.Count, ElementsDefaultHidden), null);
        }

        /// <summary>
        /// The traversal is never cancelled from this context.
        /// </summary>
        public bool IsCanceled()
        {
            return false;
        }

        /// <summary>
        /// Elements without geometry in the view return Proceed but are not recorded. Cameras
        /// return Skip and are also left out.
        /// </summary>
        public RenderNodeAction OnElementBegin(ElementId elementId)
        {
            using (Element e = uidoc.Document.GetElement(elementId))
            {
                if (e == null)
                    return RenderNodeAction.Proceed;


                if (e.get_Geometry(geomOption) == null)
                    return RenderNodeAction.Proceed;

                if (e.Category?.Id.ToLong() == (long) BuiltInCategory.OST_Cameras)
                    return RenderNodeAction.Skip;

                visibleIds.Add(elementId);

                visibleElements.Add(CreateModelComponentFromElement(e));
            }
            return RenderNodeAction.Proceed;
        }

        public void OnElementEnd(ElementId elementId)
        {
        }

        /// <summary>
        /// Curves, faces, instances, points and polylines all return Skip, so the exporter never
        /// walks below the element level.
        /// </summary>
        public RenderNodeAction OnCurve(CurveNode node)
        {
            return RenderNodeAction.Skip;
        }

        public RenderNodeAction OnFaceBegin(FaceNode node)
        {
            return RenderNodeAction.Skip;
        }

        public void OnFaceEnd(FaceNode node)
        {
        }

        public RenderNodeAction OnInstanceBegin(InstanceNode node)
        {
            return RenderNodeAction.Skip;
        }

        public void OnInstanceEnd(InstanceNode node)
        {
        }

        public void OnLight(LightNode node)
        {

        }

        public void OnLineSegment(LineSegment segment)
        { }

        /// <summary>
        /// Linked models return Skip, so their elements are never visited and the hidden-element
        /// collector in Finish only searches the host document.
        /// </summary>
        public RenderNodeAction OnLinkBegin(LinkNode node)
        {
            return RenderNodeAction.Skip;
        }

        public void OnLinkEnd(LinkNode node)
        {
        }

        public void OnMaterial(MaterialNode node)
        {

        }

        public RenderNodeAction OnPoint(PointNode node)
        {
            return RenderNodeAction.Skip;
        }

        public RenderNodeAction OnPolyline(PolylineNode node)
        {
            return RenderNodeAction.Skip;
        }

        public void OnPolylineSegments(PolylineSegments segments)
        {
        }

        public void OnPolymesh(PolymeshTopology node)
        {
        }

        public void OnRPC(RPCNode node)
        { }

        public void OnText(TextNode node)
        { }

        /// <summary>
        /// Proceeding here lets the exporter reach OnElementBegin for the view's elements.
        /// </summary>
        public RenderNodeAction OnViewBegin(ViewNode node)
        {
            return RenderNodeAction.Proceed;
        }

        public void OnViewEnd(ElementId elementId)
        { }

        /// <summary>
        /// Returns an empty list without resolving any ids when TrySetDepth returns true for the
        /// selection count; otherwise it returns one component per selected id.
        /// </summary>
        private List<BoxCommentLocationModelComponent> GetSelectedElements(UtilityHelpers.SizeLimitValidator warning)
        {
            List<BoxCommentLocationModelComponent> selected = new List<BoxCommentLocationModelComponent>();

            ICollection<ElementId> selectedElementIds = uidoc.Selection.GetElementIds();
            if (warning.TrySetDepth(selectedElementIds.Count))
                return selected;
                
            foreach (ElementId eId in selectedElementIds)
            {
                Element e = uidoc.Document.GetElement(eId);

                selected.Add(CreateModelComponentFromElement(e));
            }
            return selected;
        }

        /// <summary>
        /// AuthoringToolID is the Revit element id as text; IfcGuid is the element's IFC export id
        /// from ExportUtils, passed through GuidShortCodec.
        /// </summary>
        private BoxCommentLocationModelComponent CreateModelComponentFromElement(Element e)
        {
            return new BoxCommentLocationModelComponent()
            {
                AuthoringToolID = e.Id.ToString(),
                IfcGuid = GuidShortCodec.ToShortGuid(ExportUtils.GetExportId(uidoc.Document, e.Id))
            };
        }
    }
}
