/*
 * Carries out a request to show either a view or an element position in Revit. Execute records the
 * active document and the request in fields that every other method reads, so they only work after
 * Execute has run. A request with no Position activates the view matching ViewUniqueId. Any other
 * request picks or creates a 3D view and prepares it, then temporarily hides elements, sets the
 * camera, applies a section box from six clipping planes and selects elements. Each change to the
 * model runs in its own transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Calbedex.Plugins.Core.RPC;

internal sealed class View3DNavigator : ExternalEventHandlers.Handler<ItemSink<ElementId>>, IKeyedCollection<View, ElementId> {
	private UIDocument uiDocument;

	private Document document;

	/// <summary>
	/// Set on each Execute call. Add, Remove, ApplyClippingPlanes and AddRange read its hidden ids,
	/// camera position, clipping planes and selection from here.
	/// </summary>
	private ItemSink<ElementId> request;

	/// <summary>
	/// Only assigned in the element branch of Execute, the only path that reads it, so a view-only
	/// request leaves the previous value in place.
	/// </summary>
	private bool isPerspective;

	public override void Execute(UIApplication application, ItemSink<ElementId> data) {
		uiDocument = application.ActiveUIDocument;
		document = uiDocument.Document;
		request = data;
		try {
			// A null Position means the request names a view and no camera. With no view id
			// either, there is nothing to show, so the request is logged and dropped.
			if (data.Position == null) {
				if (data.ViewUniqueId.Length <= 0) {
					FileLogger.Error("Unable to show in view: No element or view specified", null);
					return;
				}

				ShowView();
			} else {
				isPerspective = data.Position is AngleOffsetConstraint;
				ShowElement();
			}
		} catch (Exception exception) {
			FileLogger.Error(StringResolver.Resolve(539529685) + exception.Message, exception);
		}
	}

	private void ShowView() {
		var viewUuid = request.ViewUniqueId;
		IEnumerable<View> enumerable = RevitElementHelpers.GetViews(document, includeSheets: true, includeTemplates: true);
		// SingleOrDefault yields null when no view matches, and then nothing changes.
		var specified = enumerable.Where(candidate => candidate.UniqueId == viewUuid).SingleOrDefault();
		if (specified != null) {
			ClearSelection();
			uiDocument.ActiveView = specified;
			var view = uiDocument.GetOpenUIViews().FirstOrDefault(openView => openView.ViewId == specified.Id);
			view?.ZoomToFit();
		}
	}

	private void ShowElement() {
		// The active view is reused when GetKey accepts it; otherwise a user 3D view is found or
		// created.
		View view = GetKey() ?? GetOrCreateUserView();
		// Temporary modes, the section box and the selection are reset before anything else. This
		// stops earlier hide or isolate state from stacking with the new request.
		using (Transaction transaction = new Transaction(document, "Show element")) {
			transaction.Start();
			PrepareView(view);
			transaction.Commit();
		}

		// After preparation, the order is: hide elements temporarily, set the camera, then the
		// section box and the selection. The final request is applied to the view after these
		// steps.
		Add(view, request);
		Remove(view);
		ApplyClippingPlanes(view as View3D, request.ClippingPlanes);
		AddRange(request.SelectedElementIds);
		uiDocument.RequestViewChange(view);
	}

	public View GetKey() {
		View activeView = document.ActiveView;
		bool flag = false;
		foreach (View item in RevitElementHelpers.GetViews(document, includeSheets: true, includeTemplates: false)) {
			// The active view is rejected when any sheet places it, even if it is a 3D view.
			if ((item as ViewSheet)?.GetAllPlacedViews().Contains(activeView.Id) == true) {
				flag = true;
				break;
			}
		}

		View3D view3D = activeView as View3D;
		// Returning null for a locked view, a read-only document or a view placed on a sheet sends
		// ShowElement to GetOrCreateUserView.
		if (view3D == null || view3D.IsLocked || view3D.Document.IsReadOnly || flag) {
			return null;
		}

		return view3D;
	}

	private View GetOrCreateUserView() {
		List<View3D> views = RevitElementHelpers.GetNonTemplate3DViews(document);
		// The first unlocked 3D view whose name contains either marker is reused, so repeated
		// requests share one view.
		View3D view3D = views.Where(candidate => !candidate.IsLocked && !candidate.Document.IsReadOnly && (candidate.Name.Contains(StringResolver.Resolve(539588861)) || candidate.Name.Contains("CalbedexViewUser"))).FirstOrDefault();
		if (view3D == null) {
			view3D = CreateView(CreateUniqueViewName(views), isPerspective);
		}

		return view3D;
	}

	public void AddRange(ICollection<ElementId> elementIds) {
		// An empty collection keeps whatever selection PrepareView left behind.
		if (elementIds.Count <= 0) {
			return;
		}

		uiDocument.Selection.SetElementIds(elementIds);
	}

	public void Remove(View view) {
		using (Transaction transaction = new Transaction(document, "Show element")) {
			transaction.Start();
			try {
				View3D view3D = view as View3D;
				if (view3D == null) {
					throw new NullReferenceException("View3D is null");
				}

				// Errors thrown here are caught below: the transaction rolls back, the error is
				// logged, and ShowElement goes on with the clipping planes.
				if (request.Position == null) {
					throw new NullReferenceException("First object in Data is neither an element or a component");
				}

				if (view3D.IsLocked) {
					throw new Exception("View3D is locked: " + view3D.Name);
				}

				FileLogger.Info(string.Format("Show position x: {0}, y: {1}, z: {2}", request.Position.GetFirstPoint(), request.Position.GetSecondPoint(), request.Position.GetThirdPoint()), null);
				ViewExportExtensions.ViewAxisPoints position = ViewExportExtensions.ConvertToPoints(request.Position.GetFirstPoint(), request.Position.GetSecondPoint(), request.Position.GetThirdPoint(), RevitElementHelpers.GetProjectPositionAtOrigin(uiDocument.Document));
				// The three converted points are used as eye (first), up (third) and forward
				// (second), matching the constructor's eye, up, forward order.
				ViewOrientation3D orientation = new ViewOrientation3D(position.GetFirst(), position.GetThird(), position.GetSecond());
				FileLogger.Info(string.Format("Set camera position x: {0}, y: {1}, z: {2}", position.GetFirst(), position.GetSecond(), position.GetThird()), null);
				// The projection only changes when the view allows toggling; otherwise the current
				// mode stays.
				if (view3D.CanToggleBetweenPerspectiveAndIsometric()) {
					if (isPerspective && !view3D.IsPerspective) {
						view3D.ToggleToPerspective();
					} else if (!isPerspective && view3D.IsPerspective) {
						view3D.ToggleToIsometric();
					}
				}

				if (isPerspective) {
					view3D.SetOrientation(orientation);
					if (view3D.get_Parameter(BuiltInParameter.VIEWER_ANNOTATION_CROP_ACTIVE).HasValue) {
						view3D.get_Parameter(BuiltInParameter.VIEWER_ANNOTATION_CROP_ACTIVE).Set(0);
					}

					// A perspective camera is framed by zoom-to-fit and takes no scale from the
					// request.
					UIView uIView = uiDocument.GetOpenUIViews().FirstOrDefault(openView => openView.ViewId == view3D.Id);
					if (uIView != null) {
						uIView.ZoomToFit();
					}
				} else {
					double scale = (request.Position as OrthographicCamera).scale;

					view3D.Scale = 100;
					view3D.SetOrientation(orientation);
					XYZ rightDirection = view3D.RightDirection;
					// This frames a square of half-width scale around the eye. For example, with
					// eye (0,0,0), up (0,0,1), right (1,0,0) and scale 5, min is (-5,0,5) and max
					// is (5,0,-5).
					XYZ min = position.GetFirst() + position.GetThird() * scale - rightDirection * scale;
					XYZ max = position.GetFirst() - position.GetThird() * scale + rightDirection * scale;
					UIView uIView2 = uiDocument.GetOpenUIViews().FirstOrDefault(openView => openView.ViewId == view3D.Id);
					if (uIView2 != null) {
						uIView2.ZoomAndCenterRectangle(max, min);
					}
				}

				transaction.Commit();
			} catch (Exception exception) {
				FileLogger.Error("Failed to set up camera: " + exception.Message, exception);
				transaction.RollBack();
			}
		}
	}

	public void Add(View view, ItemSink<ElementId> data) {
		// Hiding applies only to 3D views and only when ids were supplied.
		if (data.HiddenElementIds != null && data.HiddenElementIds.Count > 0 && view is View3D) {
			IEnumerable<Element> source = data.HiddenElementIds
				.Select(id => view.Document.GetElement(id))
				.Where(element => element != null && element.CanBeHidden(view));
			List<ElementId> elementIds = source.Select(element => element.Id).ToList();
			if (elementIds.Count > 0) {
				using (Transaction transaction = new Transaction(document, "Hide elements temporarily")) {
					transaction.Start();
					view.HideElementsTemporary(elementIds);
					transaction.Commit();
				}
			}
		}
	}

	private void PrepareView(View view) {
		view.DisableTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate);
		view.DisableTemporaryViewMode(TemporaryViewMode.TemporaryViewProperties);
		View3D view3D = view as View3D;
		if (view3D != null) {
			view3D.IsSectionBoxActive = false;
		}

		ClearSelection();
		// Temporary view properties mode is switched back on with the view itself as its source.
		view.EnableTemporaryViewPropertiesMode(view.Id);
	}

	private const BuiltInParameter NewViewTemplateParameter = (BuiltInParameter)(-1008210);

	private View3D CreateView(string name, bool perspective) {
		ViewFamilyType viewFamilyType = document.GetElement(document.GetDefaultElementTypeId(ElementTypeGroup.ViewTypeThreeDimensional)) as ViewFamilyType;
		View3D view3D = null;
		using (Transaction transaction = new Transaction(document, "Create new 3D view")) {
			transaction.Start();
			// The view type's parameter is cleared before creation, so the new view starts without
			// that type's template.
			viewFamilyType.get_Parameter(NewViewTemplateParameter).Set(ElementId.InvalidElementId);
			view3D = (perspective ? View3D.CreatePerspective(document, viewFamilyType.Id) : View3D.CreateIsometric(document, viewFamilyType.Id));
			view3D.Name = name;
			view3D.get_Parameter(BuiltInParameter.PHASE_FILTER).Set(0);
			view3D.get_Parameter(BuiltInParameter.VIEW_PHASE_FILTER).Set(0);
			view3D.get_Parameter(BuiltInParameter.VIEWER_ANNOTATION_CROP_ACTIVE).Set(0);
			view3D.get_Parameter(BuiltInParameter.MODEL_GRAPHICS_STYLE).Set(0);
			view3D.AreImportCategoriesHidden = true;
			view3D.AreAnalyticalModelCategoriesHidden = true;
			view3D.AreAnnotationCategoriesHidden = true;
			view3D.SetCategoryHidden(new ElementId(BuiltInCategory.OST_ReferenceLines), true);
			view3D.get_Parameter(BuiltInParameter.VIEW_DISCIPLINE).Set(2);
			transaction.Commit();
		}

		return view3D;
	}

	private string CreateUniqueViewName(List<View3D> views) {
		// The loop re-reads the names on every pass. If "CalbedexViewUser" and "CalbedexViewUser1"
		// exist, it tries 1, then 2, and returns "CalbedexViewUser2".
		string text = "CalbedexViewUser";
		IEnumerable<string> enumerable = views.Select(view => view.Name);
		int num = 1;
		while (enumerable.Contains(text)) {
			text = "CalbedexViewUser" + num;
			num++;
		}

		return text;
	}

	private void ClearSelection() {
		// When something is selected, the selection is replaced by a list holding only
		// InvalidElementId. An empty selection is left as it is.
		if (uiDocument.Selection.GetElementIds().Any()) {
			uiDocument.Selection.SetElementIds(new List<ElementId> {
				ElementId.InvalidElementId
			});
		}
	}

	private void ApplyClippingPlanes(View3D view, List<BoxCommentLocationModelClippingPlane> planes) {
		try {
			if (view == null || planes == null) {
				return;
			}

			// Only a full box of exactly six planes is handled; any other count is ignored without
			// logging.
			if (planes.Count != 6) {
				return;
			}

			BoundingBoxXYZ boundingBoxXYZ = new BoundingBoxXYZ();
			ProjectPosition projectPosition = RevitElementHelpers.GetProjectPositionAtOrigin(document);
			using (List<BoxCommentLocationModelClippingPlane>.Enumerator enumerator = planes.GetEnumerator()) {
				BoxCommentLocationModelClippingPlane plane;
				while (enumerator.MoveNext()) {
					plane = enumerator.Current;
					// Plane locations and directions are converted into shared coordinates before
					// the corners are computed.
					plane.Location = ViewExportExtensions.ToSharedCoordinates(plane.Location, projectPosition);
					plane.Direction = ViewExportExtensions.UnrotatePoint(plane.Direction, projectPosition.Angle);
				}
			}

			List<Vector3> corners;
			if (ClippingGeometry.TryComputeCorners(planes, out corners)) {
				// Exactly four planes must have a direction with |Z| at most about 0.01, meaning
				// vertical side planes. Any other arrangement is logged as unsupported below.
				if (planes.Count(clippingPlane => Math.Abs(clippingPlane.Direction.Z) <= 0.0099999997764825821) == 4) {
					Vector3 direction = planes.First(clippingPlane => Math.Abs(clippingPlane.Direction.Z) <= 0.0099999997764825821).Direction;
					Identifier transform = Identifier.CreateIdentity();
					double x = direction.X;
					double y = direction.Y;
					// Each entry is divided by x²+y², which equals 1 for a unit direction. For
					// direction (0,1,0), M11=0, M12=-1, M21=1, M22=0.
					double num = x * x + y * y;
					transform.M11 = x / num;
					transform.M12 = 0.0 - y / num;
					transform.M21 = y / num;
					transform.M22 = x / num;
					for (int i = 0; i < corners.Count; i++) {
						corners[i] = transform.Apply(corners[i]);
					}

					// The rotated corners give an axis-aligned min and max in the box's own frame.
					boundingBoxXYZ.Min = new XYZ(corners.Min(corner => corner.X), corners.Min(corner => corner.Y), corners.Min(corner => corner.Z));
					boundingBoxXYZ.Max = new XYZ(corners.Max(corner => corner.X), corners.Max(corner => corner.Y), corners.Max(corner => corner.Z));
					Transform transform2 = Transform.Identity;
					// The box frame is rotated back by the side-plane direction. For (0,1,0),
					// BasisX is (0,1,0) and BasisY is (-1,0,0).
					transform2.BasisX = new XYZ(x, y, 0.0);
					transform2.BasisY = new XYZ(0.0 - y, x, 0.0);
					boundingBoxXYZ.Transform = boundingBoxXYZ.Transform.Multiply(transform2);
					using (Transaction transaction = new Transaction(document, "Create new section box")) {
						transaction.Start();
						view.SetSectionBox(boundingBoxXYZ);
						transaction.Commit();
						// Returning here after the commit skips the error logged below.
						return;
					}
				}

				FileLogger.Error("Could not show model clipping planes containing z-axis", null);
			} else {
				FileLogger.Error("Could not create vertices for clipping plane polygon", null);
			}
		} catch (Exception exception) {
			FileLogger.Error("Failed to show model clipping planes: ", exception);
		}
	}
}
