/*
 * Handles one external request that either opens an existing view by its unique id or restores a
 * saved 3D camera, hidden elements, section box and selection into an editable 3D view.
 * HandleRequest stores the active UI document, the document and the request in fields that every
 * later step reads, so no other member works before it has run. With no source, the label is taken
 * as a view UniqueId. With a source, RestoreView uses the active 3D view or a reused or new one,
 * resets its temporary modes, then hides the added items, sets the camera, applies the section
 * box, selects the removed items and requests a view change. Most steps run their own transaction
 * and log failures instead of rethrowing them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Core.Comments.Models;

internal sealed class ViewRestorer : RequestTypes.ExternalRequestHandler<ItemsChangedEventArgs<ElementId>>, ICollectionStore<View, ElementId>
{
    private UIDocument uiDocument;
    private Document document;
    private ItemsChangedEventArgs<ElementId> request;
    private bool usePerspective;

    public override void HandleRequest(UIApplication app, ItemsChangedEventArgs<ElementId> args)
    {
        uiDocument = app.ActiveUIDocument;
        document = uiDocument.Document;
        request = args;
        // The presence of a source chooses the path: no source means "open a view by id", any
        // source means "restore a camera".
        bool hasNoSource = args.source == null;
        try
        {
            if (hasNoSource)
            {
                // An empty label is logged as an error and nothing is opened.
                if (args.label.Length <= 0)
                {
                    FileLogger.Error(StringTable.kjf(1874188737), null);
                    return;
                }
                OpenViewByUniqueId();
            }
            else
            {
                // A ToleranceSetting source selects perspective; any other source takes the
                // isometric branch in Remove, which reads its Factor as a ScaledMeasure.
                usePerspective = args.source is ToleranceSetting;
                RestoreView();
            }
        }
        catch (Exception ex)
        {
            // Exceptions from either path end here and are logged with their message; nothing is
            // rethrown to the caller.
            FileLogger.Error(StringTable.kjf(1874188673) + ex.Message, ex);
        }
    }

    private void OpenViewByUniqueId()
    {
        string uniqueId = request.label;
        IEnumerable<View> views = RevitDocumentHelpers.GetAllDrawings(document, true, true);
        // SingleOrDefault throws if two views share the id, and that exception is logged by
        // HandleRequest's catch.
        View targetView = views.Where(v => v.UniqueId == uniqueId).SingleOrDefault();
        if (targetView != null)
        {
            ClearSelection();
            uiDocument.ActiveView = targetView;
            // ZoomToFit runs only if the view already has an open UI view; otherwise the
            // null-conditional call skips it.
            uiDocument.GetOpenUIViews().FirstOrDefault(v => v.ViewId == targetView.Id)?.ZoomToFit();
        }
    }

    private void RestoreView()
    {
        // The active view is used when GetKey accepts it; otherwise an existing marked 3D view is
        // reused or a new one is created.
        View view = GetKey();
        if (view == null)
        {
            view = FindOrCreateView();
        }
        using (Transaction transaction = new Transaction(document, StringTable.kjf(1874188621)))
        {
            transaction.Start();
            PrepareView(view);
            transaction.Commit();
        }
        // Each of Add, Remove and ApplySectionBox opens its own transaction, and Remove logs its
        // failures, so a failed camera still lets the section box and selection steps run. The
        // view change is requested last, after all edits.
        Add(view, request);
        Remove(view);
        ApplySectionBox(view as View3D, request.clippingPlanes);
        AddRange(request.removedItems);
        uiDocument.RequestViewChange(view);
    }

    public View GetKey()
    {
        View activeView = document.ActiveView;
        bool placedOnSheet = false;
        // The active view is rejected if any sheet from this list has it placed, because a
        // sheet-placed view must not be reoriented here.
        foreach (View sheet in RevitDocumentHelpers.GetAllDrawings(document, true, false))
        {
            if ((sheet as ViewSheet).GetAllPlacedViews().Contains(activeView.Id))
            {
                placedOnSheet = true;
                break;
            }
        }
        View3D view3D = activeView as View3D;
        if (view3D == null || view3D.IsLocked || view3D.Document.IsReadOnly || placedOnSheet)
        {
            return null;
        }
        return view3D;
    }

    private View FindOrCreateView()
    {
        List<View3D> views = RevitDocumentHelpers.GetNonTemplate3DViews(document);
        // Reuses the first non-template 3D view that passes IsEditableView3D; a new view is
        // created only when none qualifies.
        View3D view = views.Where(IsEditableView3D).FirstOrDefault();
        if (view == null)
        {
            view = CreateView3D(GetUniqueViewName(views), usePerspective);
        }
        return view;
    }

    public void AddRange(ICollection<ElementId> elementIds)
    {
        // An empty collection leaves the current selection unchanged.
        if (elementIds.Count > 0)
        {
            uiDocument.Selection.SetElementIds(elementIds);
        }
    }

    public void Remove(View view)
    {
        using (Transaction transaction = new Transaction(document, StringTable.kjf(1874188665)))
        {
            transaction.Start();
            try
            {
                View3D view3D = view as View3D;
                if (view3D == null)
                {
                    throw new NullReferenceException(StringTable.kjf(1874188643));
                }
                if (request.source == null)
                {
                    throw new NullReferenceException(StringTable.kjf(1874188511));
                }
                if (view3D.IsLocked)
                {
                    throw new Exception(StringTable.kjf(1874188432) + view3D.Name);
                }
                FileLogger.Debug($"{StringTable.kjf(1874188382)}{request.source.GetFirstValue()}{StringTable.kjf(1874188986)}{request.source.GetSecondValue()}{StringTable.kjf(1874188965)}{request.source.GetThirdValue()}", null);
                ViewCameraExporter.PointTriple camera = ViewCameraExporter.ConvertPointTriple(request.source.GetFirstValue(), request.source.GetSecondValue(), request.source.GetThirdValue(), RevitDocumentHelpers.GetOriginPosition(uiDocument.Document));
                // ViewOrientation3D takes eye, up and forward, so the converted triple supplies
                // the eye first, the up direction third and the forward direction second.
                ViewOrientation3D orientation = new ViewOrientation3D(camera.GetFirst(), camera.GetThird(), camera.GetSecond());
                FileLogger.Debug($"{StringTable.kjf(1874188385)}{camera.GetFirst()}{StringTable.kjf(1874188986)}{camera.GetSecond()}{StringTable.kjf(1874188965)}{camera.GetThird()}", null);
                // The projection mode is switched only where the view allows it; otherwise the
                // view keeps its current mode.
                if (view3D.CanToggleBetweenPerspectiveAndIsometric())
                {
                    if (usePerspective && !view3D.IsPerspective)
                    {
                        view3D.ToggleToPerspective();
                    }
                    else if (!usePerspective && view3D.IsPerspective)
                    {
                        view3D.ToggleToIsometric();
                    }
                }
                if (usePerspective)
                {
                    view3D.SetOrientation(orientation);
                    // The far clip is turned off only when the parameter holds a value, so the
                    // restored camera is not cut off behind the model.
                    if (view3D.get_Parameter(BuiltInParameter.VIEWER_BOUND_ACTIVE_FAR).HasValue)
                    {
                        view3D.get_Parameter(BuiltInParameter.VIEWER_BOUND_ACTIVE_FAR).Set(0);
                    }
                    uiDocument.GetOpenUIViews().FirstOrDefault(v => v.ViewId == view3D.Id)?.ZoomToFit();
                }
                else
                {
                    double factor = (request.source as ScaledMeasure).Factor;
                    view3D.Scale = 100;
                    view3D.SetOrientation(orientation);
                    // The right direction is read from this view after SetOrientation, so it
                    // follows the restored camera.
                    XYZ rightDirection = view3D.RightDirection;
                    // The zoom rectangle is a square of half-side factor centred on the eye in the
                    // view plane. For example, eye (0,0,0), up (0,0,1), right (1,0,0) and factor 5
                    // give topLeft (-5,0,5) and bottomRight (5,0,-5).
                    XYZ topLeft = camera.GetFirst() + camera.GetThird() * factor - rightDirection * factor;
                    XYZ bottomRight = camera.GetFirst() - camera.GetThird() * factor + rightDirection * factor;
                    uiDocument.GetOpenUIViews().FirstOrDefault(v => v.ViewId == view3D.Id)?.ZoomAndCenterRectangle(bottomRight, topLeft);
                }
                transaction.Commit();
            }
            catch (Exception ex)
            {
                FileLogger.Error(StringTable.kjf(1874188325) + ex.Message, ex);
                transaction.RollBack();
            }
        }
    }

    public void Add(View view, ItemsChangedEventArgs<ElementId> args)
    {
        // A null or empty addedItems list hides nothing.
        if (args.addedItems == null || args.addedItems.Count <= 0)
        {
            return;
        }
        if (view is View3D)
        {
            ElementFilter filter = new ElementIdSetFilter(args.addedItems);
            // The collector is limited to elements in this view, so requested ids that are absent
            // from it or cannot be hidden there are dropped before hiding.
            List<ElementId> hiddenIds = new FilteredElementCollector(document, view.Id)
                .WherePasses(filter)
                .Where(element => element != null && element.CanBeHidden(view))
                .Select(element => element.Id)
                .ToList();
            if (hiddenIds.Count <= 0)
            {
                return;
            }
            using (Transaction transaction = new Transaction(document, StringTable.kjf(1874188280)))
            {
                transaction.Start();
                // This is a temporary hide, so PrepareView's later reset of temporary hide/isolate
                // on the next restore undoes it.
                view.HideElementsTemporary(hiddenIds);
                transaction.Commit();
            }
        }
    }

    private void PrepareView(View view)
    {
        // Clears any temporary hide/isolate, temporary properties and active section box left by
        // an earlier restore. It then enables temporary view properties mode with the view's own
        // id. Callers must have a transaction open.
        view.DisableTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate);
        view.DisableTemporaryViewMode(TemporaryViewMode.TemporaryViewProperties);
        if (view is View3D view3D)
        {
            view3D.IsSectionBoxActive = false;
        }
        ClearSelection();
        view.EnableTemporaryViewPropertiesMode(view.Id);
    }

    private View3D CreateView3D(string name, bool perspective)
    {
        ElementId typeId = document.GetDefaultElementTypeId(ElementTypeGroup.ViewType3D);
        ViewFamilyType viewFamilyType = document.GetElement(typeId) as ViewFamilyType;
        View3D view = null;
        using (Transaction transaction = new Transaction(document, StringTable.kjf(1874188260)))
        {
            transaction.Start();
            // Clearing the default template on the shared 3D view type means this view and later
            // views of that type start without a template.
            viewFamilyType.get_Parameter(BuiltInParameter.DEFAULT_VIEW_TEMPLATE_ID).Set(ElementId.InvalidElementId);
            view = perspective ? View3D.CreatePerspective(document, viewFamilyType.Id) : View3D.CreateIsometric(document, viewFamilyType.Id);
            view.Name = name;
            view.get_Parameter(BuiltInParameter.VIEWER_CROP_REGION_VISIBLE).Set(0);
            view.get_Parameter(BuiltInParameter.VIEWER_ANNOTATION_CROP_ACTIVE).Set(0);
            view.get_Parameter(BuiltInParameter.VIEWER_BOUND_ACTIVE_FAR).Set(0);
            view.get_Parameter(BuiltInParameter.VIEWER_CROP_REGION).Set(0);
            view.AreImportCategoriesHidden = true;
            view.AreAnalyticalModelCategoriesHidden = true;
            view.AreAnnotationCategoriesHidden = true;
            view.SetCategoryHidden(new ElementId(BuiltInCategory.OST_Toposolid), true);
            view.get_Parameter(BuiltInParameter.VIEW_DETAIL_LEVEL).Set(2);
            transaction.Commit();
        }
        return view;
    }

    private string GetUniqueViewName(List<View3D> views)
    {
        // Tries the base name first, then a second table string with an increasing index. If the
        // base and index 1 are taken, index 2 is returned.
        string name = StringTable.kjf(1874188763);
        IEnumerable<string> names = views.Select(v => v.Name);
        int index = 1;
        while (names.Contains(name))
        {
            name = StringTable.kjf(1874188176) + index.ToString();
            index++;
        }
        return name;
    }

    private void ClearSelection()
    {
        // The selection is reset only when something is selected.
        if (uiDocument.Selection.GetElementIds().Any())
        {
            uiDocument.Selection.SetElementIds(new List<ElementId> { ElementId.InvalidElementId });
        }
    }

    private void ApplySectionBox(View3D view, List<BoxCommentLocationModelClippingPlane> planes)
    {
        try
        {
            if (view == null || planes == null)
            {
                return;
            }
            // A section box is built only from exactly six planes; anything else returns silently.
            if (planes.Count != 6)
            {
                return;
            }
            BoundingBoxXYZ box = new BoundingBoxXYZ();
            ProjectPosition position = RevitDocumentHelpers.GetOriginPosition(document);
            foreach (BoxCommentLocationModelClippingPlane plane in planes)
            {
                // The planes are converted to the project frame in place, so the request's own
                // list now holds transformed values.
                plane.Location = ViewCameraExporter.TransformToProjectFrame(plane.Location, position);
                plane.Direction = ViewCameraExporter.RotatePointAngle(plane.Direction, position.Angle);
            }
            if (ClippingBoxBuilder.TryBuildBoxCorners(planes, out List<Vector32> corners))
            {
                // Only boxes with exactly four vertical planes are applied; other valid corner
                // sets are logged as errors.
                if (planes.Count(IsVerticalPlane) == 4)
                {
                    Vector32 direction = planes.First(IsVerticalPlane).Direction;
                    Matrix4x4 rotation = Matrix4x4.Identity();
                    double x = direction.X;
                    double y = direction.Y;
                    double lengthSquared = x * x + y * y;
                    // The corners are rotated into a frame aligned with the first vertical plane's
                    // horizontal direction. There the axis-aligned min and max give a tight box,
                    // and the box transform's bases (x,y,0) and (-y,x,0) turn it back into place.
                    rotation.Element11 = x / lengthSquared;
                    rotation.Element12 = -y / lengthSquared;
                    rotation.Element21 = y / lengthSquared;
                    rotation.Element22 = x / lengthSquared;
                    for (int i = 0; i < corners.Count; i++)
                    {
                        corners[i] = rotation.TransformPoint(corners[i]);
                    }
                    XYZ min = new XYZ(corners.Min(c => c.X), corners.Min(c => c.Y), corners.Min(c => c.Z));
                    XYZ max = new XYZ(corners.Max(c => c.X), corners.Max(c => c.Y), corners.Max(c => c.Z));
                    box.Min = min;
                    box.Max = max;
                    Transform transform = Transform.Identity;
                    transform.BasisX = new XYZ(x, y, 0d);
                    transform.BasisY = new XYZ(-y, x, 0d);
                    box.Transform = box.Transform.Multiply(transform);
                    using (Transaction transaction = new Transaction(document, StringTable.kjf(1874188213)))
                    {
                        transaction.Start();
                        view.SetSectionBox(box);
                        transaction.Commit();
                    }
                    return;
                }
                FileLogger.Error(StringTable.kjf(1874188118), null);
            }
            else
            {
                FileLogger.Error(StringTable.kjf(1874188070), null);
            }
        }
        catch (Exception ex)
        {
            FileLogger.Error(StringTable.kjf(1874188017), ex);
        }
    }

    private static bool IsEditableView3D(View3D view)
    {
        if (view.IsLocked)
        {
            return false;
        }
        if (view.Document.IsReadOnly)
        {
            return false;
        }
        // Views whose names contain either marker qualify, and one marker is the base name from
        // GetUniqueViewName, so views created here are reused on later requests.
        if (view.Name.Contains(StringTable.kjf(1874188838)))
        {
            return true;
        }
        return view.Name.Contains(StringTable.kjf(1874188763));
    }

    private static bool IsVerticalPlane(BoxCommentLocationModelClippingPlane plane)
    {
        // A plane counts as vertical when its normal's Z component is within 0.01 of zero, which
        // means the normal lies almost in the horizontal plane.
        return Math.Abs(plane.Direction.Z) <= 0.01f;
    }
}
