/*
 * Static 2D helpers: finiteness tests on numbers and points, an identity transform, and
 * BoundingBox2 values built from points, from a start and offset, or by mapping both stored points
 * through a transform.
 */
using System.Collections.Generic;

internal sealed class GeometryUtils
{
  public static bool IsNonFinite(double value)
  {
    return double.IsInfinity(value) || double.IsNaN(value);
  }

  public static bool IsNonFinite(Vector2 point)
  {
    return GeometryUtils.IsNonFinite(point.X) || GeometryUtils.IsNonFinite(point.Y);
  }

  public static AffineTransform CreateDefaultTransform()
  {
    AffineTransform transform = new AffineTransform();
    transform.ResetToIdentity();
    return transform;
  }

  public static BoundingBox2 ToPolyline(List<Vector2> points)
  {
    Vector2 point = default(Vector2);
    BoundingBox2 box = new BoundingBox2();
    // Every point is passed to Expand on one new box, and an empty list returns the box as freshly
    // constructed.
    foreach (Vector2 current in points)
    {
      point = current;
      box.Expand(point);
    }
    return box;
  }

  public static BoundingBox2 CreateSegment(double x, double y, double dx, double dy)
  {
    Vector2 start = new Vector2(x, y);
    // The second point is the start plus the offset: start (1, 2) with offset (3, 4) gives (1, 2)
    // and (4, 6).
    BoundingBox2 segment = new BoundingBox2(start, new Vector2(x + dx, y + dy));
    return segment;
  }

  public static BoundingBox2 TransformSegment(BoundingBox2 segment, AffineTransform transform)
  {
    Vector2 start = transform.TransformPoint(segment.lww);
    // Only lww and lwx are transformed, and their images keep the same order in the result.
    BoundingBox2 result = new BoundingBox2(start, transform.TransformPoint(segment.lwx));
    return result;
  }
}
