/*
 * Converts 2D points between an external coordinate system and a local scene frame, in both
 * directions. The external step is delegated to the caller's function e, which receives flattened
 * coordinate pairs and two strings: ResourceKey and the entry's location, in opposite order for
 * the forward and inverse directions. The local step uses several settings values: it adds an
 * offset from the correction grid in ProjectEntry.format, translates by ibf/ibg, scales by ibh,
 * rotates by ibi and optionally swaps axes via ibj. ForwardWarp applies these after e, and the
 * inverse methods undo them in reverse order before calling e. All members are static, and
 * ResourceKey is the only shared state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class GridWarper {
    /// <summary>
    /// Passed to e as one of its two string arguments, paired with the entry's location.
    /// </summary>
    public static readonly string ResourceKey = StringResolver.Resolve(539554189);

    /// <summary>
    /// Calls e on all points at once, then maps each result into the scene and returns it as a
    /// Vector3 on the Y = 0 plane. Null or empty input gives an empty list without calling e.
    /// </summary>
    public static List<Vector3> ForwardWarp(ProjectEntry a, List<Point2D> b, Func<double[], string, string, double[]> e) {
        if (b == null || !CollectionHelpers.HasItems(b)) {
            return new List<Vector3>();
        }

        // Each point contributes Y before X, so e sees (Y, X) pairs. The inverse path sends (X, Y)
        // instead and swaps e's output afterwards.
        double[] array = b.SelectMany(point => new[] { point.Y, point.X }).ToArray();
        double[] output = e(array, ResourceKey, a.location);
        // groupSize is the number of output values per point. For example, 3 points and 9 outputs
        // give 3, so output index 4 falls in group 1. Only the first two values of each group are
        // used.
        int groupSize = output.Length / b.Count;

        var warped = output
            .Select((value, index) => new Pair<double, int>(value, index))
            .GroupBy(pair => pair.Second() / groupSize)
            .Select(set => {
                // A group holding a single value yields y = 0.
                var first = set.ElementAtOrDefault(0);
                double x = first != null ? first.First() : 0d;
                var second = set.ElementAtOrDefault(1);
                double y = second != null ? second.First() : 0d;
                return new Point2D(x, y);
            })
            .ToList();

        var result = new List<Vector3>();
        for (int i = 0; i < warped.Count; i++) {
            Point2D point = warped[i];
            // The offset comes from the removals grid, sampled at the input point with its
            // components swapped back, not at e's result.
            Point2D offset = GridOffset(a.format, new Point2D(b[i].Y, b[i].X), true);
            // The offset and (ibf, ibg) are added before scaling. For example, point (100, 50)
            // with zero offset, ibf = -90, ibg = -40 and ibh = 2 becomes (20, 20). The inverse
            // methods divide by ibh first and then subtract, mirroring this order.
            Point2D shifted = (point + offset + new Point2D(a.settings.ibf, a.settings.ibg)) * a.settings.ibh;
            Point2D rotated = RotateFromGrid(a, shifted);
            Point2D swapped = SwapAxesIfNeeded(a, rotated);
            // The 2D Y becomes negative Z, and InverseWarpList reads (X, -Z) to undo this.
            result.Add(new Vector3(swapped.X, 0d, -swapped.Y));
        }
        return result;
    }

    /// <summary>
    /// Reverses ForwardWarp step by step for each Vector3, then calls e once on all local points
    /// with the two strings in reverse order.
    /// </summary>
    public static List<Point2D> InverseWarpList(ProjectEntry a, List<Vector3> b, Func<double[], string, string, double[]> e) {
        if (b == null || !CollectionHelpers.HasItems(b)) {
            return new List<Point2D>();
        }

        var local = new List<Point2D>();
        int i = 0;
        while (i < b.Count) {
            Point2D swapped = SwapAxesIfNeeded(a, new Point2D(b[i].X, -b[i].Z));
            Point2D unscaled = RotateToGrid(a, swapped) * (1d / a.settings.ibh) - new Point2D(a.settings.ibf, a.settings.ibg);
            // Unlike the forward path, the offset comes from the additions grid, evaluated at the
            // already unscaled point.
            Point2D offset = GridOffset(a.format, unscaled, false);
            local.Add(unscaled - offset);
            i++;
        }

        double[] array = local.SelectMany(point => new[] { point.X, point.Y }).ToArray();
        double[] output = e(array, a.location, ResourceKey);
        // Swapping each pair gives the returned points the same component order as the list
        // ForwardWarp accepts.
        SwapPairs(output);
        int groupSize = output.Length / local.Count;

        return output
            .Select((value, index) => new Pair<double, int>(value, index))
            .GroupBy(pair => pair.Second() / groupSize)
            .Select(set => {
                var first = set.ElementAtOrDefault(0);
                double x = first != null ? first.First() : 0d;
                var second = set.ElementAtOrDefault(1);
                double y = second != null ? second.First() : 0d;
                return new Point2D(x, y);
            })
            .ToList();
    }

    /// <summary>
    /// Swaps adjacent values in place. For example, [a, b, c, d, e] becomes [b, a, d, c, e]; an odd
    /// trailing value stays put.
    /// </summary>
    private static void SwapPairs(double[] values) {
        int index = 0;
        while (index < values.Length - 1) {
            double second = values[index + 1];
            values[index + 1] = values[index];
            values[index] = second;
            index += 2;
        }
    }

    /// <summary>
    /// Does the same as InverseWarpList for a single Point2D, so no Z negation is applied. It reads
    /// only output[0] and output[1], in swapped order.
    /// </summary>
    public static Point2D InverseWarpPoint(ProjectEntry a, Point2D b, Func<double[], string, string, double[]> e) {
        Point2D swapped = SwapAxesIfNeeded(a, b);
        Point2D unscaled = RotateToGrid(a, swapped) * (1d / a.settings.ibh) - new Point2D(a.settings.ibf, a.settings.ibg);
        Point2D offset = GridOffset(a.format, unscaled, false);
        Point2D local = unscaled - offset;
        double[] output = e(new double[] { local.X, local.Y }, a.location, ResourceKey);
        return new Point2D(output[1], output[0]);
    }

    /// <summary>
    /// Turns by -ibi, undoing RotateToGrid. With ibi = π/2, (1, 0) becomes (0, -1), and
    /// RotateToGrid maps that back to (1, 0).
    /// </summary>
    private static Point2D RotateFromGrid(ProjectEntry entry, Point2D point) {
        var angle = entry.settings.ibi;
        var cosAngle = Math.Cos(angle);
        var sinAngle = Math.Sin(angle);
        return new Point2D(point.X * cosAngle + point.Y * sinAngle, point.Y * cosAngle - point.X * sinAngle);
    }

    /// <summary>
    /// Turns by +ibi, the counterpart of RotateFromGrid.
    /// </summary>
    private static Point2D RotateToGrid(ProjectEntry entry, Point2D point) {
        var angle = entry.settings.ibi;
        var cosAngle = Math.Cos(angle);
        var sinAngle = Math.Sin(angle);
        return new Point2D(point.X * cosAngle - point.Y * sinAngle, point.X * sinAngle + point.Y * cosAngle);
    }

    /// <summary>
    /// Swapping is its own inverse, so the same call serves both directions.
    /// </summary>
    private static Point2D SwapAxesIfNeeded(ProjectEntry entry, Point2D point) {
        if (entry.settings.ibj) {
            return new Point2D(point.Y, point.X);
        }
        return point;
    }

    /// <summary>
    /// Returns zero when there is no grid, or when the point is not strictly inside the box spanned
    /// by the first and last corner nodes; points on that box's edge count as outside. useRemovals
    /// chooses which node array supplies positions and values.
    /// </summary>
    private static Point2D GridOffset(
        SyncBatch grid,
        Point2D point,
        bool useRemovals
    ) {
        if (grid == null) {
            return new Point2D(0d, 0d);
        }

        // StartIndex serves as the row count and EndIndex as the column count, matching the index
        // formula in GetNode.
        var firstCorner = GetNode(grid, 0, 0, useRemovals);
        var lastCorner = GetNode(grid, grid.StartIndex - 1, grid.EndIndex - 1, useRemovals);
        if (Math.Max(firstCorner.Position.X, lastCorner.Position.X) <= point.X ||
            Math.Min(firstCorner.Position.X, lastCorner.Position.X) >= point.X ||
            Math.Max(firstCorner.Position.Y, lastCorner.Position.Y) <= point.Y ||
            Math.Min(firstCorner.Position.Y, lastCorner.Position.Y) >= point.Y
        ) {
            return new Point2D(0d, 0d);
        }

        CellIndex cell = FindCell(grid, point.X, point.Y, useRemovals);

        var maxMax = GetNode(grid, cell.MaxRow, cell.MaxCol, useRemovals);
        var minMax = GetNode(grid, cell.MinRow, cell.MaxCol, useRemovals);
        var maxMin = GetNode(grid, cell.MaxRow, cell.MinCol, useRemovals);
        var minMin = GetNode(grid, cell.MinRow, cell.MinCol, useRemovals);

        return Interpolate(
            point.X,
            point.Y,
            maxMax, minMax, maxMin, minMin
        );
    }

    /// <summary>
    /// Blends the four nodes' values in two steps. It first interpolates linearly in Y along the
    /// MaxCol column and along the MinCol column, then mixes those two results by X.
    /// </summary>
    private static Point2D Interpolate(double x, double y, GridNode maxMax, GridNode minMax, GridNode maxMin, GridNode minMin) {
        var maxColX = ((maxMax.Position.Y - y) / (maxMax.Position.Y - minMax.Position.Y)) *
            minMax.Value.X +
            ((y - minMax.Position.Y) / (maxMax.Position.Y - minMax.Position.Y)) *
            maxMax.Value.X;
        var maxColY = ((maxMax.Position.Y - y) / (maxMax.Position.Y - minMax.Position.Y)) *
            minMax.Value.Y +
            ((y - minMax.Position.Y) / (maxMax.Position.Y - minMax.Position.Y)) *
            maxMax.Value.Y;
        var minColX = ((maxMin.Position.Y - y) / (maxMin.Position.Y - minMin.Position.Y)) *
            minMin.Value.X +
            ((y - minMin.Position.Y) / (maxMin.Position.Y - minMin.Position.Y)) *
            maxMin.Value.X;
        var minColY = ((maxMin.Position.Y - y) / (maxMin.Position.Y - minMin.Position.Y)) *
            minMin.Value.Y +
            ((y - minMin.Position.Y) / (maxMin.Position.Y - minMin.Position.Y)) *
            maxMin.Value.Y;
        // The X weight is averaged over the MinRow and MaxRow edges, and the two weights always
        // sum to 1. For example, with the MinCol node at X = 0, the MaxCol node at X = 10 and x =
        // 4, the maxCol result gets 0.4 and the minCol result gets 0.6.
        var resultX = (((minMin.Position.X - x) / (minMin.Position.X - minMax.Position.X)) +
            ((maxMin.Position.X - x) / (maxMin.Position.X - maxMax.Position.X))) / 2d *
            maxColX + (((x - minMax.Position.X) / (minMin.Position.X - minMax.Position.X)) +
            ((x - maxMax.Position.X) / (maxMin.Position.X - maxMax.Position.X))) / 2d *
            minColX;
        var resultY = (((minMin.Position.X - x) / (minMin.Position.X - minMax.Position.X)) +
            ((maxMin.Position.X - x) / (maxMin.Position.X - maxMax.Position.X))) / 2d *
            maxColY + (((x - minMax.Position.X) / (minMin.Position.X - minMax.Position.X)) +
            ((x - maxMax.Position.X) / (maxMin.Position.X - maxMax.Position.X))) / 2d *
            minColY;
        return new Point2D(resultX, resultY);
    }

    /// <summary>
    /// Finds the cell whose four nodes enclose (x, y). A binary search gives an estimate, the
    /// neighbour tests turn it into an index pair, and the walk loop settles the final cell.
    /// </summary>
    private static CellIndex FindCell(SyncBatch grid, double x, double y, bool useRemovals) {
        double colLow = 0d;
        double colHigh = grid.EndIndex - 1d;
        double rowLow = 0d;
        double rowHigh = grid.StartIndex - 1d;
        int row = 0;
        int col = 0;
        GridNode node;
        GridNode neighbour;

        // The search runs down column 0 and moves to higher rows while node Y exceeds y, so it
        // presumes Y falls as the row grows. Because it always drops row itself, the result is
        // only an estimate.
        while (rowLow < rowHigh) {
            row = (int)Math.Floor((rowLow + rowHigh) / 2d);
            node = GetNode(grid, row, col, useRemovals);
            if (node.Position.Y > y) {
                rowLow = row + 1;
            } else {
                rowHigh = row - 1;
            }
        }
        // The final bounds may have crossed; for example, rowLow 3 and rowHigh 2 give row 2.
        row = (int)Math.Floor((rowLow + rowHigh) / 2d);

        // The same search runs on X within the row just found, moving to higher columns while node
        // X exceeds x.
        while (colLow < colHigh) {
            col = (int)Math.Floor((colLow + colHigh) / 2d);
            node = GetNode(grid, row, col, useRemovals);
            if (node.Position.X > x) {
                colLow = col + 1;
            } else {
                colHigh = col - 1;
            }
        }
        col = (int)Math.Floor((colLow + colHigh) / 2d);

        // The cell starts at all zeros. Each neighbour test accepts the pair whose X or Y span
        // contains the point, in either order, and the +1 neighbour wins when both sides match.
        var cell = default(CellIndex);
        node = GetNode(grid, row, col, useRemovals);
        if (col > 0) {
            neighbour = GetNode(grid, row, col - 1, useRemovals);
            if (node.Position.X >= x && x >= neighbour.Position.X || node.Position.X <= x && x <= neighbour.Position.X) {
                cell.MinCol = col - 1;
                cell.MaxCol = col;
            }
        }
        if (col < grid.EndIndex - 1) {
            neighbour = GetNode(grid, row, col + 1, useRemovals);
            if (node.Position.X >= x && x >= neighbour.Position.X || node.Position.X <= x && x <= neighbour.Position.X) {
                cell.MinCol = col;
                cell.MaxCol = col + 1;
            }
        }
        if (row > 0) {
            neighbour = GetNode(grid, row - 1, col, useRemovals);
            if (node.Position.Y >= y && y >= neighbour.Position.Y || node.Position.Y <= y && y <= neighbour.Position.Y) {
                cell.MinRow = row - 1;
                cell.MaxRow = row;
            }
        }
        if (row < grid.StartIndex - 1) {
            neighbour = GetNode(grid, row + 1, col, useRemovals);
            if (node.Position.Y >= y && y >= neighbour.Position.Y || node.Position.Y <= y && y <= neighbour.Position.Y) {
                cell.MinRow = row;
                cell.MaxRow = row + 1;
            }
        }

        var point = new Point2D(x, y);
        // The cell is stepped one row or column at a time until the point is on the inner side of
        // all four edges, using the sign of Point2D.Cross. This corrects the estimate from the
        // search on grids that are not axis aligned.
        while (true) {
            var maxMax = GetNode(grid, cell.MaxRow, cell.MaxCol, useRemovals);
            var minMax = GetNode(grid, cell.MinRow, cell.MaxCol, useRemovals);
            var maxMin = GetNode(grid, cell.MaxRow, cell.MinCol, useRemovals);
            var minMin = GetNode(grid, cell.MinRow, cell.MinCol, useRemovals);
            // Only one shift is made per pass, and all four corners are re-read before the next
            // test.
            if (Side(minMax, minMin, point) < 0d) {
                cell.MinRow--;
                cell.MaxRow--;
            } else if (Side(minMin, maxMin, point) < 0d) {
                cell.MinCol--;
                cell.MaxCol--;
            } else if (Side(maxMin, maxMax, point) < 0d) {
                cell.MinRow++;
                cell.MaxRow++;
            } else {
                if (!(Side(maxMax, minMax, point) < 0d)) {
                    break;
                }
                cell.MinCol++;
                cell.MaxCol++;
            }
        }
        return cell;
    }

    /// <summary>
    /// Returns the cross product of (from - to) with (point - to). It is zero when the point lies
    /// on the line through both nodes, and its sign flips if from and to are exchanged.
    /// </summary>
    private static double Side(GridNode from, GridNode to, Point2D point) {
        Point2D edge = from.Position - to.Position;
        Point2D toPoint = point - to.Position;
        return Point2D.Cross(edge, toPoint);
    }

    private static GridNode GetNode(
        SyncBatch grid,
        int row,
        int col,
        bool useRemovals
    ) {
        // Nodes are stored column-major with StartIndex rows per column. For example, with
        // StartIndex 4, row 1 and column 2 give index 9.
        PlanBounds bounds = useRemovals ?
            grid.removals[grid.StartIndex * col + row] :
            grid.additions[grid.StartIndex * col + row];
        return new GridNode
        {
            Value = new Point2D(bounds.Right, bounds.Bottom),
            Position = new Point2D(bounds.Left, bounds.Top)
        };
    }

    /// <summary>
    /// Position is where the node sits in local space; Value is the offset it carries and that
    /// Interpolate blends.
    /// </summary>
    private struct GridNode
    {
        public Point2D Value;
        public Point2D Position;
    }

    /// <summary>
    /// Row and column index pairs from which GridOffset and the walk loop in FindCell read the
    /// cell's four corner nodes.
    /// </summary>
    private struct CellIndex
    {
        public int MinRow;
        public int MinCol;
        public int MaxRow;
        public int MaxCol;
    }
}
