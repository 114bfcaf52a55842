/*
 * Writes the door instances shown in a view as plan outlines into an XML file. For each door it
 * finds a floor plan on the door's level and reads the bound lines and arcs from the door's symbol
 * geometry in that plan. It moves them into model space with the instance transform, converts feet
 * to meters, adds the origin offset and turns them a quarter turn. Each door is written with its
 * ids and height range. Doors without a mapped id, a matching plan or curves are skipped silently;
 * doors that throw later are counted in failureCount.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;

public sealed class FamilyCurveExporter
{
  /// <summary>
  /// Returns the label of the written file, or null when no door was exported; failureCount starts
  /// at zero, so it counts only this call.
  /// </summary>
  public static Labels ExportCurves(
    Document document,
    string directory,
    CategoryIdMapper mapper,
    View view,
    Vector32 origin,
    out int failureCount)
  {
    failureCount = 0;

    // Only placed door instances that the view shows and that are not flagged invisible are
    // considered.
    List<FamilyInstance> instances =
      new FilteredElementCollector(document,view.Id)
      .OfCategory(BuiltInCategory.OST_Doors)
      .WhereElementIsNotElementType()
      .ToElements()
      .OfType<FamilyInstance>()
      .Where(instance => !instance.Invisible)
      .ToList();

    XElement itemsElement =
      new XElement(StringTable.kjf(1874183848));

    // Floor plans are collected once, before the loop, and each door then searches them by level.
    List<View> floorPlans =
      RevitDocumentHelpers.CollectViews<View, Autodesk.Revit.DB.ViewType>(document,Autodesk.Revit.DB.ViewType.FloorPlan);

    foreach(FamilyInstance instance in instances)
    {
      try
      {
        // Doors the mapper gives no id for are skipped without counting a failure.
        if(!mapper.TryGetElementId(instance,out int elementId,false))
        {
          continue;
        }

        CurveSet curveSet = null;

        // Any exception in this block, for instance when a geometry object is not a
        // GeometryInstance, skips the door silently instead of counting it.
        try
        {
          // The first floor plan generated from the door's level supplies the view-specific
          // geometry; level ids are compared as long values.
          View levelView =
            floorPlans.FirstOrDefault(
              plan =>
                ElementIdExtensions.ToLong(plan.GenLevel.Id)
                == ElementIdExtensions.ToLong(instance.LevelId));

          if(levelView == null)
          {
            continue;
          }

          Options options = new Options
          {
            IncludeNonVisibleObjects = false,
            ComputeReferences = false,
            View = levelView
          };

          GeometryElement geometry =
            instance.get_Geometry(options);

          List<Curve> curves = new List<Curve>();

          // Symbol geometry is in the family's own coordinates, so the instance transform is
          // applied later, point by point; only bound curves are kept because they have end
          // points.
          foreach(GeometryObject geometryObject in geometry)
          {
            curves.AddRange(
              (geometryObject as GeometryInstance).SymbolGeometry
              .Where(symbolObject => symbolObject is Curve curve && curve.IsBound)
              .Select(symbolObject => (Curve)symbolObject)
              .ToList());
          }

          if(curves.Count < 1)
          {
            continue;
          }

          curveSet = new CurveSet
          {
            curves = curves
          };
        }
        catch
        {
          continue;
        }

        if(curveSet == null)
        {
          continue;
        }

        // The model bounding box gives the height range; a null box throws here and is counted as
        // a failure.
        BoundingBoxXYZ bounds =
          instance.get_BoundingBox(null);

        XElement instanceElement =
          new XElement(StringTable.kjf(1874183769));

        instanceElement.Add(
          new XAttribute(StringTable.kjf(1874073036),elementId));

        instanceElement.Add(
          new XAttribute(StringTable.kjf(1874088152),instance.UniqueId));

        // Heights are shifted by origin.Y, so Y carries the vertical offset: a box bottom at 10 ft
        // with origin.Y 1 gives 3.048 - 1 = 2.048.
        double bottom =
          UnitConversion.FeetToMeters(bounds.Min.Z) - origin.Y;

        instanceElement.Add(
          new XAttribute(
            StringTable.kjf(1874183758),
            bottom.ToString(StringTable.kjf(1874093207),UnitConversion.InvariantNumberFormat)));

        double top =
          UnitConversion.FeetToMeters(bounds.Max.Z) - origin.Y;

        instanceElement.Add(
          new XAttribute(
            StringTable.kjf(1874183806),
            top.ToString(StringTable.kjf(1874093207),UnitConversion.InvariantNumberFormat)));

        Transform transform = instance.GetTransform();
        // The plan offset takes origin.Z as its first and origin.X as its second coordinate, and
        // the curve helpers add it before rotating.
        Vector2 offset = new Vector2(origin.Z,origin.X);

        XElement curvesElement =
          new XElement(StringTable.kjf(1874183790));

        // Only lines and arcs are written; curves of any other kind are dropped without notice.
        foreach(Curve curve in curveSet.curves)
        {
          if(curve is Line line)
          {
            LineSegment segment = ToLineSegment(line,transform,offset);
            curvesElement.Add(segment.ToXElement(false,5));
          }
          else if(curve is Arc arc)
          {
            ArcEntity arcEntity = ToArcEntity(arc,transform,offset);
            curvesElement.Add(arcEntity.ToXElement(false,5));
          }
        }

        instanceElement.Add(curvesElement);
        itemsElement.Add(instanceElement);
      }
      catch
      {
        // A failure drops only this door, and the loop goes on with the next one.
        failureCount++;
      }
    }

    // When no door produced an item, no file is written and null is returned.
    if(!itemsElement.Elements().Any())
    {
      return null;
    }

    XDocument xmlDocument = new XDocument();

    XElement rootElement =
      new XElement(StringTable.kjf(1874183710));

    rootElement.SetAttributeValue(
      StringTable.kjf(1874100854),
      StringTable.kjf(1874088404));

    rootElement.SetAttributeValue(
      StringTable.kjf(1874088733),
      StringTable.kjf(1874183699));

    xmlDocument.Add(rootElement);
    rootElement.Add(itemsElement);

    // The file name is fixed, so a later export to the same directory overwrites this file.
    string fileName = StringTable.kjf(1874183687);
    xmlDocument.Save(Path.Combine(directory,fileName));

    return new Labels(fileName);
  }

  /// <summary>
  /// Converts a symbol-space arc to plan coordinates the same way ToLineSegment converts a line,
  /// adding the center point.
  /// </summary>
  private static ArcEntity ToArcEntity(
    Arc arc,
    Transform transform,
    Vector2 offset)
  {
    XYZ center = arc.Center;
    XYZ start = arc.GetEndPoint(0);
    XYZ end = arc.GetEndPoint(1);

    // A downward normal, taken after the transform and any reflection, means the arc runs clockwise
    // seen from above; swapping its ends keeps the exported arc counter-clockwise in plan.
    if((transform.HasReflection ? -1 : 1) * transform.OfVector(arc.Normal).Z < 0d)
    {
      XYZ swap = end;
      end = start;
      start = swap;
    }

    // The ends are swapped while still in symbol space; all three points then pass through the
    // transform in feet before conversion to meters.
    start = UnitConversion.FeetToMeters(transform.OfPoint(start));
    end = UnitConversion.FeetToMeters(transform.OfPoint(end));
    center = UnitConversion.FeetToMeters(transform.OfPoint(center));

    Vector2 centerPoint = new Vector2(center.X,center.Y) + offset;
    Vector2 startPoint = new Vector2(start.X,start.Y) + offset;
    Vector2 endPoint = new Vector2(end.X,end.Y) + offset;

    // Each point (x, y) is written as (y, -x), a quarter turn clockwise; for example (2, 1) after
    // the offset becomes (1, -2).
    return new ArcEntity(
      new Vector2(startPoint.Y,-startPoint.X),
      new Vector2(endPoint.Y,-endPoint.X),
      new Vector2(centerPoint.Y,-centerPoint.X),
      0,
      0,
      default(uint?));
  }

  /// <summary>
  /// Converts a symbol-space line to plan coordinates: instance transform, feet to meters, origin
  /// offset, then the (y, -x) turn, dropping Z.
  /// </summary>
  private static LineSegment ToLineSegment(
    Line line,
    Transform transform,
    Vector2 offset)
  {
    XYZ start = line.GetEndPoint(0);
    XYZ end = line.GetEndPoint(1);

    start = UnitConversion.FeetToMeters(transform.OfPoint(start));
    end = UnitConversion.FeetToMeters(transform.OfPoint(end));

    Vector2 startPoint = new Vector2(start.X,start.Y) + offset;
    Vector2 endPoint = new Vector2(end.X,end.Y) + offset;

    return new LineSegment(
      new Vector2(startPoint.Y,-startPoint.X),
      new Vector2(endPoint.Y,-endPoint.X),
      0,
      0,
      default(uint?));
  }

  /// <summary>
  /// Carries the gathered curves out of the inner try block so the writing steps after it can use
  /// them.
  /// </summary>
  public sealed class CurveSet
  {
    internal List<Curve> curves;
  }
}
