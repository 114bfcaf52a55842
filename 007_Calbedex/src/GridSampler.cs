/*
 * Checks whether elements crowd into one small area of their joint bounds and, if so, returns only
 * those near it. A grid of at most 32 by 32 tiles covers the bounds, and five points from each
 * element's box are counted into the tiles. If over 90% of tiles stay empty and one tile is dense,
 * the nearby elements are returned; otherwise the input comes back unchanged.
 */
using System;
using System.Collections.Generic;

static class GridSampler
{
	public static List<ElementBase> ThinByGrid(List<ElementBase> records)
	{
		// Each element adds five points, so a tile must exceed about 90% of all points; for
		// example, 10 elements give (int)9*5 = 45 out of 50.
		var tileTolerance = (int)(records.Count * 0.9f) * 5;

		var extent = DrawingConverter.BuildEntityBounds(records, false, true, null);
		var extentRatio = extent.Size().X / extent.Size().Y;

		int doubleTileWidth, doubleTileHeight;
		// The longer side gets 32 tiles and the other side is scaled by the aspect ratio, clamped
		// to 1..32; for example, a 200 by 50 extent gives 32 by 8.
		if (extentRatio > 1)
		{
			doubleTileWidth = 32;
			doubleTileHeight = Math.Min(32, Math.Max(1, (int)(32 / extent.Size().X * extent.Size().Y)));
		}
		else
		{
			doubleTileHeight = 32;
			doubleTileWidth = Math.Min(32, Math.Max(1, (int)(32 / extent.Size().Y * extent.Size().X)));
		}

		var tileCount = new int[doubleTileWidth, doubleTileHeight];
		var nullExtent = new BoundingBox2().lwx.X;

		foreach (var record in records)
		{
			BoundingBox2 currentExtent = new();
			record.ApplyStyle(currentExtent);

			var points = new[]
			{
				currentExtent.Center() - extent.lww,
				currentExtent.lww - extent.lww,
				new Vector2(currentExtent.lwx.X, currentExtent.lww.Y) - extent.lww,
				new Vector2(currentExtent.lww.X, currentExtent.lwx.Y) - extent.lww,
				currentExtent.lwx - extent.lww
			};

			for (int i = 0; i < points.Length; ++i)
			{
				var p = points[i];
				// Points are offset from extent.lww, so a point halfway across a 200-wide extent
				// with 32 columns lands in column 16; clamping keeps edge points inside the grid.
				int xIndex = Math.Min(doubleTileWidth - 1, Math.Max(0, (int)((p.X / extent.Size().X) * doubleTileWidth)));
				int yIndex = Math.Min(doubleTileHeight - 1, Math.Max(0, (int)((p.Y / extent.Size().Y) * doubleTileHeight)));
				++tileCount[xIndex, yIndex];
			}
		}

		float toleranceTiles = doubleTileWidth * doubleTileHeight;

		var emptyTiles = 0f;
		var records2 = new List<ElementBase>();
		var hasEmptyTiles = false;
		for (int xx = 0; xx < doubleTileWidth; ++xx)
		{
			for (int yy = 0; yy < doubleTileHeight; ++yy)
			{
				if (tileCount[xx, yy] < 1)
				{
					++emptyTiles;
				}

				if (tileCount[xx, yy] > tileTolerance)
				{
					var point = new Vector2
						(xx * extent.Size().X / doubleTileWidth + extent.Size().X / doubleTileWidth / 2 + extent.lww.X,
								yy * extent.Size().Y / doubleTileHeight + extent.Size().Y / doubleTileHeight / 2 + extent.lww.Y);
					var size = new Vector2
						(extent.Size().X / doubleTileWidth,
						extent.Size().Y / doubleTileHeight);

					foreach (var record in records)
					{
						BoundingBox2 currentExtent = new();
						record.ApplyStyle(currentExtent);

						// Elements whose lwx.X equals that of a fresh BoundingBox2 are always
						// kept, as are those whose centre lies within one tile size of the dense
						// tile's centre.
						if (currentExtent.lwx.X == nullExtent
							|| (Math.Abs(point.X - currentExtent.Center().X) < size.X
							&& Math.Abs(point.Y - currentExtent.Center().Y) < size.Y))
						{
							records2.Add(record);
						}
					}

					// Despite its name, this flag records that a dense tile was found.
					hasEmptyTiles = true;
				}
			}
		}

		if (emptyTiles / toleranceTiles > 0.9 && hasEmptyTiles)
		{
			return records2;
		}

		return records;
	}
}
