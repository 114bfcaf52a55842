/*
 * Finds whether elements crowd into a few cells of a grid laid over their combined bounds and, if
 * so, keeps only the elements near those crowded cells. Each element adds five points to the grid:
 * its center and its four corners. A cell counts as dense when it holds more than five times 90%
 * of the element count. The subset is returned only when more than 90% of cells are empty and at
 * least one cell is dense; otherwise the input list comes back unchanged.
 */
using System;
using System.Collections.Generic;

internal static class DenseRegionFilter
{
    public static List<LayoutElement> SelectDenseRegion(List<LayoutElement> elements)
    {
        // With 100 elements, the threshold is (int)(90f) * 5 = 450, so a dense cell needs more
        // than 450 of the 500 points.
        int threshold = (int)((float)elements.Count * 0.9f) * 5;
        Bounds bounds = DrawingLoader.CollectEntities(elements, false, true, null);
        int columns;
        int rows;
        // The longer side gets 32 cells and the shorter side gets a proportional count between 1
        // and 32. For bounds 200×50 the grid is 32 columns by (int)(32/200*50) = 8 rows.
        if (bounds.GetSize().X / bounds.GetSize().Y > 1.0)
        {
            columns = 32;
            rows = Math.Min(32, Math.Max(1, (int)(32.0 / bounds.GetSize().X * bounds.GetSize().Y)));
        }
        else
        {
            rows = 32;
            columns = Math.Min(32, Math.Max(1, (int)(32.0 / bounds.GetSize().Y * bounds.GetSize().X)));
        }
        int[,] grid = new int[columns, rows];
        // Candidates whose bounds still have a default Bounds' Max.X are added regardless of
        // position.
        double emptyMaxX = new Bounds().Max.X;
        foreach (LayoutElement element in elements)
        {
            Bounds elementBounds = new Bounds();
            element.Emit(elementBounds);
            Point2D[] corners = new Point2D[]
            {
                elementBounds.GetCenter() - bounds.Min,
                elementBounds.Min - bounds.Min,
                new Point2D(elementBounds.Max.X, elementBounds.Min.Y) - bounds.Min,
                new Point2D(elementBounds.Min.X, elementBounds.Max.Y) - bounds.Min,
                elementBounds.Max - bounds.Min
            };
            for (int i = 0; i < corners.Length; i++)
            {
                Point2D corner = corners[i];
                // Clamping puts points on the maximum edge into the last cell instead of one past
                // it.
                int column = Math.Min(columns - 1, Math.Max(0, (int)(corner.X / bounds.GetSize().X * (double)columns)));
                int row = Math.Min(rows - 1, Math.Max(0, (int)(corner.Y / bounds.GetSize().Y * (double)rows)));
                ref int count = ref grid[column, row];
                count++;
            }
        }
        float cellCount = columns * rows;
        float emptyCells = 0f;
        List<LayoutElement> list = new List<LayoutElement>();
        bool found = false;
        for (int column = 0; column < columns; column++)
        {
            for (int row = 0; row < rows; row++)
            {
                if (grid[column, row] < 1)
                {
                    emptyCells += 1f;
                }
                if (grid[column, row] > threshold)
                {
                    Point2D cellCenter = new Point2D((double)column * bounds.GetSize().X / (double)columns + bounds.GetSize().X / (double)columns / 2.0 + bounds.Min.X, (double)row * bounds.GetSize().Y / (double)rows + bounds.GetSize().Y / (double)rows / 2.0 + bounds.Min.Y);
                    Point2D cellSize = new Point2D(bounds.GetSize().X / (double)columns, bounds.GetSize().Y / (double)rows);
                    // An element qualifies when its center lies within one cell size of the dense
                    // cell's center on both axes. An element near several dense cells is added
                    // once per cell.
                    foreach (LayoutElement candidate in elements)
                    {
                        Bounds candidateBounds = new Bounds();
                        candidate.Emit(candidateBounds);
                        if (candidateBounds.Max.X == emptyMaxX || (Math.Abs(cellCenter.X - candidateBounds.GetCenter().X) < cellSize.X && Math.Abs(cellCenter.Y - candidateBounds.GetCenter().Y) < cellSize.Y))
                        {
                            list.Add(candidate);
                        }
                    }
                    found = true;
                }
            }
        }
        if (emptyCells / cellCount > 0.9 & found)
        {
            return list;
        }
        return elements;
    }
}
