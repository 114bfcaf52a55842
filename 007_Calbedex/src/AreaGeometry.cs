using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

/// <summary>
/// Static methods collecting geometry and parameter data of areas and rooms for export.
/// </summary>
public sealed partial class AreaGeometry
{
    /// <summary>
    /// The id of the built-in area parameter.
    /// </summary>
    private const int AreaParameterId = -1006902;

    /// <summary>
    /// The geometry calculator.
    /// </summary>
    private static SpatialElementGeometryCalculator spatialElementGeometryCalculator;

    /// <summary>
    /// Create geometry calculator for the given document.
    /// </summary>
    /// <param name="doc">Revit document.</param>
    public static void Initialize(Document doc)
    {
        // Must run before any room without a closed shell reaches CollectHatchPos3D, which calls
        // this calculator without a null check; a second call replaces the calculator without
        // disposing the previous one.
        spatialElementGeometryCalculator = new SpatialElementGeometryCalculator(doc);
    }

    /// <summary>
    /// Clean up used resources.
    /// </summary>
    public static void Release()
    {
        // Safe to call more than once or before Initialize; the field is cleared so a later
        // Initialize starts fresh.
        if (spatialElementGeometryCalculator != null)
        {
            spatialElementGeometryCalculator.Dispose();
            spatialElementGeometryCalculator = null;
        }
    }

    /// <summary>
    /// The create room master data.
    /// </summary>
    /// <param name="exporter">
    /// The exporter.
    /// </param>
    /// <param name="areaName">
    /// The area name.
    /// </param>
    /// <param name="manifest">
    /// The manifest holding the plan axes and origin.
    /// </param>
    /// <param name="elements">
    /// The all rooms.
    /// </param>
    /// <param name="plan">
    /// The plan.
    /// </param>
    /// <param name="projectLocationTranslate">
    /// The translate.
    /// </param>
    private static void CollectMasterDataRooms(
        IRevitRoomExporter exporter,
        string areaName,
        ManifestWriter manifest,
        IEnumerable<Element> elements,
        ViewPlan plan,
        XYZ projectLocationTranslate)
    {
        foreach (Element element in elements)
        {
            Area area = element as Area;
            if (area == null)
            {
                continue;
            }

            // Areas whose area is zero are reported through the exporter and skipped, so no
            // parameters or geometry are collected for them.
            if (Math.Abs(area.Area) < double.Epsilon)
            {
                exporter.SetOutputPath(ResourceStringLoader.LookupString(1372535576) + area.Name + areaName);
                continue;
            }

            List<ParameterSpec> parametersAreaData = LoadParametersData(area, exporter.GetParameterFilter());

            switch (exporter.GetLayout())
            {
                // for room wise exports from filtered plans
                case RevitRoomBuilder.LayoutRoomWisePlan:
                    double areaMinZ, areaMaxZ;
                    List<SlotHolder> pointsPositionList = CollectHatchPos3D(
                        plan,
                        area,
                        manifest,
                        projectLocationTranslate,
                        exporter,
                        out areaMinZ,
                        out areaMaxZ);

                    Level level = area.Level;
                    // The element may have no parameter with this built-in id, for example when
                    // the exporter's parameter filter left it out; the text is then null.
                    string areaValueText = parametersAreaData.FirstOrDefault(parameter => (int)parameter.BuiltInId == AreaParameterId).GroupName;
                    double areaValue;

                    // An unparsable stored value only logs a warning; the room is still written,
                    // just without the area check.
                    if (!double.TryParse(areaValueText, out areaValue))
                    {
                        Logger.LogWarning(ResourceStringLoader.LookupString(1372483957) + plan.Name + ResourceStringLoader.LookupString(1372483948) + areaValueText + ResourceStringLoader.LookupString(1372527539), null);
                    }
                    else if (!ValidateArea(pointsPositionList, areaValue))
                    {
                        Logger.LogWarning(ResourceStringLoader.LookupString(1372483888) + plan.Name + ResourceStringLoader.LookupString(1372483818) + area.Name, null);
                    }

                    // export one room to room
                    exporter.WriteLinks(
                        area.UniqueId,
                        area.Name,
                        ElementIdExtensions.ToLong(level.Id),
                        UnitConverter.ToMeters(level.ProjectElevation),
                        parametersAreaData,
                        pointsPositionList);
                    break;

                // for level wise export
                case RevitRoomBuilder.LayoutLevelWise:
                    List<List<Vector2>> pointsList = CollectPoints2D(area, manifest, projectLocationTranslate);
                    exporter.WriteLinks(area.UniqueId, parametersAreaData, pointsList, area.Area);
                    break;

                default:
                    // Any layout other than the two handled ones aborts the whole loop, including
                    // rooms not yet written.
                    throw new NotSupportedException();
            }
        }
    }

    /// <summary>
    /// The validate area.
    /// </summary>
    /// <param name="pointsList">
    /// The points list.
    /// </param>
    /// <param name="areaValue">
    /// The area value.
    /// </param>
    /// <returns>
    /// The <see cref="bool"/> true when is ok.
    /// </returns>
    private static bool ValidateArea(List<SlotHolder> pointsList, double areaValue)
    {
        // Sums the signed areas of the downward-facing floor triangles and scales by 1000. With
        // triangles totalling 0.012, the computed value is 12, and a stored 15 fails because the
        // difference is 3 only if under 5; here 3 < 5 so it passes, while a stored 18 fails.
        double calculateArea = pointsList.Select(CalcTriangleArea).Sum() * 1000d;
        // The tolerance is absolute, not relative, so large and small rooms get the same allowance
        // of under 5.
        return Math.Abs(calculateArea - areaValue) < 5;
    }

    /// <summary>
    /// The calculate face on triangles.
    /// </summary>
    /// <param name="triangle">
    /// The triangle.
    /// </param>
    /// <returns>
    /// The <see cref="double"/> area of triangle.
    /// </returns>
    private static double CalcTriangleArea(SlotHolder triangle)
    {
        Extent2D p1 = triangle.Slots[0];
        Extent2D p2 = triangle.Slots[1];
        Extent2D p3 = triangle.Slots[2];
        // Shoelace formula; the result is signed, positive for counter-clockwise vertices and
        // negative for clockwise ones, so winding affects the sum in ValidateArea. Example: (0,0),
        // (2,0), (0,2) gives 0.5 * (0 + 2*2 + 0) = 2.
        return 0.5 * ((p1.Width * (p2.Height - p3.Height)) + (p2.Width * (p3.Height - p1.Height)) + (p3.Width * (p1.Height - p2.Height)));
    }

    /// <summary>
    /// The create hatch pos 3 d.
    /// </summary>
    /// <param name="orsViewPlan">
    /// The view plan.
    /// </param>
    /// <param name="spatialElement">
    /// The spatial element.
    /// </param>
    /// <param name="manifest">
    /// The manifest holding the plan axes and origin.
    /// </param>
    /// <param name="translate">
    /// The local transformation translation.
    /// </param>
    /// <param name="exporter">
    /// The exporter.
    /// </param>
    /// <param name="areaMinZ">
    /// The area min z.
    /// </param>
    /// <param name="areaMaxZ">
    /// The area max z.
    /// </param>
    /// <returns>
    /// The <see cref="List{T}"/> hatch positions 3D.
    /// </returns>
    private static List<SlotHolder> CollectHatchPos3D(
        ViewPlan orsViewPlan,
        SpatialElement spatialElement,
        ManifestWriter manifest,
        XYZ translate,
        IRevitRoomExporter exporter,
        out double areaMinZ,
        out double areaMaxZ)
    {
        // Starts at the float extremes so the first vertex seen replaces both bounds; values still
        // at these extremes mean no vertex was visited.
        areaMinZ = float.MaxValue;
        areaMaxZ = -float.MaxValue;

        // get all hatch boundaries
        List<SlotHolder> faces = new List<SlotHolder>();
        bool useAlternative = false;

        try
        {
            Room roomElement = spatialElement as Room;
            if (roomElement != null)
            {
                GeometryElement geometryElement = roomElement?.ClosedShell;
                if (geometryElement != null)
                {
                    foreach (Solid solid in Revit.IFC.Export.Utility.GeometryUtil.GetSplitSolidMeshGeometry(geometryElement, Transform.Identity).GetSolids())
                    {
                        GetSolidMeshPoints(solid, manifest, faces, ref areaMinZ, ref areaMaxZ, false, translate);
                    }
                }
                else
                {
                    Solid solid = spatialElementGeometryCalculator.CalculateSpatialElementGeometry(roomElement).GetGeometry();
                    GetSolidMeshPoints(solid, manifest, faces, ref areaMinZ, ref areaMaxZ, false, translate);
                }

                // Falls back to the view geometry only when vertices were seen but none of their
                // triangles faced downward.
                if (orsViewPlan != null && faces.Count == 0 && areaMinZ < float.MaxValue && areaMaxZ > -float.MaxValue)
                {
                    // loads solid of area
                    UseAlternativeHatchOnFailure(orsViewPlan, roomElement, manifest, translate, faces);
                }
            }
            else
            {
                // get element geometry
                Options opt = new Options { ComputeReferences = true, IncludeNonVisibleObjects = true, View = orsViewPlan };
                GeometryElement geometryElement = spatialElement.get_Geometry(opt);
                // Takes the first solid that has faces; empty solids in the geometry are skipped.
                Solid solid = geometryElement?.OfType<Solid>().FirstOrDefault(solidItem => !solidItem.Faces.IsEmpty);
                if (solid == null)
                {
                    Logger.LogWarning(ResourceStringLoader.LookupString(1372483766) + spatialElement.Name + ResourceStringLoader.LookupString(1372483737), null);
                    return faces;
                }

                // Non-room elements are read with reversed winding, which flips the computed
                // normal and so which triangles pass the downward test.
                GetSolidMeshPoints(solid, manifest, faces, ref areaMinZ, ref areaMaxZ, true, translate);
            }

            // Heights are converted to meters and shifted the same way as the plan points, using
            // the Y component because Z is moved into Y by the axis swap.
            areaMinZ = UnitConverter.ToMeters(areaMinZ) - manifest.origin.Y + translate.Y;
            areaMaxZ = UnitConverter.ToMeters(areaMaxZ) - manifest.origin.Y + translate.Y;
        }
        catch (Autodesk.Revit.Exceptions.ArgumentException)
        {
        }
        catch (Autodesk.Revit.Exceptions.InvalidOperationException)
        {
            Logger.LogWarning(ResourceStringLoader.LookupString(1372483667) + spatialElement.Name + ResourceStringLoader.LookupString(1372483629), null);
            // Only this exception type triggers the retry below; argument exceptions are swallowed
            // with no log and leave the bounds unconverted.
            useAlternative = true;
        }
        catch (Exception ex)
        {
            exporter.SetOutputPath(ResourceStringLoader.LookupString(1372535474) + spatialElement.Name);
            Logger.LogError(ResourceStringLoader.LookupString(1372484597) + spatialElement.Name, ex);
        }

        if (useAlternative)
        {
            Room roomElement1 = spatialElement as Room;
            if (roomElement1 != null && orsViewPlan != null)
            {
                try
                {
                    // In the retry the height range comes from level elevation, base offset and
                    // unbounded height instead of mesh vertices.
                    double levelElevationGround = roomElement1.Level.Elevation + roomElement1.BaseOffset;
                    double levelElevationTop = levelElevationGround + roomElement1.UnboundedHeight;
                    areaMinZ = UnitConverter.ToMeters(levelElevationGround) - manifest.origin.Y + translate.Y;
                    areaMaxZ = UnitConverter.ToMeters(levelElevationTop) - manifest.origin.Y + translate.Y;
                    UseAlternativeHatchOnFailure(orsViewPlan, roomElement1, manifest, translate, faces);
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex.Message, ex);
                    exporter.SetOutputPath(ResourceStringLoader.LookupString(1372535474) + spatialElement.Name);
                }
            }
        }

        return faces;
    }

    /// <summary>
    /// The use alternative hatch on failure.
    /// </summary>
    /// <param name="orsViewPlan">
    /// The view plan.
    /// </param>
    /// <param name="spatialElement">
    /// The spatial element.
    /// </param>
    /// <param name="manifest">
    /// The manifest holding the plan axes and origin.
    /// </param>
    /// <param name="translate">
    /// The local transformation translation.
    /// </param>
    /// <param name="faces">
    /// The faces.
    /// </param>
    private static void UseAlternativeHatchOnFailure(
        ViewPlan orsViewPlan,
        SpatialElement spatialElement,
        ManifestWriter manifest,
        XYZ translate,
        List<SlotHolder> faces)
    {
        Options geometryOptions = new Options { ComputeReferences = true, IncludeNonVisibleObjects = true, View = orsViewPlan };
        foreach (GeometryObject element in spatialElement.get_Geometry(geometryOptions))
        {
            GeometryObject geometryObject1 = element;
            if (!(geometryObject1 is Solid))
            {
                continue;
            }

            GetSolidMeshPointsWhenIgnoreUp(geometryObject1 as Solid, manifest, faces, translate);
        }
    }

    /// <summary>
    /// The get solid mesh points.
    /// </summary>
    /// <param name="solid">
    /// The solid.
    /// </param>
    /// <param name="manifest">
    /// The manifest holding the plan axes and origin.
    /// </param>
    /// <param name="faces">
    /// The faces.
    /// </param>
    /// <param name="areaMinZ">
    /// The area min z.
    /// </param>
    /// <param name="areaMaxZ">
    /// The area max z.
    /// </param>
    /// <param name="reverseWinding">
    /// Whether the triangle vertices are taken in reverse order.
    /// </param>
    /// <param name="translate">
    /// The local transformation translation.
    /// </param>
    private static void GetSolidMeshPoints(
        Solid solid,
        ManifestWriter manifest,
        List<SlotHolder> faces,
        ref double areaMinZ,
        ref double areaMaxZ,
        bool reverseWinding,
        XYZ translate)
    {
        foreach (Face face in solid.Faces)
        {
            Mesh mesh = face.Triangulate();
            if (mesh == null)
            {
                continue;
            }

            for (int index = 0; index < mesh.NumTriangles; ++index)
            {
                MeshTriangle meshTriangle = mesh.get_Triangle(index);
                XYZ a = meshTriangle.get_Vertex(0);
                XYZ b, c;
                if (reverseWinding)
                {
                    b = meshTriangle.get_Vertex(2);
                    c = meshTriangle.get_Vertex(1);
                }
                else
                {
                    b = meshTriangle.get_Vertex(1);
                    c = meshTriangle.get_Vertex(2);
                }

                areaMinZ = Math.Min(areaMinZ, Math.Min(a.Z, Math.Min(b.Z, c.Z)));
                areaMaxZ = Math.Max(areaMaxZ, Math.Max(a.Z, Math.Max(b.Z, c.Z)));

                // Keeps only triangles whose normal points almost straight down, within about 8
                // degrees of vertical, which selects the floor faces.
                if ((b - a).CrossProduct(c - a).Normalize().Z < -0.99)
                {
                    SlotHolder position = new SlotHolder();
                    for (int offsector = 0; offsector < 3; offsector++)
                    {
                        XYZ actualXYZPoint = UnitConverter.ToMeters(meshTriangle.get_Vertex(offsector));
                        // Swaps axes so Revit's vertical Z becomes Y, matching the manifest's axis
                        // convention; X moves to Z.
                        actualXYZPoint = new XYZ(actualXYZPoint.Y, actualXYZPoint.Z, actualXYZPoint.X);
                        actualXYZPoint -= manifest.origin;
                        actualXYZPoint += translate;
                        // Projects onto the manifest's plan axes after the origin and translation
                        // shift, giving 2D metric coordinates.
                        position.Slots[offsector].Width = manifest.axisU.DotProduct(actualXYZPoint);
                        position.Slots[offsector].Height = manifest.axisV.DotProduct(actualXYZPoint);
                    }

                    faces.Add(position);
                }
            }
        }
    }

    /// <summary>
    /// The get solid mesh points when ignore up.
    /// </summary>
    /// <param name="solid">
    /// The solid.
    /// </param>
    /// <param name="manifest">
    /// The manifest holding the plan axes and origin.
    /// </param>
    /// <param name="faces">
    /// The faces.
    /// </param>
    /// <param name="translate">
    /// The local transformation translation.
    /// </param>
    private static void GetSolidMeshPointsWhenIgnoreUp(Solid solid, ManifestWriter manifest, List<SlotHolder> faces, XYZ translate)
    {
        foreach (Face face in solid.Faces)
        {
            Mesh mesh = face.Triangulate();
            if (mesh == null)
            {
                continue;
            }

            for (int index = 0; index < mesh.NumTriangles; ++index)
            {
                MeshTriangle meshTriangle = mesh.get_Triangle(index);
                // Unlike GetSolidMeshPoints, every triangle is kept regardless of normal, and no
                // height bounds are updated.
                SlotHolder position = new SlotHolder();
                for (int offsector = 0; offsector < 3; offsector++)
                {
                    XYZ actualXYZPoint = UnitConverter.ToMeters(meshTriangle.get_Vertex(offsector));
                    actualXYZPoint = new XYZ(actualXYZPoint.Y, actualXYZPoint.Z, actualXYZPoint.X);
                    actualXYZPoint -= manifest.origin;
                    actualXYZPoint += translate;
                    position.Slots[offsector].Width = manifest.axisU.DotProduct(actualXYZPoint);
                    position.Slots[offsector].Height = manifest.axisV.DotProduct(actualXYZPoint);
                }

                faces.Add(position);
            }
        }
    }

    /// <summary>
    /// The collect boundary points.
    /// </summary>
    /// <param name="spatialElement">
    /// The spatial element.
    /// </param>
    /// <returns>
    /// Returns a list of lists of points.
    /// </returns>
    private static List<List<XYZ>> CollectPoints2D(SpatialElement spatialElement)
    {
        // get room boundary segments
        SpatialElementBoundaryOptions opt = new SpatialElementBoundaryOptions();
        opt.StoreFreeBoundaryFaces = false;
        IList<IList<BoundarySegment>> boundarySegments = spatialElement.GetBoundarySegments(opt);
        List<List<XYZ>> pointsList = new List<List<XYZ>>();

        // check all boundary segments
        foreach (IList<BoundarySegment> boundarySegment in boundarySegments)
        {
            // Loops with fewer than three segments cannot form a polygon and are dropped.
            if (boundarySegment.Count < 3)
            {
                continue;
            }

            // first segment vertices
            List<XYZ> points = new List<XYZ>();

            // previous two counted vertices
            IList<XYZ> pointPrevPrev2 = GetCurve(boundarySegment[boundarySegment.Count - 2]).Tessellate();

            // previous counted vertices
            IList<XYZ> pointsPrev = GetCurve(boundarySegment[boundarySegment.Count - 1]).Tessellate();

            // the boundary segments preprocessing
            for (int index = 0; index < boundarySegment.Count; ++index)
            {
                IList<XYZ> points0 = GetCurve(boundarySegment[index]).Tessellate();

                // skip empty vertices
                if (points0.Count < 2)
                {
                    continue;
                }

                // connect previous two curve with actual list of poits
                TransformPoints(pointPrevPrev2, pointsPrev, points0, BoundaryOptions.ProcessCurves);

                // Only bound curves advance the window and emit points; points from unbound curves
                // are adjusted but not kept.
                bool useLongIteration = GetCurve(boundarySegment[index]).IsBound;
                if (useLongIteration)
                {
                    _ = pointsPrev[0];
                    for (int index2 = 0; index2 < pointsPrev.Count - 1; ++index2)
                    {
                        // The last point of each curve is left out because it coincides with the
                        // start of the next curve.
                        points.Add(pointsPrev[index2]);
                    }

                    pointPrevPrev2 = pointsPrev;
                    pointsPrev = points0;
                }
            }

            pointsList.Add(points);
        }

        return pointsList;
    }

    private static Curve GetCurve(BoundarySegment boundarySegment)
    {
        return boundarySegment.GetCurve();
    }

    /// <summary>
    /// The collect points list.
    /// </summary>
    /// <param name="spatialElement">
    /// The spatial element.
    /// </param>
    /// <param name="manifest">
    /// The manifest holding the plan axes and origin.
    /// </param>
    /// <param name="projectLocationTranslate">
    /// The local transformation translation.
    /// </param>
    /// <returns>
    /// The list of lists of points. <see cref="List{T}"/>.
    /// </returns>
    private static List<List<Vector2>> CollectPoints2D(SpatialElement spatialElement, ManifestWriter manifest, XYZ projectLocationTranslate)
    {
        List<List<XYZ>> boundaryPoints = CollectPoints2D(spatialElement);
        List<List<Vector2>> newPointsList = new List<List<Vector2>>();

        foreach (List<XYZ> points in boundaryPoints)
        {
            List<Vector2> newPoints = new List<Vector2>();
            foreach (XYZ point in points)
            {
                XYZ actualXYZPoint = UnitConverter.ToMeters(point);
                // Same axis swap and projection as the mesh path, so outline points and floor
                // triangles share one coordinate frame.
                actualXYZPoint = new XYZ(actualXYZPoint.Y, actualXYZPoint.Z, actualXYZPoint.X);
                actualXYZPoint -= manifest.origin;
                actualXYZPoint += projectLocationTranslate;
                double x = manifest.axisU.DotProduct(actualXYZPoint);
                double y = manifest.axisV.DotProduct(actualXYZPoint);
                newPoints.Add(new Vector2(x, y));
            }

            newPointsList.Add(newPoints);
        }

        return newPointsList;
    }

    /// <summary>
    /// The transform points.
    /// </summary>
    /// <param name="pointPrevPrev2">
    /// The point prev prev 2.
    /// </param>
    /// <param name="pointsPrev">
    /// The points prev.
    /// </param>
    /// <param name="points">
    /// The points.
    /// </param>
    /// <param name="options">
    /// The boundary processing option.
    /// </param>
    private static void TransformPoints(IList<XYZ> pointPrevPrev2, IList<XYZ> pointsPrev, IList<XYZ> points, BoundaryOptions options)
    {
        // Only ProcessCurves is supported; any other option throws.
        if (options != BoundaryOptions.ProcessCurves)
        {
            throw new NotSupportedException();
        }

        // connect the end of the previous two curves with the start of the previous curve
        XYZ lineStart = pointPrevPrev2[pointPrevPrev2.Count - 2];
        XYZ lineEnd = pointPrevPrev2[pointPrevPrev2.Count - 1];
        XYZ nextStart = pointsPrev[0];
        XYZ nextEnd = pointsPrev[1];
        Vector2? intersection = PolygonGeometry.IntersectPoint(
            new Vector2(lineStart.X, lineStart.Y),
            new Vector2(lineEnd.X, lineEnd.Y),
            new Vector2(nextStart.X, nextStart.Y),
            new Vector2(nextEnd.X, nextEnd.Y));
        if (!intersection.HasValue)
        {
            // With no intersection the end of the earlier curve is inserted as a new start point,
            // which lengthens pointsPrev.
            pointsPrev.Insert(0, lineEnd);
        }
        else
        {
            // The corner is moved to where the two neighbouring lines meet in plan, keeping the
            // original Z.
            pointsPrev[0] = new XYZ(intersection.Value.X, intersection.Value.Y, lineStart.Z);
        }

        // connect the end of the previous curve with the start of the actual curve
        lineStart = pointsPrev[pointsPrev.Count - 2];
        lineEnd = pointsPrev[pointsPrev.Count - 1];
        nextStart = points[0];
        nextEnd = points[1];
        intersection = PolygonGeometry.IntersectPoint(
            new Vector2(lineStart.X, lineStart.Y),
            new Vector2(lineEnd.X, lineEnd.Y),
            new Vector2(nextStart.X, nextStart.Y),
            new Vector2(nextEnd.X, nextEnd.Y));
        if (!intersection.HasValue)
        {
            // Parallel or non-meeting neighbours leave the previous curve's end point unchanged.
            return;
        }

        pointsPrev[pointsPrev.Count - 1] = new XYZ(intersection.Value.X, intersection.Value.Y, lineStart.Z);
    }

    /// <summary>
    /// The load parameters data.
    /// </summary>
    /// <param name="element">
    /// The element.
    /// </param>
    /// <param name="filter">
    /// The names of parameters to load, or null for all.
    /// </param>
    /// <returns>
    /// Returns list of parameters description.
    /// </returns>
    private static List<ParameterSpec> LoadParametersData(Element element, Dictionary<string, object> filter)
    {
        List<ParameterSpec> parameterDescriptions = new List<ParameterSpec>();
        // Parameters are visited in descending id order, which decides which one wins when names
        // repeat.
        IEnumerable<Parameter> parameters = OrderingExtensions.OrderParametersDescending<long>(element.Parameters, parameter => ElementIdExtensions.ToLong(parameter.Id));

        // global element parameters
        foreach (Parameter parameter in parameters)
        {
            if (parameter.Definition == null)
            {
                continue;
            }

            string name = parameter.Definition.Name;

            // filtered parameters
            if ((filter != null) && !filter.ContainsKey(name))
            {
                continue;
            }

            // skip empty parameters
            if (!parameter.HasValue)
            {
                continue;
            }

            if (name == ResourceStringLoader.LookupString(1372484575))
            {
                continue;
            }

            string result = RevitHelpers.GetParameterDisplayValue(parameter, element.Document);
            if (result == null)
            {
                continue;
            }

            BuiltInParameter builtInParameter = BuiltInParameter.INVALID;
            if (parameter.Definition is InternalDefinition internalDefinition)
            {
                builtInParameter = internalDefinition.BuiltInParameter;
            }

            string unit = null;
            try
            {
                // Units are looked up only for double parameters with a real unit; failures are
                // traced and the parameter is kept without a unit.
                if (parameter.StorageType == StorageType.Double && UnitUtils.IsUnit(parameter.GetUnitTypeId()))
                {
                    unit = TypeCatalogHelper.FromCatalogString(UnitUtils.GetTypeCatalogStringForUnit(parameter.GetUnitTypeId())).ToString();
                }
            }
            catch (Exception ex)
            {
                Logger.LogTrace(ResourceStringLoader.LookupString(1372484552), ex);
            }

            // Only the first parameter with a given name is kept, so later duplicates are dropped.
            if (parameterDescriptions.All(p => p.Name != name))
            {
                parameterDescriptions.Add(new ParameterSpec(name, result, unit, parameter.StorageType.ToString(), builtInParameter));
            }
        }

        return parameterDescriptions;
    }

    /// <summary>
    /// Removes the unwanted sequence and verifies the text holds only valid XML characters.
    /// </summary>
    /// <param name="text">
    /// The text.
    /// </param>
    /// <returns>
    /// The cleaned text, or null for null input.
    /// </returns>
    public static string StripInvalidXml(string text)
    {
        if (text == null)
        {
            return null;
        }

        text = text.Replace(ResourceStringLoader.LookupString(1372535454), string.Empty);
        // Throws XmlException if any character remaining after the removal is not valid in XML.
        return XmlConvert.VerifyXmlChars(text);
    }
}
