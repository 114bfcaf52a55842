using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Threading;
using System.Windows;
using System.Xml.Linq;
using MessageBoxCommands = TalbeZa.Core.SharedCommands.MessageBoxCommands;


internal sealed class AmfContainer : ValidatorBase<ConfigSnapshot>
{
}

// A straight line between two points.
internal sealed class LineSegment : ShapeBase
{
    public Vector2 StartPoint;
    public Vector2 EndPoint;

    public LineSegment(Vector2 start, Vector2 end, int row, int column, uint? version = null)
    {
        StartPoint = start;
        EndPoint = end;
        Row = row;
        Column = column;
        Version = version;
    }

    public override string ToString()
    {
        return string.Concat(new string[]
        {
            StringTable.kjf(1874177061),
            StartPoint.X.ToString(),
            StringTable.kjf(1874120500),
            StartPoint.Y.ToString(),
            StringTable.kjf(1874120500),
            EndPoint.X.ToString(),
            StringTable.kjf(1874120500),
            EndPoint.Y.ToString()
        });
    }

    public override void WriteElement(Vector2 e)
    {
        StartPoint += e;
        EndPoint += e;
    }

    public override void WriteNumber(double e)
    {
        StartPoint *= e;
        EndPoint *= e;
    }

    public override void InitializeContext(BoundingBox e)
    {
        e.Expand(StartPoint);
        e.Expand(EndPoint);
    }

    public override void __nf9bd8ccedb206e7a1741a95f(double angle, Vector2 center)
    {
        StartPoint = StartPoint.RotatedAround(angle, center);
        EndPoint = EndPoint.RotatedAround(angle, center);
    }

    public override void __nadd720af54d72d113effdef7(ref List<Vector2> points, ref List<int> rows, BoundingBox bounds)
    {
        points.Add(StartPoint);
        points.Add(EndPoint);
        // The row is added once per point so rows stays index-aligned with points.
        rows.Add(Row);
        rows.Add(Row);
    }

    /// <summary>
    /// Always false for a line segment, whatever its points.
    /// </summary>
    public override bool IsValid() => false;

    /// <summary>
    /// Element 0 is skipped; elements 1 to 4 are the coordinates parsed with the Cultures.hag
    /// format provider, and 5 and 6 are row and column parsed with the current culture. Fewer than
    /// seven elements throw.
    /// </summary>
    public static LineSegment Parse(string[] e)
    {
        return new LineSegment(
            new Vector2(double.Parse(e[1], Cultures.hag), double.Parse(e[2], Cultures.hag)),
            new Vector2(double.Parse(e[3], Cultures.hag), double.Parse(e[4], Cultures.hag)),
            int.Parse(e[5]),
            int.Parse(e[6]));
    }

    public override XElement ToXElement(bool e, int o = 5)
    {
        string format = IndentString(o);
        return new XElement(StringTable.kjf(1874173259),
            new XAttribute(StringTable.kjf(1874173248), StartPoint.Format(format)),
            new XAttribute(StringTable.kjf(1874173300), EndPoint.Format(format)),
            new XAttribute(StringTable.kjf(1874176985), Row.ToString()),
            e ? new XAttribute(StringTable.kjf(1874170387), Column.ToString()) : null,
            Version.HasValue ? new XAttribute(StringTable.kjf(1874166379), Version.Value) : null);
    }

    internal static LineSegment FromXml(XElement e, int o)
    {
        int row = 0;
        if (e.Attribute(StringTable.kjf(1874176985)) != null)
        {
            // A missing or unparsable row leaves row at 0 rather than failing.
            int.TryParse(e.Attribute(StringTable.kjf(1874176985)).Value, out row);
        }
        var segment = new LineSegment(
            Vector2.Parse(e.Attribute(StringTable.kjf(1874173248)).Value),
            Vector2.Parse(e.Attribute(StringTable.kjf(1874173300)).Value),
            row,
            o);
        if (e.Attribute(StringTable.kjf(1874166379)) != null)
        {
            // Unlike the row, a malformed version value throws here.
            segment.Version = uint.Parse(e.Attribute(StringTable.kjf(1874166379)).Value);
        }
        return segment;
    }
}

// HTTP client.
internal sealed class ApiClient7 : ApiClient8
{
    private readonly RetryPolicy _loop;

    public ApiClient7(HttpClient e, ClientOptions o) : base(o.GetBaseUrl(), e)
    {
        _loop = new RetryPolicy(o);
    }
}

internal static class DateTimeExtensions
{
    // Whole seconds since the Unix epoch.
    public static long ToUnixSeconds(this DateTimeOffset e)
    {
        // Ticks are 100 ns units counted from 0001-01-01; dividing by 10,000,000 gives whole
        // seconds, and 62,135,596,800 is the number of seconds from that origin to 1970-01-01.
        // Integer division truncates toward zero, so instants before 1970 with a fractional second
        // round up.
        return e.UtcDateTime.Ticks / 10000000L - 62135596800L;
    }

    // ISO-8601 week numbering
    public static int GetIsoWeekNumber(this DateTime e)
    {
        DayOfWeek wd = CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(e);
        // Monday to Wednesday are moved to the Thursday of the same week, which always falls in
        // the year that owns the ISO week; GetWeekOfYear alone can give 53 for a late-December
        // Monday that ISO counts as week 1.
        if (wd >= DayOfWeek.Monday && wd <= DayOfWeek.Wednesday) e = e.AddDays(3);
        return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(
            e, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
    }

    // Add N weeks while keeping weekday
    public static DateTime AddWeeks(this DateTime e, int count)
    {
        int step = count > 0 ? 1 : -1;
        DateTime result = e;
        // count of zero skips both loops and returns the input unchanged; the step for zero is -1
        // but is never used.
        int wk = e.GetIsoWeekNumber(), added = 0;
        while (added != count)
        {
            result = result.AddDays(step);
            int newWk = result.GetIsoWeekNumber();
            // A week is counted each time the ISO week number changes, so the first loop stops on
            // the first day of the target week, not on the same weekday.
            if (newWk != wk) { wk = newWk; added += step; }
        }
        // Re-anchor weekday after crossing ISO week boundaries
        while (result.DayOfWeek != e.DayOfWeek)
        {
            DateTime next = result.AddDays(step);
            // Walking stops at the week edge so the result never leaves the target week; for a
            // Monday going backward the loop can reach only days of that week, and the weekday is
            // matched because a week holds all seven.
            if (next.GetIsoWeekNumber() != wk) break;
            result = next;
        }
        return result;
    }

    public static DateTime GetPreviousDayOfWeek(this DateTime e, DayOfWeek target)
    {
        DateTime result = e;
        while (result.DayOfWeek != target) result = result.AddDays(-1);
        return result;
    }
}
