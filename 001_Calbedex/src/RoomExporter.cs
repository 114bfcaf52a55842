/*
 * Exports Revit rooms and areas to an IRoomExportTarget, either as downward-facing floor triangles
 * or as boundary outlines, projected into the 2D frame of an ExtentManifestWriter. ExportRooms and
 * ExportAreas walk the elements, read selected parameters through GetParameterValues and pick a
 * path by BoundaryMode. GetFloorTriangles feeds AddDownwardTriangles, while
 * GetProjectedBoundaryLoops relies on GetBoundaryLoops and TrimCorners to join tessellated
 * boundary segments. Both paths convert feet to metres, reorder axes to (Y, Z, X), subtract the
 * extent origin and project onto AxisU and AxisV. Elements with zero area, and geometry failures,
 * are reported through the target's SetOutputPath instead of being exported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;

internal sealed partial class RoomExporter
{
    /// <summary>
    /// Classifies by storage type: Double, Integer and String count as value parameters, ElementId
    /// does not, and any other storage type throws ArgumentException.
    /// </summary>
    public bool IsValueParameter(Parameter parameter)
    {
        if (parameter.StorageType == StorageType.Double)
        {
            return true;
        }

        if (parameter.StorageType == StorageType.ElementId)
        {
            return false;
        }

        if (parameter.StorageType == StorageType.Integer)
        {
            return true;
        }

        if (parameter.StorageType != StorageType.String)
        {
            throw new ArgumentException();
        }

        return true;
    }

    /// <summary>
    /// Returns the non-null parameters of the first element in the rooms category, or an empty list
    /// when the document has none, so callers get the parameter set of a single sample room.
    /// </summary>
    public List<Parameter> GetFirstElementParameters(Document document)
    {
        List<Parameter> list = new List<Parameter>();
        FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
        filteredElementCollector.OfCategory(BuiltInCategory.OST_Rooms);
        if (!filteredElementCollector.Any())
        {
            return list;
        }

        Element element = filteredElementCollector.FirstOrDefault();
        if (element == null)
        {
            return list;
        }

        foreach (Parameter parameter in element.Parameters)
        {
            if (parameter != null)
            {
                list.Add(parameter);
            }
        }

        return list;
    }

    /// <summary>
    /// Pairs each room's UniqueId with its level's UniqueId and skips rooms without a level; any
    /// exception during collection yields an empty list rather than propagating.
    /// </summary>
    public List<Tuple<string, string>> GetRoomLevelPairs(Document document)
    {
        FilteredElementCollector filteredElementCollector;
        List<Tuple<string, string>> pairs;
        try
        {
            List<Tuple<string, string>> result = new List<Tuple<string, string>>();
            filteredElementCollector = new FilteredElementCollector(document);
            filteredElementCollector.OfCategory(BuiltInCategory.OST_Rooms);
            if (filteredElementCollector.Any())
            {
                result = filteredElementCollector
                    .Where(element => (element as Room).Level != null)
                    .Select(element => new Tuple<string, string>(element.UniqueId, (element as Room).Level.UniqueId))
                    .ToList();
            }

            pairs = result;
        }
        catch (Exception)
        {
            pairs = new List<Tuple<string, string>>();
        }

        return pairs;
    }

    /// <summary>
    /// Exports each Room in elements and ignores other element types; context is appended to the
    /// message logged for rooms whose area is zero.
    /// </summary>
    private static void ExportRooms(Document document, ExtentManifestWriter extent, IRoomExportTarget target, string context,
        IEnumerable<Element> elements)
    {
        foreach (Element element in elements)
        {
            Room room = element as Room;
            if (room == null)
            {
                continue;
            }

            // The feet-to-metres conversion is applied twice because room.Area is a squared
            // length, so each application scales one dimension.
            double area = GeometryConversion.ConvertFeetToMetres(GeometryConversion.ConvertFeetToMetres(room.Area));
            if (area == 0.0)
            {
                target.SetOutputPath("연면적을 구하지 못한 면적 요소: " + room.Name + context);
            }
            else
            {
                // Name, number and the converted area are always sent alongside the parameter
                // values, whatever the boundary mode.
                List<NamePair> values = new List<NamePair>
                {
                    new NamePair("Calbedex_Shard_Name", room.Name),
                    new NamePair("Calbedex_Shard_Number", room.Number),
                    target.AddValue("Calbedex_Calculated_Area", area)
                };
                List<StringQuad> properties = GetParameterValues(room, target.GetProperties());
                // Geometry passes a null view, so GetFloorTriangles computes the solid from the
                // room itself without reversing the winding; Outline sends the projected boundary
                // loops together with the area.
                switch (target.GetSource())
                {
                    case BoundaryMode.Geometry:
                    {
                        double minHeight;
                        double maxHeight;
                        List<SlotHolder> triangles = GetFloorTriangles(document, null, room, extent, target,
                            out minHeight, out maxHeight);
                        target.ExportRoom(room.UniqueId, values, properties,
                            triangles, area, minHeight, maxHeight);
                    }

                        break;
                    case BoundaryMode.Outline:
                        target.ExportRoom(room.UniqueId, values, properties,
                            GetProjectedBoundaryLoops(room, extent), area);
                        break;
                    default:
                        throw new NotSupportedException();
                }
            }
        }
    }

    /// <summary>
    /// Exports each Area element; unlike ExportRooms it chooses the mode from GetTarget and passes
    /// the unconverted area.Area to ExportGroupWithScale.
    /// </summary>
    private static void ExportAreas(Document document, IRoomExportTarget target, string context, ExtentManifestWriter extent,
        IEnumerable<Element> elements, ViewPlan view)
    {
        foreach (Element element in elements)
        {
            Area area = element as Area;
            if (area == null)
            {
                continue;
            }

            if (area.Area == 0.0)
            {
                target.SetOutputPath("면적을 구하지 못한 면적 요소: " + area.Name + context);
            }
            else
            {
                List<StringQuad> properties = GetParameterValues(area, target.GetProperties());
                switch (target.GetTarget())
                {
                    case BoundaryMode.Geometry:
                    {
                        double minHeight;
                        double maxHeight;
                        // The plan view is passed, so the geometry is read from that view, which
                        // makes AddDownwardTriangles reverse the vertex order for its normal test.
                        List<SlotHolder> triangles = GetFloorTriangles(document, view, area, extent, target,
                            out minHeight, out maxHeight);
                        target.ExportGroupWithScale(area.UniqueId, properties, triangles);
                    }

                        break;
                    case BoundaryMode.Outline:
                    {
                        List<List<Point2D>> outline = GetProjectedBoundaryLoops(area, extent);
                        bool exported = false;
                        // An area is exported as a section only when one of its
                        // Calbedex_Parameter__Usage values equals the resolved string; otherwise,
                        // including when that parameter is absent, it becomes a scaled group with
                        // the outline.
                        IEnumerable<StringQuad> source = properties.Where(property => property.FirstValue == "Calbedex_Parameter__Usage");
                        if (source.Count() > 0)
                        {
                            if (source.Select(property => property.SecondValue).Contains(StringResolver.Resolve(539592951)))
                            {
                                target.ExportSection(area.UniqueId, properties,
                                    outline);
                                exported = true;
                            }
                        }

                        if (!exported)
                        {
                            target.ExportGroupWithScale(area.UniqueId, properties,
                                outline, area.Area);
                        }
                    }

                        break;
                    default:
                        throw new NotSupportedException();
                }
            }
        }
    }

    /// <summary>
    /// Collects the triangles of a solid's faces that point straight down and projects their
    /// vertices into the extent's UV frame. minHeight and maxHeight are widened over every
    /// triangle, kept or not, and stay in feet; the caller converts them.
    /// </summary>
    private static void AddDownwardTriangles(Solid solid, ExtentManifestWriter extent, List<SlotHolder> triangles, ref double minHeight,
        ref double maxHeight, bool flip)
    {
        foreach (Face face in solid.Faces)
        {
            Mesh mesh = face.Triangulate();
            if (mesh == null)
            {
                continue;
            }

            for (int index = 0; index < mesh.NumTriangles; index++)
            {
                MeshTriangle triangle = mesh.get_Triangle(index);
                XYZ first = triangle.get_Vertex(0);
                // With flip set, vertices 1 and 2 swap, which reverses the winding and so the sign
                // of the computed normal.
                XYZ second = flip ? triangle.get_Vertex(2) : triangle.get_Vertex(1);
                XYZ third = flip ? triangle.get_Vertex(1) : triangle.get_Vertex(2);
                minHeight = Math.Min(minHeight,
                    Math.Min(first.Z, Math.Min(second.Z, third.Z)));
                maxHeight = Math.Max(maxHeight,
                    Math.Max(first.Z, Math.Max(second.Z, third.Z)));
                // Keeps only triangles whose unit normal has Z below -0.99, that is within about
                // eight degrees of straight down; a normal (0, 0, -1) gives -1 and is kept, a wall
                // normal (1, 0, 0) gives 0 and is skipped.
                if ((second - first).CrossProduct(third - first).Normalize().Z >=
                    -0.99)
                {
                    continue;
                }

                SlotHolder slots = new SlotHolder();
                for (int vertex = 0; vertex < 3; vertex++)
                {
                    // Vertices are stored in the mesh's own order, since flip only affects the
                    // normal test. Each is converted to metres and reordered so a point (1, 2, 3)
                    // becomes (2, 3, 1), putting height in Y before the origin is subtracted.
                    XYZ point = GeometryConversion.ConvertFeetToMetres(triangle.get_Vertex(vertex));
                    point = new XYZ(point.Y, point.Z, point.X);
                    point -= extent.Origin;
                    slots.Items[vertex].U = extent.AxisU.DotProduct(point);
                    slots.Items[vertex].V = extent.AxisV.DotProduct(point);
                }

                triangles.Add(slots);
            }
        }
    }

    /// <summary>
    /// Builds the downward floor triangles for a spatial element and reports the height range in
    /// metres relative to the extent origin. Without a view the solid comes from
    /// SpatialElementGeometryCalculator; with a view every Solid in the element's view geometry is
    /// used with flip set.
    /// </summary>
    private static List<SlotHolder> GetFloorTriangles(Document document, ViewPlan view,
        SpatialElement element, ExtentManifestWriter extent, IRoomExportTarget target, out double minHeight,
        out double maxHeight)
    {
        // Starting at the extreme float values lets the first vertex set both bounds; if no
        // triangle is found they keep these extremes before conversion.
        minHeight = float.MaxValue;
        maxHeight = -float.MaxValue;
        List<SlotHolder> triangles = new List<SlotHolder>();
        try
        {
            if (view == null)
            {
                Solid solid = new SpatialElementGeometryCalculator(document)
                    .CalculateSpatialElementGeometry(element).GetGeometry();
                AddDownwardTriangles(solid, extent, triangles, ref minHeight, ref maxHeight, false);
            }
            else
            {
                Options options = new Options
                {
                    ComputeReferences = true,
                    IncludeNonVisibleObjects = true,
                    View = view
                };
                foreach (GeometryObject geometryObject in element.get_Geometry(options))
                {
                    if (geometryObject is Solid)
                    {
                        AddDownwardTriangles(geometryObject as Solid, extent, triangles, ref minHeight, ref maxHeight,
                            true);
                    }
                }
            }

            // Origin.Y is subtracted because the axis reorder moves height into Y.
            minHeight = GeometryConversion.ConvertFeetToMetres(minHeight) - extent.Origin.Y;
            maxHeight = GeometryConversion.ConvertFeetToMetres(maxHeight) - extent.Origin.Y;
        }
        catch (Autodesk.Revit.Exceptions.ArgumentException)
        {
        }
        catch (Exception)
        {
            // A Revit ArgumentException is ignored silently, while any other failure logs the
            // element name; in both cases the triangles gathered so far are returned.
            target.SetOutputPath("형상을 읽어오지 못한 요소: " +
                                 element.Name);
        }

        return triangles;
    }

    /// <summary>
    /// Turns each boundary loop of the element into a point list by tessellating its segments and
    /// trimming neighbouring segments so they meet at shared corners.
    /// </summary>
    private static List<List<XYZ>> GetBoundaryLoops(SpatialElement element)
    {
        SpatialElementBoundaryOptions options =
            new SpatialElementBoundaryOptions
            {
                StoreFreeBoundaryFaces = false
            };
        IList<IList<BoundarySegment>> segmentLoops = element.GetBoundarySegments(options);
        List<List<XYZ>> loops = new List<List<XYZ>>();
        foreach (IList<BoundarySegment> segments in segmentLoops)
        {
            List<XYZ> points = new List<XYZ>();
            // Starting with the last two segments as previous and current lets the first pass,
            // with segment 0 as next, close the loop; for 4 segments previous is 2, current is 3,
            // and points are emitted for segments 3, 0, 1, 2. With one segment both indices become
            // 0.
            int previousIndex = segments.Count - 2;
            if (previousIndex < 0)
            {
                previousIndex += segments.Count;
            }

            int currentIndex = segments.Count - 1;
            if (currentIndex < 0)
            {
                currentIndex += segments.Count;
            }

            IList<XYZ> previous = GetSegmentCurve(segments[previousIndex]).Tessellate();
            IList<XYZ> current = GetSegmentCurve(segments[currentIndex]).Tessellate();
            for (int index = 0; index < segments.Count; index++)
            {
                IList<XYZ> next = GetSegmentCurve(segments[index]).Tessellate();
                if (next.Count < 2 || current.Count < 2 || next.Count < 2)
                {
                    continue;
                }

                // Trimming changes current in place, moving its ends to the corner points shared
                // with previous and next.
                TrimCorners(previous, current, next, default(ClipMode));
                if (GetSegmentCurve(segments[index]).IsBound)
                {
                    // Every point of current except its last is added, since that last point
                    // coincides with the start of the following segment.
                    int pointIndex = 0;
                    while (pointIndex < current.Count - 1)
                    {
                        points.Add(current[pointIndex]);
                        pointIndex++;
                    }

                    previous = current;
                    current = next;
                }
            }

            loops.Add(points);
        }

        return loops;
    }

    private static Curve GetSegmentCurve(BoundarySegment segment) => segment.GetCurve();

    /// <summary>
    /// Projects each boundary loop into the extent's 2D frame with the same metre conversion, axis
    /// reorder, origin shift and UV dot products as the triangle path.
    /// </summary>
    private static List<List<Point2D>> GetProjectedBoundaryLoops(SpatialElement element, ExtentManifestWriter extent)
    {
        List<List<XYZ>> loops = GetBoundaryLoops(element);
        List<List<Point2D>> projectedLoops = new List<List<Point2D>>();
        foreach (List<XYZ> loop in loops)
        {
            List<Point2D> projected = new List<Point2D>();
            foreach (XYZ point in loop)
            {
                XYZ converted = GeometryConversion.ConvertFeetToMetres(point);
                converted = new XYZ(converted.Y, converted.Z, converted.X);
                converted -= extent.Origin;
                double u = extent.AxisU.DotProduct(converted);
                double v = extent.AxisV.DotProduct(converted);
                projected.Add(new Point2D(u, v));
            }

            projectedLoops.Add(projected);
        }

        return projectedLoops;
    }

    /// <summary>
    /// Gathers display values for parameters requested in properties, or all parameters when
    /// properties is null, plus the usage, name and number parameters. Parameters without a value,
    /// or whose display value is null, are skipped. Each entry holds the name, display value, unit
    /// name or null, and storage type name.
    /// </summary>
    private static List<StringQuad> GetParameterValues(
        Element element, Dictionary<string, object> properties)
    {
        List<StringQuad> values = new List<StringQuad>();
        foreach (Parameter parameter in element.Parameters)
        {
            string text = parameter.Definition.Name;
            if (properties == null || properties.ContainsKey(text) ||
                text == "Calbedex_Parameter__Usage" ||
                text == "Calbedex_Shard_Name" || text == "Calbedex_Shard_Number")
            {
                if (parameter.HasValue)
                {
                    string text2 = RevitElementHelpers.GetParameterDisplayValue(parameter, element.Document);
                    if (text2 != null)
                    {
                        string text3 = null;
                        try
                        {
                            // A unit name is only recorded for numeric parameters with a defined
                            // display unit; any exception while reading it leaves the unit null
                            // instead of dropping the parameter.
                            if (parameter.StorageType != StorageType.ElementId
                                && parameter.StorageType != StorageType.String &&
                                parameter.DisplayUnitType != DisplayUnitType.DUT_UNDEFINED)
                            {
                                text3 = parameter.DisplayUnitType.ToString();
                            }
                        }
                        catch (Exception)
                        {
                        }

                        values.Add(new StringQuad(text, text2, text3,
                            parameter.StorageType.ToString())
                        );
                    }
                }
            }
        }

        return values;
    }

    /// <summary>
    /// Removes tab characters and returns the text through XmlConvert.VerifyXmlChars, which throws
    /// an XmlException if any character is not valid in XML; null passes through as null.
    /// </summary>
    public static string SanitizeXmlText(string text)
    {
        if (text == null)
        {
            return null;
        }

        text = text.Replace("\t", string.Empty);
        return XmlConvert.VerifyXmlChars(text);
    }

    /// <summary>
    /// Moves current's endpoints onto the points GeometryUtils.RayIntersectionPoint returns for its
    /// first and last edges against its neighbours, using only X and Y and taking Z from the
    /// second-to-last point of the incoming list. Only the default ClipMode is supported. At the
    /// start, with no intersection, previous's end point is inserted before current.
    /// </summary>
    private static void TrimCorners(IList<XYZ> previous, IList<XYZ> current, IList<XYZ> next,
        ClipMode mode)
    {
        if (mode != default(ClipMode))
        {
            throw new NotSupportedException();
        }

        XYZ xyz = previous[previous.Count - 2];
        XYZ end = previous[previous.Count - 1];
        XYZ start = current[0];
        XYZ second = current[1];
        Point2D? intersection = GeometryUtils.RayIntersectionPoint(new Point2D(xyz.X, xyz.Y), new Point2D(end.X, end.Y),
            new Point2D(start.X, start.Y), new Point2D(second.X, second.Y));
        if (!intersection.HasValue)
        {
            current.Insert(0, end);
        }
        else
        {
            current[0] = new XYZ(intersection.Value.X, intersection.Value.Y, xyz.Z);
        }

        // The end is trimmed after the start, so this uses current as already changed above; with
        // no intersection here, current's end is left unchanged.
        xyz = current[current.Count - 2];
        end = current[current.Count - 1];
        start = next[0];
        second = next[1];
        intersection = GeometryUtils.RayIntersectionPoint(new Point2D(xyz.X, xyz.Y), new Point2D(end.X, end.Y),
            new Point2D(start.X, start.Y), new Point2D(second.X, second.Y));
        if (!intersection.HasValue)
        {
            return;
        }

        current[current.Count - 1] = new XYZ(intersection.Value.X,
            intersection.Value.Y, xyz.Z);
    }

    /// <summary>
    /// Adds a Parameter child with name and value attributes for each parameter whose AsString
    /// value is non-empty and whose definition name is not in excludedNames.
    /// </summary>
    private void AddStringParameters(Element element, XElement parent, string[] excludedNames)
    {
        foreach (Parameter parameter in element.Parameters)
        {
            string value = parameter.AsString() != null
                ? parameter.AsString()
                : string.Empty;
            if (value == string.Empty)
            {
                continue;
            }

            if (excludedNames.Contains(parameter.Definition.Name))
            {
                continue;
            }

            XElement parameterElement = new XElement("Parameter");
            parameterElement.SetAttributeValue("name", parameter.Definition.Name);
            parameterElement.SetAttributeValue("value", value);
            parent.Add(parameterElement);
        }
    }
}
