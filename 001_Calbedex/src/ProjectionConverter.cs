/*
 * Converts between geographic points and project coordinates in one of two modes chosen at
 * construction. In local mode, a point becomes Mercator metres relative to a reference point from
 * RenderSettings, and is then rotated and translated into the X–Z plane; unprojection runs these
 * steps backwards. Otherwise every conversion goes through GridWarper with the ProjectEntry and
 * the supplied transform function. A static loader also reads a SyncBatch of bounds lists from the
 * CSV entries of a zip archive.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;

/// <summary>
/// Translates points between the geographic coordinate system and the local project coordinate system (and vice versa).
/// </summary>
internal sealed partial class ProjectionConverter
{
    /// <summary>
    /// Set once by the constructor and read by every projection call to choose between the local
    /// path and the GridWarper path.
    /// </summary>
    public Boolean UsesLocalProjection;

    private RenderSettings renderSettings;

    private ProjectEntry projectEntry;

    private Func<Double[], String, String, Double[]> transformFunction;

    /// <summary>
    /// Parsing the definition reports whether a local projection applies; a ProjectEntry is built
    /// only when it does not.
    /// </summary>
    public ProjectionConverter(String definition, Func<Double[], String, String, Double[]> transform, SyncBatch batch)
    {
        this.renderSettings = new RenderSettings(definition, out this.UsesLocalProjection);
        this.transformFunction = transform;

        if (!this.UsesLocalProjection)
        {
            this.projectEntry = this.CreateProjectEntry(this.renderSettings, batch);
        }
    }

    public ProjectionConverter(RenderSettings settings, Func<Double[], String, String, Double[]> transform, SyncBatch batch)
    {
        this.transformFunction = transform;
        this.renderSettings = settings;
        this.UsesLocalProjection = this.renderSettings.HasTitle();

        if (!this.UsesLocalProjection)
        {
            this.projectEntry = this.CreateProjectEntry(this.renderSettings, batch);
        }
    }

    /// <summary>
    /// Only the entry and the transform are set here; renderSettings stays null, and conversions
    /// take the GridWarper path.
    /// </summary>
    public ProjectionConverter(ProjectEntry entry, Func<Double[], String, String, Double[]> transform)
    {
        this.projectEntry = entry;
        this.transformFunction = transform;
        this.UsesLocalProjection = false;
    }

    public Double GetRotation()
    {
        return this.renderSettings.GetSpacingX();
    }

    /// <summary>
    /// Built from the settings' caption, title and alignment, two empty strings and a default
    /// point. The batch is passed along with a flag telling whether it is non-null, and
    /// CopyFromSource then copies the remaining settings in.
    /// </summary>
    ProjectEntry CreateProjectEntry(RenderSettings a, SyncBatch b)
    {
        ProjectEntry entry = new ProjectEntry(a.GetCaption(), String.Empty, String.Empty, a.GetTitle(), default(Point2D),
           b, a.GetAlignment(), b != null, null, a.IsLocked());
        entry.CopyFromSource(a);
        return entry;
    }

    /// <summary>
    /// Project information
    /// </summary>
    public RenderSettings GetSource()
    {
        return this.renderSettings;
    }

    /// <summary>
    /// Mapping for the project file containing coordinate system information.
    /// </summary>
    public ProjectEntry GetLayer()
    {
        return this.projectEntry;
    }

    public Boolean IsEmpty()
    {
        return this.renderSettings.HasValues();
    }

    public Vector3 ProjectCoordinates(Double x, Double y)
    {
        return this.ProjectPoint(new Point2D(x, y));
    }

    public List<Vector3> ProjectCoordinateList(List<Point2D> a)
    {
        List<Vector3> result;
        if (this.UsesLocalProjection)
        {
            result = this.ProjectLocally(a);
        }
        else
        {
            result = this.ProjectRemotely(a);
        }
        return result;
    }

    public List<Point2D> UnprojectPoints(List<Vector3> a)
    {
        List<Point2D> list = new List<Point2D>();
        if (this.UsesLocalProjection)
        {
            list = this.UnprojectLocally(a);
        }
        else
        {
            list = this.UnprojectRemotely(a);
        }
        return list;
    }

    /// <summary>
    /// Wraps the point in a one-element list so the list paths serve single points, then returns
    /// the first result.
    /// </summary>
    public Point2D UnprojectPoint(Vector3 a)
    {
        List<Vector3> list = new List<Vector3>
        {
            a
        };
        List<Point2D> list2 = new List<Point2D>();
        if (this.UsesLocalProjection)
        {
            list2 = this.UnprojectLocally(list);
        }
        else
        {
            list2 = this.UnprojectRemotely(list);
        }
        return list2[0];
    }

    List<Vector3> ProjectLocally(List<Point2D> a)
    {
        List<Vector3> list = new List<Vector3>();
        foreach (Point2D a2 in a)
        {
            list.Add(this.RotateToProject(this.ToLocalOffset(a2)));
        }
        return list;
    }

    List<Point2D> UnprojectLocally(List<Vector3> a)
    {
        List<Point2D> list = new List<Point2D>();
        foreach (Vector3 a2 in a)
        {
            list.Add(this.FromLocalOffset(this.RotateFromProject(a2)));
        }
        return list;
    }

    List<Vector3> ProjectRemotely(List<Point2D> a)
    {
        return GridWarper.ForwardWarp(this.projectEntry, a, this.transformFunction);
    }

    List<Point2D> UnprojectRemotely(List<Vector3> a)
    {
        return GridWarper.InverseWarpList(this.projectEntry, a, this.transformFunction);
    }

    /// <summary>
    /// The point and the reference LeftTop are converted with the same latitude scale before
    /// subtracting, so the reference maps to a zero offset.
    /// </summary>
    Point2D ToLocalOffset(Point2D a)
    {
        Point2D lhs = this.ToMercatorMetres(this.renderSettings.GetLeftTop());
        return this.ToMercatorMetres(a) - lhs;
    }

    Point2D FromLocalOffset(Point2D a)
    {
        Point2D value = a + this.ToMercatorMetres(this.renderSettings.GetLeftTop());
        return this.FromMercatorMetres(value);
    }

    /// <summary>
    /// Rotates counter-clockwise by GetSpacingX radians, adds RightBottom, and stores the result in
    /// X and Z with Y fixed at 0. Example: angle 0 and RightBottom (5, 5) turn (1, 2) into (6, 0,
    /// 7).
    /// </summary>
    Vector3 RotateToProject(Point2D a)
    {
        Double radianValue = this.renderSettings.GetSpacingX();
        Point2D p = new Point2D(
            a.X * Math.Cos(radianValue) - a.Y * Math.Sin(radianValue),
            a.X * Math.Sin(radianValue) + a.Y * Math.Cos(radianValue)) * 1 +
            this.renderSettings.GetRightBottom();
        return new Vector3(p.X, 0, p.Y);
    }

    /// <summary>
    /// Subtracts RightBottom from the X–Z pair and rotates by the negated angle, so the input's Y
    /// component is ignored.
    /// </summary>
    Point2D RotateFromProject(Vector3 a)
    {
        Point2D point2D = (a.XZ - this.renderSettings.GetRightBottom()) * 1;
        Double num = -this.renderSettings.GetSpacingX();
        return new Point2D(
            point2D.X * Math.Cos(num) - point2D.Y * Math.Sin(num),
            point2D.X * Math.Sin(num) + point2D.Y * Math.Cos(num));
    }

    /// <summary>
    /// Scales by a fixed constant times the cosine of the reference latitude; FromMercatorMetres
    /// divides by the same product.
    /// </summary>
    Point2D ToMercatorMetres(Point2D a)
    {
        Double num = this.GetLatitudeScale();
        return ToNormalizedMercator(a) * (4.007501668557849E+07 * num);
    }

    Point2D FromMercatorMetres(Point2D a)
    {
        Double num = this.GetLatitudeScale();
        Point2D a2 = a * (1 / (4.007501668557849E+07 * num));
        return this.FromNormalizedMercator(a2);
    }

    /// <summary>
    /// Treats the X of LeftTop as latitude in degrees; at 60 degrees the factor is 0.5.
    /// </summary>
    Double GetLatitudeScale()
    {
        return Math.Cos(this.renderSettings.GetLeftTop().X * 3.141592653589793 / 180);
    }

    /// <summary>
    /// Input X is latitude and Y is longitude, in degrees, and the result swaps them: X holds
    /// longitude / 360 + 0.5, and Y holds the Mercator latitude term. So (0, 0) maps to (0.5, 0.5),
    /// and northern latitudes give a Y below 0.5.
    /// </summary>
    static Point2D ToNormalizedMercator(Point2D a)
    {
        Point2D point2D = a;
        Double num = point2D.Y / 360 + 0.5;
        Double num2 = 0.5;
        Double num3 = 90;
        Point2D point2D2 = a;
        return new Point2D(num, num2 - Math.Log(Math.Tan((num3 + point2D2.X) * 3.141592653589793 / 360)) / 3.141592653589793 * 0.5);
    }

    /// <summary>
    /// The divisor equals pi / 360, turning the arctangent back into degrees before 90 is
    /// subtracted; X and Y are swapped back to latitude and longitude.
    /// </summary>
    Point2D FromNormalizedMercator(Point2D a)
    {
        Point2D point2D = a;
        Double x = Math.Atan(Math.Exp(-(point2D.Y - 0.5) * 3.141592653589793 / 0.5)) / 0.008726646259971648 - 90;
        Point2D point2D2 = a;
        return new Point2D(x, (point2D2.X - 0.5) * 360);
    }

    /// <summary>
    /// Reads a sync batch from the bytes of a zip archive
    /// </summary>
    public static SyncBatch LoadArchive(Byte[] a)
    {
        SyncBatch batch = new SyncBatch();

        Int32 columnCount = 0;
        Int32 rowCount = 0;
        using (MemoryStream memoryStream = new MemoryStream(a))
        using (ZipArchive zipArchive = new ZipArchive(memoryStream, ZipArchiveMode.Read))
        {
            // The entry whose name matches the resolved string fills additions, and every other
            // entry fills removals, so a later entry of the same kind replaces an earlier one.
            foreach (ZipArchiveEntry entry in zipArchive.Entries)
            {
                using (Stream stream = entry.Open())
                using (StreamReader reader = new StreamReader(stream))
                {
                    if (entry.Name == StringResolver.Resolve(539554804))
                    {
                        batch.additions = ReadBoundsList(reader, ref columnCount, ref rowCount);
                    }
                    else
                    {
                        batch.removals = ReadBoundsList(reader, ref columnCount, ref rowCount);
                    }
                }
            }
        }

        // ReadBoundsList resets the counts on each call, so these come from the last entry read:
        // StartIndex is bounds per row, and EndIndex is the row count.
        batch.StartIndex = columnCount;
        batch.EndIndex = rowCount;
        return batch;
    }

    /// <summary>
    /// Convert csv content to a list of bounds, four values each
    /// </summary>
    /// <param name="a">StreamReader with the csv content</param>
    /// <param name="mColumns">Amount of bounds in the last row</param>
    /// <param name="nRows">Amount of rows read</param>
    static List<PlanBounds> ReadBoundsList(StreamReader a, ref Int32 mColumns, ref Int32 nRows)
    {
        List<PlanBounds> list = new List<PlanBounds>();
        // Empty lines are skipped and not counted as rows.
        nRows = 0;
        mColumns = 0;
        while (a.Peek() >= 0)
        {
            String text = a.ReadLine();
            if (!(text == String.Empty))
            {
                String[] array = text.Split(',');
                Int32 num = array.Length;
                // Each group of four fields becomes one bounds in Left, Top, Right, Bottom order,
                // parsed with the invariant culture. A line of eight numbers yields two bounds. If
                // the field count is not divisible by four, the last group reads past the array
                // and throws IndexOutOfRangeException.
                for (Int32 i = 0; i < num; i += 4)
                {
                    PlanBounds bounds = new PlanBounds();
                    bounds.Left = Double.Parse(array[i], CultureInfo.InvariantCulture);
                    bounds.Top = Double.Parse(array[i + 1], CultureInfo.InvariantCulture);
                    bounds.Right = Double.Parse(array[i + 2], CultureInfo.InvariantCulture);
                    bounds.Bottom = Double.Parse(array[i + 3], CultureInfo.InvariantCulture);
                    list.Add(bounds);
                }

                // Overwritten for each line, so it reflects the last non-empty line; eight fields
                // give 2.
                mColumns = num / 4;
                nRows++;
            }
        }

        return list;
    }

    public Point2D ApplyAxisOrder(Point2D a)
    {
        if (this.projectEntry == null)
        {
            return a;
        }

        // Flipped and Transposed swap X and Y; Normal, Reversed, Unknown and any unlisted kind
        // keep the order. A converter without an entry, as in local mode, returns its input
        // unchanged.
        switch (this.projectEntry.kind)
        {
            default:
            case AlignmentMode.Unknown:
                return new Point2D(a.X, a.Y);
            case AlignmentMode.Normal:
                return new Point2D(a.X, a.Y);
            case AlignmentMode.Flipped:
                return new Point2D(a.Y, a.X);
            case AlignmentMode.Reversed:
                return new Point2D(a.X, a.Y);
            case AlignmentMode.Transposed:
                return new Point2D(a.Y, a.X);
        }
    }
}
