/*
 * Turns Revit areas and rooms into flat geometry for an exporter: either triangles of the
 * downward-facing faces or tessellated boundary outlines in a 2D frame, plus a filtered list of
 * parameter descriptors. ValidateBoundaries drives the flow for each Area element. It chooses
 * triangles or outlines by the exporter's secondary output mode and passes the result to
 * ExportSheet. Every 3D point goes through one mapping: feet to meters, axes reordered so Revit's
 * Z becomes the second component, shifted by the frame origin and the offset, then projected onto
 * the frame's two basis vectors. A static geometry calculator is shared by all calls and is used
 * only for rooms without a closed shell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Revit.IFC.Export.Utility;

/// <summary>
/// Utility class to perform math calculations and geometry manipulations.
/// </summary>
public static class RoomGeometryHelper
{
    /// <summary>
    /// Set by InitializeCalculator and read only on the room path of GetAreaTriangles when a room
    /// has no closed shell. While it is null that path throws, and the general catch there logs the
    /// error and renames the target.
    /// </summary>
    static SpatialElementGeometryCalculator spatialCalc = null;

    public static void InitializeCalculator(Document doc)
    {
        spatialCalc = new SpatialElementGeometryCalculator(doc);
    }

    public static void DisposeCalculator()
    {
        // Resetting the field to null makes a repeat call do nothing.
        if (spatialCalc != null)
        {
            spatialCalc.Dispose();
            spatialCalc = null;
        }
    }

    static private void ValidateBoundaries(IRevitExporter exporter, string message, RangeXmlWriter frame, IEnumerable<Element> eles, ViewPlan vp, XYZ offset)
    {
        foreach (Element ele in eles)
        {
            // Only Area elements are processed; any other element in eles is skipped.
            Area a = ele as Area;
            if (a == null)
                continue;
            // An area below double.Epsilon is reported through RenameTarget with the message
            // appended, and nothing is exported for it.
            if (Math.Abs(a.Area) < double.Epsilon)
            {
                exporter.RenameTarget(StringTable.Get(1874119988) + a.Name + message);
                continue;
            }
            // Keeps only parameters named in the exporter's property dictionary, or all of them
            // when that dictionary is null.
            List<ParameterDescriptor> parameters = GetParameters(a, exporter.GetProperties());
            OutputMode mode = exporter.GetSecondaryGeometry();
            switch (mode)
            {
                case OutputMode.Triangles:
                    {
                        // minZ and maxZ are filled here but not used in this method.
                        List<ItemHolder> triangles = GetAreaTriangles(vp, a, frame, offset, exporter, out double minZ, out double maxZ);
                        Level level = a.Level;
                        // The descriptor list may have no entry with this parameter id, for
                        // example when the property filter leaves it out; the text is then null.
                        string areaText = parameters.FirstOrDefault(x => (long)x.ParameterId == -1006902L).Label;
                        // The area check runs only when the label parses as a number. A label that
                        // is missing or does not parse is logged as a warning. In both cases the
                        // sheet is still exported.
                        if (!double.TryParse(areaText, out double areaValue))
                            FileLogger.Warn($"{StringTable.Get(1874167744)}{vp.Name}{StringTable.Get(1874167783)}{areaText}{StringTable.Get(1874128287)}", null);
                        else if (!MatchesArea(triangles, areaValue))
                            FileLogger.Warn(StringTable.Get(1874167683) + vp.Name + StringTable.Get(1874167661) + a.Name, null);
                        // The level elevation is converted from feet to meters, and the level id
                        // is passed as a long.
                        exporter.ExportSheet(a.UniqueId, a.Name, ElementIdExtensions.ToLong(level.Id), UnitConversion.FeetToMeters(level.ProjectElevation), parameters, triangles);
                        break;
                    }
                case OutputMode.Outlines:
                    {
                        List<List<Vector2>> loops = GetBoundaryLoops(a, frame, offset);
                        // a.Area is passed as Revit reports it; this code does no unit conversion
                        // on it.
                        exporter.ExportSheet(a.UniqueId, parameters, loops, a.Area);
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Sums the signed triangle areas, scales the sum by 1000 and accepts an absolute difference
    /// under 5. Example: triangles summing to 0.012 give 12; against an expected 14 the gap is 2,
    /// so it matches, and against 20 it does not.
    /// </summary>
    private static bool MatchesArea(List<ItemHolder> triangles, double expectedArea)
    {
        double area = triangles.Select(t => GetTriangleArea(t)).Sum() * 1000d;
        return Math.Abs(area - expectedArea) < 5d;
    }

    /// <summary>
    /// Signed area from the shoelace formula on X and Y: positive for counter-clockwise vertex
    /// order, negative for clockwise. For (0,0), (1,0), (0,1) it gives 0.5 * (0*(0-1) + 1*(1-0) +
    /// 0*(0-0)) = 0.5.
    /// </summary>
    private static double GetTriangleArea(ItemHolder triangle)
    {
        Vector2D3 a = triangle.Items[0];
        Vector2D3 b = triangle.Items[1];
        Vector2D3 c = triangle.Items[2];
        return 0.5 * (a.X * (b.Y - c.Y) + b.X * (c.Y - a.Y) + c.X * (a.Y - b.Y));
    }

    /// <summary>
    /// Keeps only triangles whose unit normal points down, while widening minZ and maxZ in feet
    /// with the vertices of every triangle, whether kept or not. flipped swaps vertices 1 and 2 for
    /// the normal test. That negates the normal, so faces pointing up pass instead.
    /// </summary>
    private static void GetSolid(Solid s, RangeXmlWriter frame, List<ItemHolder> triangles, ref double minZ, ref double maxZ, bool flipped, XYZ offset)
    {
        foreach (Face face in s.Faces)
        {
            Mesh mesh = face.Triangulate();
            if (mesh == null)
                continue;
            for (int i = 0; i < mesh.NumTriangles; i++)
            {
                MeshTriangle triangle = mesh.get_Triangle(i);
                XYZ v0 = triangle.get_Vertex(0);
                XYZ v1;
                XYZ v2;
                if (flipped)
                {
                    v1 = triangle.get_Vertex(2);
                    v2 = triangle.get_Vertex(1);
                }
                else
                {
                    v1 = triangle.get_Vertex(1);
                    v2 = triangle.get_Vertex(2);
                }
                minZ = Math.Min(minZ, Math.Min(v0.Z, Math.Min(v1.Z, v2.Z)));
                maxZ = Math.Max(maxZ, Math.Max(v0.Z, Math.Max(v1.Z, v2.Z)));
                // The cross product of two edges gives the face normal. After normalizing, Z <
                // -0.99 keeps faces within about 8 degrees of straight down.
                if ((v1 - v0).CrossProduct(v2 - v0).Normalize().Z < -0.99)
                {
                    ItemHolder holder = new ItemHolder();
                    for (int j = 0; j < 3; j++)
                    {
                        // The stored vertices are read in the mesh's own order, j = 0 to 2,
                        // whatever the value of flipped.
                        XYZ point = UnitConversion.FeetToMeters(triangle.get_Vertex(j));
                        // Reorders (X, Y, Z) to (Y, Z, X) so Revit's vertical axis becomes the
                        // second component; for example (1, 2, 3) becomes (2, 3, 1). The origin
                        // and the offset are applied in this reordered space before the
                        // projection.
                        point = new XYZ(point.Y, point.Z, point.X);
                        point -= frame.Origin;
                        point += offset;
                        holder.Items[j].X = frame.BasisX.DotProduct(point);
                        holder.Items[j].Y = frame.BasisY.DotProduct(point);
                    }
                    triangles.Add(holder);
                }
            }
        }
    }

    /// <summary>
    /// Uses the same point mapping as GetSolid but keeps every triangle of every face, with no
    /// normal test and no Z tracking.
    /// </summary>
    private static void AddAllTriangles(Solid s, RangeXmlWriter frame, List<ItemHolder> triangles, XYZ offset)
    {
        foreach (Face face in s.Faces)
        {
            Mesh mesh = face.Triangulate();
            if (mesh == null)
                continue;
            for (int i = 0; i < mesh.NumTriangles; i++)
            {
                MeshTriangle triangle = mesh.get_Triangle(i);
                ItemHolder holder = new ItemHolder();
                for (int j = 0; j < 3; j++)
                {
                    XYZ point = UnitConversion.FeetToMeters(triangle.get_Vertex(j));
                    point = new XYZ(point.Y, point.Z, point.X);
                    point -= frame.Origin;
                    point += offset;
                    holder.Items[j].X = frame.BasisX.DotProduct(point);
                    holder.Items[j].Y = frame.BasisY.DotProduct(point);
                }
                triangles.Add(holder);
            }
        }
    }

    /// <summary>
    /// Rooms use their closed shell, split into solids, or the shared calculator. Other spatial
    /// elements use the first non-empty solid of their geometry in vp, with flipped winding. An
    /// exception ends collection early, and the triangles gathered so far are returned.
    /// </summary>
    private static List<ItemHolder> GetAreaTriangles(ViewPlan vp, SpatialElement element, RangeXmlWriter frame, XYZ offset, IRevitExporter exporter, out double minZ, out double maxZ)
    {
        // Starting at the float extremes lets the first vertex replace both bounds; if no vertex
        // is visited they keep these values.
        minZ = float.MaxValue;
        maxZ = -float.MaxValue;
        List<ItemHolder> triangles = new List<ItemHolder>();
        bool useViewGeometry = false;
        Room room = element as Room;
        try
        {
            if (room != null)
            {
                GeometryElement closedShell = room.ClosedShell;
                if (closedShell != null)
                {
                    foreach (Solid solid in GeometryUtil.GetSplitSolidMeshGeometry(closedShell, Transform.Identity).GetSolids())
                        GetSolid(solid, frame, triangles, ref minZ, ref maxZ, false, offset);
                }
                else
                {
                    Solid solid = spatialCalc.CalculateSpatialElementGeometry(room).GetGeometry();
                    GetSolid(solid, frame, triangles, ref minZ, ref maxZ, false, offset);
                }
                // Vertices were visited but none faced down, so the method falls back to every
                // triangle of the room's geometry in the view.
                if (vp != null && triangles.Count == 0 && minZ < float.MaxValue && maxZ > -float.MaxValue)
                    AddViewGeometryTriangles(vp, room, frame, offset, triangles);
            }
            else
            {
                Options options = new Options() { ComputeReferences = true, IncludeNonVisibleObjects = true, View = vp };
                GeometryElement geometry = element.get_Geometry(options);
                Solid solid = geometry?.OfType<Solid>().FirstOrDefault(x => !x.Faces.IsEmpty);
                // Without a solid a warning is logged and an empty list is returned, with minZ and
                // maxZ still at their starting extremes.
                if (solid == null)
                {
                    FileLogger.Warn(string.Concat(StringTable.Get(1874167553), element.Name, StringTable.Get(1874167516)), null);
                    return triangles;
                }
                GetSolid(solid, frame, triangles, ref minZ, ref maxZ, true, offset);
            }
            // The bound maps like a point's second component after the axis reorder: meters, minus
            // the frame origin's Y, plus the offset's Y. Example: 10 ft is 3.048 m; with origin Y
            // 1 and offset Y 0.5 it becomes 2.548.
            minZ = UnitConversion.FeetToMeters(minZ) - frame.Origin.Y + offset.Y;
            maxZ = UnitConversion.FeetToMeters(maxZ) - frame.Origin.Y + offset.Y;
        }
        catch (Autodesk.Revit.Exceptions.ArgumentException)
        {
        }
        catch (Autodesk.Revit.Exceptions.InvalidOperationException)
        {
            // Only this failure switches to view geometry. An ArgumentException is ignored and
            // other exceptions rename the target; in both cases minZ and maxZ keep whatever values
            // they had.
            FileLogger.Warn(string.Concat(StringTable.Get(1874167526), element.Name, StringTable.Get(1874167464)), null);
            useViewGeometry = true;
        }
        catch (Exception ex)
        {
            exporter.RenameTarget(string.Concat(StringTable.Get(1874119838), element.Name));
            FileLogger.Error(string.Concat(StringTable.Get(1874167360), element.Name), ex);
        }
        // The fallback applies only to rooms with a view; for an Area or a null vp the list is
        // returned unchanged.
        if (useViewGeometry)
        {
            if (room != null && vp != null)
            {
                try
                {
                    // Both bounds are in feet before conversion: the level elevation plus the base
                    // offset, and that value plus the unbounded height.
                    double bottom = room.Level.Elevation + room.BaseOffset;
                    double top = bottom + room.UnboundedHeight;
                    minZ = UnitConversion.FeetToMeters(bottom) - frame.Origin.Y + offset.Y;
                    maxZ = UnitConversion.FeetToMeters(top) - frame.Origin.Y + offset.Y;
                    AddViewGeometryTriangles(vp, room, frame, offset, triangles);
                }
                catch (Exception ex)
                {
                    FileLogger.Error(ex.Message, ex);
                    exporter.RenameTarget(string.Concat(StringTable.Get(1874119838), element.Name));
                }
            }
        }
        return triangles;
    }

    private static void AddViewGeometryTriangles(ViewPlan vp, SpatialElement element, RangeXmlWriter frame, XYZ offset, List<ItemHolder> triangles)
    {
        Options options = new Options() { ComputeReferences = true, IncludeNonVisibleObjects = true, View = vp };
        // Only solids at the top level of the element's view geometry are used; other geometry
        // objects, including instances, are skipped.
        foreach (GeometryObject obj in element.get_Geometry(options))
        {
            if (obj is Solid solid)
                AddAllTriangles(solid, frame, triangles, offset);
        }
    }

    /// <summary>
    /// Builds one point polyline in feet per boundary loop by sliding a window of three segments
    /// (previous, current, next) around the loop. The window starts on the last two segments, so
    /// with segments A, B, C the output order is C, A, B. Each run leaves out current's final
    /// point, because the next run begins at that joint or is bridged from it.
    /// </summary>
    private static List<List<XYZ>> GetBoundaryLoops(SpatialElement element)
    {
        SpatialElementBoundaryOptions options = new SpatialElementBoundaryOptions();
        options.StoreFreeBoundaryFaces = false;
        IList<IList<BoundarySegment>> segmentLoops = element.GetBoundarySegments(options);
        List<List<XYZ>> loops = new List<List<XYZ>>();
        foreach (IList<BoundarySegment> segments in segmentLoops)
        {
            // Loops with fewer than three segments are left out of the result.
            if (segments.Count < 3)
                continue;
            List<XYZ> loop = new List<XYZ>();
            IList<XYZ> previous = GetSegmentCurve(segments[segments.Count - 2]).Tessellate();
            IList<XYZ> current = GetSegmentCurve(segments[segments.Count - 1]).Tessellate();
            for (int i = 0; i < segments.Count; i++)
            {
                IList<XYZ> next = GetSegmentCurve(segments[i]).Tessellate();
                // A segment that tessellates to fewer than two points has no edge to trim against.
                // It is skipped and the window does not move.
                if (next.Count < 2)
                    continue;
                TrimSegmentJoints(previous, current, next);
                // The window advances only for bound curves. For an unbound curve nothing is
                // emitted, although TrimSegmentJoints has already adjusted current.
                if (GetSegmentCurve(segments[i]).IsBound)
                {
                    for (int j = 0; j < current.Count - 1; j++)
                        loop.Add(current[j]);
                    previous = current;
                    current = next;
                }
            }
            // A loop is still added when every segment was skipped, and it is then empty.
            loops.Add(loop);
        }
        return loops;
    }

    private static Curve GetSegmentCurve(BoundarySegment segment)
    {
        return segment.GetCurve();
    }

    /// <summary>
    /// Applies the same feet-to-meters conversion, axis reorder and frame projection as the
    /// triangle paths to each boundary point, keeping the order of loops and points.
    /// </summary>
    private static List<List<Vector2>> GetBoundaryLoops(SpatialElement element, RangeXmlWriter frame, XYZ offset)
    {
        List<List<XYZ>> loops = GetBoundaryLoops(element);
        List<List<Vector2>> result = new List<List<Vector2>>();
        foreach (List<XYZ> loop in loops)
        {
            List<Vector2> points = new List<Vector2>();
            foreach (XYZ xyz in loop)
            {
                XYZ point = UnitConversion.FeetToMeters(xyz);
                point = new XYZ(point.Y, point.Z, point.X);
                point -= frame.Origin;
                point += offset;
                double x = frame.BasisX.DotProduct(point);
                double y = frame.BasisY.DotProduct(point);
                points.Add(new Vector2(x, y));
            }
            result.Add(points);
        }
        return result;
    }

    /// <summary>
    /// Walks the parameters in ascending id order. It keeps those that have a definition, a value
    /// and a non-null display value, whose name is in dic when dic is given, and that are not named
    /// Design Option. When two parameters share a name, the one with the lower id wins.
    /// </summary>
    private static List<ParameterDescriptor> GetParameters(Element element, Dictionary<string, object> dic)
    {
        List<ParameterDescriptor> lst = new List<ParameterDescriptor>();
        foreach (Parameter p in ParameterExtensions.OrderParametersBy(element.Parameters, x => ElementIdExtensions.ToLong(x.Id)))
        {
            if (p.Definition == null)
                continue;
            string name = p.Definition.Name;
            if (dic != null && !dic.ContainsKey(name))
                continue;
            if (!p.HasValue)
                continue;
            if (name == "Design Option")
                continue;
            string val = RevitDocumentHelpers.GetParameterDisplayValue(p, element.Document);
            if (val == null)
                continue;
            // A definition that is not an InternalDefinition keeps INVALID.
            BuiltInParameter bip = BuiltInParameter.INVALID;
            if (p.Definition is InternalDefinition internalDefinition)
                bip = internalDefinition.BuiltInParameter;
            string unit = null;
            // A unit symbol is looked up only for double values with a unit type. A lookup failure
            // is traced, and the unit stays null.
            try
            {
                if (p.StorageType == StorageType.Double && UnitUtils.IsUnit(p.GetUnitTypeId()))
                {
                    unit = UnitHelper.GetUnitSymbol(UnitUtils.GetTypeCatalogStringForUnit(p.GetUnitTypeId())).ToString();
                }
            }
            catch (Exception ex)
            {
                FileLogger.Trace(StringTable.Get(1874167307), ex);
            }
            if (lst.All(x => x.Name != name))
                lst.Add(new ParameterDescriptor(name, val, unit, p.StorageType.ToString(), bip));
        }
        return lst;
    }

    public static string StripInvalidXmlChars(string text)
    {
        // Null input is returned as null.
        if (text == null)
            return null;
        text = text.Replace(StringTable.Get(1874119858), string.Empty);
        // XmlConvert.VerifyXmlChars returns the text unchanged when every character is valid in
        // XML and throws XmlException otherwise.
        return XmlConvert.VerifyXmlChars(text);
    }

    /// <summary>
    /// Edits current in place so it meets its neighbours in plan, using only X and Y, and needs at
    /// least two points in each list. When previous's last edge and current's first edge intersect,
    /// current's first point moves to the crossing and takes the Z of previous's second-to-last
    /// point. With no crossing, previous's end point is inserted in front of current as a bridge.
    /// </summary>
    private static void TrimSegmentJoints(IList<XYZ> previous, IList<XYZ> current, IList<XYZ> next)
    {
        XYZ start = previous[previous.Count - 2];
        XYZ end = previous[previous.Count - 1];
        XYZ otherStart = current[0];
        XYZ otherEnd = current[1];
        Vector2? intersection = Geometry2D.SegmentIntersection(new Vector2(start.X, start.Y), new Vector2(end.X, end.Y), new Vector2(otherStart.X, otherStart.Y), new Vector2(otherEnd.X, otherEnd.Y));
        if (!intersection.HasValue)
            current.Insert(0, end);
        else
            current[0] = new XYZ(intersection.Value.X, intersection.Value.Y, start.Z);

        // Current's last edge is then tested against next's first edge. current's last point moves
        // to any crossing and is otherwise left alone, and previous and next are never changed.
        start = current[current.Count - 2];
        end = current[current.Count - 1];
        otherStart = next[0];
        otherEnd = next[1];
        intersection = Geometry2D.SegmentIntersection(new Vector2(start.X, start.Y), new Vector2(end.X, end.Y), new Vector2(otherStart.X, otherStart.Y), new Vector2(otherEnd.X, otherEnd.Y));
        if (!intersection.HasValue)
            return;
        current[current.Count - 1] = new XYZ(intersection.Value.X, intersection.Value.Y, start.Z);
    }
}
