using System;
using System.Collections.Generic;

internal static class DensityReducer
{
    /// <summary>
    /// Returns only the shapes near grid cells that hold more than about 4.5 points per shape;
    /// otherwise the input list is returned unchanged.
    /// </summary>
    public static List<ShapeBase> ReduceSamples(List<ShapeBase> shapes)
    {
        // Example: 100 shapes gives (int)(90f) * 5 = 450 as the per-cell point threshold.
        int threshold = (int)(shapes.Count * 0.9f) * 5;
        BoundingBox bounds = DrawingIo.FlattenEntities(shapes, false, true, null);

        int columns;
        int rows;
        // The longer side gets 32 cells and the shorter side scales to match, clamped to 1..32.
        // Example: a 200×50 bound gives 32 columns and 8 rows.
        if (bounds.Size().X / bounds.Size().Y > 1d)
        {
            columns = 32;
            rows = Math.Min(32, Math.Max(1, (int)(32d / bounds.Size().X * bounds.Size().Y)));
        }
        else
        {
            rows = 32;
            columns = Math.Min(32, Math.Max(1, (int)(32d / bounds.Size().Y * bounds.Size().X)));
        }

        var counts = new int[columns, rows];
        // The Max.X of a fresh box marks a shape that added nothing to its box; such shapes are
        // always kept below.
        double emptyMaxX = new BoundingBox().Max.X;

        foreach (ShapeBase shape in shapes)
        {
            var box = new BoundingBox();
            shape.ApplyContext(box);

            // Each shape adds five points (its center and four corners), so one shape can count in
            // up to five cells.
            Vector2[] points =
            {
                box.Center() - bounds.Min,
                box.Min - bounds.Min,
                new Vector2(box.Max.X, box.Min.Y) - bounds.Min,
                new Vector2(box.Min.X, box.Max.Y) - bounds.Min,
                box.Max - bounds.Min
            };

            for (int i = 0; i < points.Length; i++)
            {
                Vector2 point = points[i];
                // Clamping keeps points on the max edge, or outside the bounds, in the last cell
                // rather than overflowing the array.
                int column = Math.Min(columns - 1, Math.Max(0, (int)(point.X / bounds.Size().X * columns)));
                int row = Math.Min(rows - 1, Math.Max(0, (int)(point.Y / bounds.Size().Y * rows)));
                counts[column, row]++;
            }
        }

        float cellCount = columns * rows;
        float emptyCells = 0f;
        var result = new List<ShapeBase>();
        bool hasDenseCell = false;

        for (int x = 0; x < columns; x++)
        {
            for (int y = 0; y < rows; y++)
            {
                if (counts[x, y] < 1)
                {
                    emptyCells++;
                }

                if (counts[x, y] > threshold)
                {
                    var cellCenter = new Vector2(
                        x * bounds.Size().X / columns + bounds.Size().X / columns / 2d + bounds.Min.X,
                        y * bounds.Size().Y / rows + bounds.Size().Y / rows / 2d + bounds.Min.Y);
                    var cellSize = new Vector2(bounds.Size().X / columns, bounds.Size().Y / rows);

                    // Shapes whose center lies within one cell size of a dense cell center are
                    // added; a shape near several dense cells is added more than once.
                    foreach (ShapeBase shape in shapes)
                    {
                        var box = new BoundingBox();
                        shape.ApplyContext(box);
                        if (box.Max.X == emptyMaxX
                            || Math.Abs(cellCenter.X - box.Center().X) < cellSize.X && Math.Abs(cellCenter.Y - box.Center().Y) < cellSize.Y)
                        {
                            result.Add(shape);
                        }
                    }

                    hasDenseCell = true;
                }
            }
        }

        // Reduction applies only when more than 90% of cells are empty and at least one cell is
        // dense; the non-short-circuit & evaluates both sides.
        if (emptyCells / cellCount > 0.9 & hasDenseCell)
        {
            return result;
        }

        return shapes;
    }
}
