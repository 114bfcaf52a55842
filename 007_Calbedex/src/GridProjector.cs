/*
 * Converts points between an external coordinate system and a model's local frame, adding an
 * offset taken from an optional node grid along the way. BuildProjectedPoints converts coordinates
 * through the caller's calcElevations callback. It then adds the grid offset and applies the
 * model's shift, width scale, rotation, optional flip and ScaleFactor, emitting 3D points that
 * carry the matching magneticNorths value in the middle slot. ToLocalPoints and ToLocalPoint run
 * those steps in reverse order, read the grid's left table instead of the right one, and call the
 * callback with its two system names swapped. FindCell locates the grid cell holding a point, and
 * Interpolate blends its four corner offsets.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class GridProjector
{
    /// <summary>
    /// Passed to calcElevations as one of the two system names: first on the forward path, second
    /// on the inverse paths.
    /// </summary>
    public static readonly string ProjectionName = ResourceStringLoader.LookupString(1372472646);
    public static List<Vector32> BuildProjectedPoints(FontRecord model, List<Vector2> cutlines, Func<double[], string, string, double[]> calcElevations, List<double?> magneticNorths)
    {
        // Null or empty input returns an empty list without calling the callback.
        if (cutlines == null || !cutlines.Any())
        {
            return new List<Vector32>();
        }
        // Each point is flattened as Y then X, e.g. [(X=1,Y=2),(X=3,Y=4)] becomes [2,1,4,3].
        var doubles = cutlines.SelectMany(e => new[] { e.Y, e.X }).ToArray();
        var elevations = calcElevations(doubles, ProjectionName, model.UnitText);
        // Values returned per input point, e.g. 4 values for 2 points gives 2; it must be at least
        // 1, or the integer division in GroupBy throws DivideByZeroException.
        var fac = elevations.Length / cutlines.Count;
        // Consecutive runs of fac values form one point: the first two become x and y, a missing
        // one becomes 0, and any beyond the second are ignored.
        var elevations2 = elevations.Select((e, i) => new { e, i }).GroupBy(e => e.i / fac).Select(group =>
        {
            var x = group.ElementAtOrDefault(0)?.e ?? 0;
            var y = group.ElementAtOrDefault(1)?.e ?? 0;
            return new Vector2(x, y);
        }).ToList();
        var result = new List<Vector32>();
        for (int i = 0; i < elevations2.Count; i++)
        {
            var e = elevations2[i];
            // The offset is looked up at the input point in the same swapped Y,X order sent to the
            // callback, using the grid's right table.
            var rotated = GetGridOffset(model.Alignment, new Vector2(cutlines[i].Y, cutlines[i].X), true);

            // Shifts by (Left, Top) and then scales by Width; with no Metrics the shift is zero
            // and the scale 1, e.g. (10,5) with Left 2, Top 3, Width 2 gives (24,16).
            var r3 = (e + rotated + new Vector2(model.Metrics?.Left ?? 0, model.Metrics?.Top ?? 0)) * (model.Metrics?.Width ?? 1);

            var rotated2 = Rotate(model, r3);
            var result2 = ApplyFlip(model, rotated2) * model.ScaleFactor;
            // A missing entry, a null entry or a null list all give 0.
            var northDeg = magneticNorths == null || i >= magneticNorths.Count ? 0 : magneticNorths[i].GetValueOrDefault();
            // Y is negated into Z; ToLocalPoints reads X and -Z back and ignores the middle
            // component.
            result.Add(new Vector32(result2.X, northDeg, -result2.Y));
        }

        return result;

    }
    public static List<Vector2> ToLocalPoints(FontRecord model, List<Vector32> points, Func<double[], string, string, double[]> calcElevations)
    {
        if (points == null || !points.Any())
        {
            return new List<Vector2>();
        }
        var result = new List<Vector2>();
        for (int i = 0; i < points.Count; i++)
        {
            // Undoes the Z negation and the ScaleFactor multiply, the last forward steps, so the
            // inverse runs in reverse order.
            var subtracted = new Vector2(points[i].X, -points[i].Z) * (1d / model.ScaleFactor);
            #pragma warning disable format
            var rotated1 = ApplyFlip(model, subtracted);
            // Inverse rotation, divide by Width, then subtract (Left, Top), reversing the forward
            // shift-then-scale.
            var addedSubtracted = RotateBack(model, rotated1) * (1d / (model.Metrics?.Width ?? 1)) - new Vector2(model.Metrics?.Left ?? 0, model.Metrics?.Top ?? 0);
            #pragma warning restore format
            // The offset is taken from the left table at the still-uncorrected point and
            // subtracted in one step, with no iteration.
            var line = GetGridOffset(model.Alignment, addedSubtracted, false);
            var x = addedSubtracted - line;
            result.Add(x);
        }

        var doubles = result.SelectMany(e => new[] { e.X, e.Y }).ToArray();
        // The system names are in the opposite order to the forward call.
        var elevations = calcElevations(doubles, model.UnitText, ProjectionName);
        // Reverses each returned pair, mirroring the Y,X order the forward path used when sending
        // points.
        SwapPairs(elevations);

        // Same grouping as the forward path, with the same need for at least one value per point.
        var res1 = elevations.Length / result.Count;
        var elevationsPerPoint = elevations
            .Select((e, i) => new { e, i })
            .GroupBy(e => e.i / res1)
            .Select(group => new Vector2(group.ElementAtOrDefault(0)?.e ?? 0, group.ElementAtOrDefault(1)?.e ?? 0))
            .ToList();
        return elevationsPerPoint;

    }

    /// <summary>
    /// Swaps neighbours in place, e.g. [a,b,c,d,e] becomes [b,a,d,c,e]; an odd trailing value
    /// stays, and arrays shorter than two are untouched.
    /// </summary>
    private static void SwapPairs(double[] values)
    {
        double t = default;
        for (int i = 0; i < values.Length - 1; i += 2)
        {
            ref var p1 = ref values[i];
            ref var p2 = ref values[i + 1];

            var tNext = values[i + 1];
            t = tNext;
            var tmp = values[i];
            p1 = t;
            p2 = tmp;
        }
    }
    /// <summary>
    /// Single-point inverse: the point is used as given, with no Z negation, and the callback must
    /// return at least two values, read as index 1 then index 0 like SwapPairs.
    /// </summary>
    public static Vector2 ToLocalPoint(FontRecord model, Vector2 point, Func<double[], string, string, double[]> calcElevations)
    {
        #pragma warning disable format
        var rotated1 = ApplyFlip(model, point * (1d / model.ScaleFactor));
        var addedSubtracted = RotateBack(model, rotated1) * (1d/(model.Metrics?.Width ?? 1)) - new Vector2(model.Metrics?.Left ?? 0, model.Metrics?.Top ?? 0);
        var line = GetGridOffset(model.Alignment, addedSubtracted, false);
        var resp = addedSubtracted - line;
        #pragma warning restore format

        var elevations = calcElevations(new[] { resp.X, resp.Y }, model.UnitText, ProjectionName);

        var elevationsPerPoint = new Vector2(elevations[1], elevations[0]);
        return elevationsPerPoint;

    }
    /// <summary>
    /// Rotates clockwise by Metrics.Height radians, e.g. at π/2 (1,0) becomes (0,-1); a null
    /// Metrics gives angle 0 and no change.
    /// </summary>
    private static Vector2 Rotate(FontRecord model, Vector2 point)
    {
        var x = point.X * Math.Cos(model.Metrics?.Height ?? 0) + point.Y * Math.Sin(model.Metrics?.Height ?? 0);
        var y = point.Y * Math.Cos(model.Metrics?.Height ?? 0) - point.X * Math.Sin(model.Metrics?.Height ?? 0);
        return new Vector2(x, y);
    }

    /// <summary>
    /// Rotates the other way by the same angle, so at π/2 (0,-1) returns to (1,0).
    /// </summary>
    private static Vector2 RotateBack(FontRecord model, Vector2 point)
    {
        var x = point.X * Math.Cos(model.Metrics?.Height ?? 0) - point.Y * Math.Sin(model.Metrics?.Height ?? 0);
        var y = point.X * Math.Sin(model.Metrics?.Height ?? 0) + point.Y * Math.Cos(model.Metrics?.Height ?? 0);
        return new Vector2(x, y);
    }
    private static Vector2 ApplyFlip(FontRecord model, Vector2 point)
    {
        // Only an IsVisible of exactly true transposes; a null Metrics or false returns the point
        // unchanged.
        if (model.Metrics?.IsVisible != true) return point;

        return point.Transposed;
    }
    /// <summary>
    /// Returns the grid offset at o from the right or left table, or zero when there is no grid.
    /// </summary>
    private static Vector2 GetGridOffset(RowGroup geo, Vector2 o, bool useRight)
    {
        if (geo == null)
        {
            return new Vector2(0, 0);
        }

        var string1 = GetNode(geo, 0, 0, useRight);
        var string3 = GetNode(geo, geo.startRow - 1, geo.endRow - 1, useRight);
        // The box comes from the first and last nodes' locations only; points on or outside it get
        // zero offset, so FindCell sees only points strictly inside.
        if (Math.Max(string1.Location.X, string3.Location.X) <= o.X || Math.Min(string1.Location.X, string3.Location.X) >= o.X || Math.Max(string1.Location.Y, string3.Location.Y) <= o.Y || Math.Min(string1.Location.Y, string3.Location.Y) >= o.Y)
        {
            return new Vector2(0, 0);
        }


        var cell = FindCell(geo, o.X, o.Y, useRight);

        // Corners are passed as (high row, high col), (low row, high col), (high row, low col),
        // (low row, low col), matching Interpolate's parameter order.
        var arr3 = GetNode(geo, cell.RowHigh, cell.ColHigh, useRight);
        var arr4 = GetNode(geo, cell.RowLow, cell.ColHigh, useRight);
        var arr5 = GetNode(geo, cell.RowHigh, cell.ColLow, useRight);
        var arr6 = GetNode(geo, cell.RowLow, cell.ColLow, useRight);

        var result = Interpolate(o.X, o.Y, arr3, arr4, arr5, arr6);
        return result;



    }

    /// <summary>
    /// Interpolates each column's pair of corner samples along Y, then blends the two columns by X
    /// fractions averaged over the low-row and high-row edges; paired corners must differ in the
    /// coordinate used as a divisor.
    /// </summary>
    private static Vector2 Interpolate(double x, double y, GridNode corner11, GridNode corner01, GridNode corner10, GridNode corner00)
    {
        double highColX = (corner11.Location.Y - y) / (corner11.Location.Y - corner01.Location.Y) * corner01.Sample.X + (y - corner01.Location.Y) / (corner11.Location.Y - corner01.Location.Y) * corner11.Sample.X;
        double highColY = (corner11.Location.Y - y) / (corner11.Location.Y - corner01.Location.Y) * corner01.Sample.Y + (y - corner01.Location.Y) / (corner11.Location.Y - corner01.Location.Y) * corner11.Sample.Y;
        double lowColX = (corner10.Location.Y - y) / (corner10.Location.Y - corner00.Location.Y) * corner00.Sample.X + (y - corner00.Location.Y) / (corner10.Location.Y - corner00.Location.Y) * corner10.Sample.X;
        double lowColY = (corner10.Location.Y - y) / (corner10.Location.Y - corner00.Location.Y) * corner00.Sample.Y + (y - corner00.Location.Y) / (corner10.Location.Y - corner00.Location.Y) * corner10.Sample.Y;
        // The two X weights always sum to 1, e.g. with the low column at X 0, the high column at X
        // 10 and x 2.5, the high column gets 0.25 and the low 0.75.
        double resultX = ((corner00.Location.X - x) / (corner00.Location.X - corner01.Location.X) + (corner10.Location.X - x) / (corner10.Location.X - corner11.Location.X)) / 2 * highColX + ((x - corner01.Location.X) / (corner00.Location.X - corner01.Location.X) + (x - corner11.Location.X) / (corner10.Location.X - corner11.Location.X)) / 2 * lowColX;
        double resultY = ((corner00.Location.X - x) / (corner00.Location.X - corner01.Location.X) + (corner10.Location.X - x) / (corner10.Location.X - corner11.Location.X)) / 2 * highColY + ((x - corner01.Location.X) / (corner00.Location.X - corner01.Location.X) + (x - corner11.Location.X) / (corner10.Location.X - corner11.Location.X)) / 2 * lowColY;
        return new Vector2(resultX, resultY);
    }
    private static CellIndices FindCell(RowGroup grid, double x, double y, bool useRight)
    {
        double colStart = 0;
        double colEnd = grid.endRow - 1;
        double rowStart = 0.0;
        double rowEnd = grid.startRow - 1;
        var row = 0;
        var col = 0;
        var point = default(GridNode);
        var point2 = default(GridNode);
        // Binary search down column 0, moving to higher rows while the node's Y exceeds y, so Y is
        // treated as decreasing with row.
        while (rowStart < rowEnd)
        {
            row = (int)Math.Floor((rowStart + rowEnd) / 2);
            point = GetNode(grid, row, col, useRight);
            if (point.Location.Y > y)
            {
                rowStart = row + 1;
            }
            else
            {
                rowEnd = row - 1;
            }
        }

        row = (int)Math.Floor((rowStart + rowEnd) / 2);
        // Same search across the chosen row, moving to higher columns while the node's X exceeds
        // x.
        while (colStart < colEnd)
        {
            col = (int)Math.Floor((colStart + colEnd) / 2);
            point = GetNode(grid, row, col, useRight);
            if (point.Location.X > x)
            {
                colStart = col + 1;
            }
            else
            {
                colEnd = col - 1;
            }
        }

        col = (int)Math.Floor((colStart + colEnd) / 2);
        var result = new CellIndices();
        point = GetNode(grid, row, col, useRight);
        // Picks the neighbouring column whose X brackets x; if both do, the higher pair set next
        // wins, and if neither does the indices stay 0.
        if (col > 0)
        {
            point2 = GetNode(grid, row, col - 1, useRight);
            if ((point.Location.X >= x && x >= point2.Location.X) || (point.Location.X <= x && x <= point2.Location.X))
            {
                result.ColLow = (col - 1);
                result.ColHigh = col;
            }
        }

        if (col < grid.endRow - 1)
        {
            point2 = GetNode(grid, row, col + 1, useRight);
            if ((point.Location.X >= x && x >= point2.Location.X) || (point.Location.X <= x && x <= point2.Location.X))
            {
                result.ColLow = col;
                result.ColHigh = (col + 1);
            }
        }

        // Same bracketing check for rows, using Y.
        if (row > 0)
        {
            point2 = GetNode(grid, row - 1, col, useRight);
            if ((point.Location.Y >= y && y >= point2.Location.Y) || (point.Location.Y <= y && y <= point2.Location.Y))
            {
                result.RowLow = (row - 1);
                result.RowHigh = row;
            }
        }

        if (row < grid.startRow - 1)
        {
            point2 = GetNode(grid, row + 1, col, useRight);
            if ((point.Location.Y >= y && y >= point2.Location.Y) || (point.Location.Y <= y && y <= point2.Location.Y))
            {
                result.RowLow = row;
                result.RowHigh = (row + 1);
            }
        }

        var point3 = new Vector2(x, y);
        // Walks the cell one step at a time until the point lies on the non-negative side of all
        // four edges, fixing the low-row, low-column, high-row and high-column edges in that
        // order.
        while (true)
        {
            var point4 = GetNode(grid, result.RowHigh, result.ColHigh, useRight);
            var point5 = GetNode(grid, result.RowLow, result.ColHigh, useRight);
            var point6 = GetNode(grid, result.RowHigh, result.ColLow, useRight);
            var point7 = GetNode(grid, result.RowLow, result.ColLow, useRight);
            if (Orientation(point5, point7, point3) < 0.0)
            {
                result.RowLow--;
                result.RowHigh--;
                continue;
            }

            if (Orientation(point7, point6, point3) < 0.0)
            {
                result.ColLow--;
                result.ColHigh--;
                continue;
            }

            if (Orientation(point6, point4, point3) < 0.0)
            {
                result.RowLow++;
                result.RowHigh++;
                continue;
            }

            if (!(Orientation(point4, point5, point3) < 0.0))
            {
                break;
            }

            result.ColLow++;
            result.ColHigh++;
        }

        return result;
    }

    /// <summary>
    /// Sign of Vector2.Cross of (a - b) and (point - b) tells which side of the line through b and
    /// a the point lies on.
    /// </summary>
    private static double Orientation(GridNode a, GridNode b, Vector2 point)
    {
        var ap = a.Location - b.Location;
        var ap2 = point - b.Location;
        return Vector2.Cross(ap, ap2);
    }

    private static GridNode GetNode(RowGroup geo, int a, int b, bool useRight)
    {
        // Nodes are stored column by column with startRow as the row count, e.g. startRow 3, row
        // 2, column 3 gives index 11.
        BoundsRect rect = useRight ? geo.rightItems[geo.startRow * b + a] : geo.leftItems[geo.startRow * b + a];
        // A rect's Min corner is the node's location and its Max corner the offset sampled there.
        return new GridNode { Sample = new Vector2(rect.MaxX, rect.MaxY), Location = new Vector2(rect.MinX, rect.MinY) };
    }

    /// <summary>
    /// Row and column index pairs bounding a grid cell.
    /// </summary>
    private struct CellIndices
    {
        public int RowLow;

        public int ColLow;

        public int RowHigh;

        public int ColHigh;
    }

    /// <summary>
    /// One grid node: Sample is the offset stored there, and Location is where it sits.
    /// </summary>
    private struct GridNode
    {
        public Vector2 Sample;

        public Vector2 Location;
    }
}
