using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml.Linq;

internal static class Geometry
{
    /// <summary>
    /// Resolved once, when the class is first used, and shared by every ValidateRange failure.
    /// </summary>
    private static readonly string OutOfRangeMessage = StringResolver.Resolve(539593546);

    /// <summary>
    /// Accepts -8 through 8 inclusive and throws for anything outside, so 8 passes and 9 fails.
    /// </summary>
    internal static void ValidateRange(int i)
    {
        if (i < -8 || i > 8)
        {
            throw new Exception(OutOfRangeMessage);
        }
    }

    /// <summary>
    /// The 1e-12 tolerance is inclusive, so exactly 1e-12 still counts as zero.
    /// </summary>
    internal static bool IsNearZero(double d)
    {
        return Math.Abs(d) <= 1e-12;
    }

    /// <summary>
    /// Turn of the path a→b→c, computed as (b−a)×(c−b) in doubles; for example a=(0,0), b=(1,0),
    /// c=(1,1) gives 1·1−0·0 = 1, positive for a turn toward increasing Y.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double Cross(GridPoint a, GridPoint b, GridPoint c)
    {
        return (double)(b.X - a.X) * (double)(c.Y - b.Y) - (double)(b.Y - a.Y) * (double)(c.X - b.X);
    }

    /// <summary>
    /// Computes (b−a)·(c−b); the same points a=(0,0), b=(1,0), c=(1,1) give 1·0+0·1 = 0, a
    /// right-angle turn.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double Dot(GridPoint a, GridPoint b, GridPoint c)
    {
        return (double)(b.X - a.X) * (double)(c.X - b.X) + (double)(b.Y - a.Y) * (double)(c.Y - b.Y);
    }

    /// <summary>
    /// Returns a.Y·b.X − a.X·b.Y, which is the negation of a.X·b.Y − a.Y·b.X, so callers must read
    /// the sign with that order in mind.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double Cross(Vector2D a, Vector2D b)
    {
        return a.Y * b.X - b.Y * a.X;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double Dot(Vector2D a, Vector2D b)
    {
        return a.X * b.X + a.Y * b.Y;
    }

    /// <summary>
    /// Values at or beyond ±2^61 map to long.MaxValue, which TryIntersectLines treats as "no usable
    /// result"; anything smaller is rounded to the nearest integer.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static long RoundToLong(double a)
    {
        if (a >= 2.305843009213694e+18 || a <= -2.305843009213694e+18)
        {
            return long.MaxValue;
        }
        return (long)Math.Round(a);
    }

    /// <summary>
    /// Intersects the infinite lines through a,b and c,d, not the segments, and rounds the result
    /// to grid coordinates.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool TryIntersectLines(GridPoint a, GridPoint b, GridPoint c, GridPoint d, out GridPoint o)
    {
        double num = b.Y - a.Y;
        double num2 = b.X - a.X;
        double num3 = d.Y - c.Y;
        double num4 = d.X - c.X;
        // Zero denominator means the lines are parallel or the same line, so there is no single
        // intersection.
        double num5 = num * num4 - num3 * num2;
        if (num5 == 0.0)
        {
            o = default(GridPoint);
            return false;
        }
        double num6 = num2 * (double)a.Y - num * (double)a.X;
        double num7 = num4 * (double)c.Y - num3 * (double)c.X;
        // Worked case: a=(0,0), b=(2,2), c=(0,2), d=(2,0) gives denominator 8, num6=0, num7=4, so
        // x=(2·4−2·0)/8=1 and y=(2·4+2·0)/8=1.
        o = new GridPoint(RoundToLong((num2 * num7 - num4 * num6) / num5), RoundToLong((num * num7 - num3 * num6) / num5));
        // Either coordinate equal to the RoundToLong sentinel means the intersection lay too far
        // out to represent.
        if (o.X != long.MaxValue && o.Y != long.MaxValue)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same line-line formula as TryIntersectLines, with both intermediate terms negated so the
    /// result is unchanged, but kept unrounded; the example there yields (1.0, 1.0) here.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool TryIntersectPrecise(GridPoint a, GridPoint b, GridPoint c, GridPoint d, out Vector2D o)
    {
        double num = b.Y - a.Y;
        double num2 = b.X - a.X;
        double num3 = d.Y - c.Y;
        double num4 = d.X - c.X;
        double num5 = num * (double)a.X - num2 * (double)a.Y;
        double num6 = num3 * (double)c.X - num4 * (double)c.Y;
        double num7 = num * num4 - num3 * num2;
        if (num7 == 0.0)
        {
            o = default(Vector2D);
            return false;
        }
        o = new Vector2D((num4 * num5 - num2 * num6) / num7, (num3 * num5 - num * num6) / num7);
        return true;
    }

    /// <summary>
    /// Orientation test on segments a–b and c–d: inclusive mode counts touching, exclusive mode
    /// requires a proper crossing.
    /// </summary>
    internal static bool SegmentsCross(GridPoint a, GridPoint b, GridPoint c, GridPoint d, bool inclusive)
    {
        if (inclusive)
        {
            double d2 = Cross(a, c, d);
            double num = Cross(b, c, d);
            // Both ends of a–b strictly on the same side of c–d means no contact.
            if (d2 * num > 0.0)
            {
                return false;
            }
            double d3 = Cross(c, a, b);
            double d4 = Cross(d, a, b);
            if (d3 * d4 > 0.0)
            {
                return false;
            }
            // When all four orientations are zero the segments are collinear, and this returns
            // false even if they overlap. Example: a=(0,0), b=(2,0), c=(1,0), d=(1,1) gives
            // products −1 and 0, so this T-touch returns true.
            return d2 != 0.0 || num != 0.0 || d3 != 0.0 || d4 != 0.0;
        }
        // Exclusive mode needs both products strictly negative, so the T-touch example above
        // returns false here.
        if (Cross(a, c, d) * Cross(b, c, d) < 0.0 && Cross(c, a, b) * Cross(d, a, b) < 0.0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Projects a onto segment b–c, clamps the parameter to [0,1] and rounds to the grid.
    /// </summary>
    public static GridPoint ClosestPointOnSegment(GridPoint a, GridPoint b, GridPoint c)
    {
        // A zero-length segment would divide by zero below, so its single point is returned.
        if (b.X == c.X && b.Y == c.Y)
        {
            return b;
        }
        double num = c.X - b.X;
        double num2 = c.Y - b.Y;
        // Example: b=(0,0), c=(10,0), a=(4,5) gives t=40/100=0.4 and the result (4,0); a=(−3,2)
        // gives t=−0.3, which is clamped to 0 and returns b.
        double num3 = ((a.X - b.X) * num + (a.Y - b.Y) * num2) / (num * num + num2 * num2);
        if (num3 < 0.0)
        {
            num3 = 0.0;
        }
        else if (num3 > 1.0)
        {
            num3 = 1.0;
        }
        return new GridPoint(b.X + Math.Round(num3 * num), b.Y + Math.Round(num3 * num2));
    }

    /// <summary>
    /// Counts how often the polygon boundary crosses the point's horizontal line to its left,
    /// walking vertices once with wrap-around; an odd count means Inside, and any exact hit on an
    /// edge returns OnBoundary at once.
    /// </summary>
    public static PointLocation PointInPolygon(GridPoint point, PointList path)
    {
        int count = path.Count;

        if (count < 3)
            return PointLocation.Outside;

        // skip vertices that lie on the point's horizontal line
        int start = 0;
        while (start < count && path[start].Y == point.Y) start++;

        // Every vertex lies on the point's horizontal line, so the polygon has no area around it.
        if (start == count)
            return PointLocation.Outside;

        // goingUp is true while the walk is below the point's line and is looking for the next
        // vertex at or above it.
        bool goingUp = path[start].Y < point.Y;
        bool startingAbove = goingUp;
        int val = 0, index = start + 1, end = count;
        double d;

        // After reaching the end, the scan restarts at index 0 and runs up to start, so vertices
        // skipped at the beginning are still visited.
        while (true)
        {
            if (index == end)
            {
                if (end == 0 || start == 0) break;
                end = start;
                index = 0;
            }

            if (goingUp)
                while (index < end && path[index].Y < point.Y) index++;
            else
                while (index < end && path[index].Y > point.Y) index++;

            if (index == end) continue;

            GridPoint current = path[index];
            GridPoint previous = index > 0 ? path[index - 1] : path[count - 1];

            // A vertex exactly on the line is either the point itself or the end of a horizontal
            // edge spanning point.X; both cases are boundary hits.
            if (current.Y == point.Y)
            {
                if (current.X == point.X || (current.Y == previous.Y &&
                    ((point.X < previous.X) != (point.X < current.X))))
                    return PointLocation.OnBoundary;
                index++;
                if (index == start)
                    break;
                continue;
            }

            // Only edges reaching at or left of the point can count; an edge entirely to the left
            // toggles directly, and a straddling edge is decided by the sign of the cross product.
            if (point.X >= current.X || point.X >= previous.X)
            {
                if (point.X > previous.X && point.X > current.X)
                    val = 1 - val;
                else
                {
                    d = Cross(previous, current, point);
                    if (d == 0.0) return PointLocation.OnBoundary;
                    if ((d < 0.0) == goingUp) val = 1 - val;
                }
            }

            goingUp = !goingUp;
            index++;
        }

        // The walk ended on the opposite side from where it began, so the closing edge back to the
        // start still holds an unchecked crossing.
        if (goingUp != startingAbove)
        {
            if (index == count) index = 0;
            if (index == 0)
                d = Cross(path[count - 1], path[0], point);
            else d = Cross(path[index - 1], path[index], point);
            if (d == 0.0) return PointLocation.OnBoundary;
            if ((d < 0.0) == goingUp) val = 1 - val;
        }

        if (val == 0)
            return PointLocation.Outside;
        return PointLocation.Inside;
    }
}


/// <summary>
/// A four-point Bézier segment whose control points and stroke width are changed in place by the
/// transform overrides.
/// </summary>
internal sealed class CubicBezier : LayoutElement
{
    public Point2D[] ControlPoints;
    public double StrokeWidth;

    public CubicBezier(Point2D p0, Point2D p1, Point2D p2, Point2D p3, int firstIndex, int lastIndex, double strokeWidth)
    {
        ControlPoints = new Point2D[4];
        ControlPoints[0] = p0;
        ControlPoints[1] = p1;
        ControlPoints[2] = p2;
        ControlPoints[3] = p3;
        FirstIndex = firstIndex;
        LastIndex = lastIndex;
        StrokeWidth = strokeWidth;
    }

    /// <summary>
    /// Bernstein form of the cubic: t=0 gives ControlPoints[0] and t=1 gives ControlPoints[3]; the
    /// curve passes near the inner two without touching them.
    /// </summary>
    protected Point2D Evaluate(double t)
    {
        Point2D d = ControlPoints[0] * (1.0 - t) * (1.0 - t) * (1.0 - t) + ControlPoints[1] * 3.0 * (1.0 - t) * (1.0 - t) * t + ControlPoints[2] * 3.0 * (1.0 - t) * t * t + ControlPoints[3] * t * t * t;
        return d;
    }

    public override void AddItem(Point2D dif)
    {
        for (int i = 0; i < 4; i++)
        {
            ControlPoints[i] += dif;
        }
    }

    public override void SetScale(double factor)
    {
        for (int i = 0; i < 4; i++)
        {
            ControlPoints[i] *= factor;
        }
        StrokeWidth *= factor;
    }

    /// <summary>
    /// Rotates each control point about cen; rotating the control points rotates the whole curve
    /// exactly. Stroke width is left as is.
    /// </summary>
    public override void SetScaleFor(double angle, Point2D cen)
    {
        for (int i = 0; i < 4; i++)
        {
            ControlPoints[i] = ControlPoints[i].Rotate(angle, cen);
        }
    }

    public override bool IsValid()
    {
        return false;
    }

    /// <summary>
    /// Roots of a*t^2 + b*t + c. The coefficients are first divided by the smallest nonzero
    /// magnitude, and terms below 1e-10 are then treated as zero. It returns no roots when all
    /// coefficients are (near) zero, or when a and b are both zero.
    /// </summary>
    private List<double> DoTheMath(double a, double b, double c)
    {
        double num = Math.Abs(a);
        if (num == 0.0 || (b != 0.0 && Math.Abs(b) < num))
            num = Math.Abs(b);
        if (num == 0.0 || (c != 0.0 && Math.Abs(c) < num))
            num = Math.Abs(c);
        if (num < 1E-15)
            return new List<double>();
        a /= num;
        if (Math.Abs(a) < 1E-10)
            a = 0.0;
        b /= num;
        if (Math.Abs(b) < 1E-10)
            b = 0.0;
        c /= num;
        if (Math.Abs(c) < 1E-10)
            c = 0.0;
        List<double> list = new List<double>();
        if (a == 0.0)
        {
            if (b == 0.0)
                return list;
            list.Add(-c / b);
            return list;
        }
        // Example: a=1, b=−3, c=2 gives a discriminant of 1 and roots 2 and 1; a discriminant
        // within 1e-10 of zero is treated as a double root and added once.
        double num2 = b * b - 4.0 * a * c;
        if (Math.Abs(num2) < 1E-10)
            num2 = 0.0;
        if (num2 < 0.0)
            return list;
        list.Add((-b + Math.Sqrt(num2)) / (2.0 * a));
        if (num2 > 0.0)
            list.Add((-b - Math.Sqrt(num2)) / (2.0 * a));
        return list;
    }

    /// <summary>
    /// The box is the two endpoints plus every interior point where dx/dt or dy/dt is zero, found
    /// from the derivative's quadratic coefficients.
    /// </summary>
    public override void Initialize(Bounds result)
    {
        result.Include(Evaluate(0.0));
        result.Include(Evaluate(1.0));
        // first, second and third are the t², t and constant coefficients of the derivative:
        // 3(−P0+3P1−3P2+P3), 6(P0−2P1+P2) and 3(P1−P0).
        Point2D first = -ControlPoints[0] * 3.0 + ControlPoints[1] * 9.0 - ControlPoints[2] * 9.0 + ControlPoints[3] * 3.0;
        Point2D second = ControlPoints[0] * 6.0 - ControlPoints[1] * 12.0 + ControlPoints[2] * 6.0;
        Point2D third = ControlPoints[1] * 3.0 - ControlPoints[0] * 3.0;
        List<double> list = DoTheMath(first.X, second.X, third.X);
        foreach (double t in list)
        {
            if (t > 0.0 && t < 1.0)
            {
                result.Include(Evaluate(t));
            }
        }
        // Example: P0=(0,0), P1=(0,1), P2=(1,1), P3=(1,0) gives Y coefficients 0, −6, 3, a single
        // root t=0.5, and a top edge at Y=0.75.
        list = DoTheMath(first.Y, second.Y, third.Y);
        foreach (double t2 in list)
        {
            if (t2 > 0.0 && t2 < 1.0)
            {
                result.Include(Evaluate(t2));
            }
        }
    }

    /// <summary>
    /// The last-index attribute is added only when withLastIndex is true; otherwise the null
    /// content is ignored by XElement.
    /// </summary>
    public override XElement ToXml(bool withLastIndex, int prec = 5)
    {
        string format = LayoutElement.Indent(prec);
        return new XElement(StringResolver.Resolve(539552294), new XAttribute(StringResolver.Resolve(539551896), ControlPoints[0].Format(format)), new XAttribute(StringResolver.Resolve(539551883), ControlPoints[1].Format(format)), new XAttribute(StringResolver.Resolve(539551998), ControlPoints[2].Format(format)), new XAttribute(StringResolver.Resolve(539551985), ControlPoints[3].Format(format)), new XAttribute(StringResolver.Resolve(539552096), FirstIndex.ToString()), new XAttribute(StringResolver.Resolve(539551972), StrokeWidth), withLastIndex ? new XAttribute(StringResolver.Resolve(539547491), LastIndex.ToString()) : null);
    }

    /// <summary>
    /// Emits 50 straight pieces at t steps of 0.02, each as a start/end pair, adding FirstIndex
    /// twice per pair so points and num stay parallel; the half-step margin stops accumulated
    /// floating error from adding a 51st piece.
    /// </summary>
    public override void Collect(ref List<Point2D> points, ref List<int> num, Bounds settings)
    {
        double num2 = 0.02;
        for (double num3 = 0.0; num3 < 1.0 - num2 / 2.0; num3 += num2)
        {
            points.Add(Evaluate(num3));
            points.Add(Evaluate(num3 + num2));
            num.Add(FirstIndex);
            num.Add(FirstIndex);
        }
    }

    /// <summary>
    /// The FirstIndex attribute is optional and defaults to 0 when absent or unparsable; the four
    /// point attributes and the width are required, and a missing one throws when .Value is read.
    /// lastIndex comes from the caller, not from the XML.
    /// </summary>
    internal static CubicBezier FromXml(XElement element, int lastIndex)
    {
        int result = 0;
        if (element.Attribute((StringResolver.Resolve(539552096))) != null)
        {
            int.TryParse(element.Attribute((StringResolver.Resolve(539552096))).Value, out result);
        }
        CubicBezier sp = new CubicBezier(Point2D.Parse(
            element.Attribute((StringResolver.Resolve(539551896))).Value),
            Point2D.Parse(element.Attribute((StringResolver.Resolve(539551883))).Value),
            Point2D.Parse(element.Attribute((StringResolver.Resolve(539551998))).Value),
            Point2D.Parse(element.Attribute((StringResolver.Resolve(539551985))).Value),
            result, lastIndex, double.Parse(element.Attribute((StringResolver.Resolve(539551972))).Value, Culture.InvariantCulture2));
        return sp;
    }

    /// <summary>
    /// Expects at least 12 entries and ignores v[0]: v[1]–v[8] are the four X/Y pairs, v[9] the
    /// first index, v[10] the last index and v[11] the stroke width.
    /// </summary>
    public static CubicBezier FromArgs(string[] v)
    {
        Point2D p = new Point2D(double.Parse(v[1], Culture.InvariantCulture2), double.Parse(v[2], Culture.InvariantCulture2));
        Point2D q = new Point2D(double.Parse(v[3], Culture.InvariantCulture2), double.Parse(v[4], Culture.InvariantCulture2));
        Point2D r = new Point2D(double.Parse(v[5], Culture.InvariantCulture2), double.Parse(v[6], Culture.InvariantCulture2));
        Point2D s = new Point2D(double.Parse(v[7], Culture.InvariantCulture2), double.Parse(v[8], Culture.InvariantCulture2));
        int thres = int.Parse(v[9]);
        int par = int.Parse(v[10]);
        double w = double.Parse(v[11], Culture.InvariantCulture2);
        CubicBezier sp = new CubicBezier(p, q, r, s, thres, par, w);
        return sp;
    }

    /// <summary>
    /// Lists the 50 sampled pieces from Collect, four coordinates per piece, each followed by the
    /// same separator string.
    /// </summary>
    public override string ToString()
    {
        List<Point2D> list = new List<Point2D>();
        List<int> num = new List<int>();
        Collect(ref list, ref num, null);
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < list.Count; i += 2)
        {
            string[] parts = new string[9];
            parts[0] = StringResolver.Resolve(539552108);
            parts[1] = list[i].X.ToString();
            parts[2] = StringResolver.Resolve(539593378);
            parts[3] = list[i].Y.ToString();
            parts[4] = StringResolver.Resolve(539593378);
            parts[5] = list[i + 1].X.ToString();
            parts[6] = StringResolver.Resolve(539593378);
            parts[7] = list[i + 1].Y.ToString();
            parts[8] = StringResolver.Resolve(539593378);
            stringBuilder.Append(string.Concat(parts));
        }
        return stringBuilder.ToString();
    }
}

internal static class EnumExtensions
{
    /// <summary>
    /// Looks up the enum member named by ToString and reads its LabelAttribute4 label. It throws if
    /// the attribute is missing, or if the value has no single member name, such as an undefined
    /// number or a flags combination.
    /// </summary>
    public static string GetDescription(this Enum e)
    {
        return e.GetType().GetMember(e.ToString())[0].GetCustomAttribute<LabelAttribute4>().Label;
    }
}

internal sealed class HttpHelper
{
    /// <summary>
    /// Shared by all instances and created by the first constructor call, so the handler and
    /// connections are reused across helpers.
    /// </summary>
    private static System.Net.Http.HttpClient client;

    private System.TimeSpan timeout = System.TimeSpan.FromSeconds(100.0);

    private System.Text.Encoding encoding = System.Text.Encoding.UTF8;

    public HttpHelper()
    {
        if (client == null)
        {
            client = new System.Net.Http.HttpClient(new System.Net.Http.HttpClientHandler());
            // The client itself never times out; each request is bounded instead by the instance
            // timeout through a cancellation token in SendRequest.
            client.Timeout = System.Threading.Timeout.InfiniteTimeSpan;
        }
    }

    public System.TimeSpan GetTimeout()
    {
        return timeout;
    }

    public void SetTimeout(System.TimeSpan timeout)
    {
        this.timeout = timeout;
    }

    public System.Text.Encoding GetEncoding()
    {
        return encoding;
    }

    public void SetEncoding(System.Text.Encoding encoding)
    {
        this.encoding = encoding;
    }

    public System.Net.Http.HttpResponseMessage SendRequest(System.Net.Http.HttpRequestMessage request)
    {
        // The token only guards SendAsync, which completes once headers arrive under
        // ResponseHeadersRead, so reading the body afterward is not bounded by this timeout.
        System.Threading.CancellationTokenSource cancellationTokenSource = new System.Threading.CancellationTokenSource(GetTimeout());
        System.Net.Http.HttpResponseMessage result;
        try
        {
            result = client.SendAsync(request, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationTokenSource.Token).ConfigureAwait(false).GetAwaiter().GetResult();
        }
        catch (System.Net.Http.HttpRequestException ex)
        {
            throw new System.Net.WebException(StringResolver.Resolve(539508616), ex);
        }
        catch (System.Threading.Tasks.TaskCanceledException ex2)
        {
            // A timeout surfaces as TaskCanceledException and is rethrown as WebException with the
            // original as its inner exception.
            throw new System.Net.WebException(StringResolver.Resolve(539508710), ex2);
        }
        return result;
    }

    /// <summary>
    /// Non-success responses are disposed before throwing, and the status code is appended to the
    /// message.
    /// </summary>
    public System.Net.Http.HttpResponseMessage SendChecked(System.Net.Http.HttpRequestMessage request)
    {
        System.Net.Http.HttpResponseMessage httpResponseMessage = SendRequest(request);
        if (!httpResponseMessage.IsSuccessStatusCode)
        {
            System.Net.HttpStatusCode statusCode = httpResponseMessage.StatusCode;
            httpResponseMessage.Dispose();
            throw new System.Net.WebException(StringResolver.Resolve(539508682) + statusCode.ToString());
        }
        return httpResponseMessage;
    }

    public void DownloadFile(string url, string downloadTo)
    {
        DownloadFile(new System.Uri(url), downloadTo);
    }

    public void DownloadFile(System.Uri url, string downloadTo)
    {
        // The destination is created or truncated before the request is sent, so a failed request
        // leaves an empty file behind.
        using (System.IO.Stream destination = System.IO.File.Create(downloadTo))
        {
            System.Net.Http.HttpRequestMessage request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url);
            SendChecked(request).Content.ReadAsStreamAsync().ConfigureAwait(false).GetAwaiter().GetResult().CopyTo(destination);
        }
    }

    public string GetString(string url)
    {
        System.Net.Http.HttpRequestMessage request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url);
        System.Net.Http.HttpResponseMessage httpResponseMessage = SendChecked(request);
        // The body is decoded with the instance encoding rather than any charset the response
        // declares, unless the body starts with a byte-order mark.
        System.IO.StreamReader streamReader = new System.IO.StreamReader(httpResponseMessage.Content.ReadAsStreamAsync().ConfigureAwait(false).GetAwaiter().GetResult(), GetEncoding());
        return streamReader.ReadToEnd();
    }

    public byte[] GetBytes(string url)
    {
        System.Net.Http.HttpRequestMessage request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url);
        System.Net.Http.HttpResponseMessage httpResponseMessage = SendChecked(request);
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
        try
        {
            httpResponseMessage.Content.ReadAsStreamAsync().ConfigureAwait(false).GetAwaiter().GetResult().CopyTo(memoryStream);
            // ToArray copies the buffer out before the finally block disposes the stream.
            return memoryStream.ToArray();
        }
        finally
        {
            memoryStream.Dispose();
        }
    }

    public string PostString(string url, string data)
    {
        System.Net.Http.HttpRequestMessage httpRequestMessage = new System.Net.Http.HttpRequestMessage();
        httpRequestMessage.Method = System.Net.Http.HttpMethod.Post;
        httpRequestMessage.RequestUri = new System.Uri(url);
        // The request body is encoded with the same instance encoding that is used to decode the
        // reply.
        httpRequestMessage.Content = new System.Net.Http.StringContent(data, GetEncoding());
        System.Net.Http.HttpRequestMessage request = httpRequestMessage;
        System.Net.Http.HttpResponseMessage httpResponseMessage = SendChecked(request);
        return new System.IO.StreamReader(httpResponseMessage.Content.ReadAsStreamAsync().ConfigureAwait(false).GetAwaiter().GetResult(), GetEncoding()).ReadToEnd();
    }
}
