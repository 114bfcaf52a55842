using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;

/// <summary>
/// Converts points between map positions and the local model, either through a Mercator
/// projection around an origin or through a projection engine.
/// </summary>
internal sealed class CoordinateConverter
{
    /// <summary>
    /// Equatorial circumference in metres; one unit Mercator square is this many metres wide.
    /// </summary>
    private const double EarthCircumference = 40075016.68557849;

    private const int BoundsPerRow = 4;

    /// <summary>
    /// True when the transform uses the Mercator path; false means the projection engine is used.
    /// </summary>
    public bool isLegacy;

    private IFontMetricsSource m_transform;

    private FontRecord m_engine;

    private Func<double[], string, string, double[]> m_projection;

    public CoordinateConverter(string path, Func<double[], string, string, double[]> projection, RowGroup rows)
    {
        m_transform = new IFontMetricsSource(path, out isLegacy);
        m_projection = projection;
        if (!isLegacy)
        {
            // The engine is built only for non-legacy transforms, so m_engine is null in legacy
            // mode.
            m_engine = CreateEngine(m_transform, rows);
        }
    }

    public CoordinateConverter(IFontMetricsSource transform, Func<double[], string, string, double[]> projection, RowGroup rows)
    {
        m_projection = projection;
        m_transform = transform;
        isLegacy = m_transform.IsLegacy();
        if (!isLegacy)
        {
            m_engine = CreateEngine(m_transform, rows);
        }
    }

    /// <summary>
    /// Engine-only instance: m_transform stays null, so GetAngle and IsFlagged throw here.
    /// </summary>
    public CoordinateConverter(FontRecord engine, Func<double[], string, string, double[]> projection)
    {
        m_engine = engine;
        m_projection = projection;
        isLegacy = false;
    }

    public double GetAngle()
    {
        return m_transform.GetRotation();
    }

    private FontRecord CreateEngine(IFontMetricsSource source, RowGroup rows)
    {
        FontRecord engine = new FontRecord(
            source.GetName(),
            string.Empty,
            string.Empty,
            source.GetCoordinateSystem(),
            default(Point2D2),
            rows,
            source.GetLayoutOptions(),
            rows != null,
            null,
            source.GetEntityId() is long id ? new EntityId?((EntityId)id) : null);
        engine.ApplyMetrics(source);
        return engine;
    }

    public IFontMetricsSource GetTransform()
    {
        return m_transform;
    }

    public FontRecord GetEngine()
    {
        return m_engine;
    }

    public bool IsFlagged()
    {
        return m_transform.IsFlagged();
    }

    public Point3D ConvertPoint(double x, double y)
    {
        return ConvertPoint(new Point2D2(x, y));
    }

    public List<Point3D> ConvertPoints(List<Point2D2> points)
    {
        if (isLegacy)
        {
            return ConvertLegacy(points, null);
        }

        return ConvertProjected(points, null);
    }

    public List<Point3D?> ConvertPointsNullable(List<Point2D2> points)
    {
        return ConvertPointsNullable(points, (List<double?>)null);
    }

    public List<Point3D?> ConvertPointsNullable(List<Point2D2> points, List<double?> elevations)
    {
        List<Point3D> converted = isLegacy
            ? ConvertLegacy(points, elevations)
            : ConvertProjected(points, elevations);

        // Points that fail IsValid become null, keeping list positions aligned with the input.
        return converted
            .Select(point => point.IsValid() ? new Point3D?(point) : null)
            .ToList();
    }

    public List<Point2D2> InverseConvertPoints(List<Point3D> points)
    {
        if (isLegacy)
        {
            return InverseConvertLegacy(points);
        }

        return InverseConvertProjected(points);
    }

    public List<Point2D2?> InverseConvertPointsNullable(List<Point3D> points)
    {
        List<Point2D2> converted = isLegacy
            ? InverseConvertLegacy(points)
            : InverseConvertProjected(points);

        return converted
            .Select(point => point.IsValid() ? new Point2D2?(point) : null)
            .ToList();
    }

    private Point3D ConvertPoint(Point2D2 point)
    {
        return ConvertPoints(new List<Point2D2> { point })[0];
    }

    private List<Point3D> ConvertLegacy(List<Point2D2> points, List<double?> elevations)
    {
        List<Point3D> result = new List<Point3D>();
        for (int i = 0; i < points.Count; i++)
        {
            Point2D2 relative = ToRelativeMercator(points[i]);
            // Missing or null elevations become 0; extra elevations are ignored.
            double elevation = elevations == null || i >= elevations.Count
                ? 0d
                : elevations[i].GetValueOrDefault();
            result.Add(Rotate(relative, elevation));
        }

        return result;
    }

    private List<Point2D2> InverseConvertLegacy(List<Point3D> points)
    {
        List<Point2D2> result = new List<Point2D2>();
        foreach (Point3D point in points)
        {
            Point2D2 relative = Unrotate(point);
            result.Add(FromRelativeMercator(relative));
        }

        return result;
    }

    private List<Point3D> ConvertProjected(List<Point2D2> points, List<double?> elevations)
    {
        return GridProjector.BuildProjectedPoints(m_engine, points, m_projection, elevations);
    }

    private List<Point2D2> InverseConvertProjected(List<Point3D> points)
    {
        return GridProjector.ToLocalPoints(m_engine, points, m_projection);
    }

    private Point2D2 ToRelativeMercator(Point2D2 point)
    {
        // Position relative to the origin, in metres scaled by the origin's latitude.
        Point2D2 origin = ToMercator(m_transform.GetOrigin());
        return ToMercator(point) - origin;
    }

    private Point2D2 FromRelativeMercator(Point2D2 point)
    {
        Point2D2 absolute = point + ToMercator(m_transform.GetOrigin());
        return FromMercator(absolute);
    }

    private Point3D Rotate(Point2D2 point, double elevation)
    {
        double angle = m_transform.GetRotation();
        Point2D2 rotated = new Point2D2(
            point.X * Math.Cos(angle) - point.Y * Math.Sin(angle),
            point.X * Math.Sin(angle) + point.Y * Math.Cos(angle)) * 1d + m_transform.GetOffset();
        // Model Y is up, so the map plane goes to X and Z.
        return new Point3D(rotated.X, elevation, rotated.Y);
    }

    private Point2D2 Unrotate(Point3D point)
    {
        Point2D2 shifted = (point.Planar - m_transform.GetOffset()) * 1d;
        double angle = -m_transform.GetRotation();
        return new Point2D2(
            shifted.X * Math.Cos(angle) - shifted.Y * Math.Sin(angle),
            shifted.X * Math.Sin(angle) + shifted.Y * Math.Cos(angle));
    }

    private Point2D2 ToMercator(Point2D2 point)
    {
        double scale = GetLatitudeScale();
        return LatLonToUnit(point) * (EarthCircumference * scale);
    }

    private Point2D2 FromMercator(Point2D2 point)
    {
        double scale = GetLatitudeScale();
        Point2D2 unit = point * (1d / (EarthCircumference * scale));
        return UnitToLatLon(unit);
    }

    private double GetLatitudeScale()
    {
        // Origin X is latitude in degrees; cos(lat) shrinks Mercator units to ground metres near
        // the origin, e.g. 0.5 at 60°.
        return Math.Cos(m_transform.GetOrigin().X * Math.PI / 180d);
    }

    private static Point2D2 LatLonToUnit(Point2D2 point)
    {
        // Input is (lat, lon) in degrees; output is Web Mercator unit space, e.g. (0, 0) gives
        // (0.5, 0.5).
        return new Point2D2(
            point.Y / 360d + 0.5,
            0.5 - Math.Log(Math.Tan((90d + point.X) * Math.PI / 360d)) / Math.PI * 0.5);
    }

    private Point2D2 UnitToLatLon(Point2D2 point)
    {
        // The divisor is π/360, which turns the atan result back into degrees before shifting by
        // 90.
        double latitude = Math.Atan(Math.Exp(-(point.Y - 0.5) * Math.PI / 0.5)) / 0.008726646259971648 - 90d;
        return new Point2D2(latitude, (point.X - 0.5) * 360d);
    }

    public static RowGroup LoadFromZip(byte[] data)
    {
        RowGroup rows = new RowGroup();
        int columns = 0;
        int rowCount = 0;
        using (Stream stream = new MemoryStream(data))
        using (ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Read))
        {
            foreach (ZipArchiveEntry entry in archive.Entries)
            {
                using (Stream entryStream = entry.Open())
                using (StreamReader reader = new StreamReader(entryStream))
                {
                    // The entry with this name fills leftItems; every other entry fills
                    // rightItems, so the last one read wins.
                    if (entry.Name == ResourceStringLoader.LookupString(1372472115))
                    {
                        rows.leftItems = ReadBounds(reader, ref columns, ref rowCount);
                        continue;
                    }

                    rows.rightItems = ReadBounds(reader, ref columns, ref rowCount);
                }
            }
        }

        // Columns and row count come from whichever entry was read last.
        rows.startRow = columns;
        rows.endRow = rowCount;
        return rows;
    }

    private static List<BoundsRect> ReadBounds(StreamReader reader, ref int columns, ref int rowCount)
    {
        List<BoundsRect> result = new List<BoundsRect>();
        rowCount = 0;
        columns = 0;
        // Empty lines are skipped and not counted as rows.
        while (reader.Peek() >= 0)
        {
            string line = reader.ReadLine();
            if (line == string.Empty)
            {
                continue;
            }

            string[] values = line.Split(new char[] { ',' });
            int count = values.Length;
            // Each line holds groups of four values: MinX, MinY, MaxX, MaxY. A line whose value
            // count is not a multiple of four throws IndexOutOfRangeException.
            for (int i = 0; count > i; i += BoundsPerRow)
            {
                BoundsRect bounds = new BoundsRect();
                bounds.MinX = double.Parse(values[i], CultureInfo.InvariantCulture);
                bounds.MinY = double.Parse(values[i + 1], CultureInfo.InvariantCulture);
                bounds.MaxX = double.Parse(values[i + 2], CultureInfo.InvariantCulture);
                bounds.MaxY = double.Parse(values[i + 3], CultureInfo.InvariantCulture);
                result.Add(bounds);
            }

            // Column count comes from the last non-empty line, e.g. 12 values give 3.
            columns = count / BoundsPerRow;
            rowCount = rowCount + 1;
        }

        return result;
    }

    public Point2D2 ApplyAxisOrder(Point2D2 point)
    {
        if (m_engine == null)
        {
            return point;
        }

        switch (m_engine.Options)
        {
            // NorthEast layouts swap the axes; EastNorth and unknown layouts keep them.
            case LayoutOptions.NorthEast:
                return new Point2D2(point.Y, point.X);
            case LayoutOptions.EastNorth:
                return new Point2D2(point.X, point.Y);
            case LayoutOptions.NorthEastHeight:
                return new Point2D2(point.Y, point.X);
            case LayoutOptions.EastNorthHeight:
                return new Point2D2(point.X, point.Y);
            default:
                return new Point2D2(point.X, point.Y);
        }
    }
}
