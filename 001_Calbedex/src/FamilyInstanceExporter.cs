/*
 * Collects the visible doors in a view, turns each one's bound plan curves into 2D line and arc
 * segments in metres, and writes them to a single XML file in the output directory, along with
 * each door's category, unique id and elevation range. The export method runs the loop. The two
 * private converters share one point pipeline: apply the instance transform, convert feet to
 * metres, add the base-point offset, then rotate by mapping (x, y) to (y, -x). A door is skipped
 * without being counted when its category cannot be resolved, when no floor plan exists on its
 * level, or when it yields no bound curves. Any other failure for a door raises the error count
 * instead of stopping the export.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

public sealed class FamilyInstanceExporter
{
    /// <summary>
    /// Creates the design crates.
    /// </summary>
    /// <param name="doc">The document.</param>
    /// <param name="outputDirectory">The output directory.</param>
    /// <param name="categoryResolver">The category resolver.</param>
    /// <param name="view">The view.</param>
    /// <param name="projectBasePoint">The project base point.</param>
    /// <param name="errorCount">The error count.</param>
    /// <returns>The saved file, or null when nothing was exported.</returns>
    public static LocalizedResource ExportFamilyInstanceGeometry(Document doc, string outputDirectory, CategoryIdResolver categoryResolver, View view, Vector3 projectBasePoint, out int errorCount)
    {
        errorCount = 0;
        // Only door instances shown in the given view are taken; element types and instances
        // flagged Invisible are filtered out.
        var closestFamilyInstances = new FilteredElementCollector(doc, view.Id).OfCategory(BuiltInCategory.OST_Doors).WhereElementIsNotElementType().ToElements().OfType<FamilyInstance>().Where(tol => !tol.Invisible).ToList();

        var designCrateElements = new XElement(Tag.Elements);

        // Floor plans are gathered once, before the loop, and reused to look up each door's level.
        var allViews = RevitElementHelpers.CollectViews(doc, new ViewType?(ViewType.FloorPlan));

        foreach (var element in closestFamilyInstances)
        {
            try
            {
                int category;
                // A category the resolver cannot map skips the door without raising errorCount.
                if (!categoryResolver.TryGetCategoryId(element, out category, false))
                {
                    continue;
                }

                List<Curve> curves = null;
                View findGeomView = null;
                try
                {
                    // Each door is drawn through the first floor plan whose generating level id,
                    // compared as a long, equals the door's level id; with no such plan the door
                    // is skipped.
                    var viewWithSameLevel = allViews.FirstOrDefault(a => ElementIdExtensions.ToLong(a.GenLevel.Id) == ElementIdExtensions.ToLong(element.LevelId));
                    findGeomView = viewWithSameLevel;
                    if (findGeomView == null)
                    {
                        continue;
                    }

                    Options options = new Options();
                    options.IncludeNonVisibleObjects = false;
                    options.ComputeReferences = false;
                    // Setting View makes Revit return the geometry as it appears in that plan,
                    // rather than the model geometry.
                    options.View = findGeomView;

                    var geo = element.get_Geometry(options);

                    curves = new List<Curve>();

                    foreach (GeometryObject obj in geo)
                    {
                        // Each top-level object is cast to GeometryInstance, and only its bound
                        // curves are kept; symbol geometry is in family coordinates, which is why
                        // the instance transform is applied later. An object that is not a
                        // GeometryInstance throws here and lands in the inner catch.
                        curves.AddRange((((GeometryInstance)obj).SymbolGeometry.Where(a => a is Curve && ((Curve)a).IsBound)).Select(top => (Curve)(top)).ToList());
                    }

                    if (curves.Count() < 1)
                        continue;
                }
                catch
                {
                    continue;
                }

                if (curves == null)
                    continue;

                // The model bounding box gives the elevations: Z is converted to metres and the
                // base point's Y is subtracted, e.g. Min.Z 10 ft becomes 3.048 m, and with Y = 1
                // it is written as "2.048" (at most five decimals).
                var boundingBox = element.get_BoundingBox(null);

                XElement crateElement = new XElement(Tag.Element);
                crateElement.Add(new XAttribute(Tag.Category, category));
                crateElement.Add(new XAttribute(Tag.ElementId, element.UniqueId));

                crateElement.Add(new XAttribute(Tag.MinElevation,
                    (GeometryConversion.ConvertFeetToMetres(boundingBox.Min.Z) - projectBasePoint.Y).ToString("0.#####",
                    GeometryConversion.NumberFormat)));

                crateElement.Add(new XAttribute(Tag.MaxElevation,
                    (GeometryConversion.ConvertFeetToMetres(boundingBox.Max.Z) - projectBasePoint.Y).ToString("0.#####",
                    GeometryConversion.NumberFormat)));

                var transform = element.GetTransform();

                // The plan offset takes the base point's Z as its first coordinate and X as its
                // second, and is added to every curve point before rotation.
                Point2D projectBasePointComplex = new Point2D(projectBasePoint.Z, projectBasePoint.X);
                XElement crateElementPoints = new XElement(Tag.Points);

                foreach (var curve in curves)
                {
                    // Lines become segments and arcs become arc segments; any other curve kind is
                    // dropped without an error.
                    var line = curve as Line;

                    if (line == null)
                    {
                        var arc = curve as Arc;
                        if (arc == null)
                            continue;

                        var designCrateArc = convertFTArcToArcM90CCW(arc, transform,
                            projectBasePointComplex);

                        crateElementPoints.Add(designCrateArc.ToXml(false, 5));
                        continue;
                    }

                    Segment designCrateSegment = convertFTLineToLineM90(line, transform,
                        projectBasePointComplex);

                    crateElementPoints.Add(designCrateSegment.ToXml(false, 5));
                }

                crateElement.Add(crateElementPoints);

                designCrateElements.Add(crateElement);
            }
            catch
            {
                // A door that fails after its geometry was read is left out of the file and
                // counted here.
                errorCount++;
            }
        }

        // If no door produced an element, no file is written and null is returned.
        if (!designCrateElements.Elements().Any())
            return null;

        XDocument xdoc = new XDocument();
        {
            var xdcRoot = new XElement(JSONs.Designcrate);
            xdcRoot.SetAttributeValue(Tag.FormatVersion, GlobalConstants.FormatVersion);
            xdcRoot.SetAttributeValue(Tag.FormatType, "3");

            xdoc.Add(xdcRoot);
            xdcRoot.Add(designCrateElements);

            // The fixed name means each export replaces the previous file in the same directory;
            // the returned resource carries only the name, not the full path.
            string fileName = "designcrate.xml";
            xdoc.Save(Path.Combine(outputDirectory, fileName));

            return new LocalizedResource(fileName);
        }
    }

    /// <summary>
    /// Converts a Revit arc into a plan arc segment through the same pipeline as lines,
    /// transforming the centre with the ends so the radius is kept.
    /// </summary>
    private static ArcSegment convertFTArcToArcM90CCW(Arc arc, Transform transform,
      Point2D projectBasePoint)
    {
        var origin = arc.Center;
        var startPoint = arc.GetEndPoint(0);
        var endPoint = arc.GetEndPoint(1);

        // When the arc's normal, taken after the transform and any reflection, points down, the
        // ends are swapped so the written arc always runs counter-clockwise in plan.
        if ((transform.HasReflection ? -1 : 1) * transform.OfVector(arc.Normal).Z < 0)
        {
            var temp = endPoint;
            endPoint = startPoint;
            startPoint = temp;
        }

        startPoint = GeometryConversion.ConvertFeetToMetres(transform.OfPoint(startPoint));
        endPoint = GeometryConversion.ConvertFeetToMetres(transform.OfPoint(endPoint));
        origin = GeometryConversion.ConvertFeetToMetres(transform.OfPoint(origin));

        // For example, a transformed point at (2, 3) m with offset (1, 0) becomes (3, 3), which
        // the rotation below writes as (3, -3).
        var originComplex = new Point2D(origin.X, origin.Y) + projectBasePoint;
        var startPointComplex = new Point2D(startPoint.X, startPoint.Y) + projectBasePoint;
        var endPointComplex = new Point2D(endPoint.X, endPoint.Y) + projectBasePoint;

        // Mapping (x, y) to (y, -x) is a 90° clockwise turn, which keeps the arc's direction after
        // the end swap above.
        return new ArcSegment(
            new Point2D(startPointComplex.Y, -startPointComplex.X),
            new Point2D(endPointComplex.Y, -endPointComplex.X),
            new Point2D(originComplex.Y, -originComplex.X),
            0, 0, null);
    }

    /// <summary>
    /// Converts a Revit line into a plan segment: transform, metres, offset, then the (x, y) to (y,
    /// -x) turn; no direction handling is needed here.
    /// </summary>
    private static Segment convertFTLineToLineM90(Line line, Transform transform, Point2D worldOriginComplex)
    {
        var startPoint = line.GetEndPoint(0);
        var endPoint = line.GetEndPoint(1);

        startPoint = GeometryConversion.ConvertFeetToMetres(transform.OfPoint(startPoint));
        endPoint = GeometryConversion.ConvertFeetToMetres(transform.OfPoint(endPoint));

        var startPointComplex = new Point2D(startPoint.X, startPoint.Y) + worldOriginComplex;
        var endPointComplex = new Point2D(endPoint.X, endPoint.Y) + worldOriginComplex;

        return new Segment(
            new Point2D(startPointComplex.Y, -startPointComplex.X),
            new Point2D(endPointComplex.Y, -endPointComplex.X),
            0, 0, null);
    }
}
