/*
 * Handles a view request for Revit. With no location it activates an existing view found by unique
 * id. Otherwise it prepares a 3D view and applies the request's hidden elements, camera, section
 * box and selection to it. Execute stores the UI document, document and request in fields that
 * every other method reads, so the helpers depend on Execute having set them first. Failures are
 * logged through DiagnosticLogger and are not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BoxCommentLocationModelClippingPlane = Calbedex.Plugins.Core.Comments.Models.BoxCommentLocationModelClippingPlane;

internal sealed class ViewRequestCommand : ExternalEventDispatcher.RequestHandler<ViewRequest<ElementId>>, IDataLoader<View, ElementId>
{
	/// <summary>
	/// A plane normal whose Z has absolute value at most this counts as vertical in
	/// ApplySectionBox, so Z 0.005 counts and Z 0.02 does not.
	/// </summary>
	private const double VerticalTolerance = 0.009999999776482582;

	private const TemporaryViewMode ClearedTemporaryModeA = (TemporaryViewMode)2;

	private const TemporaryViewMode ClearedTemporaryModeB = (TemporaryViewMode)4;

	private const ElementTypeGroup View3DTypeGroup = (ElementTypeGroup)62;

	private const BuiltInParameter DefaultTemplateParameter = (BuiltInParameter)(-1008210);

	private const BuiltInParameter ViewerFlagParameterA = (BuiltInParameter)(-1005091);

	private const BuiltInParameter ViewerFlagParameterB = (BuiltInParameter)(-1005094);

	private const BuiltInParameter ViewerFlagParameterC = (BuiltInParameter)(-1005110);

	private const BuiltInParameter ViewerFlagParameterD = (BuiltInParameter)(-1005090);

	private const BuiltInParameter DisplayLevelParameter = (BuiltInParameter)(-1011003);

	private const BuiltInCategory HiddenCategory = (BuiltInCategory)(-2001352);

	private UIDocument uiDocument;

	private Document document;

	private ViewRequest<ElementId> request;

	/// <summary>
	/// Set from the location type in Execute and read by Unload and FindOrCreateView to choose
	/// perspective or isometric handling; requests that go by unique id leave it at its previous
	/// value.
	/// </summary>
	private bool isPerspective;

	public override void Execute(UIApplication application, ViewRequest<ElementId> viewRequest)
	{
		uiDocument = application.ActiveUIDocument;
		document = uiDocument.Document;
		request = viewRequest;
		bool hasNoLocation = viewRequest.Location == null;
		try
		{
			// A request without a location must name a view by unique id; an empty id is logged
			// and nothing else happens.
			if (hasNoLocation)
			{
				if (viewRequest.ViewUniqueId.Length <= 0)
				{
					DiagnosticLogger.LogError(StringTable.Get(-1170432207), null);
					return;
				}
				ShowViewByUniqueId();
			}
			else
			{
				// An OffsetLine location selects perspective handling; any other location type is
				// handled as orthographic.
				isPerspective = viewRequest.Location is OffsetLine;
				ShowLocation();
			}
		}
		catch (Exception ex)
		{
			// Exceptions from either path end here, so the caller never sees them.
			DiagnosticLogger.LogError(StringTable.Get(-1170432143) + ex.Message, ex);
		}
	}

	private void ShowViewByUniqueId()
	{
		string uniqueId = request.ViewUniqueId;
		IEnumerable<View> views = DialogSuppressor.GetViews(document, true, true);
		// SingleOrDefault throws when two views share the id, which Execute then logs; no match
		// leaves the UI unchanged.
		View targetView = views.Where(v => v.UniqueId == uniqueId).SingleOrDefault();
		if (targetView != null)
		{
			ClearSelection();
			uiDocument.ActiveView = targetView;
			// Zooms only if the view already has an open UI view; otherwise the null-conditional
			// skips it.
			uiDocument.GetOpenUIViews().FirstOrDefault(v => v.ViewId == targetView.Id)?.ZoomToFit();
		}
	}

	private void ShowLocation()
	{
		// The active view is reused when it qualifies; only otherwise is a named view searched for
		// or created.
		View view = GetReusableActiveView();
		if (view == null)
		{
			view = FindOrCreateView();
		}
		// ResetView runs in its own transaction, committed before the later steps open theirs.
		using (Transaction transaction = new Transaction(document, StringTable.Get(-1170432067)))
		{
			transaction.Start();
			ResetView(view);
			transaction.Commit();
		}
		Load(view, request);
		Unload(view);
		// The section box comes after ResetView turned it off, and LoadAll comes after the
		// selection was cleared, so the request's box and selection are what remain.
		ApplySectionBox(view as View3D, request.ClippingPlanes);
		LoadAll(request.SelectedElementIds);
		uiDocument.RequestViewChange(view);
	}

	public View GetReusableActiveView()
	{
		View activeView = document.ActiveView;
		bool isPlacedOnSheet = false;
		// The views from this call are cast to ViewSheet; the loop stops at the first sheet that
		// places the active view.
		foreach (View sheetView in DialogSuppressor.GetViews(document, true, false))
		{
			if ((sheetView as ViewSheet).GetAllPlacedViews().Contains(activeView.Id))
			{
				isPlacedOnSheet = true;
				break;
			}
		}
		View3D view3D = activeView as View3D;
		// Returns null unless the active view is 3D, unlocked, in a writable document and on no
		// sheet.
		if (view3D == null || view3D.IsLocked || view3D.Document.IsReadOnly || isPlacedOnSheet)
		{
			return null;
		}
		return view3D;
	}

	private View FindOrCreateView()
	{
		List<View3D> views = DialogSuppressor.GetView3Ds(document);
		// Unlocked views in writable documents qualify when their name contains either table
		// string; the second is the base name GetUniqueViewName starts from, so a view created
		// here matches on later requests.
		View3D view = views.Where(v => !v.IsLocked && !v.Document.IsReadOnly && (v.Name.Contains(StringTable.Get(-1170432810)) || v.Name.Contains(StringTable.Get(-1170432213)))).FirstOrDefault();
		if (view == null)
		{
			view = CreateView3D(GetUniqueViewName(views), isPerspective);
		}
		return view;
	}

	public void LoadAll(ICollection<ElementId> elementIds)
	{
		// An empty collection leaves the selection as ResetView cleared it.
		if (elementIds.Count > 0)
		{
			uiDocument.Selection.SetElementIds(elementIds);
		}
	}

	public void Unload(View view)
	{
		using (Transaction transaction = new Transaction(document, StringTable.Get(-1170432119)))
		{
			transaction.Start();
			// Each check throws inside the try, so the catch logs it and rolls back rather than
			// committing a half-changed view.
			try
			{
				View3D view3D = view as View3D;
				if (view3D == null)
				{
					throw new NullReferenceException(StringTable.Get(-1170432109));
				}
				if (request.Location == null)
				{
					throw new NullReferenceException(StringTable.Get(-1170432465));
				}
				if (view3D.IsLocked)
				{
					throw new Exception(StringTable.Get(-1170432416) + view3D.Name);
				}
				DiagnosticLogger.LogDebug(StringTable.Get(-1170432338) + request.Location.GetEyePosition() + StringTable.Get(-1170432950) + request.Location.GetForwardDirection() + StringTable.Get(-1170432939) + request.Location.GetUpDirection(), null);
				// ViewOrientation3D takes eye, up, forward, while the triple is built from eye,
				// forward, up, so the third point is passed as up and the second as forward.
				ViewLocationHelper.PointTriple points = ViewLocationHelper.ProjectPointTriple(request.Location.GetEyePosition(), request.Location.GetForwardDirection(), request.Location.GetUpDirection(), DialogSuppressor.GetProjectPosition(uiDocument.Document));
				ViewOrientation3D orientation = new ViewOrientation3D(points.GetFirst(), points.GetThird(), points.GetSecond());
				DiagnosticLogger.LogDebug(StringTable.Get(-1170432367) + points.GetFirst() + StringTable.Get(-1170432950) + points.GetSecond() + StringTable.Get(-1170432939) + points.GetThird(), null);
				// A view that cannot toggle keeps its current projection.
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
					if (view3D.get_Parameter(ViewerFlagParameterC).HasValue)
					{
						view3D.get_Parameter(ViewerFlagParameterC).Set(0);
					}
					uiDocument.GetOpenUIViews().FirstOrDefault(v => v.ViewId == view3D.Id)?.ZoomToFit();
				}
				else
				{
					// A location that is not OrthographicViewData yields null here, and the
					// resulting exception rolls the transaction back.
					double extent = (request.Location as OrthographicViewData).Extent;
					view3D.Scale = 100;
					view3D.SetOrientation(orientation);
					// The right direction is taken from the orientation just applied to view3D, so
					// the rectangle follows that view's axes.
					XYZ rightDirection = orientation.ForwardDirection.CrossProduct(orientation.UpDirection);
					// Extent acts as a half-size: with extent 5 the corners sit 5 up and 5 left,
					// and 5 down and 5 right, of the eye, a 10 by 10 square centred on it.
					XYZ firstCorner = points.GetFirst() + points.GetThird() * extent - rightDirection * extent;
					XYZ secondCorner = points.GetFirst() - points.GetThird() * extent + rightDirection * extent;
					uiDocument.GetOpenUIViews().FirstOrDefault(v => v.ViewId == view3D.Id)?.ZoomAndCenterRectangle(secondCorner, firstCorner);
				}
				transaction.Commit();
			}
			catch (Exception ex)
			{
				DiagnosticLogger.LogError(StringTable.Get(-1170432299) + ex.Message, ex);
				transaction.RollBack();
			}
		}
	}

	public void Load(View view, ViewRequest<ElementId> viewRequest)
	{
		// Null or empty hidden lists return before any transaction is opened.
		if (viewRequest.HiddenElementIds == null || viewRequest.HiddenElementIds.Count <= 0)
		{
			return;
		}
		if (view is View3D)
		{
			ElementFilter filter = new ElementIdSetFilter(viewRequest.HiddenElementIds);
			// The collector covers only this view's elements, then keeps the requested ids the
			// view can hide.
			List<ElementId> elementIds = new FilteredElementCollector(document, view.Id).WherePasses(filter).Where(e => e != null && e.CanBeHidden(view)).Select(e => e.Id).ToList();
			if (elementIds.Count <= 0)
			{
				return;
			}
			using (Transaction transaction = new Transaction(document, StringTable.Get(-1170435832)))
			{
				transaction.Start();
				view.HideElementsTemporary(elementIds);
				transaction.Commit();
			}
		}
	}

	private void ResetView(View view)
	{
		// Clears two temporary modes and, on 3D views, the section box, before the new request's
		// state is applied.
		view.DisableTemporaryViewMode(ClearedTemporaryModeA);
		view.DisableTemporaryViewMode(ClearedTemporaryModeB);
		if (view is View3D view3D)
		{
			view3D.IsSectionBoxActive = false;
		}
		ClearSelection();
		// Passes the view's own id as the template for temporary view properties mode.
		view.EnableTemporaryViewPropertiesMode(view.Id);
	}

	private View3D CreateView3D(string name, bool perspective)
	{
		ElementId typeId = document.GetDefaultElementTypeId(View3DTypeGroup);
		ViewFamilyType viewFamilyType = document.GetElement(typeId) as ViewFamilyType;
		View3D view = null;
		using (Transaction transaction = new Transaction(document, StringTable.Get(-1170435820)))
		{
			transaction.Start();
			// The type's DefaultTemplateParameter is set to InvalidElementId before the view is
			// created from that type.
			viewFamilyType.get_Parameter(DefaultTemplateParameter).Set(ElementId.InvalidElementId);
			view = perspective ? View3D.CreatePerspective(document, viewFamilyType.Id) : View3D.CreateIsometric(document, viewFamilyType.Id);
			view.Name = name;
			view.get_Parameter(ViewerFlagParameterA).Set(0);
			view.get_Parameter(ViewerFlagParameterB).Set(0);
			view.get_Parameter(ViewerFlagParameterC).Set(0);
			view.get_Parameter(ViewerFlagParameterD).Set(0);
			view.AreImportCategoriesHidden = true;
			view.AreAnalyticalModelCategoriesHidden = true;
			view.AreAnnotationCategoriesHidden = true;
			view.SetCategoryHidden(new ElementId(HiddenCategory), true);
			view.get_Parameter(DisplayLevelParameter).Set(2);
			transaction.Commit();
		}
		return view;
	}

	private string GetUniqueViewName(List<View3D> views)
	{
		// If views hold the base name and the prefix plus 1, the loop tries the prefix plus 1,
		// then the prefix plus 2, and returns that.
		string name = StringTable.Get(-1170432213);
		IEnumerable<string> names = views.Select(v => v.Name);
		int counter = 1;
		while (names.Contains(name))
		{
			name = StringTable.Get(-1170435744) + counter.ToString();
			counter++;
		}
		return name;
	}

	private void ClearSelection()
	{
		if (uiDocument.Selection.GetElementIds().Any())
		{
			// A non-empty selection is replaced by a list holding only InvalidElementId; an empty
			// one is left alone.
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
			// Exactly six planes are required; any other count returns without logging.
			if (planes.Count != 6)
			{
				return;
			}
			BoundingBoxXYZ box = new BoundingBoxXYZ();
			ProjectPosition position = DialogSuppressor.GetProjectPosition(document);
			foreach (BoxCommentLocationModelClippingPlane plane in planes)
			{
				// The request's plane objects are overwritten in place with project-local location
				// and direction.
				plane.Location = ViewLocationHelper.ToProjectLocal(plane.Location, position);
				plane.Direction = ViewLocationHelper.RotateBack(plane.Direction, position.Angle);
			}
			if (ClipPlaneValidator.TryGetCorners(planes, out List<Vector3> corners))
			{
				// Exactly four near-vertical planes are required; the first one's normal sets the
				// box's rotation about Z.
				if (planes.Count(p => Math.Abs(p.Direction.Z) <= VerticalTolerance) == 4)
				{
					Vector3 direction = planes.First(p => Math.Abs(p.Direction.Z) <= VerticalTolerance).Direction;
					Matrix2 rotation = Matrix2.Identity();
					double x = direction.X;
					double y = direction.Y;
					double lengthSquared = x * x + y * y;
					// With a unit normal lengthSquared is 1; for direction (0,1) the entries are
					// M11 0, M12 -1, M21 1, M22 0.
					rotation.M11 = x / lengthSquared;
					rotation.M12 = -y / lengthSquared;
					rotation.M21 = y / lengthSquared;
					rotation.M22 = x / lengthSquared;
					for (int i = 0; i < corners.Count; i++)
					{
						corners[i] = rotation.Transform(corners[i]);
					}
					// Min and max are taken after rotating the corners, so the box is axis-aligned
					// in the rotated frame.
					XYZ min = new XYZ(corners.Min(c => c.X), corners.Min(c => c.Y), corners.Min(c => c.Z));
					XYZ max = new XYZ(corners.Max(c => c.X), corners.Max(c => c.Y), corners.Max(c => c.Z));
					box.Min = min;
					box.Max = max;
					Transform transform = Transform.Identity;
					// For direction (0,1,0), BasisX becomes (0,1,0) and BasisY (-1,0,0), a quarter
					// turn about Z, while BasisZ keeps its Identity value.
					transform.BasisX = new XYZ(x, y, 0d);
					transform.BasisY = new XYZ(-y, x, 0d);
					box.Transform = box.Transform.Multiply(transform);
					using (Transaction transaction = new Transaction(document, StringTable.Get(-1170435771)))
					{
						transaction.Start();
						view.SetSectionBox(box);
						transaction.Commit();
						return;
					}
				}
				// Reached when corners were found but the planes do not include exactly four
				// near-vertical ones.
				DiagnosticLogger.LogError(StringTable.Get(-1170435674), null);
			}
			else
			{
				// Reached when ClipPlaneValidator cannot derive corners from the six planes.
				DiagnosticLogger.LogError(StringTable.Get(-1170435626), null);
			}
		}
		catch (Exception ex)
		{
			DiagnosticLogger.LogError(StringTable.Get(-1170436095), ex);
		}
	}
}
