/*
 * Turns a Revit sheet into a DbeSheetFile. It maps each qualifying viewport's sheet rectangle to a
 * model-space frame, sizes the page from the title blocks, exports the sheet as DWFX and may pick
 * one viewport whose frame becomes the sheet file's reference frame. IsPlanView is the shared
 * filter that decides which views count, both in BuildViewportInfos and in the separate
 * GetViewportCandidates ranking. CreateSheetFile runs ValidateViewports on the document before the
 * export call, and ViewportInfo records can be serialized with GetXml.
 */
using Autodesk.Revit.DB;
using Calbedex.Plugins.Revit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

public sealed class DbeSheetFileFactory
{
  /// <summary>
  /// One viewport's sheet rectangle (Min/Max in metres, inset) and an affine frame: Origin + U·UVec
  /// + V·VVec gives the model point for sheet point (U, V). Selected is set by CreateSheetFile.
  /// </summary>
  public class ViewportInfo
  {
    public Viewport VP;

    public View Target;

    public bool Selected;

    public UV Min;

    public UV Max;

    public XYZ Origin;

    public XYZ UVec;

    public XYZ VVec;

    /// <summary>
    /// Product of the sheet-rectangle extents; e.g. Min (0.1, 0.1) and Max (0.5, 0.4) give 0.4 ×
    /// 0.3 = 0.12. CreateSheetFile uses it to pick the fallback viewport.
    /// </summary>
    public double GetArea()
    {
      return (Max.U - Min.U) * (Max.V - Min.V);
    }

    /// <summary>
    /// Origin is shifted by project2Dbe before it is written, but the vectors are not. Name is
    /// stripped of invalid XML characters, and ViewId is the view's UniqueId.
    /// </summary>
    public XElement GetXml(byte[] salt, Point3 project2Dbe)
    {
      XElement xElement = new XElement("DbeViewport");
      xElement.SetAttributeValue("Min", Plugin_Messaging.ConvertToString(Min));
      xElement.SetAttributeValue("Max", Plugin_Messaging.ConvertToString(Max));
      xElement.SetAttributeValue("Name", Target.Name.StripInvalidXmlChars());
      xElement.SetAttributeValue("ViewId", Target.UniqueId);
      xElement.SetAttributeValue("Origin", Plugin_Messaging.ConvertToString(Origin + project2Dbe.ToRevitXyz()));
      xElement.SetAttributeValue("UVec", Plugin_Messaging.ConvertToString(UVec));
      xElement.SetAttributeValue("VVec", Plugin_Messaging.ConvertToString(VVec));
      // The attribute is omitted rather than written as false.
      if (Selected)
      {
        xElement.SetAttributeValue("Selected", Selected);
      }
      return xElement;
    }
  }

  /// <summary>
  /// Ranking entry built by GetViewportCandidates; Area stays -1 unless sorting was requested.
  /// </summary>
  public sealed class ViewportCandidate
  {
    public Viewport Viewport;

    public View View;

    public long ElementIdValue;

    public bool HasDetailedStyle;

    public double Area;
  }

  /// <summary>
  /// Returns true for a view looking straight down (view direction Z above 0.99) that has a
  /// generating level, and for any elevation, section or detail view. Everything else is false,
  /// including a downward view with no level.
  /// </summary>
  internal static bool IsPlanView(View aView)
  {
    if (aView.ViewDirection.Z > 0.99 && aView.GenLevel != null)
    {
      return true;
    }
    if (aView.ViewType != ViewType.Elevation && aView.ViewType != ViewType.Section)
    {
      return aView.ViewType == ViewType.Detail;
    }
    return true;
  }

  /// <summary>
  /// Lists every viewport on the sheet whose view resolves and is neither exactly View nor exactly
  /// ViewSchedule, so subclasses of View pass. Sorting happens only when there are two or more
  /// candidates and selectLargestView is set; otherwise sheet order is kept.
  /// </summary>
  public static List<ViewportCandidate> GetViewportCandidates(ViewSheet aSheet, bool selectLargestView)
  {
    List<ViewportCandidate> list = new List<ViewportCandidate>();
    ElementId[] array = aSheet.GetAllViewports().ToArray();
    foreach (ElementId id in array)
    {
      if (!(aSheet.Document.GetElement(id) is Viewport viewport))
      {
        continue;
      }
      if (!(aSheet.Document.GetElement(viewport.ViewId) is View view))
      {
        continue;
      }
      if (view.GetType() != typeof(View) && view.GetType() != typeof(ViewSchedule))
      {
        // The IsPlanView result is stored as HasDetailedStyle and ranks ahead of size.
        bool isSchedule = IsPlanView(view);
        list.Add(new ViewportCandidate
        {
          Viewport = viewport,
          ElementIdValue = viewport.Id.GetElementId(),
          HasDetailedStyle = isSchedule,
          Area = -1.0,
          View = view
        });
      }
    }
    if (list.Count > 1 && selectLargestView)
    {
      foreach (ViewportCandidate item in list)
      {
        Outline boxOutline = item.Viewport.GetBoxOutline();
        XYZ xYZ = boxOutline.MaximumPoint - boxOutline.MinimumPoint;
        // This is the squared diagonal of the sheet box, not a true area: a 2 by 3 box scores 4 +
        // 9 = 13. Only the ordering uses it.
        item.Area = xYZ.X * xYZ.X + xYZ.Y * xYZ.Y;
      }
      // Detailed-style views sort first, then larger areas; the area is only compared when the
      // styles are equal.
      list.Sort((ViewportCandidate a, ViewportCandidate b) => a.HasDetailedStyle != b.HasDetailedStyle ? b.HasDetailedStyle.CompareTo(a.HasDetailedStyle) : b.Area.CompareTo(a.Area));
    }
    return list;
  }

  /// <summary>
  /// Keeps only viewports whose view passes IsPlanView. When boundingBoundsOut is given and at
  /// least one viewport was kept, it receives the sheet outline bounds; otherwise it is left
  /// unchanged.
  /// </summary>
  public static List<ViewportInfo> BuildViewportInfos(ViewSheet aSheet, BoundingBoxUV boundingBoundsOut)
  {
    List<ViewportInfo> list = new List<ViewportInfo>();
    // Inset in metres applied to each side of the viewport box, shrinking each axis by twice this
    // value.
    double num = 0.003048;
    bool flag = false;
    foreach (ElementId allViewport in aSheet.GetAllViewports())
    {
      if (!(aSheet.Document.GetElement(allViewport) is Viewport viewport))
      {
        continue;
      }
      View view = aSheet.Document.GetElement(viewport.ViewId) as View;
      if (view != null && IsPlanView(view))
      {
        Outline boxOutline = viewport.GetBoxOutline();
        // Sheet feet become metres and the inset is added to the minimum; e.g. min X 1.0 ft gives
        // 0.3048 + 0.003048 = 0.307848.
        double num2 = boxOutline.MinimumPoint.X * 0.3048 + num;
        double num3 = boxOutline.MinimumPoint.Y * 0.3048 + num;
        UV uV = new UV(num2, num3);
        double x = boxOutline.MaximumPoint.X * 0.3048 - num;
        double y = boxOutline.MaximumPoint.Y * 0.3048 - num;
        UV uV2 = new UV(x, y);
        // The view outline bounds are multiplied by the view scale to give the view's extent in
        // model units.
        BoundingBoxUV boundingBoundsUV = view.Outline.GetBoundingBoundsUV();
        boundingBoundsUV.Min *= view.Scale;
        boundingBoundsUV.Max *= view.Scale;
        XYZ origin = view.Origin.GetXYZ();
        XYZ rightDirection = view.RightDirection;
        XYZ upDirection = view.UpDirection;
        // Moves origin to the view corner that lands at the viewport's lower left on the sheet,
        // and turns the axes to match the viewport rotation.
        switch (viewport.Rotation)
        {
          case ViewportRotation.Counterclockwise:
            origin += rightDirection * boundingBoundsUV.Max.U + upDirection * boundingBoundsUV.Min.V;
            rightDirection = upDirection;
            upDirection = -view.RightDirection;
            break;
          case ViewportRotation.Clockwise:
            origin += rightDirection * boundingBoundsUV.Min.U + upDirection * boundingBoundsUV.Max.V;
            rightDirection = -upDirection;
            upDirection = view.RightDirection;
            break;
          case ViewportRotation.None:
            origin += rightDirection * boundingBoundsUV.Min.U + upDirection * boundingBoundsUV.Min.V;
            break;
        }
        // A rotated viewport shows the view's V extent across the sheet, so that extent is paired
        // with the sheet width.
        double num4 = ((viewport.Rotation != ViewportRotation.None) ? (boundingBoundsUV.Max.V - boundingBoundsUV.Min.V) : (boundingBoundsUV.Max.U - boundingBoundsUV.Min.U));
        // Model length per sheet metre; e.g. a 10-unit model width shown over 0.5 m of sheet gives
        // 20.
        double num5 = num4 / (uV2.U - uV.U);
        XYZ xYZ = origin;
        // The compound assignments scale rightDirection and upDirection in place, so the stored
        // UVec and VVec carry num5. Subtracting Min makes sheet point Min map onto the corner
        // origin.
        xYZ -= uV.U * (rightDirection *= num5);
        xYZ -= uV.V * (upDirection *= num5);
        double? planViewLevel = view.GetPlanViewLevel(PlanViewPlane.BottomClipPlane);
        // Views with a generating level get their Z replaced: the bottom clip offset plus the
        // level elevation in metres when that offset exists, otherwise the level elevation alone.
        if (view != null && view.GenLevel != null)
        {
          if (planViewLevel.HasValue)
          {
            planViewLevel = planViewLevel.Value.ConvertFootToMeter() + view.GenLevel.ProjectElevation.ConvertFootToMeter();
          }
          xYZ = new XYZ(xYZ.X, xYZ.Y, planViewLevel ?? view.GenLevel.ProjectElevation.ConvertFootToMeter());
        }
        // All three vectors are stored with their components reordered as (Y, Z, X).
        list.Add(new ViewportInfo
        {
          Origin = new XYZ(xYZ.Y, xYZ.Z, xYZ.X),
          UVec = new XYZ(rightDirection.Y, rightDirection.Z, rightDirection.X),
          VVec = new XYZ(upDirection.Y, upDirection.Z, upDirection.X),
          Min = uV,
          Max = uV2,
          Target = view,
          VP = viewport
        });
        flag = true;
      }
    }
    if (flag && boundingBoundsOut != null)
    {
      BoundingBoxUV boundingBoundsUV2 = aSheet.Outline.GetBoundingBoundsUV();
      boundingBoundsOut.Min = boundingBoundsUV2.Min;
      boundingBoundsOut.Max = boundingBoundsUV2.Max;
    }
    return list;
  }

  /// <summary>
  /// materializationLevel stays null unless a viewport is selected with trySelectPlanLevel set.
  /// Even then it is null when the view has no generating level.
  /// </summary>
  public static DbeSheetFile CreateSheetFile(Document aDoc, string aApplicationPath, string aDatabasePath, ViewSheet aSheet, byte[] salt, long? viewId, string updatedDataPath, out Level materializationLevel, bool trySelectPlanLevel)
  {
    materializationLevel = null;
    FamilyInstance familyInstance = null;
    List<ViewportInfo> viewports = BuildViewportInfos(aSheet, null);
    ValidateViewports(aDoc, viewports);
    FilteredElementCollector source = new FilteredElementCollector(aDoc, aSheet.Id).OfCategory(BuiltInCategory.OST_TitleBlocks).OfClass(typeof(FamilyInstance));
    // The sentinel box is inverted to float extremes so the first title block's bounds replace it
    // through Min/Max.
    BoundingBoxUV boundingBoundsUV = new BoundingBoxUV(float.MaxValue, float.MaxValue, float.MinValue, float.MinValue);
    BoundingBoxXYZ boundingBoundsXYZ;
    bool flag = true;
    foreach (FamilyInstance item in source)
    {
      if (familyInstance == null)
      {
        familyInstance = item;
      }
      try
      {
        // get_BoundingBox may throw; the error is reported, the loop stops and the sheet outline
        // is used instead.
        boundingBoundsXYZ = item.get_BoundingBox(aSheet);
        boundingBoundsUV.Min = new UV(Math.Min(boundingBoundsUV.Min.U, boundingBoundsXYZ.Min.X), Math.Min(boundingBoundsUV.Min.V, boundingBoundsXYZ.Min.Y));
        boundingBoundsUV.Max = new UV(Math.Max(boundingBoundsUV.Max.U, boundingBoundsXYZ.Max.X), Math.Max(boundingBoundsUV.Max.V, boundingBoundsXYZ.Max.Y));
      }
      catch (Exception ex)
      {
        ErrorReporter.MessageError("Invalid title block: " + item.Name + " [" + ex.Message + "]", null);
        flag = false;
        break;
      }
    }
    // Falls back to the sheet outline when there are no title blocks, when no bounds were merged,
    // or after a failure.
    if (!source.Any() || IsBoundingBoundsUVInfinite(boundingBoundsUV) || !flag)
    {
      boundingBoundsUV.Min = aSheet.Outline.Min;
      boundingBoundsUV.Max = aSheet.Outline.Max;
    }
    UV uV = boundingBoundsUV.Max - boundingBoundsUV.Min;
    DWFXExportOptions dWFXExportOptions = new DWFXExportOptions();
    dWFXExportOptions.CropBoxVisible = false;
    dWFXExportOptions.ExportingAreas = true;
    dWFXExportOptions.ExportObjectData = false;
    dWFXExportOptions.ImageFormat = DWFImageFormat.Lossless;
    dWFXExportOptions.StopOnError = false;
    // The page is portrait when it is taller than wide; a square page is landscape.
    dWFXExportOptions.PortraitLayout = uV.U < uV.V;
    dWFXExportOptions.PaperFormat = ExportPaperFormat.Default;
    dWFXExportOptions.ImageQuality = DWFImageQuality.High;
    DWFXExportOptions dWFXExportOptions2 = dWFXExportOptions;
    // The export runs before any viewport is chosen, so it does not depend on viewId.
    ExportDiagnostics.ExportView(aDoc, aApplicationPath, aDatabasePath, aSheet, dWFXExportOptions2);
    // Defaults when no viewport is picked: origin at zero, U along model X, V along model Z, and
    // no evaluation level.
    XYZ zero = XYZ.Zero;
    XYZ uVec = new XYZ(1.0, 0.0, 0.0);
    XYZ vVec = new XYZ(0.0, 0.0, 1.0);
    double? evaluationLevel = null;
    double num = 0.0;
    ViewportInfo viewportInfo = null;
    if (viewId.HasValue && viewId.Value != 0)
    {
      // An exact viewport-id match wins and stops the search. Until then the largest area seen so
      // far is kept, so with no match the largest one is chosen, and zero areas never qualify.
      // E.g. areas 2 and 5 followed by the match with area 1 selects the match.
      foreach (ViewportInfo item2 in viewports)
      {
        if (item2.VP.Id.GetElementId() == viewId.Value)
        {
          viewportInfo = item2;
          break;
        }
        if (item2.GetArea() > num)
        {
          viewportInfo = item2;
          num = item2.GetArea();
        }
      }
      if (viewportInfo != null)
      {
        zero = viewportInfo.Origin;
        uVec = viewportInfo.UVec;
        vVec = viewportInfo.VVec;
        // The generating level's elevation in metres is used only when trySelectPlanLevel is set
        // and the view has a level.
        evaluationLevel = (((viewportInfo.Target.GenLevel == null || !trySelectPlanLevel) ? ((double?)null) : viewportInfo.Target.GenLevel.ProjectElevation.ConvertFootToMeter()));
        materializationLevel = (trySelectPlanLevel ? viewportInfo.Target.GenLevel : null);
        viewportInfo.Selected = true;
      }
    }
    // Sheet bounds are converted to metres, and WasTemporary is set to true.
    return new DbeSheetFile(aDatabasePath, aSheet.UniqueId, boundingBoundsUV.ConvertFootToMeter(), zero, uVec, vVec, evaluationLevel, salt, aSheet.SheetNumber.StripInvalidXmlChars(), aSheet.Name.StripInvalidXmlChars(), updatedDataPath)
    {
      Viewports = viewports,
      WasTemporary = true
    };
  }

  /// <summary>
  /// True only when all four coordinates still hold the sentinel values, meaning no title block
  /// bounds were merged. The Max checks rely on float.MinValue equalling -float.MaxValue.
  /// </summary>
  private static bool IsBoundingBoundsUVInfinite(BoundingBoxUV aBB)
  {
    if (Math.Abs(aBB.Min.U - float.MaxValue) < 1E-09 && Math.Abs(aBB.Min.V - float.MaxValue) < 1E-09 && Math.Abs(aBB.Max.U + float.MaxValue) < 1E-09)
    {
      return Math.Abs(aBB.Max.V + float.MaxValue) < 1E-09;
    }
    return false;
  }

  /// <summary>
  /// Calls one of two DbeTransaction routines on the document: the delete-all variant if any
  /// viewport's view uses a realistic display style, the refresh variant otherwise.
  /// </summary>
  public static void ValidateViewports(Document aDoc, List<ViewportInfo> viewports)
  {
    if (viewports.Any((ViewportInfo aInfo) => aInfo.Target.DisplayStyle == DisplayStyle.Realistic || aInfo.Target.DisplayStyle == DisplayStyle.RealisticWithEdges))
    {
      DbeTransaction.DeleteAllCadLinksInSheetCollections(aDoc);
    }
    else
    {
      DbeTransaction.RefreshSheetRemoveCadLinksInSheetCollection(aDoc);
    }
  }
}
