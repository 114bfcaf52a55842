/*
 * Picks out elements that crowd into a few spots of an otherwise mostly empty drawing. It samples
 * five points per element (centre and four corners) into a grid of at most 32 by 32 cells over the
 * overall bounds, then looks for cells holding more samples than the threshold. When some cell is
 * that dense and over 90% of cells are empty, it returns the elements centred near the dense
 * cells. In every other case it returns the input list unchanged.
 */
using System;
using System.Collections.Generic;

internal static class DensityFilter
{
    public static List<Element2> FilterByDensity(List<Element2> elements)
    {
        // Threshold is the element count times 0.9, truncated, times five, so a cell must hold
        // more samples than about 90% of all elements could place there.
        int threshold = (int)(elements.Count * 0.9f) * 5;
        BoundingBox3 bounds = DrawingLoader.ExpandEntities(elements, false, true, null);

        int columns;
        int rows;
        // The longer axis gets 32 cells and the shorter one a share in proportion to it, kept
        // between 1 and 32; bounds of 200 × 50 give 32 columns and (int)(32 / 200 × 50) = 8 rows.
        if (bounds.GetSize().X / bounds.GetSize().Y > 1d)
        {
            columns = 32;
            rows = Math.Min(32, Math.Max(1, (int)(32d / bounds.GetSize().X * bounds.GetSize().Y)));
        }
        else
        {
            rows = 32;
            columns = Math.Min(32, Math.Max(1, (int)(32d / bounds.GetSize().Y * bounds.GetSize().X)));
        }

        int[,] counts = new int[columns, rows];
        // Max.X of a new, unextended box, used below to recognise elements whose ExtendBounds left
        // their box unchanged.
        double emptyMaxX = new BoundingBox3().Max.X;

        foreach (Element2 element in elements)
        {
            var box = new BoundingBox3();
            element.ExtendBounds(box);
            Point2D2[] corners =
            {
                box.GetCenter() - bounds.Min,
                box.Min - bounds.Min,
                new Point2D2(box.Max.X, box.Min.Y) - bounds.Min,
                new Point2D2(box.Min.X, box.Max.Y) - bounds.Min,
                box.Max - bounds.Min
            };
            foreach (Point2D2 corner in corners)
            {
                // Each offset is scaled to a cell index and clamped, so a point on the far edge of
                // the bounds lands in the last cell and not past the array.
                int column = Math.Min(columns - 1, Math.Max(0, (int)(corner.X / bounds.GetSize().X * columns)));
                int row = Math.Min(rows - 1, Math.Max(0, (int)(corner.Y / bounds.GetSize().Y * rows)));
                counts[column, row]++;
            }
        }

        float cellCount = columns * rows;
        float emptyCells = 0f;
        var result = new List<Element2>();
        bool foundDenseCell = false;

        for (int column = 0; column < columns; column++)
        {
            for (int row = 0; row < rows; row++)
            {
                if (counts[column, row] < 1)
                {
                    emptyCells++;
                }

                if (counts[column, row] > threshold)
                {
                    // Centre of the dense cell in drawing coordinates, rebuilt from its indices
                    // and the bounds origin.
                    var cellCenter = new Point2D2(
                        column * bounds.GetSize().X / columns + bounds.GetSize().X / columns / 2d + bounds.Min.X,
                        row * bounds.GetSize().Y / rows + bounds.GetSize().Y / rows / 2d + bounds.Min.Y);
                    var cellSize = new Point2D2(bounds.GetSize().X / columns, bounds.GetSize().Y / rows);
                    foreach (Element2 element in elements)
                    {
                        var box = new BoundingBox3();
                        element.ExtendBounds(box);
                        // Accepts elements whose centre lies within one full cell width and height
                        // of the dense cell's centre, which also reaches into neighbouring cells.
                        // It also accepts every element with an unextended box. An element near
                        // several dense cells is added once per cell.
                        if (box.Max.X == emptyMaxX
                            || Math.Abs(cellCenter.X - box.GetCenter().X) < cellSize.X && Math.Abs(cellCenter.Y - box.GetCenter().Y) < cellSize.Y)
                        {
                            result.Add(element);
                        }
                    }
                    foundDenseCell = true;
                }
            }
        }

        // Both conditions must hold: a dense cell alone, or mostly empty space alone, keeps the
        // original list.
        if (emptyCells / cellCount > 0.9 & foundDenseCell)
        {
            return result;
        }
        return elements;
    }
}
