/*
 * Turns Revit area and room elements into flat 2-D geometry and parameter lists and hands them to
 * an export writer. ExportAreas walks the elements, collects each one's parameter rows, and then,
 * depending on the writer's ExportKind, either builds a triangulated footprint (BuildFootprint,
 * CollectDownwardTriangles, AddPlanGeometry) or boundary polygons (ExtractBoundaryPolygons,
 * BuildAreaPolygons). Every point is projected into the 2-D frame given by a SheetElement's
 * Origin, AxisU and AxisV, plus an extra origin offset. The static calculator is shared state:
 * InitializeCalculator must run before a room without a closed shell reaches BuildFootprint, and
 * DisposeCalculator releases it. XmlReportWriter gathers entries under one root element in memory
 * and writes the file only in SaveReport.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;

internal sealed partial class SpatialGeometryExporter
{
    /// <summary>
    /// Used only by BuildFootprint for rooms that have no closed shell; it is null before
    /// InitializeCalculator and after DisposeCalculator.
    /// </summary>
    private static SpatialElementGeometryCalculator calculator;

    /// <summary>
    /// Binds the shared calculator to the document whose rooms are exported next.
    /// </summary>
    public static void InitializeCalculator(Document document)
    {
        calculator = new SpatialElementGeometryCalculator(document);
    }

    /// <summary>
    /// Calling this twice is harmless, because the second call finds the field null and does
    /// nothing.
    /// </summary>
    public static void DisposeCalculator()
    {
        if (calculator != null)
        {
            calculator.Dispose();
            calculator = null;
        }
    }

    /// <summary>
    /// Elements that are not Area instances are skipped without any message. Zero-area areas only
    /// add a status line. Every other area produces exactly one writer call, chosen by the writer's
    /// export kind.
    /// </summary>
    private static void ExportAreas(IRoomExporter2 fileWriter, string phaseName, SheetElement ifcPoints, IEnumerable<Element> elements, ViewPlan viewPlan, XYZ origin)
    {
        foreach (Element element in elements)
        {
            Area area = element as Area;
            if (area == null)
            {
                continue;
            }

            // An exact zero area writes nothing for the element. The status line joins a resource
            // text, the area name and the phase name.
            if (area.Area == 0)
            {
                fileWriter.AppendStatus(ResourceStringLoader.LookupString(1372535576) + area.Name + phaseName);
                continue;
            }

            var adminData = CollectParameters(area);
            var eqId = area.UniqueId;

            // The writer decides the branch. XmlReportWriter always answers Room, so with that
            // writer only the footprint branch runs.
            switch (fileWriter.ExportKind())
            {
                case ExportMode2.Room:
                    var footPrintPoligons = BuildFootprint(viewPlan, area, ifcPoints, origin, fileWriter, out var minZ, out var maxZ);
                    var level = area.Level;
                    // The area may have no parameter with this built-in id, as CollectParameters
                    // drops parameters that have no value; the text is then null.
                    var height = adminData.Where(d => (int)d.BuiltInParameter == -1006902).Select(d => d.Value).FirstOrDefault();
                    double dHeight;
                    // A missing height gives null here, and TryParse then fails. In both failure
                    // cases only a warning is logged, and the level entry is still written below.
                    if (!double.TryParse(height, out dHeight))
                    {
                        Logger.LogWarning(ResourceStringLoader.LookupString(1372483957) + viewPlan.Name + ResourceStringLoader.LookupString(1372483948) + height + ResourceStringLoader.LookupString(1372527539), null);
                    }
                    else
                    {
                        // A failed check is only reported as a warning. It does not stop the entry
                        // from being written.
                        if (!ValidateHeight(footPrintPoligons, dHeight))
                        {
                            Logger.LogWarning(ResourceStringLoader.LookupString(1372483888) + viewPlan.Name + ResourceStringLoader.LookupString(1372483818) + area.Name, null);
                        }
                    }

                    // The level id is converted to long so the writer can look it up in its
                    // level-name dictionary, and the elevation is passed in meters.
                    fileWriter.WriteLevelEntry(eqId, area.Name, ElementIdExtensions.ToLong(level.Id), UnitConverter.ToMeters(level.ProjectElevation), adminData, footPrintPoligons);

                    break;
                case ExportMode2.Area:
                    List<List<Vector2>> ifcPointsList = BuildAreaPolygons(area, ifcPoints, origin);
                    fileWriter.WriteAreaEntry(eqId, adminData, ifcPointsList, area.Area);
                    break;
            }
        }
    }

    /// <summary>
    /// Sums the signed triangle areas of the footprint, scales the sum by 1000, and accepts the
    /// value when it lies within 5 of the given number. For example, triangles summing to 0.004
    /// give 4; against a value of 7.5 the difference is 3.5, so the result is true. Clockwise
    /// triangles subtract from the sum.
    /// </summary>
    private static bool ValidateHeight(List<TriangleRecord> foorprint, double height)
    {
        var area = foorprint.Sum(triangle => CalculateArea(triangle)) * 1000;

        var typedArea = height; // Area specified in the room parameters
        return Math.Abs(area - typedArea) < 5;
    }

    // Function to calculate the area of a single triangle using the Shoelace formula
    private static double CalculateArea(TriangleRecord triangle)
    {
        // The result is signed: positive for counterclockwise vertices and negative for clockwise
        // ones. For example, (0,0), (1,0), (0,1) gives 0.5 × (0 + 1 × 1 + 0) = 0.5.
        Vertex2D p1 = triangle.points[0];
        Vertex2D p2 = triangle.points[1];
        Vertex2D p3 = triangle.points[2];

        return 0.5 * (p1.X * (p2.Y - p3.Y) + p2.X * (p3.Y - p1.Y) +
            p3.X * (p1.Y - p2.Y));
    }

    /// <summary>
    /// Triangulates every face and widens minZ and maxZ over all vertices, still in Revit internal
    /// units. It keeps only the triangles whose computed normal points almost straight down and
    /// appends them, projected, to the caller's list. Setting invertZSign swaps vertices 1 and 2
    /// for the normal test, which reverses the normal, so upward-facing triangles are kept instead.
    /// The stored points always use the mesh's own vertex order.
    /// </summary>
    private static void CollectDownwardTriangles(Solid material, SheetElement ifcPoints, List<TriangleRecord> triangles, ref double minZ, ref double maxZ, bool invertZSign, XYZ origin)
    {
        foreach (Face face in material.Faces)
        {
            Mesh mesh = face.Triangulate();
            if (mesh == null)
            {
                continue;
            }

            for (int i = 0; i < mesh.NumTriangles; i++)
            {
                MeshTriangle triangle = mesh.get_Triangle(i);

                XYZ p1 = triangle.get_Vertex(0);
                XYZ p2 = invertZSign ? triangle.get_Vertex(2) : triangle.get_Vertex(1);
                XYZ p3 = invertZSign ? triangle.get_Vertex(1) : triangle.get_Vertex(2);

                // The bounds are updated for every triangle, not only the kept ones, so they span
                // the full height of the solid.
                minZ = Math.Min(minZ, Math.Min(p1.Z, Math.Min(p2.Z, p3.Z)));
                maxZ = Math.Max(maxZ, Math.Max(p1.Z, Math.Max(p2.Z, p3.Z)));

                XYZ normal = (p2 - p1).CrossProduct(p3 - p1).Normalize();
                // A threshold of -0.99 accepts normals up to about 8 degrees from straight down,
                // since acos(0.99) is about 8.1 degrees.
                if (normal.Z < -0.99)
                {
                    TriangleRecord newTriangle = new TriangleRecord();

                    for (int j = 0; j < 3; j++)
                    {
                        // Projection: the vertex is converted to meters and reordered as (Y, Z,
                        // X), so Revit's vertical axis becomes the second component. It is then
                        // shifted by minus the sheet origin plus the offset origin, and dotted
                        // with AxisU and AxisV. For example, a vertex of (1, 2, 3) m becomes (2,
                        // 3, 1) before the shift.
                        XYZ vertex = UnitConverter.ToMeters(triangle.get_Vertex(j));

                        var sphPoint = new Vector32(vertex.Y, vertex.Z, vertex.X);
                        sphPoint -= ifcPoints.Origin;
                        sphPoint += new Vector32(origin.X, origin.Y, origin.Z);

                        newTriangle.points[j].X = ifcPoints.AxisU.Dot(sphPoint);
                        newTriangle.points[j].Y = ifcPoints.AxisV.Dot(sphPoint);
                    }

                    triangles.Add(newTriangle);
                }
            }
        }
    }

    /// <summary>
    /// Uses the same projection as CollectDownwardTriangles but keeps every triangle of every face.
    /// It applies no orientation filter and does not track Z bounds.
    /// </summary>
    private static void CollectAllTriangles(Solid material, SheetElement ifcPoints, List<TriangleRecord> triangles, XYZ origin)
    {
        foreach (Face face in material.Faces)
        {
            Mesh mesh = face.Triangulate();
            if (mesh == null)
            {
                continue;
            }

            for (int i = 0; i < mesh.NumTriangles; i++)
            {
                TriangleRecord newTriangle = new TriangleRecord();
                MeshTriangle triangle = mesh.get_Triangle(i);
                for (int j = 0; j < 3; j++)
                {
                    var vertex = UnitConverter.ToMeters(triangle.get_Vertex(j));

                    var sphPoint = new Vector32(vertex.Y, vertex.Z, vertex.X);
                    sphPoint -= ifcPoints.Origin;
                    sphPoint += new Vector32(origin.X, origin.Y, origin.Z);
                    
                    newTriangle.points[j].X = ifcPoints.AxisU.Dot(sphPoint);
                    newTriangle.points[j].Y = ifcPoints.AxisV.Dot(sphPoint);
                }
                triangles.Add(newTriangle);
            }
        }
    }

    /// <summary>
    /// Rooms use their closed shell, split into solids, or else the shared calculator. If triangles
    /// were seen but none faced down, the room falls back to plan-view geometry. Other spatial
    /// elements use the first solid with faces from the plan-view geometry. An ArgumentException
    /// ends the work silently with whatever was collected. An InvalidOperationException triggers a
    /// second attempt that takes its heights from the room's level. Any other exception adds a
    /// status line and an error log entry.
    /// </summary>
    private static List<TriangleRecord> BuildFootprint(ViewPlan plan, SpatialElement area, SheetElement ifcPoints, XYZ origin, IRoomExporter2 fileWriter, out double minZ, out double maxZ)
    {
        // Starting at the float extremes lets the first vertex set both bounds. The check further
        // down uses these extremes to tell whether any triangle was seen.
        minZ = float.MaxValue;
        maxZ = float.MinValue;
        List<TriangleRecord> triangles = new List<TriangleRecord>();
        bool setErr = false;
        try
        {
            if (area is Room)
            {
                var roomGeometry = (area as Room)?.ClosedShell;
                if (roomGeometry != null)
                {
                    // An identity transform keeps the split solids in model coordinates, so the
                    // projection works the same as for the other paths.
                    foreach (var solid in Revit.IFC.Export.Utility.GeometryUtil.GetSplitSolidMeshGeometry(roomGeometry, Transform.Identity).GetSolids())
                    {
                        CollectDownwardTriangles(solid, ifcPoints, triangles, ref minZ, ref maxZ, false, origin);
                    }
                }
                else
                {
                    // This path needs InitializeCalculator to have run. With a null calculator,
                    // the resulting exception lands in the general catch, which adds a status line
                    // and logs the error.
                    Solid spatialElementGeometry = calculator.CalculateSpatialElementGeometry(area).GetGeometry();
                    CollectDownwardTriangles(spatialElementGeometry, ifcPoints, triangles, ref minZ, ref maxZ, false, origin);
                }

                // Triangles were seen (the bounds moved) but none faced down. The plan view's
                // geometry is then added with every triangle kept. Without a plan this fallback is
                // skipped.
                if (plan != null && triangles.Count == 0 && minZ < float.MaxValue && maxZ > float.MinValue)
                {
                    AddPlanGeometry(plan, area, ifcPoints, origin, triangles);
                }
            }
            else
            {
                // Setting View returns the element's geometry as that plan shows it.
                var options = new Options();
                options.ComputeReferences = true;
                options.IncludeNonVisibleObjects = true;
                options.View = plan;

                var geomElement = area.get_Geometry(options);

                Solid firstOrDefault = geomElement == null
                    ? null
                    : geomElement.OfType<Solid>().FirstOrDefault(solid => !solid.Faces.IsEmpty);
                // With no solid that has faces, a warning is logged and an empty list is returned.
                // minZ and maxZ keep their starting extremes.
                if (firstOrDefault == null)
                {
                    Logger.LogWarning(string.Concat(ResourceStringLoader.LookupString(1372483766), area.Name, ResourceStringLoader.LookupString(1372483737)), null);
                    return triangles;
                }

                // invertZSign is true here, so the reversed winding makes this path keep the
                // solid's upward-facing triangles.
                CollectDownwardTriangles(firstOrDefault, ifcPoints, triangles, ref minZ, ref maxZ, true, origin);
            }

            // Applies to the heights the same vertical shift that the projection gives the second
            // component. For example, 10 internal units converted to 3.048, with Origin.Y of 1 and
            // origin.Y of 0, gives 2.048.
            minZ = UnitConverter.ToMeters(minZ) - ifcPoints.Origin.Y + origin.Y;
            maxZ = UnitConverter.ToMeters(maxZ) - ifcPoints.Origin.Y + origin.Y;
        }
        catch (Autodesk.Revit.Exceptions.ArgumentException)
        {
        }
        catch (Autodesk.Revit.Exceptions.InvalidOperationException)
        {
            // Marks the failure so that the plan-view fallback below runs after the catch blocks.
            Logger.LogWarning(string.Concat(ResourceStringLoader.LookupString(1372483667), area.Name, ResourceStringLoader.LookupString(1372483629)), null);
            setErr = true;
        }
        catch (Exception ex1)
        {
            // The triangles gathered before the failure are still returned, and the Z bounds may
            // not have been converted.
            fileWriter.AppendStatus(string.Concat(ResourceStringLoader.LookupString(1372535474), area.Name));
            Logger.LogError(ex1.Message, ex1);
        }

        // If needed, try alternative geometry generation method
        if (setErr)
        {
            // The fallback applies only to rooms when a plan is given. Heights come from the
            // level's elevation plus the base offset, up to the unbounded height. For example,
            // elevation 10, offset 1 and height 9 give 11 to 20 internal units before conversion.
            Room room = area as Room;
            if (room != null && plan != null)
            {
                try
                {
                    double level = room.Level.Elevation + room.BaseOffset;
                    double topLimit = level + room.UnboundedHeight;
                    minZ = UnitConverter.ToMeters(level) - ifcPoints.Origin.Y + origin.Y;
                    maxZ = UnitConverter.ToMeters(topLimit) - ifcPoints.Origin.Y + origin.Y;

                    AddPlanGeometry(plan, room, ifcPoints, origin, triangles);
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex.Message, ex);
                    fileWriter.AppendStatus(string.Concat(ResourceStringLoader.LookupString(1372535474), area.Name));
                }
            }
        }

        return triangles;
    }

    /// <summary>
    /// Appends all triangles of each solid in the element's plan-view geometry to the caller's
    /// list. Non-solid objects are skipped.
    /// </summary>
    private static void AddPlanGeometry(ViewPlan plan, SpatialElement area, SheetElement ifcPoints, XYZ origin, List<TriangleRecord> triangles)
    {
        var options = new Options
        {
            ComputeReferences = true,
            IncludeNonVisibleObjects = true,
            View = plan
        };

        foreach (GeometryObject geomObj in area.get_Geometry(options))
        {
            if (!(geomObj is Solid solid))
            {
                continue;
            }

            CollectAllTriangles(solid, ifcPoints, triangles, origin);
        }
    }

    /// <summary>
    /// Produces one point list per boundary loop; loops with fewer than three segments are dropped.
    /// Each segment's curve is tessellated, and a sliding window of three curves (last, first,
    /// current) is passed to JoinCorners. JoinCorners trims or extends the shared corners, after
    /// which the points of the first curve, minus its end point, are appended.
    /// </summary>
    private static List<List<XYZ>> ExtractBoundaryPolygons(SpatialElement area)
    {
        SpatialElementBoundaryOptions sebo = new SpatialElementBoundaryOptions();
        sebo.StoreFreeBoundaryFaces = false;
        var areaSegmentsList = area.GetBoundarySegments(sebo);

        List<List<XYZ>> polygonsNew = new List<List<XYZ>>();
        
        foreach (var areaSegments in areaSegmentsList)
        {
            if (areaSegments.Count >= 3)
            {
                var areaPolygonNew = new List<XYZ>();

                // Seeding the window with the loop's final two segments means that at i = 0 the
                // window is (second-to-last, last, first segment). The closing corner is therefore
                // joined first, and the last segment's points open the polygon.
                var lastCurvePoints = GetSegmentCurve(areaSegments[areaSegments.Count - 2]).Tessellate();
                var firstCurvePoints = GetSegmentCurve(areaSegments[areaSegments.Count - 1]).Tessellate();

                const CornerJoinMode gapBehaviorStrategy = CornerJoinMode.ReplaceByLine;
                for (int i = 0; i < areaSegments.Count; i++)
                {
                    var currentCurvePoints = GetSegmentCurve(areaSegments[i]).Tessellate();
                    // A segment that tessellates to fewer than two points is skipped entirely, and
                    // the window does not move.
                    if (currentCurvePoints.Count >= 2)
                    {
                        JoinCorners(lastCurvePoints, firstCurvePoints, currentCurvePoints, gapBehaviorStrategy);

                        // Fill the polygon points.
                        if (GetSegmentCurve(areaSegments[i]).IsBound)
                        {
                            // The end point is left out because it coincides with, or was moved
                            // onto, the start of the next segment.
                            for (int j = 0; j < firstCurvePoints.Count - 1; j++)
                            {
                                areaPolygonNew.Add(firstCurvePoints[j]);
                            }

                            // The window advances only for bound curves, so an unbound curve's
                            // points are never emitted.
                            lastCurvePoints = firstCurvePoints;
                            firstCurvePoints = currentCurvePoints;
                        }
                    }
                }
                polygonsNew.Add(areaPolygonNew);
            }
        }
        return polygonsNew;
    }

    private static Curve GetSegmentCurve(BoundarySegment boundarySegment)
    {
        return boundarySegment.GetCurve();
    }

    /// <summary>
    /// Applies the same meter conversion, axis reordering, shift and AxisU/AxisV projection as the
    /// triangle collectors to each boundary point. The output has one list per boundary loop.
    /// </summary>
    private static List<List<Vector2>> BuildAreaPolygons(SpatialElement area, SheetElement ifcPoints, XYZ origin)
    {
        List<List<XYZ>> extractedPoints = ExtractBoundaryPolygons(area);
        var ifcPointsList = new List<List<Vector2>>();

        foreach (var detPointsList in extractedPoints)
        {
            var ifcDetPoints = new List<Vector2>();
            foreach (XYZ p in detPointsList)
            {
                var vertex = UnitConverter.ToMeters(p);
                var sphPoint = new Vector32(vertex.Y, vertex.Z, vertex.X);
                sphPoint -= ifcPoints.Origin;
                sphPoint += new Vector32(origin.X, origin.Y, origin.Z);

                var floatPoints1 = ifcPoints.AxisU.Dot(sphPoint);
                var floatPoints2 = ifcPoints.AxisV.Dot(sphPoint);
                ifcDetPoints.Add(new Vector2(floatPoints1, floatPoints2));
            }

            ifcPointsList.Add(ifcDetPoints);
        }
        return ifcPointsList;
    }

    /// <summary>
    /// Visits parameters in the order given by OrderParametersDescending keyed on the parameter id.
    /// It skips parameters that have no definition or no value, those with a name matching a
    /// resource text, and those whose display value is null. For each remaining parameter it
    /// records the built-in id (INVALID for non-internal definitions) and, for doubles with units,
    /// a unit type text.
    /// </summary>
    private static List<ParameterRow> CollectParameters(Element element)
    {
        var adminDataItems = new List<ParameterRow>();
        foreach (var param in OrderingExtensions.OrderParametersDescending<long>(element.Parameters, x => ElementIdExtensions.ToLong(x.Id)))
        {
            if (param.Definition == null)
            {
                continue;
            }

            string parameterName = param.Definition.Name;
            if (!param.HasValue)
            {
                continue;
            }

            if (parameterName == ResourceStringLoader.LookupString(1372484575))
            {
                continue;
            }

            var parameterValue = RevitHelpers.GetParameterDisplayValue(param, element.Document);
            if (parameterValue == null)
            {
                continue;
            }

            var builtInParameter = BuiltInParameter.INVALID;
            if (param.Definition is InternalDefinition internalDef)
            {
                builtInParameter = internalDef.BuiltInParameter;
            }

            string unitType = null;
            try
            {
                // Any failure while resolving the unit is swallowed, and unitType stays null.
                if (param.StorageType == StorageType.Double && UnitUtils.IsUnit(param.GetUnitTypeId()))
                {
                    unitType = TypeCatalogHelper.ParseCatalogString(UnitUtils.GetTypeCatalogStringForUnit(param.GetUnitTypeId())).ToString();
                }
            }
            catch (Exception)
            {
            }

            // When a name appears again, only the first parameter visited under the chosen
            // ordering is kept. The check is a linear scan over the rows collected so far.
            if (adminDataItems.All(d => d.Name != parameterName))
            {
                adminDataItems.Add(new ParameterRow(parameterName, parameterValue, unitType, param.StorageType.ToString(), builtInParameter));
            }
        }

        return adminDataItems;
    }
    
    /// <summary>
    /// Null passes through unchanged. After one resource-defined substring is removed,
    /// XmlConvert.VerifyXmlChars returns the text, or throws an XmlException if a character is not
    /// allowed in XML.
    /// </summary>
    public static string SanitizeXmlText(string text)
    {
        if (text == null)
        {
            return null;
        }

        text = text.Replace(ResourceStringLoader.LookupString(1372535454), string.Empty);

        return XmlConvert.VerifyXmlChars(text);
    }

    /// <summary>
    /// Edits the first list in place. The final edge of last is intersected with the first edge of
    /// first: with no intersection, last's end point is prepended to first; otherwise first's start
    /// moves to the intersection. The final edge of first is then intersected with current's first
    /// edge, and on success first's end point moves there. Each list needs at least two points.
    /// Only ReplaceByLine does anything.
    /// </summary>
    private static void JoinCorners(IList<XYZ> last, IList<XYZ> first, IList<XYZ> current, CornerJoinMode strategy)
    {
        switch (strategy)
        {
            case CornerJoinMode.ReplaceByLine:
            {
                XYZ lastP1 = last[last.Count - 2];
                XYZ lastP2 = last[last.Count - 1];
                XYZ firstP1 = first[0];
                XYZ firstP2 = first[1];

                Vector2? firstCurveNewEdge =
                            PolygonGeometry.IntersectPoint(
                                new Vector2(lastP1.X, lastP1.Y),
                                new Vector2(lastP2.X, lastP2.Y),
                                new Vector2(firstP1.X, firstP1.Y),
                                new Vector2(firstP2.X, firstP2.Y));

                if (firstCurveNewEdge == null)// Append the firstCurve
                {
                    first.Insert(0, lastP2);
                }
                else // Revise the Head
                {
                    first[0] = new XYZ(firstCurveNewEdge.Value.X, firstCurveNewEdge.Value.Y, lastP1.Z);
                }

                // Indexes are recomputed from first's current count because the insert above may
                // have lengthened it by one.
                lastP1 = first[first.Count - 2];
                lastP2 = first[first.Count - 1];
                firstP1 = current[0];
                firstP2 = current[1];

                Vector2? lastCurveNewEdge =
                            PolygonGeometry.IntersectPoint(
                                new Vector2(lastP1.X, lastP1.Y),
                                new Vector2(lastP2.X, lastP2.Y),
                                new Vector2(firstP1.X, firstP1.Y),
                                new Vector2(firstP2.X, firstP2.Y));

                if (lastCurveNewEdge == null)
                {
                    return;
                }

                // Only first's end moves here. Current's start is adjusted later, when current
                // becomes first in a following call.
                first[first.Count - 1] = new XYZ(lastCurveNewEdge.Value.X, lastCurveNewEdge.Value.Y, lastP1.Z);
            }

            break;
        }
    }

    /// <summary>
    /// Builds an XDocument in memory: level and room entries are appended under one root element,
    /// and nothing reaches disk until SaveReport. Both export-kind methods return Room.
    /// </summary>
    public sealed class XmlReportWriter : IRoomExporter2
    {
        /// <summary>
        /// Accumulates the area of each room entry that WriteRoomEntry actually appends.
        /// </summary>
        private double runningOffset;
        /// <summary>
        /// Counts room entries written by WriteRoomEntry. Level entries are counted separately in
        /// entryCount.
        /// </summary>
        public int ExportedCount;
        private int entryCount;
        internal readonly string outputDirectory;
        internal readonly string outputFileName;
        internal readonly string phaseName;
        internal readonly string designOptionName;
        private string statusText;
        private readonly Dictionary<long, string> levelNames;
        private readonly XDocument document = new XDocument();
        /// <summary>
        /// Created in the field initializer and attached to the document in the constructor, so the
        /// report always has this root.
        /// </summary>
        private readonly XElement rootElement = new XElement(ResourceStringLoader.LookupString(1372562557));

        public XmlReportWriter(string outputDirectory, string outputFileName, string phaseName, Dictionary<long, string> levelNames, string designOptionName)
        {
            this.designOptionName = designOptionName;
            this.outputDirectory = outputDirectory;
            this.outputFileName = outputFileName;
            this.phaseName = phaseName;
            this.levelNames = levelNames;
            document.Add(rootElement);
            SetStatusText(string.Empty);
            ExportedCount = 0;
            SetEntryCount(0);
        }

        public ExportMode2 DefaultExportKind()
        {
            return ExportMode2.Room;
        }

        public ExportMode2 ExportKind()
        {
            return ExportMode2.Room;
        }

        public double RunningOffset()
        {
            return runningOffset;
        }

        public void SetRunningOffset(double value)
        {
            runningOffset = value;
        }

        public int GetEntryCount()
        {
            return entryCount;
        }

        public void SetEntryCount(int value)
        {
            entryCount = value;
        }

        public string StatusText()
        {
            return statusText;
        }

        private void SetStatusText(string value)
        {
            statusText = value;
        }

        public void SetReportAttribute(string name, string value)
        {
            rootElement.SetAttributeValue(name, value);
        }

        public StringPair CreateNumericParameter(string name, double value)
        {
            // The invariant culture keeps the decimal separator the same on every system locale.
            return new StringPair(name, value.ToString(ResourceStringLoader.LookupString(1372558039), CultureInfo.InvariantCulture));
        }

        public void WriteEntry(string uniqueId, List<StringPair> attributes, List<ParameterRow> rows, List<List<Vector2>> polygons, double area)
        {
        }

        public void AppendStatus(string text)
        {
            // Each call appends the text plus a resource-defined separator, so the status text
            // only ever grows.
            SetStatusText(StatusText() + text + ResourceStringLoader.LookupString(1372535153));
        }

        /// <summary>
        /// Nothing is written when there are no triangles. If a phase name is set, rooms from
        /// another phase are dropped. If a design option name is set, rooms outside that option are
        /// dropped. An exception raised while checking these filters is only traced, and the room
        /// is then written anyway.
        /// </summary>
        public void WriteRoomEntry(Room room, string uniqueId, List<StringPair> attributes, List<ParameterRow> rows, List<TriangleRecord> triangles, double area, double minZ, double maxZ)
        {
            if (triangles.Count == 0)
            {
                return;
            }

            try
            {
                if (phaseName != null)
                {
                    // Rooms without this parameter, or with an invalid id in it, pass the phase
                    // filter.
                    Parameter phaseParameter = room.get_Parameter((BuiltInParameter)(-1012113));
                    if (phaseParameter != null && phaseParameter.AsElementId() != ElementId.InvalidElementId)
                    {
                        Phase phase = room.Document.GetElement(phaseParameter.AsElementId()) as Phase;
                        if (phase != null && phase.Name != phaseName)
                        {
                            return;
                        }
                    }
                }

                if (designOptionName != null)
                {
                    // When an option name is given, rooms with no design option are excluded.
                    if (room.DesignOption == null)
                    {
                        return;
                    }

                    Parameter optionParameter = room.get_Parameter((BuiltInParameter)(-1013201));
                    if (optionParameter != null && optionParameter.AsElementId() == ElementId.InvalidElementId)
                    {
                        return;
                    }

                    DesignOption designOption = room.Document.GetElement(optionParameter.AsElementId()) as DesignOption;
                    if (designOption != null && !designOption.Name.Equals(designOptionName))
                    {
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogTrace(ResourceStringLoader.LookupString(1372479908), ex);
            }

            XElement roomElement = new XElement(ResourceStringLoader.LookupString(1372479843));
            roomElement.SetAttributeValue(ResourceStringLoader.LookupString(1372479848), uniqueId);
            // Heights are formatted with UnitConverter.NumberFormat, whereas triangle coordinates
            // use the invariant culture.
            roomElement.SetAttributeValue(ResourceStringLoader.LookupString(1372479838), minZ.ToString(ResourceStringLoader.LookupString(1372481774), UnitConverter.NumberFormat));
            roomElement.SetAttributeValue(ResourceStringLoader.LookupString(1372479795), maxZ.ToString(ResourceStringLoader.LookupString(1372481774), UnitConverter.NumberFormat));
            foreach (StringPair pair in attributes)
            {
                string name = RevitHelpers.SanitizeXmlText(pair.First);
                string value = RevitHelpers.SanitizeXmlText(pair.Second);
                // XElement.SetAttributeValue replaces an existing attribute of the same name and
                // removes it when the value is null.
                roomElement.SetAttributeValue(name, value);
            }

            roomElement.Add(CreateTriangleElement(triangles));
            // Rows with a null or empty value produce no parameter element.
            foreach (ParameterRow row in rows.Where(r => r.Value != null && r.Value.Length != 0))
            {
                XElement parameterElement = new XElement(ResourceStringLoader.LookupString(1372464474));
                parameterElement.SetAttributeValue(ResourceStringLoader.LookupString(1372535611), RevitHelpers.SanitizeXmlText(row.Name));
                parameterElement.SetAttributeValue(ResourceStringLoader.LookupString(1372533177), RevitHelpers.SanitizeXmlText(row.Value));
                if (row.UnitType != null)
                {
                    parameterElement.SetAttributeValue(ResourceStringLoader.LookupString(1372527233), RevitHelpers.SanitizeXmlText(row.UnitType));
                }

                roomElement.Add(parameterElement);
            }

            rootElement.Add(roomElement);
            // The area and the count are updated only after the element is attached, so rooms that
            // were filtered out are not counted.
            SetRunningOffset(RunningOffset() + area);
            ExportedCount++;
        }

        /// <summary>
        /// Flattens all triangles into one attribute string. Each vertex is written as x, a
        /// separator and y, followed by a terminator; for example, two triangles give six
        /// coordinate pairs.
        /// </summary>
        private XElement CreateTriangleElement(List<TriangleRecord> triangles)
        {
            StringBuilder builder = new StringBuilder();
            foreach (TriangleRecord triangle in triangles)
            {
                for (int i = 0; i < 3; i++)
                {
                    double x = triangle.points[i].X;
                    double y = triangle.points[i].Y;
                    builder.Append(x.ToString(ResourceStringLoader.LookupString(1372558039), CultureInfo.InvariantCulture) + ResourceStringLoader.LookupString(1372572720) + y.ToString(ResourceStringLoader.LookupString(1372558039), CultureInfo.InvariantCulture) + ResourceStringLoader.LookupString(1372535064));
                }
            }

            XElement element = new XElement(ResourceStringLoader.LookupString(1372479776));
            element.SetAttributeValue(ResourceStringLoader.LookupString(1372479760), builder.ToString());
            return element;
        }

        public void WriteAreaEntry(string uniqueId, List<ParameterRow> rows, List<List<Vector2>> polygons, double area)
        {
        }

        /// <summary>
        /// A missing or null level name becomes an empty string. The entry is built before the
        /// triangle check, but it is attached and counted only when triangles exist.
        /// </summary>
        public void WriteLevelEntry(string uniqueId, string name, long levelId, double elevation, List<ParameterRow> rows, List<TriangleRecord> triangles)
        {
            string levelName;
            if (!levelNames.TryGetValue(levelId, out levelName) || levelName == null)
            {
                levelName = string.Empty;
            }

            XElement entry = new XElement(ResourceStringLoader.LookupString(1372479747));
            entry.SetAttributeValue(ResourceStringLoader.LookupString(1372479848), uniqueId);
            entry.SetAttributeValue(ResourceStringLoader.LookupString(1372479731), levelName);
            entry.SetAttributeValue(ResourceStringLoader.LookupString(1372479716), elevation.ToString(ResourceStringLoader.LookupString(1372481774), UnitConverter.NumberFormat));
            entry.SetAttributeValue(ResourceStringLoader.LookupString(1372535611), RevitHelpers.SanitizeXmlText(name));
            if (triangles.Count == 0)
            {
                return;
            }

            entry.Add(CreateTriangleElement(triangles));
            rootElement.Add(entry);
            SetEntryCount(GetEntryCount() + 1);
        }

        /// <summary>
        /// Saves to the combined directory and file name, replacing any file already there. The
        /// returned item always carries a count of 1, whatever the number of entries.
        /// </summary>
        public NumberedItem SaveReport()
        {
            document.Save(Path.Combine(outputDirectory, outputFileName));
            return new NumberedItem(outputFileName, 1);
        }
    }
}
