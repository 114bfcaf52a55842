/*
 * Turns the areas of every non-template plan view into triangulated floor outlines and hands them
 * to an ISpaceExporter, with XmlRoomWriter as the XML implementation of that exporter.
 * ExportAreaPlans collects areas per plan and feeds processElementsMainLoop, which reads each
 * area's parameters and then asks the writer which geometry mode to build. In the UnboundedHeight
 * mode, getRoomGeometry3d gathers mesh triangles and heights, with fallback paths when the main
 * geometry gives no floor or throws. In the UnboundedPlusOpenings mode, getFloorPolygon turns the
 * boundary segments into closed point loops. A static SpatialElementGeometryCalculator is shared
 * by all calls and lives between Initialize and Release.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Revit.IFC.Export.Utility;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

/// <summary>
/// Static exporter whose only state is the shared geometry calculator; XmlRoomWriter is nested here
/// as the writer that collects the exported XML.
/// </summary>
internal sealed class RoomExporter
{
    /// <summary>
    /// Set by Initialize and cleared by Release. The Room branch of getRoomGeometry3d needs it when
    /// a room has no ClosedShell, so Initialize must run before that branch is reached.
    /// </summary>
    private static SpatialElementGeometryCalculator spatialGeomCalculator;

    /// <summary>
    /// Binds the calculator to one document; calling it again replaces the reference without
    /// disposing the previous calculator.
    /// </summary>
    public static void Initialize(Document doc) {
        spatialGeomCalculator = new SpatialElementGeometryCalculator(doc);
    }
    /// <summary>
    /// Disposes the calculator if one exists and nulls it, so calling it twice or before Initialize
    /// does nothing.
    /// </summary>
    public static void Release(){
        spatialGeomCalculator?.Dispose();
        spatialGeomCalculator = null;
    }

    /// <summary>
    /// The room export's entry: the areas of every area plan go through the main loop, laid out
    /// in plan as the grids are (Revit Y first, then minus X, both in metres and moved by origin).
    /// </summary>
    public static void ExportAreaPlans(Document document, ISpaceExporter writer, XYZ origin)
    {
        // Placement with a zero origin; its two direction vectors become the plan axes through the
        // Dimensions and Resolution dot products in the triangle and polygon helpers.
        var placement = new ElementPlacement(string.Empty, null, null, Vector32.Zero(), new Vector32(1, 0, 0), new Vector32(0, 0, -1), null);
        // The list of plans is materialised first; each plan then gets a view-scoped collector, so
        // only the areas visible in that plan are processed, and the plan name in parentheses is
        // appended to log messages.
        foreach (ViewPlan plan in new FilteredElementCollector(document).OfClass(typeof(ViewPlan)).Cast<ViewPlan>().Where(plan => !plan.IsTemplate).ToList())
            processElementsMainLoop(writer, " (" + plan.Name + ")", placement, new FilteredElementCollector(document, plan.Id).OfCategory(BuiltInCategory.OST_Areas), plan, origin);
    }

    /// <summary>
    /// For each Area: skip zero-area ones, collect parameters, then build geometry in the mode
    /// chosen by the writer and pass the result to one of the two ExportSheet overloads.
    /// </summary>
    private static void processElementsMainLoop(ISpaceExporter writer, string logText, ElementPlacement placement, IEnumerable<Element> elements, ViewPlan currentViewPlan, XYZ transformationVector)
    {
        foreach (Element currentElement in elements)
        {
            // Elements that are not Areas are ignored without a log entry.
            if (!(currentElement is Area currentArea)) continue;

            // A zero-area element is only reported through the writer's log and produces no
            // output.
            if (currentArea.Area == 0)
            {
                writer.RenameTarget("Zero Area for roomElement: " + currentArea.Name + logText);
                continue;
            }

            // Parameters are read before the geometry because the area check further down needs
            // the ROOM_AREA display value.
            var parameterList = getParameters(currentArea);
            var idTat = currentArea.UniqueId;

            // The writer picks the mode; XmlRoomWriter returns UnboundedHeight, so with that
            // writer only the first branch runs.
            switch (writer.GetSecondaryGeometry())
            {
                case ExportMode.UnboundedHeight:
                {
                    var roomBoundaryTo3d = getRoomGeometry3d(currentViewPlan, currentArea, placement, transformationVector, writer, out var floorTo, out var ceilingFrom);
                    var level = currentArea.Level;
                    // First throws if no mapping carries ROOM_AREA, for example when getParameters
                    // skipped it for having no value or a null display string.
                    var areaValue = parameterList.First(p => p.ParameterId == BuiltInParameter.ROOM_AREA).DisplayName;

                    double designArea;
                    // The display string is parsed with the current culture; a string that carries
                    // a unit suffix fails to parse.
                    var testOk = double.TryParse(areaValue, out designArea);

                    // Both failed checks only log a warning; the sheet is exported in every case.
                    if (!testOk)
                    {
                        var msg = $"The current file could contain click on build option for a area parameter in: {currentViewPlan.Name}, a read value was:'{areaValue}'";
                        FileLogger.Warn(msg, null);
                    }
                    else if(!validArea(roomBoundaryTo3d, designArea))
                    {
                        FileLogger.Warn("View contains invalid Area size: " + currentViewPlan.Name + " for roomElement: " + currentArea.Name, null);
                    }

                    // Level elevation is converted from feet to metres; the triangles were built
                    // in metres relative to the placement.
                    writer.ExportSheet(idTat, currentArea.Name, ElementIdExtensions.ToLong(level.Id), UnitConversion.FeetToMeters(level.ProjectElevation), parameterList, roomBoundaryTo3d);
                    break;
                }
                case ExportMode.UnboundedPlusOpenings:
                {
                    // Boundary loops are used here instead of mesh triangles; the area value is
                    // passed on in Revit's internal units, unconverted.
                    var floorPolygon = getFloorPolygon(currentArea, placement, transformationVector);
                    writer.ExportSheet(idTat, parameterList, floorPolygon, currentArea.Area);
                    break;
                }
                default:
                    // Reached only when the writer returns an ExportMode that neither branch
                    // handles.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
    /// <summary>
    /// Sums the signed areas of the triangles, scales the sum by 1000 and accepts it when it is
    /// within 5 of the expected value: a sum of 0.02 gives 20, so an expected 22 passes and an
    /// expected 26 fails.
    /// </summary>
    private static bool validArea(List<RoomFace> areaTriangles, double expectedArea) {
        var calculatedArea = areaTriangles.Sum(CCWTriangleArea)*1000;
        return Math.Abs(calculatedArea- expectedArea)<5;
    }

    /// <summary>
    /// Shoelace formula on the X and Y of the first three slots; the result is positive for
    /// counter-clockwise order, negative for clockwise, and Z is ignored.
    /// </summary>
    private static double CCWTriangleArea(RoomFace triangle)
    {
        var a = triangle.Slots[0];
        var b = triangle.Slots[1];
        var c = triangle.Slots[2];

        // Example: (0,0), (1,0), (0,1) gives 0.5 × (0×(0−1) + 1×(1−0) + 0×(0−0)) = 0.5; listing
        // the same points clockwise gives −0.5.
        return 0.5* (a.X * (b.Y - c.Y)+b.X*(c.Y-a.Y)+c.X*(a.Y-b.Y));
    }

    /// <summary>
    /// Calculates max height, min height, and floor triangles of the room in 2D
    /// </summary>
    private static void getMaxMinHeightAndPolygons(Solid solid, ElementPlacement placement, List<RoomFace> floorTriangles, 
                                                   ref double minHeight, ref double maxHeight, bool considerCCWTriangleArea, XYZ transformationVector)
    {
        foreach (Face face in solid.Faces)
        {
            // Faces whose triangulation returns null are skipped and do not affect the heights.
            var mesh = face.Triangulate();
            if (mesh == null) continue;

            for (var index = 0; index < mesh.NumTriangles; index++) {
                MeshTriangle meshTriangle = mesh.get_Triangle(index);
                var p0 = meshTriangle.get_Vertex(0);
                // With the flag set, vertices 1 and 2 are swapped, which flips the computed normal
                // so that upward-facing triangles pass the test; the triangle that is stored still
                // uses the mesh's own vertex order 0, 1, 2.
                var p1 = considerCCWTriangleArea ?  meshTriangle.get_Vertex(2) : meshTriangle.get_Vertex(1);
                var p2 = considerCCWTriangleArea ? meshTriangle.get_Vertex(1) : meshTriangle.get_Vertex(2);

                // Heights are tracked over every triangle of every face, still in feet;
                // getRoomGeometry3d converts them to metres afterwards.
                minHeight = Math.Min(minHeight, Math.Min(p0.Z, Math.Min(p1.Z, p2.Z)));
                maxHeight = Math.Max(maxHeight, Math.Max(p0.Z, Math.Max(p1.Z, p2.Z)));
                
                // Keeps only triangles whose unit normal points almost straight down (Z below
                // −0.99), which are the bottom faces of the solid.
                if ((p1 - p0).CrossProduct(p2 - p0).Normalize().Z < -0.99)
                {
                    RoomFace triangle = new RoomFace();
                    for (var i = 0; i < 3; i++) // take the polygon from the floor and make it global for the room 
                    {
                        var p = UnitConversion.FeetToMeters(meshTriangle.get_Vertex(i));
                        // The metric point is reordered to (Y, Z, X), so origin.Y and the Y of the
                        // transformation vector act on the height, before the two dot products
                        // give plan x and y. Example: with axes (1,0,0) and (0,0,−1), zero origin
                        // and offset, a point at (10, 20, 0) ft becomes (6.096, 0, 3.048), so x =
                        // 6.096 and y = −3.048.
                        var pt = new Vector32(p.Y, p.Z, p.X);
                        pt -= placement.origin; 
                        pt += new Vector32(transformationVector.X, transformationVector.Y, transformationVector.Z);
                        triangle.Slots[i].X = placement.Dimensions.Dot(pt);
                        triangle.Slots[i].Y = placement.Resolution.Dot(pt);
                    }
                    floorTriangles.Add(triangle);
                }
            }
        }
    }
    
    /// <summary>
    /// Same projection as getMaxMinHeightAndPolygons, but with no normal filter and no height
    /// tracking: every triangle of every face is appended.
    /// </summary>
    private static void getMaxMinHeightAndPolygonsOpenning(Solid solid, ElementPlacement placement, 
                             List<RoomFace> floorPolygon, XYZ transformationVector)
    {
        foreach (Face face in solid.Faces)
        {
            var mesh = face.Triangulate();
            if (mesh == null) continue;

            for (var index = 0; index < mesh.NumTriangles; index++)
            {
                MeshTriangle meshTriangle = mesh.get_Triangle(index);
                var triangle = new RoomFace();
                for (var i = 0; i < 3; i++) // take the polygon from the floor and make it global for the room 
                {
                    var p = UnitConversion.FeetToMeters(meshTriangle.get_Vertex(i));
                    var pt = new Vector32(p.Y, p.Z, p.X);
                    pt -= placement.origin;
                    pt += new Vector32(transformationVector.X, transformationVector.Y, transformationVector.Z);
                    
                    triangle.Slots[i].X = placement.Dimensions.Dot(pt);
                    triangle.Slots[i].Y = placement.Resolution.Dot(pt);
                }

                floorPolygon.Add(triangle);
            }
        }
    }

    /// <summary>
    /// Returns the floor triangles in plan coordinates and reports heights in metres through the
    /// out parameters. Errors are caught, so the list comes back possibly empty or partly filled
    /// instead of an exception being thrown.
    /// </summary>
    private static List<RoomFace> getRoomGeometry3d(ViewPlan currentPlanView, SpatialElement roomElement, ElementPlacement placement, XYZ transformationVector, ISpaceExporter writer, out double minHeight, out double maxHeight) 
    {
        // Make sure to return something, even when wrong.

        minHeight = float.MaxValue;
        // These sentinel values let the fallback check detect whether any vertex was ever seen; on
        // the early return and on the ArgumentException path they are left as they are, in feet or
        // as sentinels.
        maxHeight = -float.MaxValue;
        var floor = new List<RoomFace>();
        var areaTestFailed = false;

        try
        {
            // Areas passed in from the main loop are not Rooms, so they take the view-geometry
            // branch; this branch applies only to Room elements.
            if (roomElement is Room room)
            {
                var element = room.ClosedShell;
                if (element != null)
                {
                    // The closed shell is split into solids, and each solid adds its downward
                    // triangles to the same list and widens the same height range.
                    var geometry = GeometryUtil.GetSplitSolidMeshGeometry(element, Transform.Identity);

                    foreach (var solid in geometry.GetSolids())
                    {
                        getMaxMinHeightAndPolygons(solid, placement, floor, ref minHeight, ref maxHeight, false, transformationVector);
                    }
                }
                else
                {
                    // Without a closed shell, the shared calculator is used; it must have been
                    // initialised.
                    var solid = spatialGeomCalculator.CalculateSpatialElementGeometry(roomElement).GetGeometry();
                    getMaxMinHeightAndPolygons(solid, placement, floor, ref minHeight, ref maxHeight, false, transformationVector);
                }
                // Geometry was found (the heights moved off the sentinels) but no face pointed
                // down, so the triangles of the view geometry are used instead.
                if (currentPlanView != null && floor.Count == 0 && minHeight < float.MaxValue && maxHeight > -float.MaxValue)
                {
                    fallback(currentPlanView, roomElement, placement, transformationVector, floor);
                }
            }
            else
            {
                // Geometry is read in the context of the plan view, including non-visible objects;
                // only the first solid that has faces is used.
                var opt = new Options { ComputeReferences = true, IncludeNonVisibleObjects = true, View = currentPlanView };
                var geomElem = roomElement.get_Geometry(opt);

                Solid solidOfInterest = geomElem?.OfType<Solid>().FirstOrDefault(dxf => { return !dxf.Faces.IsEmpty; });

                if (solidOfInterest is null)
                {
                    FileLogger.Warn("No valid solid for " + roomElement.Name + StringTable.kjf(1874167516), null);
                    return floor;
                }

                // True flips the normal test, so for this geometry the upward-facing triangles are
                // kept.
                getMaxMinHeightAndPolygons(solidOfInterest, placement, floor, ref minHeight, ref maxHeight, true, transformationVector);
            }


            // Converts to metres and applies the same height shift as the vertices: the origin's Y
            // is removed and the transformation's Y is added.
            minHeight = UnitConversion.FeetToMeters(minHeight) - placement.origin.Y + transformationVector.Y;
            maxHeight = UnitConversion.FeetToMeters(maxHeight) - placement.origin.Y + transformationVector.Y;
            
        }
        catch (Autodesk.Revit.Exceptions.ArgumentException)
        {
        }
        catch (Autodesk.Revit.Exceptions.InvalidOperationException)
        {
            FileLogger.Warn("Phased room variant failed on " + roomElement.Name + StringTable.kjf(1874167464), null);
            // Only this exception type leads to the level-based fallback below.
            areaTestFailed = true;
        }
        catch (Exception e)
        {
            // Any other error is recorded both in the writer's log and in the file log, and
            // whatever triangles were collected are still returned.
            writer.RenameTarget("Error on: " + roomElement.Name);
            FileLogger.Error(e.Message, e);
        }

        // The fallback takes heights from the level data, not the mesh: bottom = level elevation +
        // base offset, top = bottom + unbounded height. Then the view geometry's triangles are
        // appended to any already in the list.
        if (areaTestFailed && roomElement is Room roomElement2 && currentPlanView != null)
        {
            try
            {
                var lev = roomElement2.Level;
                var bottom = lev.Elevation + roomElement2.BaseOffset;
                var top = bottom + roomElement2.UnboundedHeight;

                minHeight = UnitConversion.FeetToMeters(bottom) - placement.origin.Y + transformationVector.Y;
                maxHeight = UnitConversion.FeetToMeters(top) - placement.origin.Y + transformationVector.Y;

                // Errors here are logged again, and the list is returned as it stands.
                fallback(currentPlanView, roomElement2, placement, transformationVector, floor);
            }
            catch (Exception e)
            {
                FileLogger.Error(e.Message, e);
                writer.RenameTarget("Error on: " + roomElement.Name);
            }

        }

        return floor;
    }
    /// <summary>
    /// Appends every triangle of every solid in the view-scoped geometry; other geometry objects
    /// are skipped.
    /// </summary>
    private static void fallback(ViewPlan currentPlanView, SpatialElement currentRoomElement, ElementPlacement placement, XYZ transformationVector, List<RoomFace> floor)
    {
        var opt = new Options { ComputeReferences = true, IncludeNonVisibleObjects = true, View = currentPlanView };
        var geomElem = currentRoomElement.get_Geometry(opt);
        foreach (var geomObj in geomElem)
        {
            if (!(geomObj is Solid solidOfInterest)) continue;
            getMaxMinHeightAndPolygonsOpenning(solidOfInterest, placement, floor, transformationVector);
        }

    }

    /// <summary>
    /// Builds one point list per boundary loop in feet, in Revit coordinates. Each segment is
    /// tessellated, its ends are snapped to the neighbouring segments, and all of its points except
    /// the last are kept, so the shared corners appear only once.
    /// </summary>
    private static List<List<XYZ>> getFloorPolygon(SpatialElement roomElement)
    {
        IList<IList<BoundarySegment>> loops = roomElement.GetBoundarySegments(new SpatialElementBoundaryOptions()
                                                                                { StoreFreeBoundaryFaces = false });
        var currentPlanBoundary = new List<List<XYZ>>();

        foreach (IList<BoundarySegment> segmentList in loops)
        {
            // Loops with fewer than three segments are dropped; the first two lookups below need
            // at least two.
            if (segmentList.Count < 3) continue;

            var borderOfArea = new List<XYZ>();

            // Revit style means no Dups, but EndParams
            var prevLineEnd   = getCurve(segmentList[segmentList.Count-2]).Tessellate();
            // The walk begins with the last segment as the current one and the one before it as
            // the previous, so iteration 0 emits the last segment and iteration k emits segment
            // k−1; every segment is thus visited once in a full pass.
            var currentLine   = getCurve(segmentList[segmentList.Count-1]).Tessellate();

            for (var index = 0; index < segmentList.Count; index++)
            {
                IList<XYZ> thisLine = getCurve(segmentList[index]).Tessellate();

                if (thisLine.Count < 2) continue;
                // Changes currentLine in place: its start meets the end of prevLineEnd, and its
                // end meets the start of thisLine.
                resolveCurvePointsForRevitLines(prevLineEnd, currentLine, thisLine, AdjustmentMode.onlyPrevStart);
                
                // For an unbound curve, nothing is emitted and the window is not shifted, so the
                // same currentLine is snapped again against the next segment.
                if (!getCurve(segmentList[index]).IsBound) continue;
                var _ = currentLine[0]; // if bonded no Dup start end
                // Example: a square of four straight segments, each tessellated to two points,
                // adds one corner per iteration and yields four corners.
                for (var i = 0; i < currentLine.Count-1; i++)
                {
                    borderOfArea.Add(currentLine[i]);
                }

                // Shifts the three-segment window forward by one.
                prevLineEnd = currentLine;
                currentLine = thisLine;
            }

            currentPlanBoundary.Add(borderOfArea);
        }
        return currentPlanBoundary;
    }

    private static Curve getCurve(BoundarySegment boundarySegment)
    {
        var compendiumChangeApiBrakes = boundarySegment;
        return compendiumChangeApiBrakes.GetCurve();
    }

    /// <summary>
    /// Projects the boundary loops into plan coordinates with the same metres, reordering, origin
    /// and offset as the triangle helpers; loops and their point order are kept.
    /// </summary>
    private static List<List<Vector2>> getFloorPolygon(SpatialElement roomElement, ElementPlacement placement, XYZ transformationVector)
    {
        var loops = getFloorPolygon(roomElement);
        var currentPlanBoundary = new List<List<Vector2>>();
        foreach (var border in loops)
        {
                         
            var borderOfArea = new List<Vector2>();
            foreach (var p in border)
            {
                var location = UnitConversion.FeetToMeters(p);
                var pt       = new Vector32(location.Y, location.Z, location.X);
                pt -= placement.origin; 
                pt += new Vector32(transformationVector.X, transformationVector.Y, transformationVector.Z);
                
                var x = placement.Dimensions.Dot(pt);
                var y = placement.Resolution.Dot(pt);
                borderOfArea.Add(new Vector2(x, y));
            }
            currentPlanBoundary.Add(borderOfArea);
        }

        return currentPlanBoundary;

    }

    /// <summary>
    /// Collects the element's parameters in ascending id order as name, display value, unit,
    /// storage type and built-in id.
    /// </summary>
    private static List<ParameterMapping> getParameters(Element element)
    {
        var parameterList = new List<ParameterMapping>();
        var parms         = element.Parameters;

        // Because of this ordering, when two parameters share a name, the one with the lower id is
        // kept.
        var arr = ParameterExtensions.OrderParametersBy<long>(parms, p => ElementIdExtensions.ToLong(p.Id));
        foreach (var p in arr)
        {
            if(p.Definition is null) continue;
            var name = p.Definition.Name;

            // Parameters without a value and the one with this exact name are left out.
            if (!p.HasValue || name == "Base Offset From Level")
                continue;

            string parameterAsValueString = RevitDocumentHelpers.GetParameterDisplayValue(p, element.Document);
            if (parameterAsValueString == null) continue;

            BuiltInParameter builtInParameter = BuiltInParameter.INVALID;
            if (p.Definition is InternalDefinition definition)
            {
                builtInParameter = definition.BuiltInParameter;
            }


            // A unit string is set only for double parameters with a real unit; a failed lookup
            // leaves it null and the parameter is still added.
            var unit = null as string;
            try
            {
                if ((p.StorageType == StorageType.Double) && UnitUtils.IsUnit(p.GetUnitTypeId()))
                {
                    unit = UnitHelper.ParseCatalogString(UnitUtils.GetTypeCatalogStringForUnit(p.GetUnitTypeId())).ToString();
                }
            }
            catch (Exception)
            {
                // ignored
            }

            // Skips any name that is already in the list.
            if (!parameterList.All(p1 => p1.FieldName != name)) continue;

            parameterList.Add(new ParameterMapping(name, parameterAsValueString, unit, p.StorageType.ToString(), builtInParameter));
        }
        return parameterList;
    }
    
    public static string SanitizeXml(string value)
    {
        if (value is null)
        {
            return null;
        }
        // The literal text "&#10;" is removed before the check. VerifyXmlChars throws on invalid
        // characters and returns the string unchanged otherwise.
        value = value.Replace("&#10;",string.Empty);

        return XmlConvert.VerifyXmlChars(value);
    }

    /// <summary>
    /// Only one mode exists; any other value makes resolveCurvePointsForRevitLines throw.
    /// </summary>
    private enum AdjustmentMode { onlyPrevStart }
    /// <summary>
    /// Snaps the two ends of currentLine in the XY plane, taking Z from the first point of the
    /// segment it is tested against. Each line must have at least two points.
    /// </summary>
    private static void resolveCurvePointsForRevitLines(IList<XYZ> prevLineEnd, IList<XYZ> currentLine, IList<XYZ> thisLine, AdjustmentMode lessVariables)
    {
        if (lessVariables != AdjustmentMode.onlyPrevStart) throw new ArgumentOutOfRangeException(nameof(lessVariables));


        // First test: the last segment of the previous line against the first segment of the
        // current line.
        XYZ firstLine1 = prevLineEnd[prevLineEnd.Count - 2];
        XYZ firstLine2 = prevLineEnd[prevLineEnd.Count - 1];
        XYZ secondLine1 = currentLine[0];
        XYZ secondLine2 = currentLine[1];
     
        Vector2? intersectionResult = Geometry2D.SegmentIntersection
        (
            new Vector2(firstLine1.X, firstLine1.Y), 
            new Vector2(firstLine2.X, firstLine2.Y),
            new Vector2(secondLine1.X, secondLine1.Y), 
            new Vector2(secondLine2.X, secondLine2.Y)
        );
        
        // If there is no intersection, the previous line's end point is put in front, which
        // bridges the gap; otherwise the current start is moved onto the crossing point.
        if (intersectionResult is null)
        {
            currentLine.Insert(0, firstLine2);
        }
        else
        {
            currentLine[0] = new XYZ(intersectionResult.Value.X, intersectionResult.Value.Y, firstLine1.Z);
        }

        // Second test: the last segment of the current line, read after the change above, against
        // the first segment of the next line.
        firstLine1    = currentLine[currentLine.Count-2];
        firstLine2    = currentLine[currentLine.Count-1];
        secondLine1   = thisLine[0];
        secondLine2   = thisLine[1];
        intersectionResult = Geometry2D.SegmentIntersection(
            new Vector2(firstLine1.X, firstLine1.Y), new Vector2(firstLine2.X, firstLine2.Y),
            new Vector2(secondLine1.X, secondLine1.Y), new Vector2(secondLine2.X, secondLine2.Y));
        // With no crossing, the end point is left as it is; the next call will still snap
        // thisLine's start against it.
        if (intersectionResult is null) return;
        currentLine[currentLine.Count - 1] = new XYZ(intersectionResult.Value.X, intersectionResult.Value.Y, firstLine1.Z);
    }

    /// <summary>
    /// Collects rooms and sheets as child elements of one in-memory XML root, counts them, keeps a
    /// running area total and a text log, and writes the file only when Save is called.
    /// </summary>
    public sealed class XmlRoomWriter : ISpaceExporter
    {
        /// <summary>
        /// Running total of the areas passed to ExportRoom; it is read through GetTolerance and
        /// written through SetOffset.
        /// </summary>
        private double totalArea;
        public int RoomCount;
        private int elementCount;
        internal readonly string outputFolder;
        internal readonly string fileName;
        internal readonly string phaseName;
        internal readonly string designOptionName;
        private string log;
        /// <summary>
        /// Maps level ids to names for the sheet elements; a missing or null name becomes an empty
        /// string.
        /// </summary>
        private readonly Dictionary<long, string> levelNames;
        private readonly XDocument document = new XDocument();
        /// <summary>
        /// The root is attached to the document in the constructor; all later output is added under
        /// it.
        /// </summary>
        private readonly XElement root = new XElement(StringTable.kjf(1874088557));

        public XmlRoomWriter(string outputFolder, string fileName, string phaseName, Dictionary<long, string> levelNames, string designOptionName)
        {
            this.designOptionName = designOptionName;
            this.outputFolder = outputFolder;
            this.fileName = fileName;
            this.phaseName = phaseName;
            this.levelNames = levelNames;
            document.Add(root);
            SetLog(string.Empty);
            RoomCount = 0;
            SetElementCount(0);
        }

        /// <summary>
        /// Both geometry modes are fixed to UnboundedHeight, so the main loop always calls the
        /// triangle overload of ExportSheet for this writer.
        /// </summary>
        public ExportMode GetPrimaryGeometry()
        {
            return ExportMode.UnboundedHeight;
        }

        public ExportMode GetSecondaryGeometry()
        {
            return ExportMode.UnboundedHeight;
        }

        /// <summary>
        /// Returns the accumulated area total, not a tolerance value.
        /// </summary>
        public double GetTolerance()
        {
            return totalArea;
        }

        public void SetOffset(double value)
        {
            totalArea = value;
        }

        public int GetElementCount()
        {
            return elementCount;
        }

        public void SetElementCount(int value)
        {
            elementCount = value;
        }

        public string GetLog()
        {
            return log;
        }

        private void SetLog(string value)
        {
            log = value;
        }

        /// <summary>
        /// Sets an attribute on the root element; setting the same name again replaces the earlier
        /// value.
        /// </summary>
        public void SetProperty(string name, string value)
        {
            root.SetAttributeValue(name, value);
        }

        /// <summary>
        /// Formats the number with the invariant culture, so the decimal separator does not depend
        /// on the machine's locale.
        /// </summary>
        public StringPair CreateParameter(string name, double value)
        {
            return new StringPair(name, value.ToString(StringTable.kjf(1874093207), CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// This writer only supports the Room overload; this one always throws.
        /// </summary>
        public void ExportRoom(string uniqueId, List<StringPair> properties, List<ParameterMapping> parameters, List<List<Vector2>> floorPolygon, double area)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Appends the message and a fixed terminator to the log; the log is never cleared after
        /// construction.
        /// </summary>
        public void RenameTarget(string message)
        {
            SetLog(GetLog() + message + StringTable.kjf(1874120541));
        }

        /// <summary>
        /// Adds one room element unless the room is filtered out by phase or design option, then
        /// adds its area to the total and increments RoomCount. An empty triangle list exports
        /// nothing and counts nothing.
        /// </summary>
        public void ExportRoom(Room room, string uniqueId, List<StringPair> properties, List<ParameterMapping> parameters, List<RoomFace> triangles, double area, double floorHeight, double ceilingHeight)
        {
            if (triangles.Count == 0) return;

            DesignOption designOption = null;
            try
            {
                // When a phase name is set, a room whose phase resolves to a different name is
                // skipped; a missing or invalid phase id lets the room through.
                if (phaseName != null)
                {
                    var phaseParameter = room.get_Parameter(BuiltInParameter.ROOM_PHASE_ID);
                    if (phaseParameter != null && phaseParameter.AsElementId() != ElementId.InvalidElementId)
                    {
                        var phase = room.Document.GetElement(phaseParameter.AsElementId()) as Phase;
                        if (phase != null && phase.Name != phaseName) return;
                    }
                }

                // When a design option name is set, rooms with no design option, with an invalid
                // option id, or with an option of a different name are skipped.
                if (designOptionName != null)
                {
                    if (room.DesignOption == null) return;

                    var optionParameter = room.get_Parameter(BuiltInParameter.DESIGN_OPTION_ID);
                    if (optionParameter != null && optionParameter.AsElementId() == ElementId.InvalidElementId) return;

                    designOption = room.Document.GetElement(optionParameter.AsElementId()) as DesignOption;
                    if (designOption != null && !designOption.Name.Equals(designOptionName)) return;
                }
            }
            catch (Exception e)
            {
                // An exception during filtering is only traced, and the room is then exported as
                // if it had passed.
                FileLogger.Trace(StringTable.kjf(1874171953), e);
            }

            var roomElement = new XElement(StringTable.kjf(1874171896));
            roomElement.SetAttributeValue(StringTable.kjf(1874171885), uniqueId);
            roomElement.SetAttributeValue(StringTable.kjf(1874171803), floorHeight.ToString(StringTable.kjf(1874173808), UnitConversion.InvariantNumberFormat));
            roomElement.SetAttributeValue(StringTable.kjf(1874171784), ceilingHeight.ToString(StringTable.kjf(1874173808), UnitConversion.InvariantNumberFormat));

            foreach (var property in properties)
            {
                var key = RevitDocumentHelpers.SanitizeXmlString(property.First);
                roomElement.SetAttributeValue(key, RevitDocumentHelpers.SanitizeXmlString(property.Second));
            }

            roomElement.Add(createTriangleElement(triangles));

            // Parameters with null or empty display values are omitted; names, values and
            // categories are sanitised before they become attributes.
            foreach (var parameter in parameters.Where(p => !string.IsNullOrEmpty(p.DisplayName)))
            {
                var parameterElement = new XElement(StringTable.kjf(1874187251));
                parameterElement.SetAttributeValue(StringTable.kjf(1874119959), RevitDocumentHelpers.SanitizeXmlString(parameter.FieldName));
                parameterElement.SetAttributeValue(StringTable.kjf(1874118549), RevitDocumentHelpers.SanitizeXmlString(parameter.DisplayName));
                if (parameter.Category != null)
                {
                    parameterElement.SetAttributeValue(StringTable.kjf(1874128045), RevitDocumentHelpers.SanitizeXmlString(parameter.Category));
                }
                roomElement.Add(parameterElement);
            }

            root.Add(roomElement);
            // Adds the area to the running total through the get and set pair.
            SetOffset(GetTolerance() + area);
            RoomCount++;
        }

        /// <summary>
        /// Flattens all triangles into one attribute string, three vertices each, every vertex
        /// written as x, separator, y, terminator with the invariant culture.
        /// </summary>
        private XElement createTriangleElement(List<RoomFace> triangles)
        {
            var builder = new StringBuilder();
            foreach (var triangle in triangles)
            {
                for (var i = 0; i < 3; i++)
                {
                    var x = triangle.Slots[i].X;
                    var y = triangle.Slots[i].Y;
                    builder.Append(x.ToString(StringTable.kjf(1874093207), CultureInfo.InvariantCulture) + StringTable.kjf(1874082313) +
                                   y.ToString(StringTable.kjf(1874093207), CultureInfo.InvariantCulture) + StringTable.kjf(1874120500));
                }
            }

            var triangleElement = new XElement(StringTable.kjf(1874171829));
            triangleElement.SetAttributeValue(StringTable.kjf(1874171813), builder.ToString());
            return triangleElement;
        }

        /// <summary>
        /// This overload writes nothing and changes no counter.
        /// </summary>
        public void ExportSheet(string uniqueId, List<ParameterMapping> parameters, List<List<Vector2>> floorPolygon, double area)
        {
        }

        /// <summary>
        /// Builds a sheet element for one area, holding its level name and elevation, sanitised
        /// name and triangles, and increments the element count once it is added.
        /// </summary>
        public void ExportSheet(string uniqueId, string name, long levelId, double levelElevation, List<ParameterMapping> parameters, List<RoomFace> triangles)
        {
            if (!levelNames.TryGetValue(levelId, out var levelName) || levelName == null)
            {
                levelName = string.Empty;
            }

            var sheetElement = new XElement(StringTable.kjf(1874171736));
            sheetElement.SetAttributeValue(StringTable.kjf(1874171885), uniqueId);
            sheetElement.SetAttributeValue(StringTable.kjf(1874171720), levelName);
            sheetElement.SetAttributeValue(StringTable.kjf(1874171761), levelElevation.ToString(StringTable.kjf(1874173808), UnitConversion.InvariantNumberFormat));
            sheetElement.SetAttributeValue(StringTable.kjf(1874119959), RevitDocumentHelpers.SanitizeXmlString(name));

            // With no triangles, the element is built but never added, and the count does not
            // change.
            if (triangles.Count == 0) return;

            sheetElement.Add(createTriangleElement(triangles));
            root.Add(sheetElement);
            SetElementCount(GetElementCount() + 1);
        }

        /// <summary>
        /// Writes the whole document to outputFolder joined with fileName, replacing any file
        /// already there, and returns a record that names the file with a count of 1.
        /// </summary>
        public RecordElementWriter Save()
        {
            document.Save(Path.Combine(outputFolder, fileName));
            return new RecordElementWriter(fileName, 1);
        }
    }
}
