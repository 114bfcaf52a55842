/*
 * Maps Revit sheet viewports to placement data that links sheet coordinates to model coordinates,
 * then exports the sheet along with that data. GetViewportCandidates lists viewports and their
 * views, optionally sorted largest first. BuildViewportInfos keeps only viewports whose view
 * passes IsTopDownPlan, and gives each one a sheet rectangle in meters plus an origin and two axis
 * vectors that carry sheet coordinates into model space. CreateSheetFile calls BuildViewportInfos,
 * measures the title blocks, exports the sheet through agx.ExportView, and then picks one viewport
 * to supply the file's own origin, axes and level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;
public sealed class SheetViewportExporter
{
internal static bool IsTopDownPlan(View view)
{
// True for any elevation, section or detail view, and for views looking almost straight up the Z
// axis that have a generating level.
if ((view.ViewDirection.Z > 0.99 && view.GenLevel != null) || view.ViewType == ViewType.Elevation || view.ViewType == ViewType.Section || view.ViewType == ViewType.Detail)
{
return true;
}
return false;
}
public static List<SheetViewportExporter.ViewportCandidate> GetViewportCandidates(ViewSheet sheet, bool sortBySize)
{
List<SheetViewportExporter.ViewportCandidate> candidates = new List<SheetViewportExporter.ViewportCandidate>();
foreach (ElementId viewportId in sheet.GetAllViewports().ToArray())
{
Viewport viewport = sheet.Document.GetElement(viewportId) as Viewport;
if (viewport != null)
{
View view = sheet.Document.GetElement(viewport.ViewId) as View;
// Exact type checks, so views whose runtime type is precisely View or ViewSchedule are dropped
// while any subclass passes.
if (view != null && view.GetType() != typeof(View) && view.GetType() != typeof(ViewSchedule))
{
bool isTopDown = IsTopDownPlan(view);
candidates.Add(new SheetViewportExporter.ViewportCandidate
{
SheetViewport = viewport,
ViewportIdValue = apl.ToLong(viewport.Id),
IsTopDown = isTopDown,
DiagonalSquared = -1d,
PlanView = view
});
}
}
}
// DiagonalSquared stays -1 unless sorting happens; for example, a 2x1 box gives 5 and a 3x3 box
// gives 18, so the 3x3 viewport sorts first. List.Sort is unstable, so viewports of equal size may
// not keep sheet order.
if (candidates.Count > 1 & sortBySize)
{
foreach (SheetViewportExporter.ViewportCandidate candidate in candidates)
{
Outline boxOutline = candidate.SheetViewport.GetBoxOutline();
XYZ diagonal = boxOutline.MaximumPoint - boxOutline.MinimumPoint;
candidate.DiagonalSquared = diagonal.X * diagonal.X + diagonal.Y * diagonal.Y;
}
candidates.Sort(delegate(SheetViewportExporter.ViewportCandidate first, SheetViewportExporter.ViewportCandidate second)
{
return second.DiagonalSquared.CompareTo(first.DiagonalSquared);
});
}
return candidates;
}
public static List<SheetViewportExporter.ViewportInfo> BuildViewportInfos(ViewSheet sheet, BoundingBoxUV sheetBounds)
{
List<SheetViewportExporter.ViewportInfo> infos = new List<SheetViewportExporter.ViewportInfo>();
bool anyAdded = false;
foreach (ElementId viewportId in sheet.GetAllViewports())
{
Viewport viewport = sheet.Document.GetElement(viewportId) as Viewport;
if (viewport == null)
{
continue;
}
View view = sheet.Document.GetElement(viewport.ViewId) as View;
if (view == null)
{
continue;
}
if (IsTopDownPlan(view))
{
Outline boxOutline = viewport.GetBoxOutline();
// Feet-to-meter factor 0.3048; each side of the box is shrunk inward by 0.003048 m, so a minimum
// of (1, 2) ft becomes (0.307848, 0.612648).
double margin = 0.003048;
double minU = boxOutline.MinimumPoint.X * 0.3048 + margin;
double minV = boxOutline.MinimumPoint.Y * 0.3048 + margin;
UV min = new UV(minU, minV);
double maxU = boxOutline.MaximumPoint.X * 0.3048 - margin;
double maxV = boxOutline.MaximumPoint.Y * 0.3048 - margin;
UV max = new UV(maxU, maxV);
BoundingBoxUV viewOutline = bai.FeetToMeters(view.Outline);
viewOutline.Min *= view.Scale;
viewOutline.Max *= view.Scale;
XYZ origin = bai.FeetToMeters(view.Origin);
XYZ uVec = view.RightDirection;
XYZ vVec = view.UpDirection;
ViewportRotation rotation = viewport.Rotation;
// Model extent per sheet meter, taken along whichever view axis lies across the sheet
// horizontally; when the viewport is rotated that is the view's V extent. For example, a 20 m
// model width over a 0.2 m box gives 100.
double scale = ((rotation != ViewportRotation.None) ? (viewOutline.Max.V - viewOutline.Min.V) : (viewOutline.Max.U - viewOutline.Min.U)) / (max.U - min.U);
XYZ corner = origin;
// Picks the model point that lands at the box's lower-left corner, and turns the axes so sheet U
// and V follow the rotated view; any other rotation value leaves the corner at the view origin.
switch (rotation)
{
case ViewportRotation.Clockwise:
corner += uVec * viewOutline.Max.U + vVec * viewOutline.Min.V;
uVec = vVec;
vVec = -view.RightDirection;
break;
case ViewportRotation.Counterclockwise:
corner += uVec * viewOutline.Min.U + vVec * viewOutline.Max.V;
uVec = -vVec;
vVec = view.RightDirection;
break;
case ViewportRotation.None:
corner += uVec * viewOutline.Min.U + vVec * viewOutline.Min.V;
break;
}
uVec *= scale;
vVec *= scale;
// Shifts the origin back to sheet (0, 0), so that origin + u*uVec + v*vVec gives the model point
// for sheet coordinates (u, v).
origin = corner - min.U * uVec - min.V * vVec;
double? elevation = bcp.GetViewRangeOffset(view, PlanViewPlane.BottomClipPlane);
// Z becomes the bottom-clip offset plus the level elevation, or the level elevation alone when no
// offset exists; views without a level keep the Z from the computed origin.
if (view != null && view.GenLevel != null)
{
if (elevation.HasValue)
{
elevation = bai.FeetToMeters(elevation.Value) + bai.FeetToMeters(view.GenLevel.ProjectElevation);
}
double originX = origin.X;
double originY = origin.Y;
double? originZ = elevation;
origin = new XYZ(originX, originY, originZ.HasValue ? originZ.GetValueOrDefault() : bai.FeetToMeters(view.GenLevel.ProjectElevation));
}
infos.Add(new SheetViewportExporter.ViewportInfo
{
Origin = new XYZ(origin.Y, origin.Z, origin.X),
UVec = new XYZ(uVec.Y, uVec.Z, uVec.X),
VVec = new XYZ(vVec.Y, vVec.Z, vVec.X),
Min = min,
Max = max,
Target = view,
VP = viewport
});
anyAdded = true;
}
}
// Overwrites the caller's object in place, and only when at least one viewport was kept.
if (anyAdded && sheetBounds != null)
{
BoundingBoxUV sheetOutline = bai.FeetToMeters(sheet.Outline);
sheetBounds.Min = sheetOutline.Min;
sheetBounds.Max = sheetOutline.Max;
}
return infos;
}
public static Calbedex.Plugins.Revit.DbeSheetFile CreateSheetFile(Document document, string folderPath, string fileName, ViewSheet sheet, byte[] salt, long? preferredViewportId, string sheetTag, out Level level, bool useLevel)
{
level = null;
List<SheetViewportExporter.ViewportInfo> viewports = BuildViewportInfos(sheet, null);
BoundingBoxUV sheetOutline = bai.FeetToMeters(sheet.Outline);
UV sheetSize = sheetOutline.Max - sheetOutline.Min;
IEnumerable<FamilyInstance> titleBlocks = (from element in new FilteredElementCollector(document, sheet.Id).OfCategory(BuiltInCategory.OST_TitleBlocks).OfClass(typeof(FamilyInstance))
select element as FamilyInstance);
double width = 0.0;
double height = 0.0;
// Starts inverted so that the first title block's bounding box replaces both corners.
BoundingBoxUV titleBlockBounds = new BoundingBoxUV(3.4028234663852886E+38, 3.4028234663852886E+38, -3.4028234663852886E+38, -3.4028234663852886E+38);
foreach (FamilyInstance titleBlock in titleBlocks)
{
// Parameter read failures are swallowed, so the size then comes from the bounding box alone.
try
{
Parameter widthParameter = titleBlock.get_Parameter(BuiltInParameter.SHEET_WIDTH);
Parameter heightParameter = titleBlock.get_Parameter(BuiltInParameter.SHEET_HEIGHT);
if (widthParameter != null)
{
width = Math.Max(width, widthParameter.AsDouble());
}
if (heightParameter != null)
{
height = Math.Max(height, heightParameter.AsDouble());
}
}
catch (Exception)
{
}
try
{
BoundingBoxXYZ box = titleBlock.get_BoundingBox(sheet);
titleBlockBounds.Min = new UV(Math.Min(titleBlockBounds.Min.U, box.Min.X), Math.Min(titleBlockBounds.Min.V, box.Min.Y));
titleBlockBounds.Max = new UV(Math.Max(titleBlockBounds.Max.U, box.Max.X), Math.Max(titleBlockBounds.Max.V, box.Max.Y));
}
catch (Exception)
{
}
}
UV titleBlockSize = titleBlockBounds.Max - titleBlockBounds.Min;
// The larger of the parameter size and the box span wins, and Max is rebuilt from Min using that
// size.
width = Math.Max(width, titleBlockSize.U);
height = Math.Max(height, titleBlockSize.V);
titleBlockBounds.Max = titleBlockBounds.Min + new UV(width, height);
// With no title blocks, the size computed above spans an empty box, so the sheet outline replaces
// it.
if (!titleBlocks.Any())
{
titleBlockBounds.Min = sheet.Outline.Min;
titleBlockBounds.Max = sheet.Outline.Max;
}
DWFXExportOptions exportOptions = new DWFXExportOptions
{
CropBoxVisible = false,
ExportingAreas = true,
ExportObjectData = false,
ImageFormat = DWFImageFormat.Lossless,
StopOnError = false,
PortraitLayout = sheetSize.U < sheetSize.V,
PaperFormat = ExportPaperFormat.Default
};
agx.ExportView(document, folderPath, fileName, sheet, exportOptions);
// Defaults kept when no viewport is chosen: origin at zero, U along X, and V along negative Z.
XYZ origin = XYZ.Zero;
XYZ uVec = new XYZ(1.0, 0.0, 0.0);
XYZ vVec = new XYZ(0.0, 0.0, -1.0);
double? levelElevation = null;
double largestArea = 0.0;
SheetViewportExporter.ViewportInfo selected = null;
// Selection only runs for a nonzero preferred id. An id match stops the loop at once; otherwise
// the viewport with the strictly largest area wins, so a zero-area viewport is never picked.
if (preferredViewportId.HasValue && preferredViewportId.Value != 0L)
{
foreach (SheetViewportExporter.ViewportInfo info in viewports)
{
if (preferredViewportId.HasValue && apl.ToLong(info.VP.Id) == preferredViewportId.Value)
{
selected = info;
break;
}
if (info.GetArea() > largestArea)
{
selected = info;
largestArea = info.GetArea();
}
}
if (selected != null)
{
origin = selected.Origin;
uVec = selected.UVec;
vVec = selected.VVec;
double? selectedElevation;
// Level and elevation are only reported when useLevel is set and the view has a generating level.
if (selected.Target.GenLevel == null || !useLevel)
{
selectedElevation = null;
}
else
{
selectedElevation = bai.FeetToMeters(selected.Target.GenLevel.ProjectElevation);
}
levelElevation = selectedElevation;
level = (useLevel ? selected.Target.GenLevel : null);
selected.Selected = true;
}
}
return new Calbedex.Plugins.Revit.DbeSheetFile(fileName, sheet.UniqueId, sheetOutline, origin, uVec, vVec, levelElevation, salt, yb.Scrub(sheet.SheetNumber, StringResources.kdw(-232217341)))
{
Viewports = viewports,
jyw = true,
jyx = yb.Scrub(sheet.Name, StringResources.kdw(-232217341)),
jyy = sheetTag,
TitleBlocksBoundingBoxMeters = bai.FeetToMeters(titleBlockBounds)
};
}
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
/// Area of the shrunk sheet rectangle; for example, Min (0.1, 0.1) and Max (0.3, 0.2) give 0.02.
/// </summary>
public double GetArea()
{
return (Max.U - Min.U) * (Max.V - Min.V);
}
public XElement GetXml(byte[] salt, u project2Dbe)
{
XElement element = new XElement(StringResources.kdw(-232208866));
element.SetAttributeValue(StringResources.kdw(-232208881), bai.FormatUV(Min));
element.SetAttributeValue(StringResources.kdw(-232208779), bai.FormatUV(Max));
element.SetAttributeValue(StringResources.kdw(-232225773), yb.Scrub(Target.Name, StringResources.kdw(-232217341)));
element.SetAttributeValue(StringResources.kdw(-232208621), Target.UniqueId);
// Only the origin is shifted by the value derived from project2Dbe; UVec and VVec are written
// unshifted.
element.SetAttributeValue(StringResources.kdw(-232208935), bai.FormatXYZ(Origin + ih.ToXYZ(project2Dbe)));
element.SetAttributeValue(StringResources.kdw(-232208773), bai.FormatXYZ(UVec));
element.SetAttributeValue(StringResources.kdw(-232208800), bai.FormatXYZ(VVec));
// The attribute is written only when true, so its absence means the viewport was not selected.
if (Selected)
{
element.SetAttributeValue(StringResources.kdw(-232208811), Selected);
}
return element;
}
}
public sealed class ViewportCandidate
{
public Viewport SheetViewport;
public View PlanView;
public long ViewportIdValue;
public bool IsTopDown;
/// <summary>
/// Holds -1 until GetViewportCandidates sorts by size.
/// </summary>
public double DiagonalSquared;
}
}
