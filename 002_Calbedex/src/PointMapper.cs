/*
 * Maps 2D survey points into a 3D display space and back. Going forward, a caller-supplied
 * function converts the points from the SolverName system to the transform's survey system. Each
 * result then gets a grid shift, the placement offset, scale, rotation and an optional axis swap,
 * and becomes a Vector3 with zero height. Unproject and UnprojectPoint run these placement steps
 * in reverse order with the inverse operations. They then ask the function to convert back. The
 * grid shift interpolates inside a table of nodes. It finds the cell around a point by a binary
 * search and then steps the cell across edges until the point lies inside all four.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class PointMapper
{
    /// <summary>
    /// System name given to coordinateTransformFunc as the source when projecting and as the target
    /// when unprojecting.
    /// </summary>
    public static readonly string SolverName = StringResolver.ResolveString(-1736913583);

    public static List<Vector3> ComputeDisplayPoints(Transform2 revitMatrix, List<Point2D2> inputPoints, Func<double[], string, string, double[]> coordinateTransformFunc)
    {
        if (inputPoints == null || !inputPoints.Any())
        {
            return new List<Vector3>();
        }

        // Each point is sent as Y then X; points (1,2) and (3,4) flatten to [2,1,4,3].
        var inputPointsFlattened = inputPoints.SelectMany(n => new List<double> { n.Y, n.X }).ToArray();
        var outputPointsFlattened = coordinateTransformFunc(inputPointsFlattened, SolverName, revitMatrix.SurveyCoordinateSystem);

        // Values the function returned per input point. With 2 points and 6 values this is 3,
        // indexes 0–2 form the first point and any third value is ignored. The function must
        // return at least one value per point for this to be nonzero.
        int numOfColumnsInInputPoints = outputPointsFlattened.Length / inputPoints.Count;
        List<Point2D2> outputPoints = outputPointsFlattened
            .Select((item, index) => new Pair<double, int>(item, index))
            .GroupBy(n => n.GetSecond() / numOfColumnsInInputPoints)
            .Select(n => new Point2D2(n.ElementAtOrDefault(0)?.GetFirst() ?? 0d, n.ElementAtOrDefault(1)?.GetFirst() ?? 0d))
            .ToList();

        var ret = new List<Vector3>();
        for (int i = 0; i < outputPoints.Count; i++)
        {
            var r = outputPoints[i];
            // The shift is taken from the inverse node table at the input point in the same
            // swapped order that was sent to the transform.
            var shift = GetGridShift(revitMatrix.ShiftGrid, new Point2D2(inputPoints[i].Y, inputPoints[i].X), true);
            // Shift and placement offset are added before scaling: r = (10,20), no shift, delta
            // (1,1), scale 2 give (22,42).
            var point3 = (r + shift + new Point2D2(revitMatrix.Placement.DeltaX, revitMatrix.Placement.DeltaY)) * revitMatrix.Placement.ScaleFactor;
            var point4 = GetDiffOfRotatedPoints(revitMatrix, point3);
            var revitXYZ = _convert2DPointTo3D(revitMatrix, point4);
            // Display space keeps height on Y, so the plan Y goes to −Z.
            ret.Add(new Vector3(revitXYZ.X, 0d, -revitXYZ.Y));
        }
        return ret;
    }

    public static List<Point2D2> Unproject(Transform2 revitMatrix, List<Vector3> inputPoints, Func<double[], string, string, double[]> coordinateTransformFunc)
    {
        if (inputPoints == null || !inputPoints.Any())
        {
            return new List<Point2D2>();
        }

        var points = new List<Point2D2>();

        for (int i = 0; i < inputPoints.Count; i++)
        {
            // Reverses the Vector3 mapping above: X stays X and −Z becomes Y.
            var point2 = new Point2D2(inputPoints[i].X, -inputPoints[i].Z);
            var swappedPoint = _convert2DPointTo3D(revitMatrix, point2);
            // Undoes the forward steps in reverse order: rotation first, then scale (dividing by
            // ScaleFactor, which must be nonzero), then the placement offset.
            var point3 = GetUnrotatedPoints(revitMatrix, swappedPoint) * (1d / revitMatrix.Placement.ScaleFactor) - new Point2D2(revitMatrix.Placement.DeltaX, revitMatrix.Placement.DeltaY);
            // Here the shift comes from the forward node table and is sampled at the point before
            // the shift is removed.
            var shift = GetGridShift(revitMatrix.ShiftGrid, point3, false);
            points.Add(point3 - shift);
        }

        var inputPointsFlattened = points
            .SelectMany(n => new List<double> { n.X, n.Y })
            .ToArray();
        var outputPointsFlattened = coordinateTransformFunc(inputPointsFlattened, revitMatrix.SurveyCoordinateSystem, SolverName);
        // The function receives X, Y pairs, and its output is swapped to Y, X so results match the
        // order used by the forward mapping.
        SwapPairs(outputPointsFlattened);

        int numOfColumnsInInputPoints = outputPointsFlattened.Length / points.Count;
        return outputPointsFlattened
            .Select((item, index) => new Pair<double, int>(item, index))
            .GroupBy(n => n.GetSecond() / numOfColumnsInInputPoints)
            .Select(n => new Point2D2(n.ElementAtOrDefault(0)?.GetFirst() ?? 0d, n.ElementAtOrDefault(1)?.GetFirst() ?? 0d))
            .ToList();
    }

    /// <summary>
    /// Swaps each adjacent pair in place; [a,b,c,d] becomes [b,a,d,c] and a final unpaired value
    /// stays where it is.
    /// </summary>
    private static void SwapPairs(double[] values)
    {
        for (int i = 0; i < values.Length - 1; i += 2)
        {
            double first = values[i];
            values[i] = values[i + 1];
            values[i + 1] = first;
        }
    }

    /// <summary>
    /// Single-point form of Unproject: it takes a plan point directly rather than a Vector3.
    /// </summary>
    public static Point2D2 UnprojectPoint(Transform2 revitMatrix, Point2D2 inputPoint, Func<double[], string, string, double[]> coordinateTransformFunc)
    {
        var swappedPoint = _convert2DPointTo3D(revitMatrix, inputPoint);
        var point3 = GetUnrotatedPoints(revitMatrix, swappedPoint) * (1d / revitMatrix.Placement.ScaleFactor) - new Point2D2(revitMatrix.Placement.DeltaX, revitMatrix.Placement.DeltaY);
        var shift = GetGridShift(revitMatrix.ShiftGrid, point3, false);
        var point4 = point3 - shift;

        var outputPointsFlattened = coordinateTransformFunc(new[] { point4.X, point4.Y }, revitMatrix.SurveyCoordinateSystem, SolverName);
        // The result is read swapped, so the function must return at least two values.
        return new Point2D2(outputPointsFlattened[1], outputPointsFlattened[0]);
    }

    /// <summary>
    /// Rotates by minus Placement.Rotation, in radians. GetUnrotatedPoints rotates by plus the same
    /// angle, so each undoes the other. With an angle of π/2, (1,0) maps to (0,−1) and back to
    /// (1,0).
    /// </summary>
    private static Point2D2 GetDiffOfRotatedPoints(Transform2 revitMatrix, Point2D2 worldPoint)
    {
        var angle = revitMatrix.Placement.Rotation;
        var x = worldPoint.X * Math.Cos(angle) + worldPoint.Y * Math.Sin(angle);
        var y = worldPoint.Y * Math.Cos(angle) - worldPoint.X * Math.Sin(angle);
        return new Point2D2(x, y);
    }

    private static Point2D2 GetUnrotatedPoints(Transform2 revitMatrix, Point2D2 worldPoint)
    {
        var angle = revitMatrix.Placement.Rotation;
        var x = worldPoint.X * Math.Cos(angle) - worldPoint.Y * Math.Sin(angle);
        var y = worldPoint.X * Math.Sin(angle) + worldPoint.Y * Math.Cos(angle);

        return new Point2D2(x, y);
    }

    /// <summary>
    /// Swapping X and Y is its own inverse, so the forward and reverse paths share this helper.
    /// </summary>
    private static Point2D2 _convert2DPointTo3D(Transform2 platform, Point2D2 worldPoint)
    {
        if (platform.Placement.SwapAxes)
        {
            return new Point2D2(worldPoint.Y, worldPoint.X);
        }

        return worldPoint;
    }

    /// <summary>
    /// Null grid, or a point on or outside the rectangle spanned by the first and last node
    /// positions, gives a zero shift; only interior points are interpolated.
    /// </summary>
    private static Point2D2 GetGridShift(Grid2 grid, Point2D2 point, bool inverse)
    {
        if (grid == null)
        {
            return new Point2D2(0d, 0d);
        }

        GridNode first = GetNode(grid, 0, 0, inverse);
        GridNode last = GetNode(grid, grid.ColumnCount - 1, grid.RowCount - 1, inverse);
        if (Math.Max(first.Position.X, last.Position.X) <= point.X
            || Math.Min(first.Position.X, last.Position.X) >= point.X
            || Math.Max(first.Position.Y, last.Position.Y) <= point.Y
            || Math.Min(first.Position.Y, last.Position.Y) >= point.Y)
        {
            return new Point2D2(0d, 0d);
        }

        CellIndex cell = FindCell(grid, point.X, point.Y, inverse);
        GridNode highHigh = GetNode(grid, cell.ColHigh, cell.RowHigh, inverse);
        GridNode lowHigh = GetNode(grid, cell.ColLow, cell.RowHigh, inverse);
        GridNode highLow = GetNode(grid, cell.ColHigh, cell.RowLow, inverse);
        GridNode lowLow = GetNode(grid, cell.ColLow, cell.RowLow, inverse);
        return Interpolate(point.X, point.Y, highHigh, lowHigh, highLow, lowLow);
    }

    /// <summary>
    /// Interpolates along Y within the RowHigh pair and within the RowLow pair, then blends the two
    /// along X. The X weight averages the fractions measured on both edges. For example, with
    /// lowHigh and highHigh at X=0, both Low nodes at X=10 and x=4, the weights are 0.6 and 0.4.
    /// Nodes paired on an edge must differ in position, or a span here is zero.
    /// </summary>
    private static Point2D2 Interpolate(double x, double y, GridNode highHigh, GridNode lowHigh, GridNode highLow, GridNode lowLow)
    {
        double firstSpan = highHigh.Position.Y - lowHigh.Position.Y;
        double firstLowWeight = (highHigh.Position.Y - y) / firstSpan;
        double firstHighWeight = (y - lowHigh.Position.Y) / firstSpan;
        double firstX = firstLowWeight * lowHigh.Value.X + firstHighWeight * highHigh.Value.X;
        double firstY = firstLowWeight * lowHigh.Value.Y + firstHighWeight * highHigh.Value.Y;

        double secondSpan = highLow.Position.Y - lowLow.Position.Y;
        double secondLowWeight = (highLow.Position.Y - y) / secondSpan;
        double secondHighWeight = (y - lowLow.Position.Y) / secondSpan;
        double secondX = secondLowWeight * lowLow.Value.X + secondHighWeight * highLow.Value.X;
        double secondY = secondLowWeight * lowLow.Value.Y + secondHighWeight * highLow.Value.Y;

        double lowSpanX = lowLow.Position.X - lowHigh.Position.X;
        double highSpanX = highLow.Position.X - highHigh.Position.X;
        double firstWeight = ((lowLow.Position.X - x) / lowSpanX + (highLow.Position.X - x) / highSpanX) / 2d;
        double secondWeight = ((x - lowHigh.Position.X) / lowSpanX + (x - highHigh.Position.X) / highSpanX) / 2d;

        return new Point2D2(firstWeight * firstX + secondWeight * secondX, firstWeight * firstY + secondWeight * secondY);
    }

    /// <summary>
    /// Columns are searched by Y and rows by X, matching Interpolate.
    /// </summary>
    private static CellIndex FindCell(Grid2 grid, double x, double y, bool inverse)
    {
        double rowLow = 0d;
        double rowHigh = grid.RowCount - 1d;
        double colLow = 0d;
        double colHigh = grid.ColumnCount - 1d;
        int col = 0;
        int row = 0;
        GridNode node;
        GridNode neighbour;

        // Binary search along row 0 that moves to higher columns while a node lies above y. It
        // only gives a starting column; the checks and walk below settle the final cell.
        while (colLow < colHigh)
        {
            col = (int)Math.Floor((colLow + colHigh) / 2d);
            node = GetNode(grid, col, row, inverse);
            if (node.Position.Y > y)
            {
                colLow = col + 1;
            }
            else
            {
                colHigh = col - 1;
            }
        }
        col = (int)Math.Floor((colLow + colHigh) / 2d);

        while (rowLow < rowHigh)
        {
            row = (int)Math.Floor((rowLow + rowHigh) / 2d);
            node = GetNode(grid, col, row, inverse);
            if (node.Position.X > x)
            {
                rowLow = row + 1;
            }
            else
            {
                rowHigh = row - 1;
            }
        }
        row = (int)Math.Floor((rowLow + rowHigh) / 2d);

        // Cell indices start at zero and change only when a neighbour brackets the coordinate.
        // When both neighbours bracket it, the later check wins.
        CellIndex cell = default(CellIndex);
        node = GetNode(grid, col, row, inverse);
        if (row > 0)
        {
            neighbour = GetNode(grid, col, row - 1, inverse);
            if (node.Position.X >= x && x >= neighbour.Position.X || node.Position.X <= x && x <= neighbour.Position.X)
            {
                cell.RowLow = row - 1;
                cell.RowHigh = row;
            }
        }
        // Row is compared against RowCount and col against ColumnCount here, like the bounds
        // used elsewhere.
        if (row < grid.RowCount - 1)
        {
            neighbour = GetNode(grid, col, row + 1, inverse);
            if (node.Position.X >= x && x >= neighbour.Position.X || node.Position.X <= x && x <= neighbour.Position.X)
            {
                cell.RowLow = row;
                cell.RowHigh = row + 1;
            }
        }
        if (col > 0)
        {
            neighbour = GetNode(grid, col - 1, row, inverse);
            if (node.Position.Y >= y && y >= neighbour.Position.Y || node.Position.Y <= y && y <= neighbour.Position.Y)
            {
                cell.ColLow = col - 1;
                cell.ColHigh = col;
            }
        }
        if (col < grid.ColumnCount - 1)
        {
            neighbour = GetNode(grid, col + 1, row, inverse);
            if (node.Position.Y >= y && y >= neighbour.Position.Y || node.Position.Y <= y && y <= neighbour.Position.Y)
            {
                cell.ColLow = col;
                cell.ColHigh = col + 1;
            }
        }

        var target = new Point2D2(x, y);
        // Each test checks one cell edge. A negative SideOf moves the cell one index across that
        // edge, and the loop ends once no edge test is negative.
        while (true)
        {
            GridNode highHigh = GetNode(grid, cell.ColHigh, cell.RowHigh, inverse);
            GridNode lowHigh = GetNode(grid, cell.ColLow, cell.RowHigh, inverse);
            GridNode highLow = GetNode(grid, cell.ColHigh, cell.RowLow, inverse);
            GridNode lowLow = GetNode(grid, cell.ColLow, cell.RowLow, inverse);
            if (SideOf(lowHigh, lowLow, target) < 0d)
            {
                cell.ColLow--;
                cell.ColHigh--;
            }
            else if (SideOf(lowLow, highLow, target) < 0d)
            {
                cell.RowLow--;
                cell.RowHigh--;
            }
            else if (SideOf(highLow, highHigh, target) < 0d)
            {
                cell.ColLow++;
                cell.ColHigh++;
            }
            else if (SideOf(highHigh, lowHigh, target) < 0d)
            {
                cell.RowLow++;
                cell.RowHigh++;
            }
            else
            {
                break;
            }
        }
        return cell;
    }

    private static double SideOf(GridNode from, GridNode to, Point2D2 point)
    {
        return Point2D2.Cross(from.Position - to.Position, point - to.Position);
    }

    /// <summary>
    /// Nodes are stored row-major with ColumnCount per row. Each BoundingBox holds the node
    /// position in Left/Top and its shift value in Right/Bottom. Inverse picks the InverseNodes
    /// table.
    /// </summary>
    private static GridNode GetNode(Grid2 grid, int column, int row, bool inverse)
    {
        BoundingBox box = inverse
            ? grid.InverseNodes[grid.ColumnCount * row + column]
            : grid.Nodes[grid.ColumnCount * row + column];
        var node = default(GridNode);
        node.Value = new Point2D2(box.Right, box.Bottom);
        node.Position = new Point2D2(box.Left, box.Top);
        return node;
    }

    private struct GridNode
    {
        public Point2D2 Value;
        public Point2D2 Position;
    }

    private struct CellIndex
    {
        public int ColLow;
        public int RowLow;
        public int ColHigh;
        public int RowHigh;
    }
}
