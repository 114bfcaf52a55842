using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Autodesk.Revit.DB;

internal sealed partial class RoomGeometryExporter
{
    #region Area

    /// <summary>
    /// Shared by every export. Initialize must run before a room without a closed shell is
    /// processed, and ReleaseCalculator disposes it.
    /// </summary>
    private static Autodesk.Revit.DB.SpatialElementGeometryCalculator spatialCalc;

    public static void Initialize(Autodesk.Revit.DB.Document document)
    {
        RoomGeometryExporter.spatialCalc = new Autodesk.Revit.DB.SpatialElementGeometryCalculator(document);
    }

    /// <summary>
    /// Can be called more than once; after the first call the field is null and nothing happens.
    /// </summary>
    public static void ReleaseCalculator()
    {
        if (RoomGeometryExporter.spatialCalc != null)
        {
            RoomGeometryExporter.spatialCalc.Dispose();
            RoomGeometryExporter.spatialCalc = null;
        }
    }

    /// <summary>
    /// adds to db exoprt
    /// </summary>
    private static void GetAreaGeometry(Autodesk.Revit.DB.Document doc, IRoomWriter data, string nextItemIndent, DrawingElement exportingOffset, IEnumerable<Autodesk.Revit.DB.Element> areas, Autodesk.Revit.DB.ViewPlan viewPlan, Autodesk.Revit.DB.XYZ position)
    {
        foreach (var item in areas)
        {
            var area = item as Autodesk.Revit.DB.Area;

            if (area == null)
            {
                continue;
            }

            // Areas with zero area get only a message through SetOutputPath and produce no
            // geometry.
            if (area.Area == 0) {
                data.SetOutputPath(StringResolver.Resolve(539592866) + area.Name + nextItemIndent);
                continue;
            }

            var parameters = GetRevitParameters(area, data.GetProperties());

            string uniqueId = area.UniqueId;

            switch (data.GetTarget())
            {

                case ExportMode2.DecomposedArea:
                    {
                        double lowerZ, upperZ;
                        var triangleList = GetAreaTriangles(doc, viewPlan, area, exportingOffset, position, data, lowerZ: out lowerZ, upperZ: out upperZ);
                        var level = area.Level;
                        // First throws InvalidOperationException when no ROOM_AREA parameter was
                        // collected, for example when a property filter excludes it.
                        var areaValueString = parameters.First(pa => pa.BuiltInId == BuiltInParameter.ROOM_AREA).Label;
                        double areaValue;

                        // double.TryParse uses the current culture, so the area label must be
                        // formatted the way the current culture expects.
                        if (!double.TryParse(areaValueString, out areaValue))
                        {
                            FileLogger.Warn(StringResolver.Resolve(539548214) + viewPlan.Name + StringResolver.Resolve(539548189) + areaValueString + StringResolver.Resolve(539598418), null);
                        }
                        else if (!AreaSumUp(triangleList, areaValue))
                        {
                            FileLogger.Warn(StringResolver.Resolve(539548281) + viewPlan.Name + StringResolver.Resolve(539548067) + area.Name, null);
                        }

                        data.WriteLevelEntry(uniqueId, area.Name, ElementIdExtensions.ToLong(level.Id), GeometryConversion.ConvertFeetToMetres(level.ProjectElevation), parameters, triangleList);
                    }

                    break;
                case ExportMode2.BoundingArea:
                    {
                        var triangleListLoop = GetAreaLoops(area, exportingOffset, position);

                        data.WriteGroupWithSheets(uniqueId, parameters, triangleListLoop, area.Area);
                    }
                    break;
                default:
                    throw new System.NotSupportedException();
            }
        }
    }

    /// <summary>
    /// Checks the projected triangles against the model's stated area. The summed triangle area is
    /// scaled by 1000 and must lie within 5 of areaValue. For example, triangles totalling 0.0123
    /// give 12.3, which matches a stated 15 but not 18.
    /// </summary>
    private static bool AreaSumUp(List<ClipPlaneSet> tringleVector, double areaValue)
    {
        // Signed areas are summed as they are, so triangles with opposite winding cancel instead
        // of adding up.
        double sumArea = tringleVector.Select(GetArea) .Sum()*1000;

        double areaValue2 = areaValue;

        bool isEqual = Math.Abs(sumArea - areaValue2) < 5;

        return isEqual;
    }


    /// <summary>
    /// Signed area by the shoelace formula over the Width/Height plane. It is positive for
    /// counter-clockwise vertex order: (0,0),(1,0),(0,1) gives 0.5, and swapping the last two
    /// points gives -0.5. Only the first three slots are read.
    /// </summary>
    private static double GetArea(ClipPlaneSet tri)
    {
        var p1 = tri.slots[0];
        var p2 = tri.slots[1];
        var p3 = tri.slots[2];
        
        return 0.5 * (p1.Width * (p2.Height - p3.Height) +
            p2.Width * (p3.Height - p1.Height) +
            p3.Width * (p1.Height - p2.Height));
    }

    /// <summary>
    /// intakes revit item we are interested in(a.k.a geometry); calculates individual triangles;
    /// </summary>
    private static void AppendTrianglesToFaces(Autodesk.Revit.DB.Solid solid, DrawingElement exportingOffset, List<ClipPlaneSet> exportedFaces, ref double lowerZ, ref double upperZ, bool isSpatialElement, Autodesk.Revit.DB.XYZ extraOffset)
    {
        foreach (Autodesk.Revit.DB.Face f in solid.Faces)
        {
            Autodesk.Revit.DB.Mesh meshList = f.Triangulate();
            if (meshList == null)
            {
                continue;
            }
            for (int i = 0; i < meshList.NumTriangles; i++)
            {
                var tri = meshList.get_Triangle(i);

                var v0 = tri.get_Vertex(0);
                XYZ v1, v2;
                if (isSpatialElement) //just flipping the direction of navigation.
                {
                    v1 = tri.get_Vertex(2);
                    v2 = tri.get_Vertex(1);
                }
                else {
                    v1 = tri.get_Vertex(1);
                    v2 = tri.get_Vertex(2);

                }

                // The Z range is taken over every triangle, including those the normal test drops.
                // It stays in feet here and is converted by the caller.
                lowerZ = Math.Min(lowerZ, Math.Min(v0.Z, Math.Min(v1.Z, v2.Z))); //find the range of Z
                upperZ = Math.Max(upperZ, Math.Max(v0.Z, Math.Max(v1.Z, v2.Z))); //find the range of Z
                // Keeps only triangles whose unit normal points almost straight down (Z below
                // -0.99). The floor faces of the solid remain and walls and ceilings are dropped.
                // Swapping vertices 1 and 2 above reverses the normal, so isSpatialElement decides
                // whether floor or ceiling faces pass.
                bool isFlipped = ((v1 - v0).CrossProduct(v2 - v0)).Normalize().Z < (-0.99);
                if (isFlipped)
                {
                    ClipPlaneSet newFace = new ClipPlaneSet();

                    for (int j = 0; j < 3; j++)
                    {
                        // Output vertices are read in the mesh's own order, not the swapped v1/v2
                        // order, so the exported winding does not depend on isSpatialElement.
                        var precisePosition = GeometryConversion.ConvertFeetToMetres(tri.get_Vertex(j));
                        // Axes are reordered to (Y, Z, X) before the drawing frame's origin is
                        // subtracted and extraOffset is added. Only the projections on ExtentX and
                        // ExtentY are kept, so the vertical component is lost.
                        var position = new Vector3(precisePosition.Y, precisePosition.Z, precisePosition.X);
                        position -= exportingOffset.Origin;
                        position += new Vector3(extraOffset.X, extraOffset.Y, extraOffset.Z);
                        //position is taken in y,z,x sequence.
                        newFace.slots[j].Width = exportingOffset.ExtentX.Dot(position);
                        newFace.slots[j].Height = exportingOffset.ExtentY.Dot(position);
                    }
                    exportedFaces.Add(newFace);
                }
            }
        }

    }

    /// <summary>
    /// cast solid into triangular face with atributes are it points
    /// </summary>
    private static void AppendTriangles(Autodesk.Revit.DB.Solid body, DrawingElement exportingOffset, List<ClipPlaneSet> exportedFaces, bool isFlipped, Autodesk.Revit.DB.XYZ extraOffset)
    {
        foreach (Autodesk.Revit.DB.Face f in body.Faces)
        {
            Autodesk.Revit.DB.Mesh meshList = f.Triangulate();
            if (meshList == null)
            {
                continue;
            }
            for (int i = 0; i < meshList.NumTriangles; i++)
            {
                var tri = meshList.get_Triangle(i);
                ClipPlaneSet newFace = new ClipPlaneSet();

                for (int j = 0; j < 3; j++)
                {
                    var precisePosition = GeometryConversion.ConvertFeetToMetres(tri.get_Vertex(j));
                    var position = new Vector3(precisePosition.Y, precisePosition.Z, precisePosition.X);
                    position -= exportingOffset.Origin;
                    position += new Vector3(extraOffset.X, extraOffset.Y, extraOffset.Z);
                    //position is taken in y,z,x sequence.
                    newFace.slots[j].Width = exportingOffset.ExtentX.Dot(position);
                    newFace.slots[j].Height = exportingOffset.ExtentY.Dot(position);
                }
                exportedFaces.Add(newFace);
            }
        }

    }
    /// <summary>
    /// will do extra translation depnding on if it is spatial or not
    /// </summary>
    private static List<ClipPlaneSet> GetAreaTriangles(Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.ViewPlan viewPlan, Autodesk.Revit.DB.SpatialElement area, DrawingElement exportingOffset, XYZ extraOffset, IRoomWriter logger, out double lowerZ, out double upperZ)
    {
        // float.MaxValue serves as a sentinel. Until a triangle widens them, lowerZ and upperZ
        // keep these extremes.
        lowerZ = float.MaxValue;
        upperZ = -float.MaxValue;

        List<ClipPlaneSet> triangleList = new List<ClipPlaneSet>();

        bool exportWithView = false; 
        try
        {
            if (area is Autodesk.Revit.DB.Architecture.Room)
            {
                var closedShell = (area as Autodesk.Revit.DB.Architecture.Room)?.ClosedShell;
                if (closedShell != null)
                {
                    var spaceExportGeometry = Revit.IFC.Export.Utility.GeometryUtil.GetSplitSolidMeshGeometry(closedShell, Transform.Identity);

                    var arr = spaceExportGeometry.GetSolids();

                    foreach (var item in arr)
                    {
                        AppendTrianglesToFaces(item, exportingOffset, triangleList, ref lowerZ, ref upperZ, isSpatialElement: false, extraOffset: extraOffset);
                    }
                }
                else
                {
                    Autodesk.Revit.DB.Solid solid = spatialCalc.CalculateSpatialElementGeometry(area).GetGeometry();

                    AppendTrianglesToFaces(solid, exportingOffset, triangleList, ref lowerZ, ref upperZ, isSpatialElement: false, extraOffset: extraOffset);
                }

                // This is reached when faces were triangulated, so the Z range moved, but none
                // faced down. The plan-view geometry is used for the triangles instead.
                if (viewPlan != null && triangleList.Count == 0 && lowerZ < float.MaxValue && upperZ > -float.MaxValue)
                {
                    DisplayViewPlanAreaGeometry(viewPlan, area, exportingOffset, extraOffset, triangleList);
                }
            }
            else
            {
                var opt = new Options();
                opt.ComputeReferences = true;
                opt.IncludeNonVisibleObjects = true;
                opt.View = viewPlan;

                GeometryElement geometryElement = area.get_Geometry(opt);

                Autodesk.Revit.DB.Solid solid = null;
                if (geometryElement != null)
                {
                    solid = geometryElement.OfType<Autodesk.Revit.DB.Solid>().FirstOrDefault(s => s.Faces.IsEmpty == false);
                }

                if (solid == null)
                {
                    FileLogger.Warn("Can not find solid for room (Name)"+ area.Name +")", null);
                    return triangleList;
                }
                AppendTrianglesToFaces(solid, exportingOffset, triangleList, ref lowerZ, ref upperZ, isSpatialElement: true, extraOffset: extraOffset);
            }

            // Z is in feet until here. Because of the (Y, Z, X) axis order, Origin.Y and
            // extraOffset.Y are the vertical components.
            lowerZ = GeometryConversion.ConvertFeetToMetres(lowerZ) - exportingOffset.Origin.Y + extraOffset.Y;
            upperZ = GeometryConversion.ConvertFeetToMetres(upperZ) - exportingOffset.Origin.Y + extraOffset.Y;
        }
        catch (Autodesk.Revit.Exceptions.ArgumentException)
        {
            // avoid logging when element is not valid.
        }
        catch (Autodesk.Revit.Exceptions.InvalidOperationException)
        {
            FileLogger.Warn("Can't find geometry for the area \"" + area.Name + "\". Related geometric entity is invalid.", null);
            exportWithView = true;
        }
        catch (Exception e)
        {
            logger.SetOutputPath("Can't find geometry for area \"" + area.Name);
            FileLogger.Error(e.Message, e);
        }

        if (exportWithView)
        {
            // We wasn't be able to calculate the geometry information. We will try to use the area shape information instead, currently for rooms only.
            Autodesk.Revit.DB.Architecture.Room room = area as Autodesk.Revit.DB.Architecture.Room;
            if (room != null && viewPlan != null)
            {
                try
                {
                    double baseZ = room.Level.Elevation + room.BaseOffset;
                    double elevationZ = baseZ + room.UnboundedHeight;
                    
                    lowerZ = GeometryConversion.ConvertFeetToMetres(baseZ) - exportingOffset.Origin.Y + extraOffset.Y;
                    upperZ = GeometryConversion.ConvertFeetToMetres(elevationZ) - exportingOffset.Origin.Y + extraOffset.Y;
                    DisplayViewPlanAreaGeometry(viewPlan, room, exportingOffset, extraOffset, triangleList);
                }
                catch (Exception e) { FileLogger.Error(e.Message, e); logger.SetOutputPath("Can't find geometry for area \"" + area.Name); }
            }
        }

        return triangleList;
    }

    /// <summary>
    /// Appends every solid from the element's geometry in the given plan view, untouched by the
    /// down-facing filter.
    /// </summary>
    private static void DisplayViewPlanAreaGeometry(ViewPlan viewPlan, SpatialElement area, DrawingElement exportingOffset, XYZ extraOffset, List<ClipPlaneSet> triangleList)
    {

        var hopt = new Options();
        hopt.ComputeReferences = true;
        hopt.IncludeNonVisibleObjects = true;
        hopt.View = viewPlan;

        var areaGeomElem = area.get_Geometry(hopt);

        foreach (GeometryObject geometryObject in areaGeomElem)
        {
            var solid = geometryObject as Autodesk.Revit.DB.Solid;
            if (solid == null)
            {
                continue;
            }

            AppendTriangles(solid, exportingOffset, triangleList, isFlipped: true, extraOffset: extraOffset);
        }

    }

    /// <summary>
    /// Projects each boundary loop into the drawing frame with the same axis order, origin and
    /// offset as the triangles.
    /// </summary>
    private static List<List<Point2D>> GetAreaLoops(SpatialElement area, DrawingElement exportingOffset, XYZ extraOffset)
    {
        List<List<Autodesk.Revit.DB.XYZ>> loopPoints = GetRegionLoop(area);

        List<List<Point2D>> listOfPoints = new List<List<Point2D>>();

        foreach (var loop in loopPoints)
        {
            var listOfExportingPoints = new List<Point2D>();

            foreach (var p in loop)
            {
                var verificationPoint = GeometryConversion.ConvertFeetToMetres(p);

                var position = new Vector3(verificationPoint.Y, verificationPoint.Z, verificationPoint.X);
                position -= exportingOffset.Origin;
                position += new Vector3(extraOffset.X, extraOffset.Y, extraOffset.Z);


                var length = exportingOffset.ExtentX.Dot(position);
                var width = exportingOffset.ExtentY.Dot(position);

                listOfExportingPoints.Add(new Point2D(length, width));

            }
            listOfPoints.Add(listOfExportingPoints);
        }
        return listOfPoints;
    }

    /// <summary>
    /// extracts vertices points from rooms.
    /// </summary>
    private static List<List<Autodesk.Revit.DB.XYZ>> GetRegionLoop(SpatialElement area)
    {
        List<List<Autodesk.Revit.DB.XYZ>> regionLoop;
        IList<XYZ> lastPointsList;
        int order;
        int index;
        IList<XYZ> currentPointsList;

        Autodesk.Revit.DB.SpatialElementBoundaryOptions options = new Autodesk.Revit.DB.SpatialElementBoundaryOptions();
        options.StoreFreeBoundaryFaces = false;
        var loopPointsBuildIn = area.GetBoundarySegments(options);

        regionLoop = new List<List<Autodesk.Revit.DB.XYZ>>();

        foreach (IList<Autodesk.Revit.DB.BoundarySegment> subItem in loopPointsBuildIn)
        {
            if (subItem.Count >= 3)
            {
                var tempLoop = new List<Autodesk.Revit.DB.XYZ>();
                // The walk starts with the last two segments as "previous" and "current", so the
                // first corner joins the closing segment to the opening one.
                lastPointsList = regionGetCurve(subItem[subItem.Count - 2]).Tessellate();
                currentPointsList = regionGetCurve(subItem[subItem.Count - 1]).Tessellate();
                for (order = 0; order < subItem.Count; order++)
                {
                    IList<Autodesk.Revit.DB.XYZ> nextPointsList = regionGetCurve(subItem[order]).Tessellate();
                    if (nextPointsList.Count >= 2)
                    {
                        // Adjusts the current segment's points in place: its head snaps to where
                        // it meets the previous segment and its tail to where it meets the next.
                        FixupTess(lastPointsList, currentPointsList, nextPointsList, ClosureMode.Start); //Connect tail of last segment with the current segment; Connect head of the next segment with the current segment
                        // Only a bound curve advances the window. For an unbound curve, the same
                        // current segment is fitted again against the following one.
                        if (regionGetCurve(subItem[order]).IsBound)
                        {
                            // The current segment's last point is left out because the next
                            // segment's first point stands for that corner.
                            for (index = 0; index < (currentPointsList.Count - 1); index++)
                            {
                                tempLoop.Add(currentPointsList[index]);
                            }
                            lastPointsList = currentPointsList;
                            currentPointsList = nextPointsList;
                        }
                    }
                }
                regionLoop.Add(tempLoop);
            }
        }
        return regionLoop;
    }
    /// <summary>
    /// acquires segmentation data from record
    /// </summary>
    private static Autodesk.Revit.DB.Curve regionGetCurve(BoundarySegment segment)
    {
        var b = segment;
        return b.GetCurve();
    }

    #endregion Area

    /// <summary>
    /// Collects parameters in ascending parameter id order. A null filter accepts every name. When
    /// several parameters share a name, only the first in id order is kept.
    /// </summary>
    private static List<ParameterSpec> GetRevitParameters(Autodesk.Revit.DB.Element element, Dictionary<string, object> parameterFilter)
    {
        List<ParameterSpec> result = new List<ParameterSpec>();

        foreach (Parameter parameter in ParameterExtensions.SortedParameters(element.Parameters, p => ElementIdExtensions.ToLong(p.Id)))
        {
            if (parameter.Definition == null)
            {
                continue;
            }

            string parameterName = parameter.Definition.Name;
            if (parameterFilter != null && !parameterFilter.ContainsKey(parameterName))
            {
                continue;
            }

            if (!parameter.HasValue || parameterName == StringResolver.Resolve(539527697))
            {
                continue;
            }

            string displayValue = RevitElementHelpers.GetParameterDisplayValue(parameter, element.Document);
            if (displayValue == null)
            {
                continue;
            }

            BuiltInParameter builtInParameter = BuiltInParameter.INVALID;
            InternalDefinition internalDefinition = parameter.Definition as InternalDefinition;
            if (internalDefinition != null)
            {
                builtInParameter = internalDefinition.BuiltInParameter;
            }

            string unit = null;
            // The unit is optional. Any failure while reading it leaves it null rather than
            // dropping the parameter.
            try
            {
                if (parameter.StorageType == StorageType.Double && RevitElementHelpers.IsUnitBearing(parameter))
                {
                    unit = parameter.DisplayUnitType.ToString();
                }
            }
            catch (Exception)
            {
            }

            if (result.All(p => p.Key != parameterName))
            {
                result.Add(new ParameterSpec(parameterName, displayValue, unit, parameter.StorageType.ToString(), builtInParameter));
            }
        }

        return result;
    }

    /// <summary>
    /// Returns null for null input. XmlConvert.VerifyXmlChars throws if any character left after
    /// removal is not allowed in XML.
    /// </summary>
    public static string SanitizeXmlText(string text)
    {
        if (text == null)
        {
            return null;
        }

        text = text.Replace(StringResolver.Resolve(539592736), string.Empty);
        return XmlConvert.VerifyXmlChars(text);
    }

    /// <summary>
    /// Only ClosureMode.Start is handled; any other mode throws. The lists must hold at least two
    /// points each. Intersections are computed in XY and take Z from the segment's start point.
    /// </summary>
    private static void FixupTess(IList<XYZ> lastPointsList, IList<XYZ> currentPointsList, IList<XYZ> nextPointsList, ClosureMode mode)
    {
        if (mode != ClosureMode.Start)
        {
            throw new NotSupportedException();
        }

        XYZ segmentStart = lastPointsList[lastPointsList.Count - 2];
        XYZ segmentEnd = lastPointsList[lastPointsList.Count - 1];
        XYZ otherStart = currentPointsList[0];
        XYZ otherEnd = currentPointsList[1];

        Point2D? intersection = GeometryUtils.RayIntersectionPoint(new Point2D(segmentStart.X, segmentStart.Y), new Point2D(segmentEnd.X, segmentEnd.Y), new Point2D(otherStart.X, otherStart.Y), new Point2D(otherEnd.X, otherEnd.Y));
        // If the lines do not meet, for example because they are parallel, the previous segment's
        // end is put in front of the current list. This adds a point rather than moving one.
        if (!intersection.HasValue)
        {
            currentPointsList.Insert(0, segmentEnd);
        }
        else
        {
            currentPointsList[0] = new XYZ(intersection.Value.X, intersection.Value.Y, segmentStart.Z);
        }

        segmentStart = currentPointsList[currentPointsList.Count - 2];
        segmentEnd = currentPointsList[currentPointsList.Count - 1];
        otherStart = nextPointsList[0];
        otherEnd = nextPointsList[1];

        intersection = GeometryUtils.RayIntersectionPoint(new Point2D(segmentStart.X, segmentStart.Y), new Point2D(segmentEnd.X, segmentEnd.Y), new Point2D(otherStart.X, otherStart.Y), new Point2D(otherEnd.X, otherEnd.Y));
        if (!intersection.HasValue)
        {
            return;
        }

        currentPointsList[currentPointsList.Count - 1] = new XYZ(intersection.Value.X, intersection.Value.Y, segmentStart.Z);
    }

    private void AppendParameters(Autodesk.Revit.DB.Element element, XElement target, string[] excludedNames)
    {
        foreach (Parameter parameter in element.Parameters)
        {
            string value = parameter.AsString() != null ? parameter.AsString() : string.Empty;
            if (value == string.Empty)
            {
                continue;
            }

            if (!excludedNames.Contains(parameter.Definition.Name))
            {
                XElement parameterElement = new XElement(StringResolver.Resolve(539592728));
                parameterElement.SetAttributeValue(StringResolver.Resolve(539593029), parameter.Definition.Name);
                parameterElement.SetAttributeValue(StringResolver.Resolve(539592713), value);
                target.Add(parameterElement);
            }
        }
    }

    /// <summary>
    /// Collects rooms and level entries under one XML root and writes them on SaveDocument. Source
    /// and target are always DecomposedArea, and a null property filter means every parameter is
    /// collected.
    /// </summary>
    public sealed class ExportWriter : IRoomWriter
    {
        private const BuiltInParameter RoomPhaseParameter = (BuiltInParameter)(-1012113);
        private const BuiltInParameter DesignOptionParameter = (BuiltInParameter)(-1013201);

        private double runningOffset;
        public int RecordCount;
        private int entryCount;
        private string outputDirectory;
        private string fileName;
        private string phaseName;
        private string designOptionName;
        private byte[] imageData;
        private string label;
        private Dictionary<long, string> levelNames;
        private XDocument document = new XDocument();
        private XElement root = new XElement(StringResolver.Resolve(539620190));

        public ExportWriter(string outputDirectory, string fileName, byte[] imageData, string phaseName, Dictionary<long, string> levelNames, string designOptionName)
        {
            this.designOptionName = designOptionName;
            this.imageData = imageData;
            this.outputDirectory = outputDirectory;
            this.fileName = fileName;
            this.phaseName = phaseName;
            this.levelNames = levelNames;
            document.Add(root);
            SetLabel(string.Empty);
            RecordCount = 0;
            SetEntryCount(0);
        }

        public ExportMode2 GetSource()
        {
            return ExportMode2.DecomposedArea;
        }

        public ExportMode2 GetTarget()
        {
            return ExportMode2.DecomposedArea;
        }

        public Dictionary<string, object> GetProperties()
        {
            return null;
        }

        /// <summary>
        /// Returns the running total of areas of written rooms, not a scale.
        /// </summary>
        public double GetScale()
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

        public string GetLabel()
        {
            return label;
        }

        private void SetLabel(string value)
        {
            label = value;
        }

        public void SetProperty(string name, string value)
        {
            root.SetAttributeValue(name, value);
        }

        public StringPair AddValue(string name, double value)
        {
            return new StringPair(name, value.ToString(StringResolver.Resolve(539560980), CultureInfo.InvariantCulture));
        }

        public void WriteAreaNotSupported(string uniqueId, List<StringPair> values, List<ParameterSpec> parameters, List<List<Point2D>> loops, double area)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Messages accumulate in the label, each followed by the same separator.
        /// </summary>
        public void SetOutputPath(string message)
        {
            SetLabel(GetLabel() + message + StringResolver.Resolve(539593483));
        }

        public void WriteRoom(Autodesk.Revit.DB.Architecture.Room room, string uniqueId, List<StringPair> values, List<ParameterSpec> parameters, List<ClipPlaneSet> triangles, double area, double lowerZ, double upperZ)
        {
            // Rooms without triangles are not written and do not add to RecordCount or the area
            // total.
            if (triangles.Count == 0)
            {
                return;
            }

            // Rooms whose phase or design option differs from the requested name are skipped. If
            // an exception is thrown while checking, the room is written anyway.
            DesignOption designOption = null;
            try
            {
                if (phaseName != null)
                {
                    Parameter phaseParameter = room.get_Parameter(RoomPhaseParameter);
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
                    // When a design option name is given, rooms that are not in any design option
                    // are skipped.
                    if (room.DesignOption == null)
                    {
                        return;
                    }

                    Parameter optionParameter = room.get_Parameter(DesignOptionParameter);
                    if (optionParameter != null && optionParameter.AsElementId() == ElementId.InvalidElementId)
                    {
                        return;
                    }

                    designOption = room.Document.GetElement(optionParameter.AsElementId()) as DesignOption;
                    if (designOption != null && !designOption.Name.Equals(designOptionName))
                    {
                        return;
                    }
                }
            }
            catch (Exception)
            {
            }

            XElement roomElement = new XElement(StringResolver.Resolve(539548493));
            roomElement.SetAttributeValue(StringResolver.Resolve(539548482), uniqueId);
            roomElement.SetAttributeValue(StringResolver.Resolve(539548336), lowerZ.ToString(StringResolver.Resolve(539531963), GeometryConversion.NumberFormat));
            roomElement.SetAttributeValue(StringResolver.Resolve(539548317), upperZ.ToString(StringResolver.Resolve(539531963), GeometryConversion.NumberFormat));

            foreach (StringPair pair in values)
            {
                string name = RevitElementHelpers.SanitizeXmlString(pair.Label);
                string value = RevitElementHelpers.SanitizeXmlString(pair.Value);
                roomElement.SetAttributeValue(name, value);
            }

            roomElement.Add(BuildTriangleElement(triangles));

            foreach (ParameterSpec parameter in parameters.Where(p => !string.IsNullOrEmpty(p.Label)))
            {
                XElement parameterElement = new XElement(StringResolver.Resolve(539592728));
                parameterElement.SetAttributeValue(StringResolver.Resolve(539593029), RevitElementHelpers.SanitizeXmlString(parameter.Key));
                parameterElement.SetAttributeValue(StringResolver.Resolve(539592713), RevitElementHelpers.SanitizeXmlString(parameter.Label));
                if (parameter.Group != null)
                {
                    parameterElement.SetAttributeValue(StringResolver.Resolve(539597996), RevitElementHelpers.SanitizeXmlString(parameter.Group));
                }
                roomElement.Add(parameterElement);
            }

            root.Add(roomElement);
            // The area total and RecordCount change only after the room element is attached to the
            // root.
            SetRunningOffset(GetScale() + area);
            RecordCount++;
        }

        private XElement BuildTriangleElement(List<ClipPlaneSet> triangles)
        {
            StringBuilder builder = new StringBuilder();
            foreach (ClipPlaneSet triangle in triangles)
            {
                for (int i = 0; i < 3; i++)
                {
                    double width = triangle.slots[i].Width;
                    double height = triangle.slots[i].Height;
                    // Each vertex is written as width, separator, height, separator, formatted
                    // with invariant culture. Three vertices are written per triangle.
                    builder.Append(width.ToString(StringResolver.Resolve(539560980), CultureInfo.InvariantCulture) + StringResolver.Resolve(539574497) + height.ToString(StringResolver.Resolve(539560980), CultureInfo.InvariantCulture) + StringResolver.Resolve(539593378));
                }
            }

            XElement triangleElement = new XElement(StringResolver.Resolve(539548298));
            triangleElement.SetAttributeValue(StringResolver.Resolve(539548410), builder.ToString());
            return triangleElement;
        }

        public void WriteGroupWithSheets(string uniqueId, List<ParameterSpec> parameters, List<List<Point2D>> loops, double area)
        {
        }

        public void WriteLevelEntry(string uniqueId, string name, long levelId, double elevation, List<ParameterSpec> parameters, List<ClipPlaneSet> triangles)
        {
            string levelName;
            // A missing or null level name becomes an empty attribute instead of failing.
            if (!levelNames.TryGetValue(levelId, out levelName) || levelName == null)
            {
                levelName = string.Empty;
            }

            XElement entry = new XElement(StringResolver.Resolve(539548397));
            entry.SetAttributeValue(StringResolver.Resolve(539548482), uniqueId);
            entry.SetAttributeValue(StringResolver.Resolve(539548381), levelName);
            entry.SetAttributeValue(StringResolver.Resolve(539548358), elevation.ToString(StringResolver.Resolve(539531963), GeometryConversion.NumberFormat));
            entry.SetAttributeValue(StringResolver.Resolve(539593029), RevitElementHelpers.SanitizeXmlString(name));

            // The entry is built first but attached only if it has triangles. Empty entries are
            // dropped and not counted.
            if (triangles.Count == 0)
            {
                return;
            }

            entry.Add(BuildTriangleElement(triangles));
            root.Add(entry);
            SetEntryCount(GetEntryCount() + 1);
        }

        public VersionedCadItem SaveDocument()
        {
            // Overwrites any existing file of that name in outputDirectory. The returned item
            // always has version 1.
            document.Save(System.IO.Path.Combine(outputDirectory, fileName));
            return new VersionedCadItem(fileName, 1);
        }
    }
}
