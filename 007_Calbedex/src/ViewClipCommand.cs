/*
 * Handles a request that either opens a view by its unique id or sets up a 3D view around a saved
 * camera and clipping box. Execute stores the active document and request arguments in fields that
 * every helper reads, then takes one of two paths. The clip path picks the active 3D view or a
 * reusable or new one, then in separate transactions resets its temporary modes, temporarily hides
 * the first id list, places the camera, applies the six-plane section box and selects the second
 * id list. Failures are logged rather than rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Core.Comments.Models;

/// <summary>
/// The fields hold state for a single request and are assigned only at the start of Execute, so the
/// helpers below assume Execute has already run.
/// </summary>
internal sealed class ViewClipCommand : RevitExtensionHost.RequestHandlerBase<ItemEventArgs<ElementId>>, IKeyedCollection<View, ElementId>
{
	private UIDocument uidoc;

	private Document doc;

	private ItemEventArgs<ElementId> args;

	/// <summary>
	/// Set only on the clip path; it decides both the projection of a newly created view and which
	/// camera branch RemoveKey uses.
	/// </summary>
	private bool isPerspective;

	public override void Execute(UIApplication e, ItemEventArgs<ElementId> o)
	{
		uidoc = e.ActiveUIDocument;
		doc = uidoc.Document;
		args = o;
		// A null Source selects the open-by-id path, where Label must carry a view UniqueId; an
		// empty Label is logged and nothing happens.
		bool noSource = o.Source == null;
		try
		{
			if (noSource)
			{
				if (o.Label.Length <= 0)
				{
					Logger.LogError(ResourceStringLoader.LookupString(1372467107), null);
					return;
				}
				OpenViewByUniqueId();
			}
			else
			{
				// An ElevationLinkedConstraint source asks for a perspective camera; any other
				// non-null source is treated as isometric.
				isPerspective = o.Source is ElevationLinkedConstraint;
				ApplyClipView();
			}
		}
		catch (Exception ex)
		{
			Logger.LogError(ResourceStringLoader.LookupString(1372467043) + ex.Message, ex);
		}
	}

	private void OpenViewByUniqueId()
	{
		string uniqueId = args.Label;
		IEnumerable<View> views = RevitHelpers.GetViews(doc, true, true);
		// SingleOrDefault returns null when no view matches, and throws if two views share the id,
		// which the catch in Execute then logs.
		View targetView = views.Where((View view) => view.UniqueId == uniqueId).SingleOrDefault();
		if (targetView != null)
		{
			ClearSelection();
			uidoc.ActiveView = targetView;
			// Zooming only works if the view has an open UIView; when none is found, the
			// null-conditional call skips it.
			uidoc.GetOpenUIViews().FirstOrDefault((UIView uiView) => uiView.ViewId == targetView.Id)?.ZoomToFit();
		}
	}

	private void ApplyClipView()
	{
		// The active view is reused when it is a usable 3D view; otherwise a dedicated view is
		// found or created.
		View view = GetSelectedKey();
		if (view == null)
		{
			view = GetOrCreateView();
		}
		using (Transaction transaction = new Transaction(doc, ResourceStringLoader.LookupString(1372466999)))
		{
			transaction.Start();
			PrepareView(view);
			transaction.Commit();
		}
		// The order matters: PrepareView clears earlier temporary hiding before Bind hides new
		// elements, and turns off the section box before ApplyClippingPlanes sets a fresh one.
		Bind(view, args);
		RemoveKey(view);
		ApplyClippingPlanes(view as View3D, args.ClippingPlanes);
		AddItems(args.SecondList);
		uidoc.RequestViewChange(view);
	}

	public View GetSelectedKey()
	{
		View activeView = doc.ActiveView;
		ViewPlacementOnSheetStatus status = doc.ActiveView.GetPlacementOnSheetStatus();
		// Views placed on a sheet, even partly, are rejected so that the sheet layout is not
		// altered.
		bool placedOnSheet = status == ViewPlacementOnSheetStatus.CompletelyPlaced || status == ViewPlacementOnSheetStatus.PartiallyPlaced;
		View3D view3D = activeView as View3D;
		bool unusable = view3D == null || view3D.IsLocked || view3D.Document.IsReadOnly;
		if (unusable || placedOnSheet)
		{
			return null;
		}
		return view3D;
	}

	private View GetOrCreateView()
	{
		List<View3D> views = RevitHelpers.GetNonTemplateViews3D(doc);
		// Reuses the first unlocked, editable non-template 3D view whose name contains either of
		// two resource strings.
		View3D view = views.Where((View3D v) => !v.IsLocked && !v.Document.IsReadOnly && (v.Name.Contains(ResourceStringLoader.LookupString(1372467160)) || v.Name.Contains(ResourceStringLoader.LookupString(1372467141)))).FirstOrDefault();
		if (view == null)
		{
			view = CreateView(GetUniqueViewName(views), isPerspective);
		}
		return view;
	}

	public void AddItems(ICollection<ElementId> elementIds)
	{
		// An empty list leaves the current selection untouched; a null list would throw here.
		if (elementIds.Count > 0)
		{
			uidoc.Selection.SetElementIds(elementIds);
		}
	}

	public void RemoveKey(View view)
	{
		using (Transaction transaction = new Transaction(doc, ResourceStringLoader.LookupString(1372466987)))
		{
			transaction.Start();
			try
			{
				View3D view3D = view as View3D;
				if (view3D == null)
				{
					throw new NullReferenceException(ResourceStringLoader.LookupString(1372466973));
				}
				if (args.Source == null)
				{
					throw new NullReferenceException(ResourceStringLoader.LookupString(1372466881));
				}
				if (view3D.IsLocked)
				{
					throw new Exception(ResourceStringLoader.LookupString(1372466802) + view3D.Name);
				}
				Logger.LogDebug(string.Format(ResourceStringLoader.LookupString(1372466752), args.Source.GetStart(), args.Source.GetEnd(), args.Source.GetNormal()), null);
				RevitViewExtensions.ProjectAxes axes = RevitViewExtensions.ToLocalCoordinates(args.Source.GetStart(), args.Source.GetEnd(), args.Source.GetNormal(), RevitHelpers.GetOriginProjectPosition(uidoc.Document));
				// ViewOrientation3D takes eye, up and forward, so the X axis acts as the eye
				// point, Z as up and Y as forward.
				ViewOrientation3D orientation = new ViewOrientation3D(axes.GetAxisX(), axes.GetAxisZ(), axes.GetAxisY());
				Logger.LogDebug(string.Format(ResourceStringLoader.LookupString(1372463591), axes.GetAxisX(), axes.GetAxisY(), axes.GetAxisZ()), null);
				// The projection is switched only when Revit allows toggling; otherwise the view
				// keeps its current projection.
				if (view3D.CanToggleBetweenPerspectiveAndIsometric())
				{
					if (isPerspective && !view3D.IsPerspective)
					{
						view3D.ToggleToPerspective();
					}
					else if (!isPerspective && view3D.IsPerspective)
					{
						view3D.ToggleToIsometric();
					}
				}
				if (isPerspective)
				{
					view3D.SetOrientation(orientation);
					// The far clip is turned off only when the parameter exists and has a value.
					if (view3D.get_Parameter(BuiltInParameter.VIEWER_BOUND_ACTIVE_FAR).HasValue)
					{
						view3D.get_Parameter(BuiltInParameter.VIEWER_BOUND_ACTIVE_FAR).Set(0);
					}
					// Like the other zoom calls, this does nothing unless the view is already
					// open.
					uidoc.GetOpenUIViews().FirstOrDefault((UIView uiView) => uiView.ViewId == view3D.Id)?.ZoomToFit();
				}
				else
				{
					// The source must be a PositiveValueItem here, or the cast gives null and the
					// access throws. MinimumValue is half the width of the framed square.
					double size = (args.Source as PositiveValueItem).MinimumValue;
					view3D.Scale = 100;
					view3D.SetOrientation(orientation);
					XYZ rightDirection = view3D.RightDirection;
					// The corners lie at eye ± up·size ± right·size; for example, size 5 frames a
					// 10 by 10 square centred on the eye point.
					XYZ firstCorner = axes.GetAxisX() + axes.GetAxisZ() * size - rightDirection * size;
					XYZ secondCorner = axes.GetAxisX() - axes.GetAxisZ() * size + rightDirection * size;
					uidoc.GetOpenUIViews().FirstOrDefault((UIView uiView) => uiView.ViewId == view3D.Id)?.ZoomAndCenterRectangle(secondCorner, firstCorner);
				}
				transaction.Commit();
			}
			catch (Exception ex)
			{
				Logger.LogError(ResourceStringLoader.LookupString(1372463495) + ex.Message, ex);
				transaction.RollBack();
			}
		}
	}

	public void Bind(View view, ItemEventArgs<ElementId> eventArgs)
	{
		// A null or empty first list hides nothing and opens no transaction.
		if (eventArgs.FirstList == null || eventArgs.FirstList.Count <= 0)
		{
			return;
		}
		if (view is View3D)
		{
			ElementFilter filter = new ElementIdSetFilter(eventArgs.FirstList);
			// The collector is limited to elements in the view, and only those the view can hide
			// are kept, because HideElementsTemporary needs hideable elements.
			List<ElementId> hideableIds = new FilteredElementCollector(doc, view.Id).WherePasses(filter)
				.Where((Element element) => element != null && element.CanBeHidden(view))
				.Select((Element element) => element.Id)
				.ToList();
			if (hideableIds.Count <= 0)
			{
				return;
			}
			using (Transaction transaction = new Transaction(doc, ResourceStringLoader.LookupString(1372463442)))
			{
				transaction.Start();
				view.HideElementsTemporary(hideableIds);
				transaction.Commit();
			}
		}
	}

	private void PrepareView(View view)
	{
		view.DisableTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate);
		view.DisableTemporaryViewMode(TemporaryViewMode.TemporaryViewProperties);
		View3D view3D = view as View3D;
		if (view3D != null)
		{
			view3D.IsSectionBoxActive = false;
		}
		ClearSelection();
		view.EnableTemporaryViewPropertiesMode(view.Id);
	}

	private View3D CreateView(string name, bool perspective)
	{
		ElementId typeId = doc.GetDefaultElementTypeId(ElementTypeGroup.ViewType3D);
		ViewFamilyType viewFamilyType = doc.GetElement(typeId) as ViewFamilyType;
		View3D view = null;
		using (Transaction transaction = new Transaction(doc, ResourceStringLoader.LookupString(1372463430)))
		{
			transaction.Start();
			// Clearing the default template is committed on the view family type itself, so later
			// views of that type are also created without a template.
			viewFamilyType.get_Parameter(BuiltInParameter.DEFAULT_VIEW_TEMPLATE).Set(ElementId.InvalidElementId);
			// The new view is created as perspective or isometric to match the requested camera.
			view = perspective ? View3D.CreatePerspective(doc, viewFamilyType.Id) : View3D.CreateIsometric(doc, viewFamilyType.Id);
			view.Name = name;
			view.get_Parameter(BuiltInParameter.VIEWER_CROP_REGION_VISIBLE).Set(0);
			view.get_Parameter(BuiltInParameter.VIEWER_ANNOTATION_CROP_ACTIVE).Set(0);
			view.get_Parameter(BuiltInParameter.VIEWER_BOUND_ACTIVE_FAR).Set(0);
			view.get_Parameter(BuiltInParameter.VIEWER_CROP_REGION).Set(0);
			view.AreImportCategoriesHidden = true;
			view.AreAnalyticalModelCategoriesHidden = true;
			view.AreAnnotationCategoriesHidden = true;
			view.SetCategoryHidden(new ElementId(-2001352), true);
			view.get_Parameter(BuiltInParameter.VIEW_DETAIL_LEVEL).Set(2);
			transaction.Commit();
		}
		return view;
	}

	private string GetUniqueViewName(List<View3D> views)
	{
		string name = ResourceStringLoader.LookupString(1372467141);
		IEnumerable<string> names = views.Select((View3D view) => view.Name);
		int index = 1;
		// Example: if the base name is taken, the names tried are the second resource string
		// followed by 1, then 2, and so on until one is free among the given 3D views.
		while (names.Contains(name))
		{
			name = ResourceStringLoader.LookupString(1372463418) + index.ToString();
			index++;
		}
		return name;
	}

	private void ClearSelection()
	{
		if (uidoc.Selection.GetElementIds().Any())
		{
			// When anything is selected, the selection is replaced with a list holding only
			// InvalidElementId.
			uidoc.Selection.SetElementIds(new List<ElementId> { ElementId.InvalidElementId });
		}
	}

	private void ApplyClippingPlanes(View3D view, List<BoxCommentLocationModelClippingPlane> clippingPlanes)
	{
		try
		{
			if (view == null || clippingPlanes == null)
			{
				return;
			}
			// Only a full six-plane box is applied; any other count is skipped without logging.
			if (clippingPlanes.Count != 6)
			{
				return;
			}
			BoundingBoxXYZ boundingBox = new BoundingBoxXYZ();
			ProjectPosition position = RevitHelpers.GetOriginProjectPosition(doc);
			// The planes are converted in place into the project's shifted and north-rotated
			// coordinates, which changes the objects held in the request arguments.
			foreach (BoxCommentLocationModelClippingPlane clippingPlane in clippingPlanes)
			{
				clippingPlane.Location = RevitViewExtensions.ToShiftedPoint(clippingPlane.Location, position);
				clippingPlane.Direction = RevitViewExtensions.RotateBackToNorth(clippingPlane.Direction, position.Angle);
			}
			List<Vector32> corners;
			if (BoxGeometry.TryGetBoxCorners(clippingPlanes, out corners))
			{
				if (clippingPlanes.Count((BoxCommentLocationModelClippingPlane plane) => Math.Abs(plane.Direction.Z) <= 0.01f) == 4)
				{
					Vector32 direction = clippingPlanes.First((BoxCommentLocationModelClippingPlane plane) => Math.Abs(plane.Direction.Z) <= 0.01f).Direction;
					Matrix4 rotation = Matrix4.Identity();
					double directionX = direction.X;
					double directionY = direction.Y;
					double lengthSquared = directionX * directionX + directionY * directionY;
					// For a unit direction (x, y), lengthSquared is 1, so these cells are x, −y, y
					// and x; for (0, 1) they are 0, −1, 1 and 0.
					rotation.Cell11 = directionX / lengthSquared;
					rotation.Cell12 = -directionY / lengthSquared;
					rotation.Cell21 = directionY / lengthSquared;
					rotation.Cell22 = directionX / lengthSquared;
					for (int i = 0; i < corners.Count; i++)
					{
						corners[i] = rotation.TransformPoint(corners[i]);
					}
					// The axis-aligned min and max of the rotated corners become the box extents
					// in the local frame.
					XYZ min = new XYZ(corners.Min((Vector32 point) => point.X), corners.Min((Vector32 point) => point.Y), corners.Min((Vector32 point) => point.Z));
					XYZ max = new XYZ(corners.Max((Vector32 point) => point.X), corners.Max((Vector32 point) => point.Y), corners.Max((Vector32 point) => point.Z));
					boundingBox.Min = min;
					boundingBox.Max = max;
					Transform transform = Transform.Identity;
					// The transform's X and Y bases are set to the direction and its
					// perpendicular, which places the extents back in that rotated orientation.
					transform.BasisX = new XYZ(directionX, directionY, 0.0);
					transform.BasisY = new XYZ(-directionY, directionX, 0.0);
					boundingBox.Transform = boundingBox.Transform.Multiply(transform);
					using (Transaction transaction = new Transaction(doc, ResourceStringLoader.LookupString(1372463383)))
					{
						transaction.Start();
						view.SetSectionBox(boundingBox);
						transaction.Commit();
					}
				}
				else
				{
					Logger.LogError(ResourceStringLoader.LookupString(1372463344), null);
				}
			}
			else
			{
				Logger.LogError(ResourceStringLoader.LookupString(1372463232), null);
			}
		}
		catch (Exception ex)
		{
			Logger.LogError(ResourceStringLoader.LookupString(1372463195), ex);
		}
	}
}
