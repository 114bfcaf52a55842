/*
 * Turns Revit rooms and areas into exporter records. ParseRooms and ParseViewAreas walk the
 * elements, skip zero-area ones and gather filtered parameters through GetParameters. Depending on
 * the exporter's mode, they then either triangulate the element's solid into projected triangles
 * with vertical bounds (GetMeshPartsInAutodeskFormat and GetHeight) or trace its boundary loops
 * into 2D polygons (GetPolygons, ComputeBoundaryAdjustments and GetPolygonsInCalbedexFormat). Both
 * geometry paths convert feet to meters, reorder coordinates to (Y, Z, X), subtract the
 * ManifestWriter origin and project onto its axisU and axisV. Skipped elements and failures are
 * reported through exporter.SetOutputPath as looked-up text plus the element name.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

internal sealed class RoomExporter
{
    /// <summary>
    /// Fetch all parameters from the first room found in the current document
    /// </summary>
    public List<Parameter> GetRoomParameters(Document document)
    {
        // The same list object is returned on every path, so callers get an empty list, never
        // null, when there are no rooms.
        List<Parameter> parameters = new List<Parameter>();

        FilteredElementCollector roomCollector = new FilteredElementCollector(document);
        roomCollector.OfCategory(BuiltInCategory.OST_Rooms);

        // Return an empty list if no rooms were found in the project
        if (!roomCollector.Any())
        {
            return parameters;
        }

        Element firstRoom = roomCollector.FirstOrDefault();
        if (firstRoom == null)
        {
            return parameters;
        }

        // Only the first element the collector yields is read, so parameters of other rooms are
        // not merged in, and null entries in its parameter set are dropped.
        foreach (Parameter parameter in firstRoom.Parameters)
        {
            if (parameter != null)
            {
                parameters.Add(parameter);
            }
        }

        return parameters;
    }

    /// <summary>
    /// Returns one (room UniqueId, level UniqueId) pair per room that has a level, leaving out
    /// rooms without a level; any exception during collection or casting yields an empty list
    /// instead of propagating.
    /// </summary>
    public List<Tuple<string, string>> GetRoomTuples(Document document)
    {
        try
        {
            List<Tuple<string, string>> rooms = new List<Tuple<string, string>>();

            FilteredElementCollector roomCollector = new FilteredElementCollector(document);
            roomCollector.OfCategory(BuiltInCategory.OST_Rooms);

            if (roomCollector.Any())
            {
                rooms = roomCollector.Where(element => (element as Room).Level != null)
                    .Select(element => new Tuple<string, string>(element.UniqueId, (element as Room).Level.UniqueId))
                    .ToList();
            }

            return rooms;
        }
        catch (Exception)
        {
            return new List<Tuple<string, string>>();
        }
    }

    /// <summary>
    /// Writes one record per Room in elements and skips elements of any other type; source is
    /// appended to the name in the zero-area report. The exporter's builder picks the geometry:
    /// Upload sends triangulated parts with vertical bounds, HealthReport sends boundary polygons,
    /// and any other value throws NotImplementedException, which ends the loop with the remaining
    /// rooms unwritten.
    /// </summary>
    private static void ParseRooms(Document doc, ManifestWriter transformToXyzMeter, IRoomExporter exporter, string source, IEnumerable<Element> elements)
    {
        foreach (Element element in elements)
        {
            Room room = element as Room;
            if (room == null)
            {
                continue;
            }

            // Room.Area is in square feet, Revit's internal unit, so the linear conversion is
            // applied twice; at 0.3048 m per foot, 100 sq ft becomes 100 × 0.3048 × 0.3048 ≈ 9.29
            // square meters.
            double roomAreaMeters = UnitConverter.FeetToMeters(UnitConverter.FeetToMeters(room.Area));
            // A room whose area is zero gets no record; its name and source are reported instead.
            if (roomAreaMeters == 0)
            {
                exporter.SetOutputPath(ResourceStringLoader.LookupString(1372535632) + room.Name + source);
                continue;
            }

            List<TextPair> properties = new List<TextPair>();
            // Name, number and converted area form the fixed property list; the name and number
            // keys are the same looked-up strings that GetParameters always lets through its
            // filter.
            properties.Add(new TextPair(ResourceStringLoader.LookupString(1372535611), room.Name));
            properties.Add(new TextPair(ResourceStringLoader.LookupString(1372535584), room.Number));
            properties.Add(exporter.AddRoom(ResourceStringLoader.LookupString(1372535571), roomAreaMeters));

            List<ServiceInfo> revitApiParams = GetParameters(room, exporter.GetParameterFilter());
            switch (exporter.GetPrimaryBuilder())
            {
                case ExportMode.Upload:
                    double minZ, maxZ;
                    // No view is passed, so the volume comes from SpatialElementGeometryCalculator
                    // and the winding is not reversed; minZ and maxZ come back in meters relative
                    // to the origin.
                    List<SlotHolder2> parts3DInAutodeskFormat = GetMeshPartsInAutodeskFormat(doc, null, room, transformToXyzMeter, exporter, out minZ, out maxZ);
                    exporter.WriteRoomRecord(room.UniqueId, properties, revitApiParams, parts3DInAutodeskFormat, roomAreaMeters, minZ, maxZ);
                    break;
                case ExportMode.HealthReport:
                    List<List<Vector2>> polygons = GetPolygonsInCalbedexFormat(room, transformToXyzMeter);
                    exporter.WriteRoomRecord(room.UniqueId, properties, revitApiParams, polygons, roomAreaMeters);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }
    }

    /// <summary>
    /// Follows the same flow as ParseRooms for Area elements, but geometry is read as shown in
    /// viewPlan and the mode comes from GetExportMode. The area is checked in Revit's internal
    /// units, so only an exact zero is skipped.
    /// </summary>
    private static void ParseViewAreas(Document doc, IRoomExporter exporter, string source, ManifestWriter transformToXyzMeter, IEnumerable<Element> elements, ViewPlan viewPlan)
    {
        foreach (Element element in elements)
        {
            Area gia = element as Area;
            if (gia == null)
            {
                continue;
            }
            if (gia.Area == 0)
            {
                exporter.SetOutputPath(ResourceStringLoader.LookupString(1372535576) + gia.Name + source);
                continue;
            }

            List<ServiceInfo> revitApiParams = GetParameters(gia, exporter.GetParameterFilter());

            switch (exporter.GetExportMode())
            {
                case ExportMode.Upload:
                    double minZ, maxZ;
                    // Passing viewPlan makes GetHeight reverse the triangle winding; minZ and maxZ
                    // are computed here but not written.
                    List<SlotHolder2> parts3DInAutodeskFormat = GetMeshPartsInAutodeskFormat(doc, viewPlan, gia, transformToXyzMeter, exporter, out minZ, out maxZ);
                    exporter.WriteLinks(gia.UniqueId, revitApiParams, parts3DInAutodeskFormat);
                    break;
                case ExportMode.HealthReport:
                    List<List<Vector2>> polygons = GetPolygonsInCalbedexFormat(gia, transformToXyzMeter);
                    // written records whether the group path ran, so WriteLinks becomes the
                    // fallback for every area that lacks the matching parameter.
                    bool written = false;
                    List<ServiceInfo> matchingParams = revitApiParams
                        .Where(parameter => parameter.Name == ResourceStringLoader.LookupString(1372535648))
                        .ToList();
                    if (matchingParams.Any())
                    {
                        // Grouping applies only when some parameter carrying the looked-up name
                        // has an Address equal to the second looked-up string.
                        if (matchingParams.Select(parameter => parameter.Address).Contains(ResourceStringLoader.LookupString(1372535525)))
                        {
                            exporter.WriteGroups(gia.UniqueId, revitApiParams, polygons);
                            written = true;
                        }
                    }
                    if (!written)
                    {
                        // gia.Area is passed as Revit returns it, without the double conversion
                        // that ParseRooms applies.
                        exporter.WriteLinks(gia.UniqueId, revitApiParams, polygons, gia.Area);
                    }
                    break;
                default:
                    throw new NotImplementedException();
            }
        }
    }

    /// <summary>
    /// Collects the downward-facing triangles of the solid and updates the vertical bounds
    /// </summary>
    /// <param name="solid">The solid to triangulate</param>
    /// <param name="transformToXyzMeter">The local plane the vertices are projected onto</param>
    /// <param name="parts3DInAutodeskFormat">Receives the collected triangles</param>
    /// <param name="minZ">The lowest z-coordinate found so far</param>
    /// <param name="maxZ">The highest z-coordinate found so far</param>
    /// <param name="isCeilingBounded">Whether the triangle orientation is reversed</param>
    private static void GetHeight(Solid solid, ManifestWriter transformToXyzMeter, List<SlotHolder2> parts3DInAutodeskFormat, ref double minZ, ref double maxZ, bool isCeilingBounded)
    {
        // Each face is triangulated on its own, and a face whose triangulation returns null is
        // skipped.
        foreach (Face face in solid.Faces)
        {
            Mesh faceMesh = face.Triangulate();
            if (faceMesh == null)
            {
                continue;
            }

            for (int triangleNumber = 0; triangleNumber < faceMesh.NumTriangles; triangleNumber++)
            {
                MeshTriangle triangle = faceMesh.get_Triangle(triangleNumber);

                var a = triangle.get_Vertex(0);

                XYZ b;
                XYZ c;

                // Swapping the second and third vertices reverses the winding, which flips the
                // cross-product normal, so with isCeilingBounded the test below keeps faces whose
                // Revit normal points up.
                if (isCeilingBounded)
                {
                    b = triangle.get_Vertex(2);
                    c = triangle.get_Vertex(1);
                }
                else
                {
                    b = triangle.get_Vertex(1);
                    c = triangle.get_Vertex(2);
                }

                // The bounds cover every triangle, kept or not, and stay in feet here;
                // GetMeshPartsInAutodeskFormat converts them afterwards.
                minZ = Math.Min(minZ, Math.Min(a.Z, Math.Min(b.Z, c.Z)));
                maxZ = Math.Max(maxZ, Math.Max(a.Z, Math.Max(b.Z, c.Z)));

                // Only triangles facing downwards are kept
                XYZ normal = (b - a).CrossProduct(c - a).Normalize();
                // The -0.99 threshold allows a slight tilt: a unit normal with Z = -0.995 passes,
                // while one with Z = -0.98 does not.
                if (normal.Z < -0.99)
                {
                    // Convert feet to meters and save points in local plane
                    SlotHolder2 part = new SlotHolder2();
                    for (int vertexNumber = 0; vertexNumber < 3; vertexNumber++)
                    {
                        // Vertices are read back in Revit's own order, so the winding swap affects
                        // only the normal test and not the stored triangle.
                        XYZ position = UnitConverter.FeetToMeters(triangle.get_Vertex(vertexNumber));

                        // The reorder to (Y, Z, X) moves Revit's vertical Z into the middle slot,
                        // the same order GetPolygonsInCalbedexFormat uses.
                        position = new XYZ(position.Y, position.Z, position.X);

                        position -= transformToXyzMeter.origin;
                        part.Slots[vertexNumber].U = transformToXyzMeter.axisU.DotProduct(position);
                        part.Slots[vertexNumber].V = transformToXyzMeter.axisV.DotProduct(position);
                    }

                    parts3DInAutodeskFormat.Add(part);
                }
            }
        }
    }

    /// <summary>
    /// Returns the kept triangles; minZ and maxZ start at plus and minus float.MaxValue so that the
    /// first vertex sets both.
    /// </summary>
    private static List<SlotHolder2> GetMeshPartsInAutodeskFormat(Document doc, ViewPlan viewPlan, SpatialElement spatialElement, ManifestWriter transformToXyzMeter, IRoomExporter exporter, out double minZ, out double maxZ)
    {
        minZ = float.MaxValue;
        maxZ = -float.MaxValue;
        List<SlotHolder2> parts3D = new List<SlotHolder2>();
        try
        {
            // Without a view, the element's volume comes from SpatialElementGeometryCalculator;
            // with a view, every Solid in the element's view geometry is scanned with reversed
            // winding.
            if (viewPlan == null)
            {
                Solid roomSolidMesh = new SpatialElementGeometryCalculator(doc).
                    CalculateSpatialElementGeometry(spatialElement).GetGeometry();

                GetHeight(roomSolidMesh, transformToXyzMeter, parts3D, ref minZ, ref maxZ, false);
            }
            else
            {
                // Setting View makes Revit return the geometry as it appears in that plan, and
                // objects that are not visible are included too.
                Options vista = new Options();
                vista.ComputeReferences = true;
                vista.IncludeNonVisibleObjects = true;
                vista.View = viewPlan;

                foreach (GeometryObject obj
                    in spatialElement.get_Geometry(vista))
                {
                    if (obj is Solid)
                        GetHeight(obj as Solid, transformToXyzMeter, parts3D, ref minZ, ref maxZ, true);
                }
            }

            // Convert from Revit's feet to meters
            minZ = UnitConverter.FeetToMeters(minZ) - transformToXyzMeter.origin.Y;
            // Both bounds have the origin's Y subtracted because, after the (Y, Z, X) reorder,
            // that slot holds height. If no triangle was found, the bounds remain derived from
            // plus and minus float.MaxValue.
            maxZ = UnitConverter.FeetToMeters(maxZ) - transformToXyzMeter.origin.Y;
        }
        catch (Autodesk.Revit.Exceptions.ArgumentException)
        {
        }
        catch (Exception)
        {
            // Revit argument errors are swallowed silently, while any other failure is reported
            // with the element name; in both cases the triangles collected before the failure are
            // still returned.
            exporter.SetOutputPath(string.Concat(ResourceStringLoader.LookupString(1372535474), spatialElement.Name));
        }

        return parts3D;
    }

    /// <summary>
    /// Builds one XYZ point list per boundary loop, walking a window of three consecutive segments
    /// so that each segment's tessellation is trimmed to its neighbours before it is emitted.
    /// </summary>
    private static List<List<XYZ>> GetPolygons(SpatialElement roomSolid)
    {
        SpatialElementBoundaryOptions spatialElementBoundaryOptions = new SpatialElementBoundaryOptions();
        spatialElementBoundaryOptions.StoreFreeBoundaryFaces = false;

        IList<IList<BoundarySegment>> boundarySegments =
            roomSolid.GetBoundarySegments(spatialElementBoundaryOptions);

        List<List<XYZ>> polygons = new List<List<XYZ>>();

        foreach (IList<BoundarySegment> loop in boundarySegments)
        {
            List<XYZ> translatedPoints = new List<XYZ>();

            // The window starts with the loop's last two segments. The conditional wraps a
            // negative index, so a one-segment loop uses index 0 for both (1 − 2 + 1 = 0).
            BoundarySegment postLastCurve = loop[loop.Count - 2 >= 0 ? loop.Count - 2 : loop.Count - 2 + loop.Count];
            BoundarySegment previousCurve = loop[loop.Count - 1 >= 0 ? loop.Count - 1 : loop.Count - 1 + loop.Count];
            IList<XYZ> preLastCurvePoints = GetCurve(postLastCurve).Tessellate();
            IList<XYZ> previousCurvePoints = GetCurve(previousCurve).Tessellate();

            // Output lags one segment behind: for segments s0..s3, the pass on s0 emits s3, then
            // s0, s1 and s2 follow, so each segment appears once, starting with the last.
            foreach (BoundarySegment boundarySegment in loop)
            {
                IList<XYZ> boundaryPoints = GetCurve(boundarySegment).Tessellate();

                // Skip truncated polygons
                if (boundaryPoints.Count < 2 || previousCurvePoints.Count < 2 || boundaryPoints.Count < 2)
                    continue;

                // Move the corners onto the intersections with the neighbouring segments
                ComputeBoundaryAdjustments(preLastCurvePoints, previousCurvePoints, boundaryPoints, TessellationMode.Intersect);
                // Only bound curves advance the window; for an unbound curve nothing is emitted
                // and the next segment is adjusted against the same previous pair.
                if (GetCurve(boundarySegment).IsBound)
                {
                    // The last point is dropped because it is the next segment's first point, so
                    // shared corners are not repeated.
                    for (int i = 0; i < previousCurvePoints.Count - 1; i++)
                    {
                        translatedPoints.Add(previousCurvePoints[i]);
                    }

                    preLastCurvePoints = previousCurvePoints;
                    previousCurvePoints = boundaryPoints;
                }
            }

            // A loop whose segments were all skipped still adds an empty list.
            polygons.Add(translatedPoints);
        }

        return polygons;
    }

    private enum TessellationMode
    {
        Intersect
    }

    private static Curve GetCurve(BoundarySegment b)
    {
        BoundarySegment boundarySegment = b;
        Curve curve = boundarySegment.GetCurve();
        return curve;
    }

    /// <summary>
    /// Maps each point with the same transform that GetHeight applies to triangle vertices, so
    /// polygons and mesh parts share one 2D frame; with a zero origin and axisU = (1,0,0), U equals
    /// the point's Revit Y in meters.
    /// </summary>
    private static List<List<Vector2>> GetPolygonsInCalbedexFormat(SpatialElement roomSolid, ManifestWriter transformToXyzMeter)
    {
        List<List<XYZ>> polygonsInAutodeskFormat = GetPolygons(roomSolid);

        List<List<Vector2>> polygons = new List<List<Vector2>>();
        foreach (List<XYZ> polygon in polygonsInAutodeskFormat)
        {
            List<Vector2> polygonInCalbedexFormat = new List<Vector2>();

            foreach (XYZ point in polygon)
            {
                XYZ pointInMeters = UnitConverter.FeetToMeters(point);
                pointInMeters = new XYZ(pointInMeters.Y, pointInMeters.Z, pointInMeters.X);
                pointInMeters -= transformToXyzMeter.origin;
                double x1 = transformToXyzMeter.axisU.DotProduct(pointInMeters);
                double y1 = transformToXyzMeter.axisV.DotProduct(pointInMeters);
                polygonInCalbedexFormat.Add(new Vector2(x1, y1));
            }

            polygons.Add(polygonInCalbedexFormat);
        }

        return polygons;
    }

    /// <summary>
    /// A null selectedParameters keeps every parameter. Otherwise a name must be a key or one of
    /// three looked-up names, which keeps the name, the number and the parameter that
    /// ParseViewAreas checks always present.
    /// </summary>
    private static List<ServiceInfo> GetParameters(Element element, Dictionary<string, object> selectedParameters)
    {
        List<ServiceInfo> parameters = new List<ServiceInfo>();
        foreach (Parameter parameter in element.Parameters)
        {
            string name = parameter.Definition.Name;
            if (selectedParameters != null
                && !selectedParameters.ContainsKey(name)
                && name != ResourceStringLoader.LookupString(1372535648)
                && name != ResourceStringLoader.LookupString(1372535611)
                && name != ResourceStringLoader.LookupString(1372535584))
            {
                continue;
            }

            // Parameters with no value or no display string are dropped rather than written empty.
            if (!parameter.HasValue)
            {
                continue;
            }

            string value = RevitHelpers.GetParameterDisplayValue(parameter, element.Document);
            if (value == null)
            {
                continue;
            }

            string unit = null;
            try
            {
                // Units are looked up only for numeric storage with a real unit. The type-catalog
                // string is parsed to a DisplayUnitType whose enum name becomes the unit, with
                // DUT_UNDEFINED mapped to null, and any exception leaves unit null while keeping
                // the parameter.
                if (parameter.StorageType != StorageType.ElementId
                    && parameter.StorageType != StorageType.String
                    && UnitUtils.IsUnit(parameter.GetUnitTypeId()))
                {
                    TypeCatalogHelper.DisplayUnitType displayUnitType = TypeCatalogHelper.ParseDisplayUnitType(
                        UnitUtils.GetTypeCatalogStringForUnit(parameter.GetUnitTypeId()));
                    unit = displayUnitType != TypeCatalogHelper.DisplayUnitType.DUT_UNDEFINED ? displayUnitType.ToString() : null;
                }
            }
            catch (Exception)
            {
            }

            parameters.Add(new ServiceInfo(name, value, unit, parameter.StorageType.ToString()));
        }

        return parameters;
    }

    /// <summary>
    /// Null passes through. Otherwise the looked-up substring is removed, and
    /// XmlConvert.VerifyXmlChars either returns the text or throws XmlException if it still holds a
    /// character that XML does not allow.
    /// </summary>
    public static string SanitizeXmlString(string text)
    {
        if (text == null)
        {
            return null;
        }

        text = text.Replace(ResourceStringLoader.LookupString(1372535454), string.Empty);
        return XmlConvert.VerifyXmlChars(text);
    }

    /// <summary>
    /// Trims previousCurvePoints in place so its ends meet its neighbours in plan. Intersections
    /// use X and Y only, and Z is taken from the edge being extended; Intersect is the only mode
    /// handled.
    /// </summary>
    private static void ComputeBoundaryAdjustments(IList<XYZ> postLastCurvePoints, IList<XYZ> previousCurvePoints,
        IList<XYZ> boundaryPoints, TessellationMode mode)
    {
        if (mode != TessellationMode.Intersect)
        {
            throw new NotImplementedException();
        }

        XYZ lineStart = postLastCurvePoints[postLastCurvePoints.Count - 2];
        XYZ lineEnd = postLastCurvePoints[postLastCurvePoints.Count - 1];
        XYZ nextStart = previousCurvePoints[0];
        XYZ nextEnd = previousCurvePoints[1];
        Vector2? intersection = PolygonGeometry.IntersectPoint(
            new Vector2(lineStart.X, lineStart.Y), new Vector2(lineEnd.X, lineEnd.Y),
            new Vector2(nextStart.X, nextStart.Y), new Vector2(nextEnd.X, nextEnd.Y));
        // With no intersection at the start, the neighbour's end point is prepended so the outline
        // still connects; otherwise the first point is moved onto the intersection.
        if (!intersection.HasValue)
        {
            previousCurvePoints.Insert(0, lineEnd);
        }
        else
        {
            previousCurvePoints[0] = new XYZ(intersection.Value.X, intersection.Value.Y, lineStart.Z);
        }

        // These indexes are read after any insertion, so they still address the last edge.
        lineStart = previousCurvePoints[previousCurvePoints.Count - 2];
        lineEnd = previousCurvePoints[previousCurvePoints.Count - 1];
        nextStart = boundaryPoints[0];
        nextEnd = boundaryPoints[1];
        intersection = PolygonGeometry.IntersectPoint(
            new Vector2(lineStart.X, lineStart.Y), new Vector2(lineEnd.X, lineEnd.Y),
            new Vector2(nextStart.X, nextStart.Y), new Vector2(nextEnd.X, nextEnd.Y));
        // With no intersection at the end, the last point stays as tessellated.
        if (!intersection.HasValue)
        {
            return;
        }

        previousCurvePoints[previousCurvePoints.Count - 1] = new XYZ(intersection.Value.X, intersection.Value.Y, lineStart.Z);
    }
}
