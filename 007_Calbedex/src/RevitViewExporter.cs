/*
 * Turns a Revit document's sheets and views into export files, plus XML and placement records that
 * tie each printed image back to model space. Sheet exports go through ViewportHelper, which
 * measures every plan-like viewport, derives its sheet-to-model origin and axes, prints the sheet
 * with DWFX options and wraps the result in a LayoutGroup whose segments describe each viewport.
 * Single views go through ExportFactory into a SheetElement. File names come from a static
 * per-view counter shared by every export method. Separate writers emit grid, door-curve and
 * parameter-schedule XML, and an MD5 over page and element XML detects content changes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Threading;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core.Config;

internal sealed partial class RevitViewExporter
{
    /// <summary>
    /// Next number that GetUniqueFileBase hands out. It is static and shared by every caller, so
    /// each newly seen view takes the number after the last one issued.
    /// </summary>
    private static int nextViewNumber = 1;
    /// <summary>
    /// Maps each View object that already has a number to that number, so repeated exports of the
    /// same view reuse one base name. Lookup uses the dictionary's default equality for View.
    /// </summary>
    internal static Dictionary<View, int> viewNumbers = new Dictionary<View, int>();

    /// <summary>
    /// Builds the page options for one exported sheet or view item. The origin goes through the
    /// full transform, while the two axes go only through a rotation about Y by angle, so
    /// translation never shifts the direction vectors. The three results are copied, in that order,
    /// into MinMargin, MaxMargin and PageSize. The scale is the element's elevation plus offset.Y,
    /// or NaN when the element has no elevation.
    /// </summary>
    private static PageOptions CreateSheetExport(SheetItem item, UploadItem upload, Vector32 offset, double angle, ViewSheet sheet, View view, Matrix4 transform, SheetElement element, Level level)
    {
        DrawingType kind = GetViewKind(sheet, view);
        Matrix4 rotation = Matrix4.RotationY(angle);
        Vector32 origin = transform.TransformPoint(element.Origin);
        Vector32 axisU = rotation.TransformPoint(element.AxisU);
        Vector32 axisV = rotation.TransformPoint(element.AxisV);
        // Header prefers the item's label and falls back to the element code only when the label
        // is null or empty.
        PageOptions options = new PageOptions()
        {
            Subtitle = item.DrawingExternalId,
            Header = string.IsNullOrEmpty(item.GetLabel()) ? element.Code : item.GetLabel(),
        };
        options.SetScale(element.Elevation.HasValue ? element.Elevation.Value + offset.Y : double.NaN);
        options.Footer = null;
        options.MinMargin = new Vector32?(new Vector32(origin.X, origin.Y, origin.Z));
        options.MaxMargin = new Vector32?(new Vector32(axisU.X, axisU.Y, axisU.Z));
        options.PageSize = new Vector32?(new Vector32(axisV.X, axisV.Y, axisV.Z));
        options.FontName = element.Zone;
        options.SetOutputPath(element.Room);
        options.SetPrinter(kind);
        // A sort order above zero forces the item visible. Otherwise, for example with no sort
        // order or with 0, the item is visible only when its kind is neither Sheet nor the enum's
        // default value, so a sheet stays hidden unless it is given a positive order.
        int? drawingCount = item.GetSortOrder();
        bool visible;
        if (drawingCount.HasValue && item.GetSortOrder().Value > 0)
            visible = true;
        else
            visible = kind != DrawingType.Sheet && kind != default(DrawingType);
        options.SetVisible(visible);
        // Only a LayoutGroup, the result of a sheet export, carries a group name; other elements
        // get an empty title.
        LayoutGroup group = element as LayoutGroup;
        options.SetTitle(group != null ? group.GroupName : string.Empty);
        // Footer was cleared above and is set to the level's UniqueId only when a level with a
        // non-empty id is supplied; that case also logs the association.
        string levelId = level != null ? level.UniqueId : string.Empty;
        if (!string.IsNullOrEmpty(levelId))
        {
            options.Footer = levelId;
            Logger.LogInfo("associating member " + item.GetNativeFileGuid() + " to level: " + levelId, null);
        }
        return options;
    }

    /// <summary>
    /// Combines a name with an optional alternative according to mode. Mode 1 returns the
    /// alternative alone; mode 2 puts the alternative first and mode 3 puts it last, joined by the
    /// separator string loaded here. A null alternative or any other mode returns the name
    /// unchanged. An empty alternative is still joined, so mode 3 with name "A" yields "A" followed
    /// by the separator.
    /// </summary>
    private static string JoinNameParts(string name, string alternative, int mode)
    {
        if (alternative == null)
            return name;
        switch (mode)
        {
            case 1:
                return alternative;
            case 2:
                return alternative + ResourceStringLoader.LookupString(1372545265) + name;
            case 3:
                return name + ResourceStringLoader.LookupString(1372545265) + alternative;
            default:
                return name;
        }
    }

    /// <summary>
    /// Classifies what is being exported. Anything with a sheet is a Sheet. Otherwise the view type
    /// picks the matching drawing type, and types with no case here, such as 3D views or schedules,
    /// become Drawing.
    /// </summary>
    private static DrawingType GetViewKind(ViewSheet sheet, View view)
    {
        DrawingType kind = DrawingType.Sheet;
        if (sheet == null)
        {
            switch (view.ViewType)
            {
                case ViewType.FloorPlan:
                    kind = DrawingType.FloorPlan;
                    break;
                case ViewType.CeilingPlan:
                    kind = DrawingType.CeilingPlan;
                    break;
                case ViewType.Elevation:
                    kind = DrawingType.Elevation;
                    break;
                case ViewType.EngineeringPlan:
                    kind = DrawingType.EngineeringPlan;
                    break;
                case ViewType.AreaPlan:
                    kind = DrawingType.AreaPlan;
                    break;
                case ViewType.Section:
                    kind = DrawingType.Section;
                    break;
                case ViewType.Detail:
                    kind = DrawingType.Detail;
                    break;
                default:
                    kind = DrawingType.Drawing;
                    break;
            }
        }
        return kind;
    }

    /// <summary>
    /// Produces a hex MD5 over the XML of each page, followed by the XML of every element whose
    /// index equals that page's index, in list order. Reordering pages or elements therefore
    /// changes the hash. Cost grows with pages times elements, because each page rescans the whole
    /// element list.
    /// </summary>
    private static string ComputeSheetHash(string filePath, List<DrawingConverter.PageMarker> pages, List<ElementBase> elements)
    {
        // The file's creation time is formatted with the current culture twice: once as is and
        // once one second earlier. Both strings are compared with PathLabel timestamps below.
        DateTime creationTime = File.GetCreationTime(filePath);
        string created = creationTime.ToString();
        creationTime = creationTime.AddSeconds(-1.0);
        string createdEarlier = creationTime.ToString();
        MD5 md5 = MD5.Create();
        foreach (DrawingConverter.PageMarker page in pages)
        {
            MemoryStream pageStream = new MemoryStream();
            page.ToXElement().Save(pageStream);
            byte[] buffer = pageStream.ToArray();
            md5.TransformBlock(buffer, 0, buffer.Length, null, 0);
            foreach (ElementBase element in elements)
            {
                MemoryStream elementStream = new MemoryStream();
                if (element.index == page.Index)
                {
                    XElement xelement = element.ToXml(false, 5);
                    if (element is PathLabel)
                    {
                        // A PathLabel whose "m" attribute equals either formatted time has it
                        // blanked before hashing, so the file's own creation time does not feed
                        // into the hash. Every PathLabel is expected to carry an "m" attribute.
                        string modified = xelement.Attribute("m").Value.ToString();
                        if (modified == created || modified == createdEarlier)
                            xelement.SetAttributeValue("m", string.Empty);
                    }
                    xelement.Save(elementStream);
                    buffer = elementStream.ToArray();
                    md5.TransformBlock(buffer, 0, buffer.Length, null, 0);
                }
            }
        }
        // The empty final block closes the running MD5 so that md5.Hash can be read; with no pages
        // the result is the hash of empty input.
        md5.TransformFinalBlock(Array.Empty<byte>(), 0, 0);
        return HashUtilities.ToHexString(md5.Hash);
    }

    /// <summary>
    /// Replaces every character other than ASCII letters, digits, '.', ',' and '_' with '-', one
    /// for one, so the length never changes. For example, "Level 1/A" becomes "Level-1-A".
    /// </summary>
    public static string SanitizeFileName(string value)
    {
        string str = value;
        value = string.Empty;
        foreach (char ch in str)
            value += (ch >= 'a' && ch <= 'z' || ch >= 'A' && ch <= 'Z' || ch >= '0' && ch <= '9' || ch == '.' || ch == ',' || ch == '_' ? ch : '-').ToString();
        return value;
    }

    /// <summary>
    /// Returns a file name, extension included, that does not yet exist in folder. The view's
    /// number is the base, and if that file exists the suffixes _0, _1 and so on are tried. View 3
    /// with 3.png and 3_0.png already present yields 3_1.png. The number stays assigned to the
    /// view, so later calls for the same view start from the same base.
    /// </summary>
    internal static string GetUniqueFileBase(View view, string folder, string extension)
    {
        int number;
        if (!viewNumbers.TryGetValue(view, out number))
        {
            number = nextViewNumber;
            ++nextViewNumber;
            viewNumbers.Add(view, number);
        }
        string baseName = number.ToString();
        int suffix = 0;
        string fileBase = baseName;
        while (File.Exists(Path.Combine(folder, fileBase + extension)))
            fileBase = baseName + "_" + suffix++;
        return fileBase + extension;
    }

    /// <summary>
    /// Prints a sheet through ViewportHelper.ExportSheetModel, which also reports the primary
    /// viewport's level through level. The resulting LayoutGroup and the upload's theme map then go
    /// to the viewport export. The base name is reserved with a .png extension under the sheet's
    /// number.
    /// </summary>
    private static LayoutGroup ExportSheetToPdf(
        Document document,
        string folder,
        ViewSheet sheet,
        int? viewportId,
        string title,
        out Level level,
        UploadItem upload)
    {
        string fileName = GetUniqueFileBase(sheet, folder, ".png");
        LayoutGroup result = ViewportHelper.ExportSheetModel(document, folder, fileName, sheet, viewportId, title, out level, upload);
        DictionaryHolder map = upload.ViewFilter.GetTheme();
        ExportViewports(result, document, sheet, map);
        return result;
    }

    /// <summary>
    /// Exports a single view with DWG options through ExportFactory, then runs the viewport export
    /// for it. The name reserved for it ends in .svg.
    /// </summary>
    private static SheetElement ExportSheetToDwg(Document document, byte[] salt, string folder, View view, UploadItem upload)
    {
        string fileName = GetUniqueFileBase(view, folder, ".svg");
        SheetElement result = ExportFactory.CreateDwgExport(document, folder, fileName, view);
        ExportViewports(result, document, view, upload.ViewFilter.GetTheme());
        return result;
    }

    /// <summary>
    /// Exports a view as DWFX and follows it with the viewport export. Format settings are fixed
    /// first; the paper format and orientation are then adjusted from the view outline.
    /// </summary>
    private static SheetElement ExportSheetToDwf(Document document, string folder, View view, UploadItem upload)
    {
        string fileName = GetUniqueFileBase(view, folder, ".png");
        DWFXExportOptions options = new DWFXExportOptions();
        options.CropBoxVisible = false;
        options.ExportingAreas = true;
        options.ExportObjectData = false;
        options.ImageFormat = (DWFImageFormat)0;
        options.StopOnError = false;
        options.PaperFormat = (ExportPaperFormat)9;
        try
        {
            // The outline is in feet and converted to metres. If its larger side exceeds 0.84 the
            // paper format switches, and portrait is chosen when the width is smaller than the
            // height. A 3 by 2 foot outline gives about 0.91 by 0.61, so the format switches and
            // the layout stays landscape. Any failure while reading the outline keeps the format
            // set above and leaves the orientation as the options object had it.
            BoundingBoxUV outline = UnitConverter.FeetToMeters(view.Outline);
            UV size = outline.Max - outline.Min;
            if (Math.Max(size.U, size.V) > 0.84)
                options.PaperFormat = (ExportPaperFormat)10;
            options.PortraitLayout = Math.Abs(size.U) < Math.Abs(size.V);
        }
        catch
        {
        }
        SheetElement result = ExportFactory.CreateExportModel(document, folder, fileName, view, options);
        ExportViewports(result, document, view, upload.ViewFilter.GetTheme());
        return result;
    }

    /// <summary>
    /// Writes an XML list of the straight grids visible in view. Endpoints are expressed in the
    /// exported element's UV space through element.ToUv and formatted to one decimal with the
    /// invariant culture, for example "12.3,4.0". The file is named after sheetView when one is
    /// given, otherwise after view. Curved grids are skipped, and with no grids the file still
    /// holds the root element.
    /// </summary>
    private static NamedItem WriteGridsFile(Document document, View view, SheetElement element, string folder, View sheetView)
    {
        string fileName = GetUniqueFileBase(sheetView ?? view, folder, ".xml");
        NamedItem result = new NamedItem(fileName);
        XDocument xdocument = new XDocument();
        XElement root = new XElement(ResourceStringLoader.LookupString(1372482308));
        xdocument.Add(root);
        foreach (Autodesk.Revit.DB.Grid grid in new FilteredElementCollector(document, view.Id).OfClass(typeof(Autodesk.Revit.DB.Grid)).OfType<Autodesk.Revit.DB.Grid>())
        {
            if (!grid.IsCurved)
            {
                XYZ endPoint1 = grid.Curve.GetEndPoint(0);
                XYZ endPoint2 = grid.Curve.GetEndPoint(1);
                Vector2 start = element.ToUv(new Vector32(endPoint1.X, endPoint1.Y, endPoint1.Z));
                Vector2 end = element.ToUv(new Vector32(endPoint2.X, endPoint2.Y, endPoint2.Z));
                string from = start.X.ToString("0.0", CultureInfo.InvariantCulture) + "," + start.Y.ToString("0.0", CultureInfo.InvariantCulture);
                string to = end.X.ToString("0.0", CultureInfo.InvariantCulture) + "," + end.Y.ToString("0.0", CultureInfo.InvariantCulture);
                XElement gridline = new XElement("gridline");
                root.Add(gridline);
                // Grid names pass through the default replacement table before being stored as the
                // type.
                gridline.SetAttributeValue("type", ReplacementTable.ApplyReplacements(grid.Name, "default"));
                gridline.SetAttributeValue("from", from);
                gridline.SetAttributeValue("to", to);
            }
        }
        xdocument.Save(Path.Combine(folder, fileName));
        return result;
    }

    /// <summary>
    /// For a sheet, repeats the export for each view placed on it through its viewports. Any other
    /// view is handled directly. In both cases the view is passed twice to the five-argument
    /// overload.
    /// </summary>
    private static void ExportViewports(SheetElement element, Document document, View view, DictionaryHolder map)
    {
        ViewSheet sheet = view as ViewSheet;
        if (sheet != null)
        {
            foreach (ElementId viewportId in sheet.GetAllViewports())
            {
                Viewport viewport = document.GetElement(viewportId) as Viewport;
                ElementId viewId = null;
                if (viewport != null)
                    viewId = viewport.ViewId;
                // Only an id that resolves to a View continues; anything else is skipped.
                if (document.GetElement(viewId) is View placedView)
                    ExportViewports(element, document, placedView, placedView, map);
            }
        }
        else
            ExportViewports(element, document, view, view, map);
    }

    /// <summary>
    /// Maps a model point into the element's UV space. For a LayoutGroup, the first segment whose
    /// Label equals the view's UniqueId (as set by ToViewportRecord) supplies its own projection.
    /// Otherwise, or when no segment matches, the element's plain ToUv result stands.
    /// </summary>
    private static Vector2 GetViewportOrigin(Vector32 point, SheetElement element, View view)
    {
        ViewMatcher matcher = new ViewMatcher();
        matcher.TargetView = view;
        Vector2 result = element.ToUv(point);
        if (element is LayoutGroup group && group.Segments != null)
        {
            LayoutGroup.Segment segment = group.Segments.FirstOrDefault(new Func<LayoutGroup.Segment, bool>(matcher.MatchesTargetView));
            if (segment != null)
                result = group.ProjectPointAlt(point, segment);
        }
        return result;
    }

    /// <summary>
    /// Writes rebar.xml from the doors in view. A door contributes when it is not hidden, the
    /// filter yields a number for it, and its level has a floor plan. It adds the bound lines and
    /// arcs of its symbol geometry, placed with the instance transform and shifted by origin.
    /// Returns null when no door qualifies. failures counts doors whose processing threw outside
    /// the geometry step.
    /// </summary>
    public static TitleProvider WriteLevelSections(Document document, string folder, ElementFilter2 filter, View view, Vector32 origin, out int failures)
    {
        failures = 0;
        IEnumerable<FamilyInstance> instances = new FilteredElementCollector(document, view.Id).OfCategory(BuiltInCategory.OST_Doors).WhereElementIsNotElementType().ToElements().OfType<FamilyInstance>();
        // The visibility predicate is created once and cached in a static field; it keeps
        // instances whose Invisible flag is false.
        Func<FamilyInstance, bool> visibleFilter = GeometryAccessors.VisibleFamilyFilter ?? (GeometryAccessors.VisibleFamilyFilter = new Func<FamilyInstance, bool>(GeometryAccessors.Instance.IsVisibleInstance));
        List<FamilyInstance> visibleInstances = instances.Where(visibleFilter).ToList();
        XElement data = new XElement(ResourceStringLoader.LookupString(1372467313));
        // All floor plans are queried once; each door then takes the first one whose associated
        // level matches its own.
        List<View> planViews = RevitHelpers.RunViewQuery(document, new ViewType?(ViewType.FloorPlan));
        foreach (FamilyInstance instance in visibleInstances)
        {
            LevelMatcher matcher = new LevelMatcher();
            matcher.Instance = instance;
            try
            {
                int number;
                // A door the filter rejects is skipped without counting as a failure. The number
                // it yields becomes the fi element's number attribute.
                if (!filter.TryGetElementFlags(matcher.Instance, out number, false))
                    continue;
                CurveBundle bundle = null;
                try
                {
                    View planView = planViews.FirstOrDefault(new Func<View, bool>(matcher.MatchesLevel));
                    if (planView == null)
                        continue;
                    Options options = new Options()
                    {
                        IncludeNonVisibleObjects = false,
                        ComputeReferences = false,
                        View = planView
                    };
                    // Geometry is read in the context of the matched plan view. Each top-level
                    // object is treated as a GeometryInstance, and only the bound curves of its
                    // symbol geometry are kept. Symbol geometry is in the family's own
                    // coordinates, which is why the instance transform is applied later.
                    GeometryElement geometry = matcher.Instance.get_Geometry(options);
                    List<Curve> curves = new List<Curve>();
                    foreach (GeometryObject geometryObject in geometry)
                    {
                        curves.AddRange((geometryObject as GeometryInstance).SymbolGeometry
                            .Where(GeometryAccessors.CurveGeometryFilter ?? (GeometryAccessors.CurveGeometryFilter = new Func<GeometryObject, bool>(GeometryAccessors.Instance.IsBoundCurve)))
                            .Select(GeometryAccessors.CurveSelector ?? (GeometryAccessors.CurveSelector = new Func<GeometryObject, Curve>(GeometryAccessors.Instance.AsCurve)))
                            .ToList());
                    }
                    if (!curves.Any())
                        continue;
                    bundle = new CurveBundle() { Curves = curves };
                }
                catch
                {
                    // Any exception while gathering geometry, including from an object that is not
                    // a GeometryInstance, skips the door without adding to failures.
                    continue;
                }
                if (bundle == null)
                    continue;
                BoundingBoxXYZ boundingBox = matcher.Instance.get_BoundingBox(null);
                XElement item = new XElement("fi");
                item.Add(new XAttribute("number", number));
                item.Add(new XAttribute("id", matcher.Instance.UniqueId));
                // Heights are the bounding box's bottom and top in metres minus origin.Y, written
                // to one decimal. A bottom at 10 feet with origin.Y of 1.0 gives 3.048 - 1.0,
                // written as "2.0".
                double height = UnitConverter.FeetToMeters(boundingBox.Min.Z) - origin.Y;
                item.Add(new XAttribute("bottom", height.ToString("0.0", UnitConverter.InvariantNumberFormat)));
                height = UnitConverter.FeetToMeters(boundingBox.Max.Z) - origin.Y;
                item.Add(new XAttribute("top", height.ToString("0.0", UnitConverter.InvariantNumberFormat)));
                Transform transform = matcher.Instance.GetTransform();
                // The plan offset takes origin.Z for its first axis and origin.X for its second,
                // the same pairing the grid file uses.
                Vector2 shift = new Vector2(origin.Z, origin.X);
                XElement rebars = new XElement("rebars");
                foreach (Curve curve in bundle.Curves)
                {
                    if (curve is Autodesk.Revit.DB.Line line)
                    {
                        LineSegment segment = ConvertLine(line, transform, shift);
                        rebars.Add(segment.ToXml(false, 5));
                    }
                    else
                    {
                        // Curves that are neither lines nor arcs are left out.
                        if (!(curve is Arc arc))
                            continue;
                        ArcShape arcShape = ConvertArc(arc, transform, shift);
                        rebars.Add(arcShape.ToXml(false, 5));
                    }
                }
                item.Add(rebars);
                data.Add(item);
            }
            catch
            {
                // Other failures, for example a door with no bounding box, are counted and the
                // loop moves on.
                ++failures;
            }
        }
        // No file is written when nothing qualified.
        if (!data.Elements().Any())
            return null;
        XDocument xdocument = new XDocument();
        XElement root = new XElement("DFCRebarData");
        root.SetAttributeValue("version", "1.1");
        root.SetAttributeValue("direction", "revitToCalbedex");
        xdocument.Add(root);
        root.Add(data);
        string fileName = "rebar.xml";
        xdocument.Save(Path.Combine(folder, fileName));
        return new TitleProvider(fileName);
    }

    /// <summary>
    /// Converts an arc to a 2D ArcShape. Endpoints and centre are transformed, converted to metres,
    /// shifted by offset and rotated a quarter turn, so (x, y) becomes (y, -x).
    /// </summary>
    private static ArcShape ConvertArc(Autodesk.Revit.DB.Arc arc, Transform transform, Vector2 offset)
    {
        XYZ center = arc.Center;
        XYZ endPoint1 = arc.GetEndPoint(0);
        XYZ endPoint2 = arc.GetEndPoint(1);
        // When the arc's normal, taken after the transform and any reflection, points down, its ends
        // are swapped so the exported arc always runs counter-clockwise seen from above.
        if ((transform.HasReflection ? -1 : 1) * transform.OfVector(arc.Normal).Z < 0.0)
        {
            XYZ xyz = endPoint1;
            endPoint1 = endPoint2;
            endPoint2 = xyz;
        }
        XYZ start = UnitConverter.FeetToMeters(transform.OfPoint(endPoint1));
        XYZ end = UnitConverter.FeetToMeters(transform.OfPoint(endPoint2));
        XYZ centerPoint = UnitConverter.FeetToMeters(transform.OfPoint(center));
        Vector2 center2 = new Vector2(centerPoint.X, centerPoint.Y) + offset;
        Vector2 start2 = new Vector2(start.X, start.Y) + offset;
        Vector2 end2 = new Vector2(end.X, end.Y) + offset;
        // Example: a start at (2, 3) metres with zero offset is stored as (3, -2).
        return new ArcShape(new Vector2(start2.Y, -start2.X), new Vector2(end2.Y, -end2.X), new Vector2(center2.Y, -center2.X), 0, 0, new uint?());
    }

    /// <summary>
    /// Uses the same mapping as ConvertArc, without the direction check. With offset (1, 0), a
    /// point at (2, 3) metres becomes (3, 3) and is stored as (3, -3).
    /// </summary>
    private static LineSegment ConvertLine(Autodesk.Revit.DB.Line line, Transform transform, Vector2 offset)
    {
        XYZ endPoint1 = line.GetEndPoint(0);
        XYZ endPoint2 = line.GetEndPoint(1);
        XYZ start = UnitConverter.FeetToMeters(transform.OfPoint(endPoint1));
        XYZ end = UnitConverter.FeetToMeters(transform.OfPoint(endPoint2));
        Vector2 start2 = new Vector2(start.X, start.Y) + offset;
        Vector2 end2 = new Vector2(end.X, end.Y) + offset;
        return new LineSegment(new Vector2(start2.Y, -start2.X), new Vector2(end2.Y, -end2.X), 0, 0, new uint?());
    }

    /// <summary>
    /// Writes gridlines.xml holding one sheet of grid data. Grids are grouped by name, and levels
    /// are sorted by ascending elevation. With no grids or no levels nothing is written and null is
    /// returned.
    /// </summary>
    private static GridFileResult WriteGridFile(Document document, string folder, byte[] salt, Vector32 origin)
    {
        List<IGrouping<string, Autodesk.Revit.DB.Grid>> gridGroups = new FilteredElementCollector(document).OfClass(typeof(Autodesk.Revit.DB.Grid)).Cast<Autodesk.Revit.DB.Grid>()
            .GroupBy(GeometryAccessors.GridNameSelector ?? (GeometryAccessors.GridNameSelector = grid => grid.Name))
            .ToList();
        if (!gridGroups.Any())
            return null;
        IEnumerable<Level> allLevels = new FilteredElementCollector(document).OfClass(typeof(Level)).Cast<Level>();
        Func<Level, double> elevationSelector = GeometryAccessors.LevelElevationSelector ?? (GeometryAccessors.LevelElevationSelector = new Func<Level, double>(GeometryAccessors.Instance.GetElevation));
        IList<Level> levels = allLevels.OrderBy(elevationSelector).ToList();
        if (!levels.Any())
            return null;
        string fileName = "gridlines.xml";
        GridFileResult result = new GridFileResult(fileName);
        XElement sheet = BuildGridElement(document, gridGroups, levels, salt, origin);
        XDocument xdocument = new XDocument();
        XElement sheets = new XElement("sheets");
        xdocument.Add(sheets);
        sheets.Add(sheet);
        xdocument.Save(Path.Combine(folder, fileName));
        return result;
    }

    /// <summary>
    /// Builds the sheet element. The lowest level receives every straight grid whose name is unique
    /// in the document. The highest level, if it is a different level, follows as a second entry
    /// without gridlines. Returns null when levels is empty.
    /// </summary>
    private static XElement BuildGridElement(Document document, IEnumerable<IGrouping<string, Autodesk.Revit.DB.Grid>> gridGroups, IList<Level> levels, byte[] salt, Vector32 origin)
    {
        XElement sheet = new XElement("sheet");
        Level level = levels.FirstOrDefault();
        if (level == null)
            return null;
        XElement levelElement = BuildLevelElement(salt, level, 0);
        foreach (IGrouping<string, Autodesk.Revit.DB.Grid> grouping in gridGroups)
        {
            // A name shared by more than one grid is skipped entirely, because its grouping holds
            // several grids.
            if (grouping.Count() > 1)
                continue;
            Autodesk.Revit.DB.Grid grid = grouping.FirstOrDefault();
            if (grid != null && !grid.IsCurved)
            {
                XYZ start = UnitConverter.FeetToMeters(grid.Curve.GetEndPoint(0));
                XYZ end = UnitConverter.FeetToMeters(grid.Curve.GetEndPoint(1));
                // X becomes -(x + origin.Z) and Y becomes y + origin.X, and the text is written as
                // Y,X. A grid end at (2, 3) metres with a zero origin is written as "3.0,-2.0",
                // the same (y, -x) mapping ConvertLine uses.
                start = new XYZ(-(start.X + origin.Z), start.Y + origin.X, start.Z);
                end = new XYZ(-(end.X + origin.Z), end.Y + origin.X, end.Z);
                string from = start.Y.ToString("0.0", CultureInfo.InvariantCulture) + "," + start.X.ToString("0.0", CultureInfo.InvariantCulture);
                string to = end.Y.ToString("0.0", CultureInfo.InvariantCulture) + "," + end.X.ToString("0.0", CultureInfo.InvariantCulture);
                XElement gridline = new XElement("gridline");
                levelElement.Add(gridline);
                gridline.SetAttributeValue("type", ReplacementTable.ApplyReplacements(grid.Name, "default"));
                gridline.SetAttributeValue("from", from);
                gridline.SetAttributeValue("to", to);
            }
        }
        sheet.Add(levelElement);
        Level topLevel = levels.LastOrDefault();
        if (topLevel != null && topLevel.UniqueId != level.UniqueId)
        {
            XElement topElement = BuildLevelElement(salt, topLevel, 0);
            sheet.Add(topElement);
        }
        return sheet;
    }

    /// <summary>
    /// Creates a level entry whose id is the level's UniqueId hashed with salt and whose elevation
    /// is in metres to one decimal; an elevation of 32.8 feet gives "10.0".
    /// </summary>
    private static XElement BuildLevelElement(byte[] salt, Level level, byte flags)
    {
        XElement element = new XElement(ResourceStringLoader.LookupString(1372482308));
        string id = RevitHelpers.ComputeSaltedHash(level.UniqueId, salt);
        element.Add(new XAttribute("id", id));
        double elevation = UnitConverter.FeetToMeters(level.Elevation);
        string elevationText = elevation.ToString("0.0", CultureInfo.InvariantCulture);
        element.Add(new XAttribute("elevation", elevationText));
        return element;
    }

    /// <summary>
    /// Builds the parameter schedule for the view with a fresh ScheduleBuilder, which can build
    /// only once, and saves it as rebarSchedule.xml in folder.
    /// </summary>
    public static NamedItemProvider WriteScheduleFile(Document document, string folder, ElementFilter2 filter, View view, GeometryKeyBuilder keyBuilder)
    {
        string path = Path.Combine(folder, "rebarSchedule.xml");
        ScheduleBuilder builder = new ScheduleBuilder(document, keyBuilder);
        builder.Build(filter, view, document).Save(path);
        return new NamedItemProvider("rebarSchedule.xml");
    }

    /// <summary>
    /// Returns "type - name" when the type-name parameter read here has a value that differs from
    /// the element name. Returns the name alone when that value is empty or equal to the name. Any
    /// exception while reading, for example when the element lacks the parameter, falls back to the
    /// name.
    /// </summary>
    private static string GetDisplayName(Element element)
    {
        string result;
        try
        {
            string typeName = element.get_Parameter((BuiltInParameter)(-1002051)).AsValueString();
            if (element.Name.Equals(typeName) || string.IsNullOrEmpty(typeName))
                result = element.Name;
            else
                result = typeName + " - " + element.Name;
        }
        catch (Exception)
        {
            result = element.Name;
        }
        return result;
    }

    /// <summary>
    /// Runs the area-plan export into an XmlReportWriter. The calculator is initialised before
    /// ExportAreaPlans and disposed right after it. The out values are read from the writer only
    /// once the export is done, and SaveReport runs last to produce the returned item.
    /// </summary>
    private static NumberedItem RunExportSession(Document document, string folder, string fileName, Dictionary<long, string> categoryNames, string title, out double offset, out string status, out int exportedCount, out int entryCount, XYZ origin)
    {
        SpatialGeometryExporter.XmlReportWriter writer = new SpatialGeometryExporter.XmlReportWriter(folder, "Floor Plan", fileName, categoryNames, title);
        SpatialGeometryExporter.InitializeCalculator(document);
        SpatialGeometryExporter.ExportAreaPlans(document, writer, origin);
        SpatialGeometryExporter.DisposeCalculator();
        offset = writer.RunningOffset();
        status = writer.StatusText();
        exportedCount = writer.ExportedCount;
        entryCount = writer.GetEntryCount();
        return writer.SaveReport();
    }

    /// <summary>
    /// Holds the target view for a FirstOrDefault predicate over LayoutGroup segments.
    /// </summary>
    private sealed class ViewMatcher
    {
        public View TargetView;

        /// <summary>
        /// A segment matches when its Label equals the view's UniqueId.
        /// </summary>
        internal bool MatchesTargetView(LayoutGroup.Segment segment) => segment.Label == this.TargetView.UniqueId;
    }

    /// <summary>
    /// Schedule record for one element. The overrides supply the values the base class writes, and
    /// the filter supplies the level value.
    /// </summary>
    public sealed class ElementRecord : XmlExportBase<Element>
    {
        private readonly ElementFilter2 options;

        public ElementRecord(Element element, ElementFilter2 options)
          : base(element)
        {
            this.options = options;
        }

        protected override string GetName()
        {
            return RevitHelpers.SanitizeXmlText(GetDisplayName(this.GetSource()).Replace('\u001F', ' ').Replace('\u001D', ' '));
        }

        /// <summary>
        /// The element id as a long; ToXml also writes this value as geomHash.
        /// </summary>
        protected override long GetTimestamp() => ElementIdExtensions.ToLong(this.GetSource().Id);

        protected override string GetPath() => this.GetSource().Category.Id.ToString();

        protected override string GetId() => this.GetSource().UniqueId;

        /// <summary>
        /// The level value comes from the filter's category flags for the element.
        /// </summary>
        protected override int GetLevel()
        {
            return this.options.GetCategoryFlags(this.GetSource(), false);
        }

        /// <summary>
        /// Extends the base XML with typeId, the element's type id as a long, and with geomHash,
        /// which repeats the element id.
        /// </summary>
        public override XElement ToXml()
        {
            XElement content = base.ToXml();
            content.Add(new XAttribute("typeId", ElementIdExtensions.ToLong(this.GetSource().GetTypeId())));
            content.Add(new XAttribute("geomHash", this.GetTimestamp()));
            return content;
        }
    }

    /// <summary>
    /// Holds one door instance for a FirstOrDefault predicate over plan views.
    /// </summary>
    private sealed class LevelMatcher
    {
        public FamilyInstance Instance;

        internal bool MatchesLevel(View view)
        {
            // A view matches when its associated level id equals the instance's level id, compared
            // as longs.
            return ElementIdExtensions.ToLong(view.GenLevel.Id) == ElementIdExtensions.ToLong(this.Instance.LevelId);
        }
    }

    /// <summary>
    /// Builds the rebarSchedule document from one view's elements and their types. While elements
    /// are written, categories, storage types, unit types and parameter groups are recorded in the
    /// dictionaries. Those dictionaries then become lookup tables, and the parameter attributes
    /// refer to their keyId values.
    /// </summary>
    private sealed class ScheduleBuilder
    {
        private readonly Document document;
        private bool isBuilt;
        private readonly GeometryKeyBuilder idMapper;
        private readonly List<Element> elements = new List<Element>();
        private readonly Dictionary<StorageType, int> storageTypeKeys = new Dictionary<StorageType, int>();
        private readonly Dictionary<long, Category> categoriesById = new Dictionary<long, Category>();
        private readonly Dictionary<TypeCatalogHelper.DisplayUnitType, int> unitTypeKeys = new Dictionary<TypeCatalogHelper.DisplayUnitType, int>();
        private readonly Dictionary<BuiltInParameterGroup, int> groupKeys = new Dictionary<BuiltInParameterGroup, int>();

        public ScheduleBuilder(Document document, GeometryKeyBuilder idMapper)
        {
            this.document = document;
            this.idMapper = idMapper;
        }

        /// <summary>
        /// Single use: a second call throws. Order matters here. Elements must be collected and
        /// their types appended before writing, and the lookup tables are built only after
        /// BuildElements has filled the key dictionaries. isBuilt is set at the very end.
        /// </summary>
        public XDocument Build(ElementFilter2 filter, View view, Document sourceDocument)
        {
            if (this.isBuilt)
                throw new Exception("Must use SchedulableElementGatherer once!!!");
            this.CollectVisibleElements(view);
            this.AddElementTypes();
            XElement elementsElement = this.BuildElements(filter, sourceDocument);
            XElement lookupTables = this.BuildLookupTables();
            XDocument schedule = new XDocument();
            XElement root = new XElement("rebarSchedule");
            schedule.Add(root);
            root.Add(lookupTables);
            root.Add(elementsElement);
            this.isBuilt = true;
            return schedule;
        }

        /// <summary>
        /// Emits four dictionaries: categories, storage types, display unit types and parameter
        /// groups. Only the group table gets an explicit type name.
        /// </summary>
        private XElement BuildLookupTables()
        {
            XElement parameters = new XElement("parameters");
            parameters.Add(this.BuildCategoryTable(this.categoriesById));
            parameters.Add(this.BuildTable<StorageType>(this.storageTypeKeys, null));
            parameters.Add(this.BuildTable<TypeCatalogHelper.DisplayUnitType>(this.unitTypeKeys, null));
            parameters.Add(this.BuildTable<BuiltInParameterGroup>(this.groupKeys, "BuiltInParameterGroup"));
            return parameters;
        }

        /// <summary>
        /// Each recorded category becomes an item with its name and with its id as keyId.
        /// </summary>
        private XElement BuildCategoryTable(Dictionary<long, Category> categories)
        {
            XElement table = new XElement("dictionary");
            table.Add(new XAttribute("type", typeof(Category).Name.ToLower()));
            foreach (KeyValuePair<long, Category> keyValuePair in categories)
            {
                XElement item = new XElement("item");
                item.Add(new XAttribute("name", keyValuePair.Value.Name.ToString()));
                item.Add(new XAttribute("keyId", keyValuePair.Key));
                table.Add(item);
            }
            return table;
        }

        /// <summary>
        /// Writes one item per key; the type attribute is typeName or, when that is null, the
        /// lower-cased type name. Parameter groups also get a readable label and their enum name;
        /// other keys get just their ToString.
        /// </summary>
        private XElement BuildTable<T>(Dictionary<T, int> keys, string typeName)
        {
            XElement table = new XElement("dictionary");
            string str = typeName ?? typeof(T).Name.ToLower();
            table.Add(new XAttribute("type", str));
            foreach (KeyValuePair<T, int> keyValuePair in keys)
            {
                XElement item = new XElement("item");
                if ((object)keyValuePair.Key is BuiltInParameterGroup key)
                {
                    item.Add(new XAttribute("name", LabelUtils.GetLabelFor(key)));
                    item.Add(new XAttribute("keyEnumValue", keyValuePair.Key.ToString()));
                }
                else
                    item.Add(new XAttribute("name", keyValuePair.Key.ToString()));
                item.Add(new XAttribute("keyId", keyValuePair.Value));
                table.Add(item);
            }
            return table;
        }

        /// <summary>
        /// Writes one record per collected element, with its parameters. A failing parameter is
        /// logged and skipped, and a failing element is logged and left out. Elements with an
        /// oversized parameter are gathered so that one warning per element id is logged at the
        /// end.
        /// </summary>
        private XElement BuildElements(ElementFilter2 filter, Document sourceDocument)
        {
            HashSet<string> oversizedIds = new HashSet<string>();
            XElement root = new XElement(ResourceStringLoader.LookupString(1372467313));
            int count = 0;
            foreach (Element element in this.elements)
            {
                try
                {
                    int current = count + 1;
                    ++count;
                    // On every 2000th element (2000, 4000, ...), if the current dispatcher is not
                    // shutting down, a no-op is invoked at Background priority. Queued work of
                    // higher priority runs first, and then progress is logged.
                    if (current % 2000 == 0)
                    {
                        if (!Dispatcher.CurrentDispatcher.HasShutdownStarted && !Dispatcher.CurrentDispatcher.HasShutdownFinished)
                        {
                            Dispatcher currentDispatcher = Dispatcher.CurrentDispatcher;
                            Action flush = DispatcherCache.FlushAction ?? (DispatcherCache.FlushAction = new Action(DispatcherCache.Instance.Noop));
                            currentDispatcher.Invoke(DispatcherPriority.Background, flush);
                            Logger.LogTrace(string.Format("Exporting elements {0}/{1}...", count, this.elements.Count), null);
                        }
                    }
                    XElement record = new ElementRecord(element, filter).ToXml();
                    this.GetCategoryKey(element.Category);
                    // floorId is added only when a key builder was supplied and it returns a key
                    // for the element id.
                    string floorId = this.idMapper != null ? this.idMapper.BuildKey(ElementIdExtensions.ToLong(element.Id)) : null;
                    if (floorId != null)
                        record.Add(new XAttribute("floorId", floorId));
                    foreach (Parameter parameter in element.Parameters)
                    {
                        string name = RevitHelpers.SanitizeXmlText(parameter.Definition.Name);
                        try
                        {
                            // Skip rules, in order: no name or no value; a value size above 1024
                            // or a name longer than 1800 characters; a hidden internal parameter
                            // other than BOUNDS_USING_VIEW_CROP; and the fixed names listed next.
                            if (string.IsNullOrEmpty(name) || !parameter.HasValue)
                                continue;
                            if (this.GetParameterSize(parameter) > 1024 || name.Length > 1800)
                            {
                                if (!oversizedIds.Contains(element.Id.ToString()))
                                    oversizedIds.Add(element.Id.ToString());
                                continue;
                            }
                            if (parameter.Definition is InternalDefinition definition && !definition.Visible && name != "BOUNDS_USING_VIEW_CROP")
                                continue;
                            if (name == "Phase Created" || name == "Phase Demolished" || name == "EDGE_CUT_INDENT_SPACING" || name == ResourceStringLoader.LookupString(1372484575))
                                continue;
                            XElement parameterElement = new XElement("parameter");
                            parameterElement.Add(new XAttribute("name", name));
                            // The storage-type attribute starts as the key of the parameter's real
                            // storage type. A unit type is added only for doubles that carry a
                            // unit.
                            parameterElement.Add(new XAttribute(ResourceStringLoader.LookupString(1372484869), this.GetStorageTypeKey(parameter.StorageType)));
                            if (parameter.StorageType == StorageType.Double && UnitUtils.IsUnit(parameter.GetUnitTypeId()))
                                parameterElement.Add(new XAttribute("displayUnitType", this.GetUnitTypeKey(TypeCatalogHelper.ParseCatalogString(UnitUtils.GetTypeCatalogStringForUnit(parameter.GetUnitTypeId())))));
                            string value = RevitHelpers.SanitizeXmlText(RevitHelpers.GetParameterDisplayValue(parameter, element.Document)) ?? string.Empty;
                            parameterElement.Add(new XAttribute("value", value));
                            // When the display text cannot be parsed as the stored type, the
                            // storage key is rewritten to String's key. A double shown as "3000
                            // mm" fails double.TryParse and is recorded as a string. Parsing uses
                            // the current culture.
                            if (parameter.StorageType == StorageType.Integer)
                            {
                                int parsedInt;
                                if (!int.TryParse(value, out parsedInt))
                                    parameterElement.Attribute(ResourceStringLoader.LookupString(1372484869)).Value = this.GetStorageTypeKey(StorageType.String).ToString();
                            }
                            else
                            {
                                double parsedDouble;
                                if (parameter.StorageType == StorageType.Double && !double.TryParse(value, out parsedDouble))
                                    parameterElement.Attribute(ResourceStringLoader.LookupString(1372484869)).Value = this.GetStorageTypeKey(StorageType.String).ToString();
                            }
                            parameterElement.Add(new XAttribute("groupType", this.GetParameterGroupKey(parameter.Definition.ParameterGroup)));
                            record.Add(parameterElement);
                        }
                        catch (Exception ex)
                        {
                            Logger.LogError(ResourceStringLoader.LookupString(1372484837) + name + ResourceStringLoader.LookupString(1372484795), ex);
                        }
                    }
                    root.Add(record);
                }
                catch (Exception ex)
                {
                    Logger.LogError(ResourceStringLoader.LookupString(1372484770) + element.Name + ResourceStringLoader.LookupString(1372484795), ex);
                }
            }
            // Warnings are issued once per element id, after all records are written.
            foreach (string id in oversizedIds)
                Logger.LogWarning("Parameter value exceeded the maximum character limit. Element with ID:" + id + " has been excluded", null);
            return root;
        }

        /// <summary>
        /// Records a category under its id the first time it is seen; BuildElements calls this only
        /// for that side effect. A null category returns 0 and records nothing.
        /// </summary>
        private long GetCategoryKey(Category category)
        {
            if (category == null)
                return 0;
            long key = ElementIdExtensions.ToLong(category.Id);
            if (!this.categoriesById.ContainsKey(key))
                this.categoriesById[key] = category;
            return key;
        }

        private int GetUnitTypeKey(TypeCatalogHelper.DisplayUnitType unitType) => this.GetKey(this.unitTypeKeys, unitType);

        /// <summary>
        /// Approximates a parameter's size for the 1024 limit. Integers give 4, and ElementIds and
        /// doubles give 8, so they always pass. Strings give their character count. A None storage
        /// type, a string with neither a value nor value text, or a read error gives 1200, which
        /// always exceeds the limit.
        /// </summary>
        private int GetParameterSize(Parameter parameter)
        {
            switch (parameter.StorageType)
            {
                case StorageType.None:
                    return 1200;
                case StorageType.Integer:
                    return BitConverter.GetBytes(parameter.AsInteger()).Length;
                case StorageType.Double:
                    return BitConverter.GetBytes(parameter.AsDouble()).Length;
                case StorageType.String:
                    try
                    {
                        if (parameter.AsString() != null)
                            return parameter.AsString().ToCharArray().Length;
                        if (parameter.AsValueString() != null)
                            return parameter.AsValueString().ToCharArray().Length;
                    }
                    catch (Exception)
                    {
                        return 1200;
                    }
                    return 1200;
                case StorageType.ElementId:
                    return BitConverter.GetBytes(ElementIdExtensions.ToLong(parameter.AsElementId())).Length;
                default:
                    return 0;
            }
        }

        private int GetStorageTypeKey(StorageType storageType) => this.GetKey(this.storageTypeKeys, storageType);

        private int GetParameterGroupKey(BuiltInParameterGroup group) => this.GetKey(this.groupKeys, group);

        /// <summary>
        /// The first time a value is seen it is stored with its own hash code as its key, so equal
        /// values share one key.
        /// </summary>
        private int GetKey<T>(Dictionary<T, int> keys, T value)
        {
            if (!keys.ContainsKey(value))
                keys[value] = value.GetHashCode();
            return keys[value];
        }

        /// <summary>
        /// Collects the view's non-type FamilyInstances whose geometry, read for this view without
        /// non-visible objects, is visible. Each must also contain at least one visible object that
        /// is not a curve, so instances drawn only with lines are left out.
        /// </summary>
        private void CollectVisibleElements(View view)
        {
            FilteredElementCollector elementCollector = new FilteredElementCollector(this.document, view.Id);
            Options options = this.document.Application.Create.NewGeometryOptions();
            if (options != null)
            {
                options.ComputeReferences = false;
                options.IncludeNonVisibleObjects = false;
                if (view != null)
                    options.View = view;
            }
            using (IEnumerator<Element> enumerator = elementCollector.WhereElementIsNotElementType().GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    if (!(enumerator.Current is FamilyInstance familyInstance))
                        continue;
                    GeometryElement geometry = familyInstance.get_Geometry(options);
                    if (geometry == null || geometry.Visibility != Visibility.Visible)
                        continue;
                    bool flag = false;
                    foreach (GeometryObject geometryObject in geometry)
                    {
                        if (geometryObject.Visibility == Visibility.Visible && !(geometryObject is Curve))
                        {
                            flag = true;
                            break;
                        }
                    }
                    if (flag)
                        this.elements.Add(familyInstance);
                }
            }
        }

        /// <summary>
        /// Appends each distinct type used by the collected elements, once per type id and after
        /// all the instances, so types get their own schedule records.
        /// </summary>
        private void AddElementTypes()
        {
            Dictionary<long, Element> dictionary = new Dictionary<long, Element>();
            foreach (Element element1 in this.elements)
            {
                Element element2 = this.document.GetElement(element1.GetTypeId());
                if (element2 != null)
                {
                    long key = ElementIdExtensions.ToLong(element2.Id);
                    if (!dictionary.ContainsKey(key))
                        dictionary[key] = element2;
                }
            }
            foreach (KeyValuePair<long, Element> keyValuePair in dictionary)
            {
                Element element = keyValuePair.Value;
                this.elements.Add(element);
                this.document.GetElement(element.GetTypeId());
            }
        }

        [Serializable]
        internal sealed class DispatcherCache
        {
            /// <summary>
            /// Cached no-op delegate, created on first use.
            /// </summary>
            public static Action FlushAction;
            public static readonly DispatcherCache Instance = new DispatcherCache();

            internal void Noop()
            {
            }
        }
    }

    /// <summary>
    /// Helpers that turn a sheet's viewports into placement records and print the sheet.
    /// </summary>
    public sealed class ViewportHelper
    {
        /// <summary>
        /// Plan-like means a view whose view direction has a Z component above 0.99 and that has an
        /// associated level, or an elevation, section or detail view.
        /// </summary>
        internal static bool IsPlanLike(View view)
        {
            return view.ViewDirection.Z > 0.99 && view.GenLevel != null || view.ViewType == ViewType.Elevation || view.ViewType == ViewType.Section || view.ViewType == ViewType.Detail;
        }

        /// <summary>
        /// Lists viewports whose views are neither plain View objects nor schedules, each with an
        /// area of -1. When sortByArea is set and there are two or more, Area becomes the squared
        /// diagonal of the box outline in sheet feet, and the list is sorted largest first. A 2 by
        /// 1 box scores 5.
        /// </summary>
        public static List<ViewportInfo2> GetViewportInfos(ViewSheet sheet, bool sortByArea)
        {
            List<ViewportInfo2> infos = new List<ViewportInfo2>();
            foreach (ElementId viewportId in sheet.GetAllViewports().ToArray())
            {
                Viewport viewport = sheet.Document.GetElement(viewportId) as Viewport;
                if (viewport != null && sheet.Document.GetElement(viewport.ViewId) is View view && view.GetType() != typeof(View) && view.GetType() != typeof(ViewSchedule))
                {
                    bool planLike = IsPlanLike(view);
                    infos.Add(new ViewportInfo2()
                    {
                        Viewport = viewport,
                        ElementId = ElementIdExtensions.ToLong(viewport.Id),
                        IsPlanLike = planLike,
                        Area = -1.0,
                        View = view
                    });
                }
            }
            if (infos.Count > 1 & sortByArea)
            {
                foreach (ViewportInfo2 info in infos)
                {
                    Outline boxOutline = info.Viewport.GetBoxOutline();
                    XYZ xyz = boxOutline.MaximumPoint - boxOutline.MinimumPoint;
                    info.Area = xyz.X * xyz.X + xyz.Y * xyz.Y;
                }
                infos.Sort(ViewportComparers.SortComparison ?? (ViewportComparers.SortComparison = new Comparison<ViewportInfo2>(ViewportComparers.Instance.CompareByArea)));
            }
            return infos;
        }

        public static List<ViewportPlacement> GetViewportPlacements(
            ViewSheet sheet,
            DictionaryHolder map,
            BoundingBoxUV sheetBounds)
        {
            // The sheet must already have an entry in the map's primary values, because each
            // placement's name is hashed from that entry; otherwise this throws.
            if (!map.GetPrimaryValues().ContainsKey(sheet.UniqueId))
                throw new ArgumentException("Failed to gather viewport for sheet " + sheet.Name + ", because sheet has not been saved (out-of-order).");
            List<ViewportPlacement> placements = new List<ViewportPlacement>();
            bool found = false;
            foreach (ElementId viewportId in sheet.GetAllViewports())
            {
                Viewport viewport = sheet.Document.GetElement(viewportId) as Viewport;
                if (viewport == null)
                    continue;
                View view = sheet.Document.GetElement(viewport.ViewId) as View;
                if (view == null)
                    continue;
                if (IsPlanLike(view))
                {
                    // The viewport box is converted from sheet feet to metres and shrunk by
                    // 0.003048 on every side. The view outline is scaled by the view scale into
                    // model metres. Model width divided by box width gives model metres per sheet
                    // metre: a box about 0.2 wide over a 20 metre span gives 100.
                    Outline boxOutline = viewport.GetBoxOutline();
                    UV min = new UV(boxOutline.MinimumPoint.X * 0.3048 + 0.003048, boxOutline.MinimumPoint.Y * 0.3048 + 0.003048);
                    UV max = new UV(boxOutline.MaximumPoint.X * 0.3048 - 0.003048, boxOutline.MaximumPoint.Y * 0.3048 - 0.003048);
                    BoundingBoxUV bounds = UnitConverter.FeetToMeters(view.Outline);
                    bounds.Min *= view.Scale;
                    bounds.Max *= view.Scale;
                    XYZ origin = UnitConverter.FeetToMeters(view.Origin);
                    XYZ right = view.RightDirection;
                    XYZ up = view.UpDirection;
                    ViewportRotation rotation = viewport.Rotation;
                    double width;
                    // A rotated viewport shows the view's V extent across the sheet, so that
                    // extent is used as the width.
                    if (rotation == ViewportRotation.None)
                        width = bounds.Max.U - bounds.Min.U;
                    else
                        width = bounds.Max.V - bounds.Min.V;
                    double scale = width / (max.U - min.U);
                    XYZ corner = origin;
                    // corner is the model point under the box's lower-left sheet corner. A
                    // rotation moves it to another outline corner and swaps the axes, so right and
                    // up follow the sheet's U and V.
                    switch (rotation)
                    {
                        case ViewportRotation.Clockwise:
                            corner += right * bounds.Max.U + up * bounds.Min.V;
                            right = up;
                            up = -view.RightDirection;
                            break;
                        case ViewportRotation.Counterclockwise:
                            corner += right * bounds.Min.U + up * bounds.Max.V;
                            right = -up;
                            up = view.RightDirection;
                            break;
                        case ViewportRotation.None:
                            corner += right * bounds.Min.U + up * bounds.Min.V;
                            break;
                    }
                    right *= scale;
                    up *= scale;
                    // After the axes are scaled, the origin is moved back so that a sheet point
                    // (u, v) in metres maps to origin + u*right + v*up; at (min.U, min.V) this
                    // gives corner.
                    origin = corner - min.U * right - min.V * up;
                    // For a view with a level, the height is the plan offset plus the level's
                    // project elevation, both in metres, or the level elevation alone when there
                    // is no offset.
                    double? offset = RevitHelpers.GetPlanViewOffset(view, (PlanViewPlane)2);
                    if (view.GenLevel != null)
                    {
                        if (offset.HasValue)
                            offset = new double?(UnitConverter.FeetToMeters(offset.Value) + UnitConverter.FeetToMeters(view.GenLevel.ProjectElevation));
                        origin = new XYZ(origin.X, origin.Y, offset.HasValue ? offset.GetValueOrDefault() : UnitConverter.FeetToMeters(view.GenLevel.ProjectElevation));
                    }
                    // Components are reordered to (Y, Z, X). The name hashes the sheet's map entry
                    // together with the viewport's UniqueId.
                    ViewportPlacement placement = new ViewportPlacement()
                    {
                        Origin = new XYZ(origin.Y, origin.Z, origin.X),
                        RightAxis = new XYZ(right.Y, right.Z, right.X),
                        UpAxis = new XYZ(up.Y, up.Z, up.X),
                        MinUV = min,
                        MaxUV = max,
                        View = view,
                        Viewport = viewport,
                        Name = HashUtilities.ComputeHash(map.GetPrimaryValues()[sheet.UniqueId], viewport.UniqueId)
                    };
                    placements.Add(placement);
                    found = true;
                }
            }
            // sheetBounds is filled with the sheet outline in metres only when a plan-like
            // viewport was found and a box was passed.
            if (found && sheetBounds != null)
            {
                BoundingBoxUV outline = UnitConverter.FeetToMeters(sheet.Outline);
                sheetBounds.Min = outline.Min;
                sheetBounds.Max = outline.Max;
            }
            return placements;
        }

        /// <summary>
        /// Prints a sheet and returns its LayoutGroup. Placements are gathered first, which
        /// requires the sheet to be in the map, and hidden-line printing is set from them. The
        /// printed area is the union of the title-block boxes, and the paper format comes from a
        /// plugin setting. The frame's origin and axes come from a chosen primary viewport when
        /// viewportId is non-zero.
        /// </summary>
        public static LayoutGroup ExportSheetModel(
            Document document,
            string folder,
            string fileName,
            ViewSheet sheet,
            int? viewportId,
            string title,
            out Level level,
            UploadItem upload)
        {
            level = null;
            List<ViewportPlacement> placements = GetViewportPlacements(sheet, upload.ViewFilter.GetTheme(), null);
            ValidateViewports(document, placements);
            FilteredElementCollector titleBlocks = new FilteredElementCollector(document, sheet.Id).OfCategory(BuiltInCategory.OST_TitleBlocks).OfClass(typeof(FamilyInstance));
            // Starts with float.MaxValue minimums and negative float.MaxValue maximums, so the
            // first box replaces both. If nothing is merged, IsEmptyBounds sees the untouched
            // values.
            BoundingBoxUV box = new BoundingBoxUV(3.4028234663852886E+38, 3.4028234663852886E+38, -3.4028234663852886E+38, -3.4028234663852886E+38);
            bool boundsValid = true;
            foreach (FamilyInstance titleBlock in titleBlocks)
            {
                if (titleBlock == null)
                {
                    boundsValid = false;
                    break;
                }
                try
                {
                    BoundingBoxXYZ boundingBox = titleBlock.get_BoundingBox(sheet);
                    box.Min = new UV(Math.Min(box.Min.U, boundingBox.Min.X), Math.Min(box.Min.V, boundingBox.Min.Y));
                    box.Max = new UV(Math.Max(box.Max.U, boundingBox.Max.X), Math.Max(box.Max.V, boundingBox.Max.Y));
                }
                catch (Exception ex)
                {
                    Logger.LogError("Failed to gather bounding box for family instance " + titleBlock.Name + ", because " + ex.Message, null);
                    boundsValid = false;
                    break;
                }
            }
            // The sheet outline is used instead when there are no title blocks, none was merged,
            // or any box failed.
            if (!titleBlocks.Any() || IsEmptyBounds(box) || !boundsValid)
            {
                box.Min = sheet.Outline.Min;
                box.Max = sheet.Outline.Max;
            }
            ExportPaperFormat paperFormat = PluginSettings2.GetInt(PluginConfigKey.PurePdfState) != 0 ? (ExportPaperFormat)10 : (ExportPaperFormat)0;
            UV size = box.Max - box.Min;
            DWFXExportOptions options = new DWFXExportOptions();
            options.CropBoxVisible = false;
            options.ExportingAreas = true;
            options.ExportObjectData = false;
            options.ImageFormat = (DWFImageFormat)0;
            options.StopOnError = false;
            // Portrait when the area is narrower than it is tall.
            options.PortraitLayout = size.U < size.V;
            options.PaperFormat = paperFormat;
            options.ImageQuality = (DWFImageQuality)13;
            ViewExporter.ExportView(document, folder, fileName, sheet, options);
            // Defaults used when no viewport is chosen: origin at zero, X axis along model X and Y
            // axis along negative model Z.
            XYZ origin = XYZ.Zero;
            XYZ xAxisDirection = XYZ.BasisX;
            XYZ yAxisDirection = XYZ.BasisZ.Negate();
            double? elevation = new double?();
            double largestArea = 0.0;
            ViewportPlacement primary = null;
            if (viewportId.HasValue && viewportId.Value != 0)
            {
                // The loop stops at the viewport whose id matches; until then it tracks the
                // largest sheet area seen. The match therefore wins when present, and otherwise
                // the largest viewport does. Areas 2, 5 and 3 with no match select the second; on
                // a tie the earlier one stays.
                foreach (ViewportPlacement placement in placements)
                {
                    if (ElementIdExtensions.ToLong(placement.Viewport.Id) == viewportId.Value)
                    {
                        primary = placement;
                        break;
                    }
                    if (placement.GetArea() > largestArea)
                    {
                        primary = placement;
                        largestArea = placement.GetArea();
                    }
                }
                if (primary != null)
                {
                    origin = primary.Origin;
                    xAxisDirection = primary.RightAxis;
                    yAxisDirection = primary.UpAxis;
                    // Elevation and level are reported only when the scope selection's GetLevelsAllowed() is
                    // true; otherwise both stay null.
                    elevation = primary.View.GenLevel == null || !upload.ScopeSelection().GetLevelsAllowed() ? new double?() : new double?(UnitConverter.FeetToMeters(primary.View.GenLevel.ProjectElevation));
                    level = upload.ScopeSelection().GetLevelsAllowed() ? primary.View.GenLevel : null;
                    // Only the primary gets IsPlaced, which ToViewportRecord copies into IsMarked.
                    primary.IsPlaced = true;
                }
            }
            LayoutGroup group = new LayoutGroup(fileName, sheet.UniqueId, UnitConverter.ToBounds2D(UnitConverter.FeetToMeters(box)), new Vector32(origin.X, origin.Y, origin.Z), new Vector32(xAxisDirection.X, xAxisDirection.Y, xAxisDirection.Z), new Vector32(yAxisDirection.X, yAxisDirection.Y, yAxisDirection.Z), elevation, ReplacementTable.ApplyReplacements(sheet.SheetNumber, "default"), title);
            // Every placement becomes a segment, not only the primary.
            group.Segments = placements.Select(new Func<ViewportPlacement, LayoutGroup.Segment>(ToViewportRecord)).ToList();
            group.Enabled = true;
            group.Code = ReplacementTable.ApplyReplacements(sheet.Name, "default");
            return group;
        }

        /// <summary>
        /// True only when all four corners still hold the sentinel from ExportSheetModel, within
        /// 1e-9.
        /// </summary>
        private static bool IsEmptyBounds(BoundingBoxUV bounds)
        {
            return Math.Abs(bounds.Min.U - 3.4028234663852886E+38) < 1E-09 && Math.Abs(bounds.Min.V - 3.4028234663852886E+38) < 1E-09 && Math.Abs(bounds.Max.U - -3.4028234663852886E+38) < 1E-09 && Math.Abs(bounds.Max.V - -3.4028234663852886E+38) < 1E-09;
        }

        /// <summary>
        /// Copies a placement into a segment. Label holds the view's UniqueId, which
        /// GetViewportOrigin later matches, and Note holds the hashed placement name.
        /// </summary>
        public static LayoutGroup.Segment ToViewportRecord(ViewportPlacement placement)
        {
            LayoutGroup.Segment segment = new LayoutGroup.Segment();
            segment.Label = placement.View.UniqueId;
            segment.Name = placement.View.Name;
            segment.Note = placement.Name;
            segment.IsMarked = placement.IsPlaced;
            segment.StartPoint = new Vector2(placement.MinUV.U, placement.MinUV.V);
            segment.EndPoint = new Vector2(placement.MaxUV.U, placement.MaxUV.V);
            segment.Offset = new Vector32(placement.Origin.X, placement.Origin.Y, placement.Origin.Z);
            segment.AxisX = new Vector32(placement.RightAxis.X, placement.RightAxis.Y, placement.RightAxis.Z);
            segment.AxisY = new Vector32(placement.UpAxis.X, placement.UpAxis.Y, placement.UpAxis.Z);
            return segment;
        }

        /// <summary>
        /// Turns hidden-line printing on for the document when any placed view uses a realistic
        /// style, with or without edges. It turns it off otherwise, including for an empty list.
        /// </summary>
        public static void ValidateViewports(Document document, List<ViewportPlacement> placements)
        {
            Func<ViewportPlacement, bool> filter = ViewportComparers.PlacementFilter ?? (ViewportComparers.PlacementFilter = placement => placement.View.DisplayStyle == DisplayStyle.Realistic || placement.View.DisplayStyle == DisplayStyle.RealisticWithEdges);
            if (placements.Any(filter))
                PrintSettingsHelper.EnableHiddenLines(document);
            else
                PrintSettingsHelper.DisableHiddenLines(document);
        }

        /// <summary>
        /// One plan-like viewport's shrunk sheet box and the model-space frame that maps sheet
        /// metres onto it.
        /// </summary>
        public sealed class ViewportPlacement
        {
            public Viewport Viewport;
            public View View;
            public string Name;
            public bool IsPlaced;
            public UV MinUV;
            public UV MaxUV;
            public XYZ Origin;
            public XYZ RightAxis;
            public XYZ UpAxis;

            /// <summary>
            /// Area of the shrunk viewport box on the sheet, in square metres.
            /// </summary>
            public double GetArea()
            {
                return (this.MaxUV.U - this.MinUV.U) * (this.MaxUV.V - this.MinUV.V);
            }
        }

        /// <summary>
        /// Cached comparison and predicate delegates, plus the shared instance that supplies the
        /// comparison.
        /// </summary>
        [Serializable]
        internal sealed class ViewportComparers
        {
            public static Comparison<ViewportInfo2> SortComparison;
            public static Func<ViewportPlacement, bool> PlacementFilter;
            public static readonly ViewportComparers Instance = new ViewportComparers();

            /// <summary>
            /// Reversed comparison, so sorting puts the largest area first.
            /// </summary>
            internal int CompareByArea(ViewportInfo2 first, ViewportInfo2 second)
            {
                return second.Area.CompareTo(first.Area);
            }
        }

        /// <summary>
        /// Viewport entry for listing; Area stays -1 unless sorting by area was requested.
        /// </summary>
        public sealed class ViewportInfo2
        {
            public Viewport Viewport;
            public View View;
            public long ElementId;
            public bool IsPlanLike;
            public double Area;
        }
    }

    public sealed class ExportFactory
    {
        /// <summary>
        /// Returns the level's project elevation in metres when addCutHeight is false. When it is
        /// set, it adds 1.5 for floor and ceiling plans or 1.7 for engineering plans. A level at 10
        /// feet with a floor plan gives 3.048 + 1.5 = 4.548. Views without a level use their origin
        /// Z in metres.
        /// </summary>
        public static double GetBaseElevation(View view, bool addCutHeight)
        {
            double num = UnitConverter.FeetToMeters(view.Origin.Z);
            if (view.GenLevel != null)
            {
                double elevation = UnitConverter.FeetToMeters(view.GenLevel.ProjectElevation);
                if (addCutHeight)
                {
                    if (view.ViewType == ViewType.FloorPlan)
                        elevation += 1.5;
                    else if (view.ViewType == ViewType.CeilingPlan)
                        elevation += 1.5;
                    else if (view.ViewType == ViewType.EngineeringPlan)
                        elevation += 1.7;
                }
                return elevation;
            }
            return num;
        }

        /// <summary>
        /// DWG settings are fixed for this export and then handed to the shared model builder.
        /// </summary>
        public static SheetElement CreateDwgExport(Document document, string folder, string fileName, View view)
        {
            DWGExportOptions options = new DWGExportOptions();
            options.Colors = (ExportColorMode)0;
            options.ExportingAreas = true;
            options.FileVersion = (ACADVersion)16;
            options.LineScaling = (LineScaling)0;
            options.MergedViews = false;
            options.SharedCoords = false;
            options.TargetUnit = (ExportUnit)3;
            return CreateExportModel(document, folder, fileName, view, options);
        }

        /// <summary>
        /// Prints the view and describes its image frame. The outline is scaled to model metres and
        /// shifted by the origin's components along the right and up directions. This gives
        /// coordinates measured along those axes from the model origin. minCorner is the model
        /// point of the outline's lower-left corner.
        /// </summary>
        public static SheetElement CreateExportModel(Document document, string folder, string fileName, View view, object options)
        {
            BoundingBoxUV bounds = UnitConverter.FeetToMeters(view.Outline);
            bounds.Min = bounds.Min.Multiply(view.Scale);
            bounds.Max = bounds.Max.Multiply(view.Scale);
            XYZ origin = UnitConverter.FeetToMeters(view.Origin);
            XYZ minRight = view.RightDirection * bounds.Min.U;
            XYZ minUp = view.UpDirection * bounds.Min.V;
            XYZ minCorner = minRight + minUp + origin;
            double u = origin.DotProduct(view.RightDirection);
            double v = origin.DotProduct(view.UpDirection);
            BoundingBoxUV box = new BoundingBoxUV();
            box.Min = bounds.Min + new UV(u, v);
            box.Max = bounds.Max + new UV(u, v);
            XYZ direction = view.ViewDirection.Normalize();
            // From here origin keeps only its component along the view direction: for a view
            // looking along Z, an origin of (5, 2, 3) becomes (0, 0, 3).
            origin = origin.DotProduct(direction) * direction;
            ViewExporter.ExportView(document, folder, fileName, view, options);
            double? offset = RevitHelpers.GetPlanViewOffset(view, (PlanViewPlane)2);
            if (view.GenLevel != null)
            {
                if (offset.HasValue)
                    offset = new double?(UnitConverter.FeetToMeters(offset.Value) + UnitConverter.FeetToMeters(view.GenLevel.ProjectElevation));
            }
            BoundingBox2 boundingBox = new BoundingBox2(new Vector2(box.Min.U, box.Min.V), new Vector2(box.Max.U, box.Max.V));
            // The height slot uses the plan offset plus the level elevation when available, or the
            // projected origin Z otherwise. Components are reordered to (Y, Z, X), as in the
            // viewport placements.
            Vector32 position = new Vector32(origin.Y, offset.HasValue ? offset.GetValueOrDefault() : origin.Z, origin.X);
            Vector32 rightAxis = new Vector32(view.RightDirection.Y, view.RightDirection.Z, view.RightDirection.X);
            Vector32 upAxis = new Vector32(view.UpDirection.Y, view.UpDirection.Z, view.UpDirection.X);
            double? elevation;
            if (view.GenLevel != null)
                elevation = new double?(UnitConverter.FeetToMeters(view.GenLevel.ProjectElevation));
            else
                elevation = null;
            SheetElement element = new SheetElement(fileName, view.UniqueId, boundingBox, position, rightAxis, upAxis, elevation, new Vector32(minCorner.X, minCorner.Y, minCorner.Z));
            // Name and Code both hold the view name after the default replacements.
            element.Code = element.Name = ReplacementTable.ApplyReplacements(view.Name, "default");
            element.ScaleFactor = view.Scale;
            element.Category = view.ViewType.ToString();
            element.IsVisible = true;
            return element;
        }
    }

    /// <summary>
    /// Lazily cached delegates, plus the shared instance whose methods they wrap, so each predicate
    /// or selector is allocated once.
    /// </summary>
    [Serializable]
    private sealed class GeometryAccessors
    {
        public static Func<Autodesk.Revit.DB.Line, XYZ> LineOriginFunc;
        public static Func<XYZ, double> XSelector;
        public static Func<XYZ, double> YSelector;
        public static Func<XYZ, double> ZSelector;
        public static Func<FamilyInstance, bool> VisibleFamilyFilter;
        public static Func<GeometryObject, bool> CurveGeometryFilter;
        public static Func<GeometryObject, Curve> CurveSelector;
        public static Func<Autodesk.Revit.DB.Grid, string> GridNameSelector;
        public static Func<Level, double> LevelElevationSelector;
        public static readonly GeometryAccessors Instance = new GeometryAccessors();

        internal XYZ GetLineOrigin(Autodesk.Revit.DB.Line line) => line.Origin;

        internal double GetX(XYZ point) => point.X;

        internal double GetY(XYZ point) => point.Y;

        internal double GetZ(XYZ point) => point.Z;

        internal bool IsVisibleInstance(FamilyInstance instance) => !instance.Invisible;

        internal bool IsBoundCurve(GeometryObject geometryObject)
        {
            // Unbounded curves are dropped, so only curves with two endpoints pass.
            return geometryObject is Curve && (geometryObject as Curve).IsBound;
        }

        internal Curve AsCurve(GeometryObject geometryObject) => (Curve)geometryObject;

        internal double GetElevation(Level level) => level.Elevation;
    }

    /// <summary>
    /// The curves gathered for one door in WriteLevelSections.
    /// </summary>
    public sealed class CurveBundle
    {
        internal List<Curve> Curves;
    }
}
