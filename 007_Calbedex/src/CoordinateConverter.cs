/*
 * Converts between geographic points and local model points along one of two paths chosen at
 * construction. The legacy path projects points to Mercator relative to the transform's origin,
 * then rotates them and adds an offset. The projected path hands points to GridProjector with the
 * engine and the projection delegate. The isLegacy flag decides which path every batch method
 * takes and whether an engine exists, and single points go through the list methods. LoadFromZip
 * separately reads bounds grids from a zip archive into a RowGroup that can be passed in when an
 * engine is built.
 */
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
    private const double EarthCircumference = 40075016.68557849;

    /// <summary>
    /// Each bounds rectangle is read from four consecutive comma-separated values: MinX, MinY,
    /// MaxX, MaxY.
    /// </summary>
    private const int BoundsPerRow = 4;

    /// <summary>
    /// When true, the legacy Mercator path is used and no engine is built.
    /// </summary>
    public bool isLegacy;

    private IFontMetricsSource m_transform;

    private FontRecord m_engine;

    private Func<double[], string, string, double[]> m_projection;

    public CoordinateConverter(string path, Func<double[], string, string, double[]> projection, RowGroup rows)
    {
        // The transform reports through the out argument whether it is legacy, and only a
        // non-legacy transform gets an engine.
        m_transform = new IFontMetricsSource(path, out isLegacy);
        m_projection = projection;
        if (!isLegacy)
        {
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
    /// No transform is stored here, so members that read it, such as GetAngle and IsFlagged, need
    /// one of the other constructors; conversions here always take the projected path.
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
        // The last argument is passed only when the source returns a long id, otherwise null; the
        // flag before the null argument is true exactly when rows were given.
        FontRecord engine = new FontRecord(
            source.GetName(),
            string.Empty,
            string.Empty,
            source.GetCoordinateSystem(),
            default(Vector2),
            rows,
            source.GetLayoutOptions(),
            rows != null,
            null,
            source.GetEntityId() is long id ? new EntityId?((EntityId)id) : null);
        // Metrics are applied after construction, so the engine is only complete once this call
        // returns.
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

    public Vector32 ConvertPoint(double x, double y)
    {
        return ConvertPoint(new Vector2(x, y));
    }

    public List<Vector32> ConvertPoints(List<Vector2> points)
    {
        if (isLegacy)
        {
            return ConvertLegacy(points, null);
        }

        return ConvertProjected(points, null);
    }

    public List<Vector32?> ConvertPointsNullable(List<Vector2> points)
    {
        return ConvertPointsNullable(points, (List<double?>)null);
    }

    public List<Vector32?> ConvertPointsNullable(List<Vector2> points, List<double?> elevations)
    {
        List<Vector32> converted = isLegacy
            ? ConvertLegacy(points, elevations)
            : ConvertProjected(points, elevations);

        // Invalid results become null in place, so output index i still matches input point i.
        return converted
            .Select(point => point.IsValid() ? new Vector32?(point) : null)
            .ToList();
    }

    public List<Vector2> InverseConvertPoints(List<Vector32> points)
    {
        if (isLegacy)
        {
            return InverseConvertLegacy(points);
        }

        return InverseConvertProjected(points);
    }

    public List<Vector2?> InverseConvertPointsNullable(List<Vector32> points)
    {
        List<Vector2> converted = isLegacy
            ? InverseConvertLegacy(points)
            : InverseConvertProjected(points);

        return converted
            .Select(point => point.IsValid() ? new Vector2?(point) : null)
            .ToList();
    }

    private Vector32 ConvertPoint(Vector2 point)
    {
        return ConvertPoints(new List<Vector2> { point })[0];
    }

    private List<Vector32> ConvertLegacy(List<Vector2> points, List<double?> elevations)
    {
        List<Vector32> result = new List<Vector32>();
        for (int i = 0; i < points.Count; i++)
        {
            Vector2 relative = ToRelativeMercator(points[i]);
            // Elevation falls back to 0 when no list is given, the list is shorter than the
            // points, or the entry is null.
            double elevation = elevations == null || i >= elevations.Count
                ? 0d
                : elevations[i].GetValueOrDefault();
            result.Add(Rotate(relative, elevation));
        }

        return result;
    }

    private List<Vector2> InverseConvertLegacy(List<Vector32> points)
    {
        List<Vector2> result = new List<Vector2>();
        foreach (Vector32 point in points)
        {
            // Rotation is undone before the Mercator shift, the reverse of the forward order.
            Vector2 relative = Unrotate(point);
            result.Add(FromRelativeMercator(relative));
        }

        return result;
    }

    private List<Vector32> ConvertProjected(List<Vector2> points, List<double?> elevations)
    {
        return GridProjector.BuildProjectedPoints(m_engine, points, m_projection, elevations);
    }

    private List<Vector2> InverseConvertProjected(List<Vector32> points)
    {
        return GridProjector.ToLocalPoints(m_engine, points, m_projection);
    }

    private Vector2 ToRelativeMercator(Vector2 point)
    {
        // The origin is projected with the same latitude scale as the point, so the origin itself
        // maps to (0, 0); it is recomputed on every call.
        Vector2 origin = ToMercator(m_transform.GetOrigin());
        return ToMercator(point) - origin;
    }

    private Vector2 FromRelativeMercator(Vector2 point)
    {
        Vector2 absolute = point + ToMercator(m_transform.GetOrigin());
        return FromMercator(absolute);
    }

    private Vector32 Rotate(Vector2 point, double elevation)
    {
        double angle = m_transform.GetRotation();
        // This is a counter-clockwise 2D rotation by the transform's angle, used as radians by
        // Math.Cos and Math.Sin, followed by the offset.
        Vector2 rotated = new Vector2(
            point.X * Math.Cos(angle) - point.Y * Math.Sin(angle),
            point.X * Math.Sin(angle) + point.Y * Math.Cos(angle)) * 1d + m_transform.GetOffset();
        // Planar X and Y become the first and third components, with elevation in the middle.
        return new Vector32(rotated.X, elevation, rotated.Y);
    }

    private Vector2 Unrotate(Vector32 point)
    {
        // Subtracting the offset and rotating by the negated angle inverts Rotate; only the planar
        // part is used, so elevation is dropped.
        Vector2 shifted = (point.Planar - m_transform.GetOffset()) * 1d;
        double angle = -m_transform.GetRotation();
        return new Vector2(
            shifted.X * Math.Cos(angle) - shifted.Y * Math.Sin(angle),
            shifted.X * Math.Sin(angle) + shifted.Y * Math.Cos(angle));
    }

    private Vector2 ToMercator(Vector2 point)
    {
        double scale = GetLatitudeScale();
        // Example: with an origin at latitude 60 the scale is cos 60° = 0.5, so one unit step
        // spans half the circumference.
        return LatLonToUnit(point) * (EarthCircumference * scale);
    }

    private Vector2 FromMercator(Vector2 point)
    {
        double scale = GetLatitudeScale();
        Vector2 unit = point * (1d / (EarthCircumference * scale));
        return UnitToLatLon(unit);
    }

    private double GetLatitudeScale()
    {
        // X holds latitude in degrees here, matching LatLonToUnit, which reads X as latitude and Y
        // as longitude.
        return Math.Cos(m_transform.GetOrigin().X * Math.PI / 180d);
    }

    private static Vector2 LatLonToUnit(Vector2 point)
    {
        // Example: longitude 90 gives 90/360 + 0.5 = 0.75; latitude 0 gives tan(45°) = 1 and log 1
        // = 0, so 0.5. Northern latitudes give smaller y values.
        return new Vector2(
            point.Y / 360d + 0.5,
            0.5 - Math.Log(Math.Tan((90d + point.X) * Math.PI / 360d)) / Math.PI * 0.5);
    }

    private Vector2 UnitToLatLon(Vector2 point)
    {
        // This inverts the y mapping of LatLonToUnit, and the result goes back to latitude in X
        // and longitude in Y.
        double latitude = Math.Atan(Math.Exp(-(point.Y - 0.5) * Math.PI / 0.5)) / 0.008726646259971648 - 90d;
        return new Vector2(latitude, (point.X - 0.5) * 360d);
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
                    // The entry whose name matches the looked-up string fills leftItems, and every
                    // other entry fills rightItems, so with several such entries the last one read
                    // wins.
                    if (entry.Name == ResourceStringLoader.LookupString(1372472115))
                    {
                        rows.leftItems = ReadBounds(reader, ref columns, ref rowCount);
                        continue;
                    }

                    rows.rightItems = ReadBounds(reader, ref columns, ref rowCount);
                }
            }
        }

        // ReadBounds resets both counters for each entry, so these values come from the last entry
        // read rather than a total.
        rows.startRow = columns;
        rows.endRow = rowCount;
        return rows;
    }

    private static List<BoundsRect> ReadBounds(StreamReader reader, ref int columns, ref int rowCount)
    {
        List<BoundsRect> result = new List<BoundsRect>();
        rowCount = 0;
        columns = 0;
        while (reader.Peek() >= 0)
        {
            string line = reader.ReadLine();
            // Empty lines are skipped and are not counted as rows.
            if (line == string.Empty)
            {
                continue;
            }

            string[] values = line.Split(new char[] { ',' });
            int count = values.Length;
            // Example: the line "0,0,1,1,2,0,3,1" yields two rectangles and sets columns to 2.
            for (int i = 0; count > i; i += BoundsPerRow)
            {
                BoundsRect bounds = new BoundsRect();
                bounds.MinX = double.Parse(values[i], CultureInfo.InvariantCulture);
                bounds.MinY = double.Parse(values[i + 1], CultureInfo.InvariantCulture);
                bounds.MaxX = double.Parse(values[i + 2], CultureInfo.InvariantCulture);
                bounds.MaxY = double.Parse(values[i + 3], CultureInfo.InvariantCulture);
                result.Add(bounds);
            }

            // Columns is overwritten on every line, so it ends as the last line's rectangle count,
            // while rowCount counts the non-empty lines.
            columns = count / BoundsPerRow;
            rowCount = rowCount + 1;
        }

        return result;
    }

    public Vector2 ApplyAxisOrder(Vector2 point)
    {
        // A legacy converter has no engine, so points pass through unchanged.
        if (m_engine == null)
        {
            return point;
        }

        switch (m_engine.Options)
        {
            // Only the two NorthEast orders swap X and Y; every other order, including unknown
            // values, keeps them as they are.
            case LayoutOptions.NorthEast:
                return new Vector2(point.Y, point.X);
            case LayoutOptions.EastNorth:
                return new Vector2(point.X, point.Y);
            case LayoutOptions.NorthEastHeight:
                return new Vector2(point.Y, point.X);
            case LayoutOptions.EastNorthHeight:
                return new Vector2(point.X, point.Y);
            default:
                return new Vector2(point.X, point.Y);
        }
    }
}
