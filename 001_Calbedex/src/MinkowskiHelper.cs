using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

[VersionAttribute(1)][BinaryTagAttribute(0)] internal sealed class MinkowskiHelper
{
    static ItemList2 BuildQuads(PointList pattern, PointList path, bool isSum, bool isClosed)
    {
        int row, column;
        ItemList2 translated;
        int patternCount, pathCount;
        PointList shifted;
        ItemList2 quads;
        int previousRow, previousColumn;
        PointList quad;
        // An open path has no edge from its last point back to its first, so delta drops one row
        // of quads. For example, a 3-point path with a 4-point pattern gives 3 * 4 = 12 quads when
        // closed and 2 * 4 = 8 when open.
        int delta = isClosed ? 0 : 1;
        patternCount = pattern.Count;
        pathCount = path.Count;
        translated = new ItemList2(pathCount);
        // translated[i][j] holds pattern point j moved by path point i. It is added to the path
        // point for a sum and subtracted from it for a difference, so rows follow the path and
        // columns follow the pattern.
        foreach (GridPoint pathPoint in path)
        {
            shifted = new PointList(patternCount);
            if (isSum)
            {
                foreach (GridPoint patternPoint in pattern)
                {
                    shifted.Add(pathPoint + patternPoint);
                }
            }
            else
            {
                foreach (GridPoint patternPoint in pattern)
                {
                    shifted.Add(pathPoint - patternPoint);
                }
            }

            translated.Add(shifted);
        }

        quads = new ItemList2((pathCount - delta) * patternCount);
        // A closed path begins by pairing row 0 with the last row, which gives the wrap-around
        // edge. An open path begins at row 1, with row 0 as its predecessor.
        previousRow = isClosed
        ? pathCount - 1
        : 0;
        // Starting at the last column makes column 0 pair with the last pattern point, so the
        // pattern is always walked as a closed ring. After each inner loop previousColumn is back
        // at patternCount - 1, so every row wraps the same way without a reset.
        previousColumn = patternCount - 1;
        for (row = delta; row < pathCount; row++)
        {
            for (column = 0; column < patternCount; column++)
            {
                // The corners run previous row/previous column, this row/previous column, this
                // row/this column, previous row/this column. Each quad therefore spans one pattern
                // edge carried along one path edge.
                quad = new PointList(4)
                {
                    translated[previousRow][previousColumn],
                    translated[row][previousColumn],
                    translated[row][column],
                    translated[previousRow][column]
                };
                // Quads whose orientation fails this check are passed through ReversePath before the
                // union, so every quad enters the NonZero union consistently.
                if (!GeometryScaler.IsPositive(quad))
                {
                    quads.Add(GeometryScaler.ReversePath(quad));
                }
                else
                {
                    quads.Add(quad);
                }

                previousColumn = column;
            }

            previousRow = row;
        }

        return quads;
    }

    public static ItemList2 MinkowskiSum(PointList pattern, PointList path, bool isClosed)
    {
        return GeometryScaler.Union(BuildQuads(pattern, path, true, isClosed), FillRule.NonZero);
    }
    /// <summary>
    /// Double coordinates are scaled by 10^decimals before the quads are built and by its inverse
    /// after the union. With decimals = 2, a coordinate of 1.25 goes into the integer pipeline as
    /// 125 and comes back as 1.25.
    /// </summary>
    public static PointList2 MinkowskiSumScaled(ItemList pattern, ItemList path, bool isClosed, int decimals)
    {
        double scale = System.Math.Pow(10d, decimals);
        return GeometryScaler.ScalePathsD(GeometryScaler.Union(BuildQuads(GeometryScaler.ScalePath64(pattern, scale), GeometryScaler.ScalePath64(path, scale), true, isClosed), FillRule.NonZero), 1d / scale);
    }
    /// <summary>
    /// Identical to MinkowskiSum except that each pattern point is subtracted from the path point
    /// instead of added.
    /// </summary>
    public static ItemList2 MinkowskiDifference(PointList pattern, PointList path, bool isClosed)
    {
        return GeometryScaler.Union(BuildQuads(pattern, path, false, isClosed), FillRule.NonZero);
    }
    public static PointList2 MinkowskiDifferenceScaled(ItemList pattern, ItemList path, bool isClosed, int decimals)
    {
        double scale = System.Math.Pow(10d, decimals);
        return GeometryScaler.ScalePathsD(GeometryScaler.Union(BuildQuads(GeometryScaler.ScalePath64(pattern, scale), GeometryScaler.ScalePath64(path, scale), false, isClosed), FillRule.NonZero), 1d / scale);
    }
}
/// <summary>
/// Each public method prints a header and the target path, then runs one ClientCodeGenerator call
/// for that path. On any exception it prints the details through WriteExceptionDetails and rethrows
/// the same exception with its stack intact.
/// </summary>
internal sealed class ErrorReporter
{
    public static void ReportCommentServiceError(string path)
    {
        Console.WriteLine(StringResolver.Resolve(539597685));
        // The first message is printed outside the try, so it appears even when generation fails.
        try
        {
            Console.WriteLine(StringResolver.Resolve(539597640));
            Console.WriteLine(StringResolver.Resolve(539597471) + path);
            ClientCodeGenerator.GenerateCommands<Calbedex.Plugins.Core.Comments.CommentServiceCommands>(StringResolver.Resolve(539597547), path);
        }
        catch (Exception exception)
        {
            WriteExceptionDetails(exception);
            throw;
        }
    }
    public static void ReportCommentClientError(string path)
    {
        try
        {
            Console.WriteLine();
            Console.WriteLine(StringResolver.Resolve(539597333));
            Console.WriteLine(StringResolver.Resolve(539597420) + path);
            ClientCodeGenerator.GenerateClientService<Calbedex.Plugins.Core.Comments.CommentClientService>(StringResolver.Resolve(539597242), path);
        }
        catch (Exception exception)
        {
            WriteExceptionDetails(exception);
            throw;
        }
    }
    static void WriteExceptionDetails(Exception exception)
    {
        // Frame 1 is the second frame of the exception's own trace, not of the current call. With
        // fewer frames GetFrame returns null and the printed number is empty; without debug
        // symbols GetFileLineNumber gives 0.
        StackTrace trace = new StackTrace(exception);
        Console.WriteLine(StringResolver.Resolve(539597526) + exception.Message + Environment.NewLine);
        // The empty string is still written below, so a blank line appears when there is no inner
        // exception.
        string inner = exception.InnerException != null ? StringResolver.Resolve(539597510) + exception.InnerException.Message + Environment.NewLine : string.Empty;
        Console.WriteLine(inner);
        string lineLabel = StringResolver.Resolve(539597368);
        StackFrame frame = trace.GetFrame(1);
        int? lineNumber = frame == null ? (int?)null : frame.GetFileLineNumber();
        Console.WriteLine(lineLabel + lineNumber.ToString());
        Console.WriteLine(StringResolver.Resolve(539597352) + exception.StackTrace);
    }
}
[VersionAttribute(2)][BinaryTagAttribute(0)] internal partial class WeightedTreeNode: TreeNode3
{
    /// <summary>
    /// Divisor used in CreateChild: child positions are the given points divided by this value.
    /// </summary>
    double weight;
    ItemList position;
    internal double GetWeight()
    {
        return weight;
    }
    internal void SetWeight(double value)
    {
        weight = value;
    }
    public ItemList GetPosition()
    {
        return position;
    }
    void SetPosition(ItemList value)
    {
        position = value;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [VersionAttribute(1)]
    internal override TreeNode3 CreateChild(PointList points)
    {
        // Each child inherits the parent's weight and stores its points scaled by 1 / weight. With
        // weight 100, the point (250, 50) is stored as (2.5, 0.5).
        TreeNode3 child = new WeightedTreeNode(this);
        ((WeightedTreeNode)child).SetWeight(GetWeight());
        ((WeightedTreeNode)child).SetPosition(GeometryScaler.ScalePathD(points, 1d / GetWeight()));
        children.Add(child);
        return child;
    }
    [BinaryTagAttribute(1)] public WeightedTreeNode this[int index]
    {
        [VersionAttribute(1)] get
        {
            // An out-of-range index throws InvalidOperationException rather than an argument
            // exception.
            if (index < 0 || index >= children.Count)
            {
                throw new InvalidOperationException();
            }

            return (WeightedTreeNode)children[index];
        }
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public double ComputeTotalWeight()
    {
        // A node without a position adds zero, so the total is the sum of Area over this node and
        // all of its descendants.
        double total = GetPosition() == null? 0: GeometryScaler.Area(GetPosition());
        foreach (WeightedTreeNode child in children)
        {
            total += child.ComputeTotalWeight();
        }

        return total;
    }
}
internal sealed class PolygonShape
{
    /// <summary>
    /// Only the constructor and AddVertex keep vertices and bounds in step. Changes made through
    /// the list returned by GetVertices do not expand bounds.
    /// </summary>
    List<Point2D> vertices = new List<Point2D>();
    Bounds bounds = new Bounds();
    public PolygonShape(List<Point2D> points)
    {
        // The caller's list object itself is kept, so later AddVertex calls also append to that
        // list.
        SetVertices(points);
        foreach (Point2D point in points)
        {
            bounds.Expand(point);
        }
    }

    public PolygonShape()
    {
    }
    
    public List<Point2D> GetVertices()
    {
        return vertices;
    }
    void SetVertices(List<Point2D> points)
    {
        vertices = points;
    }
    public Bounds GetBounds()
    {
        return bounds;
    }
    /// <summary>
    /// Returns the plain mean of the vertex coordinates, not an area-weighted centroid. The square
    /// (0,0),(1,0),(1,1),(0,1) gives (0.5, 0.5).
    /// </summary>
    public Point2D ComputeCentroid()
    {
        Point2D centroid = new Point2D(0, 0);
        foreach (Point2D vertex in GetVertices())
        {
            centroid.X += vertex.X;
            centroid.Y += vertex.Y;
        }

        centroid.X /= System.Linq.Enumerable.Count(GetVertices());
        centroid.Y /= System.Linq.Enumerable.Count(GetVertices());
        return centroid;
    }
    /// <summary>
    /// Shoelace sum over every edge, with the modulo supplying the closing edge. Winding decides
    /// the sign, which Math.Abs drops. For the square above the terms are 0, -1, -1, 0, so the sum
    /// is -2 and the area is 1.
    /// </summary>
    public double ComputeArea()
    {
        double sum = 0;
        int index = 0;
        while (index < GetVertices().Count)
        {
            sum += GetVertices()[(index + 1) % GetVertices().Count].X * GetVertices()[index].Y - GetVertices()[index].X * GetVertices()[(index + 1) % GetVertices().Count].Y;
            index++;
        }

        return Math.Abs(0.5 * sum);
    }
    /// <summary>
    /// Adds next.cni(current) for each edge, and the modulo supplies the closing edge from the last
    /// vertex back to the first.
    /// </summary>
    public double ComputePerimeter()
    {
        Point2D next;
        double perimeter = 0;
        int index = 0;
        while (index < GetVertices().Count)
        {
            next = GetVertices()[(index + 1) % GetVertices().Count];
            perimeter += next.cni(GetVertices()[index]);
            index++;
        }

        return perimeter;
    }
    public void AddVertex(Point2D vertex)
    {
        vertices.Add(vertex);
        bounds.Expand(vertex);
    }
    /// <summary>
    /// Even-odd ray test: each edge that straddles the vertical line through point and lies above
    /// it flips inside. A shape with fewer than three vertices always gives false.
    /// </summary>
    public bool IsPointInside(Point2D point)
    {
        int index;
        Point2D lower, previous, current;
        bool inside = false;
        if (GetVertices().Count < 3)
        {
            return false;
        }

        previous = new Point2D(GetVertices()[GetVertices().Count - 1].X, GetVertices()[GetVertices().Count - 1].Y);
        for (index = 0; index < GetVertices().Count; index++)
        {
            current = new Point2D(GetVertices()[index].X, GetVertices()[index].Y);
            Point2D upper;
            if (current.X > previous.X)
            {
                lower = previous;
                upper = current;
            }
            else
            {
                lower = current;
                upper = previous;
            }

            // The first test holds only when exactly one endpoint lies left of point.X, so
            // vertical edges never count. The second holds when point lies below the line from
            // lower to upper. Example: for edge (0,0)-(2,2) and point (1,0), 0 * 2 < 2 * 1, so
            // inside flips.
            if (((current.X < point.X) == (point.X <= previous.X)) && ((point.Y - lower.Y) * (upper.X - lower.X) < (upper.Y - lower.Y) * (point.X - lower.X))) {
inside = !inside; }

            previous = current;
        }

        return inside;
    }
    /// <summary>
    /// Returns 0 when any pair of edges crosses or any vertex of this shape lies inside other.
    /// Returns 1 when neither holds but a vertex of other lies inside this shape, and -1 otherwise.
    /// Parallel edges and crossings within tolerance of an endpoint are left to the point tests.
    /// </summary>
    public int CheckPolygonOverlap(PolygonShape other)
    {
        int i, j;
        for (i = 0; i < vertices.Count; i++)
        {
            Point2D start = vertices[i];
            Point2D end = vertices[(i + 1) % vertices.Count];
            for (j = 0; j < other.GetVertices().Count; j++)
            {
                Point2D otherStart = other.GetVertices()[j];
                Point2D otherEnd = other.GetVertices()[(j + 1) % other.GetVertices().Count];
                if (IntersectSegments(start, end, otherStart, otherEnd).HasValue)
                {
                    return 0;
                }
            }
        }

        foreach (Point2D vertex in GetVertices())
        {
            if (other.IsPointInside(vertex))
            {
                return 0;
            }
        }

        foreach (Point2D vertex in other.GetVertices())
        {
            if (IsPointInside(vertex))
            {
                return 1;
            }
        }

        return -1;
    }
    public int CheckRectangleOverlap(Bounds rectangle)
    {
        // A cheap bounding-box test runs first; only when the boxes meet is the rectangle built as
        // a polygon for the exact test.
        if (!bounds.Intersects(rectangle))
        {
            return -1;
        }

        // The order Min, (Min.X, Max.Y), Max, (Max.X, Min.Y) makes consecutive vertices the
        // rectangle's four sides.
        PolygonShape shape = new PolygonShape();
        shape.AddVertex(rectangle.Min);
        shape.AddVertex(new Point2D(rectangle.Min.X, rectangle.Max.Y));
        shape.AddVertex(rectangle.Max);
        shape.AddVertex(new Point2D(rectangle.Max.X, rectangle.Min.Y));
        return CheckPolygonOverlap(shape);
    }
    /// <summary>
    /// Solves start1 + t*direction1 = start2 + u*direction2 with 2D cross products, where u is
    /// numerator1/denominator and t is numerator2/denominator. Both must lie inside their segments
    /// by at least tolerance in the unscaled numerators, so touches near an endpoint return null.
    /// </summary>
    public static Point2D? IntersectSegments(Point2D start1, Point2D end1, Point2D start2, Point2D end2)
    {
        double tolerance = 0.00002;
        Point2D direction1 = end1 - start1;
        Point2D direction2 = end2 - start2;
        Point2D offset = start2 - start1;
        double numerator1 = Point2D.Dot(offset, new Point2D(-direction1.Y, direction1.X));
        double numerator2 = Point2D.Dot(offset, new Point2D(-direction2.Y, direction2.X));
        double denominator = Point2D.Dot(direction1, new Point2D(-direction2.Y, direction2.X));
        // Both branches apply the same range check for either sign of denominator. A zero
        // denominator, from parallel or collinear segments, takes the else branch. There
        // numerator1 would have to be both at most -tolerance and at least tolerance, so null is
        // always returned.
        if (denominator > 0d)
        {
            if ((numerator1 < tolerance) || ((numerator1 + tolerance) > denominator))
            {
                return null;
            }

            if ((numerator2 < tolerance) || ((numerator2 + tolerance) > denominator))
            {
                return null;
            }
        }
        else
        {
            if (((numerator1 + tolerance) > 0) || ((numerator1 < (denominator + tolerance))))
            {
                return null;
            }

            if (((numerator2 + tolerance) > 0) || ((numerator2 < (denominator + tolerance))))
            {
                return null;
            }
        }

        // Example: (0,0)-(2,0) against (1,-1)-(1,1) gives numerator1 = -2 and denominator = -4, so
        // ratio is 0.5 and the result is (1,0).
        double ratio = numerator1 / denominator;
        return start2 + (end2 - start2) * ratio;
    }
    /// <summary>
    /// Writes one child element per vertex, in order, with X and Y as attributes; FromXml reads the
    /// same names back.
    /// </summary>
    public XElement ToXml()
    {
        XElement root = new XElement(StringResolver.Resolve(539552747));
        foreach (Point2D vertex in GetVertices())
        {
            XElement element = new XElement(StringResolver.Resolve(539619149));
            element.SetAttributeValue(StringResolver.Resolve(539616384), vertex.X);
            element.SetAttributeValue(StringResolver.Resolve(539553107), vertex.Y);
            root.Add(element);
        }

        return root;
    }
    public static PolygonShape ParseXml(string xml)
    {
        return FromXml(XElement.Parse(xml));
    }
    public static PolygonShape FromXml(XElement root)
    {
        PolygonShape shape = new PolygonShape();
        // Child elements with other names are skipped. A missing coordinate attribute makes
        // Attribute return null, so reading .Value throws NullReferenceException.
        foreach (XElement element in root.Elements(StringResolver.Resolve(539619149)))
        {
            // The two attribute values are joined with a resolved separator so that Point2D.Parse
            // reads them as one text.
            Point2D vertex = Point2D.Parse(element.Attribute(StringResolver.Resolve(539616384)).Value + StringResolver.Resolve(539593378) + element.Attribute(StringResolver.Resolve(539553107)).Value);
            shape.AddVertex(vertex);
        }

        return shape;
    }
}
internal sealed class LabelProvider2: GridXmlFile
{
    [SpecialName]
    public override string GetLabel()
    {
        return StringResolver.Resolve(539622847);
    }
    [SpecialName]
    public override string GetTooltip()
    {
        return StringResolver.Resolve(539622827);
    }
}
internal static class ExceptionFactory
{
    /// <summary>
    /// Enum.TryParse accepts any numeric string, even one matching no named member. Undefined codes
    /// therefore pass the parse and fall through the switch to the final null.
    /// </summary>
    public static LinkException CreateForErrorCode(int code)
    {
        if (!Enum.TryParse(code.ToString(), out ExportErrorCode errorCode))
        {
            return null;
        }

        switch (errorCode)
        {
            case ExportErrorCode.PasswordProtection:
                return new sy();
            case ExportErrorCode.AesDescription:
                return new bu();
            case ExportErrorCode.OutOfMemoryException:
                return new acg();
            case ExportErrorCode.FaultyOrNoTextureMesh:
                return new ke();
            case ExportErrorCode.MissingDll:
                return new bly();
            case ExportErrorCode.ExportAborted:
                return new ds();
            case ExportErrorCode.Timeout:
                return new blz();
            case ExportErrorCode.AccessViolation:
                return new fp();
        }

        return null;
    }
}
internal sealed class CamelCaseFormatter
{
    /// <summary>
    /// All four public methods delegate to DecapitalizeFirst, so they return the same result for
    /// the same input.
    /// </summary>
    public string ToCamelCase(string text)
    {
        return DecapitalizeFirst(text);
    }
    public string ToCamelCaseFromPascal(string text)
    {
        return DecapitalizeFirst(text);
    }
    public string ToCamelCaseWords(string text)
    {
        return DecapitalizeFirst(text);
    }
    public string ToCamelCaseTrimmed(string text)
    {
        return DecapitalizeFirst(text);
    }
    /// <summary>
    /// Lowercases the first character only when the second is not uppercase, so leading acronyms
    /// stay whole. "Name" becomes "name", while "URL" and "A" are unchanged, and null or empty
    /// input is returned as is.
    /// </summary>
    public static string DecapitalizeFirst(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }

        bool keep = text.Length <= 1 || char.IsUpper(text, 1);
        if (!keep)
        {
            return text.Substring(0, 1).ToLower() + text.Substring(1);
        }

        return text;
    }
}
