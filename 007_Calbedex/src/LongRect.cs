/*
 * An axis-aligned rectangle with 64-bit integer bounds that offers size, emptiness, center,
 * containment and overlap tests, and conversion to a four-corner polygon.
 */
using ContourChain = ItemList;
using NodeValue = IntPoint;
using System;

internal struct LongRect
{
	public long minX;

	public long minY;

	public long maxX;

	public long maxY;

	public LongRect(long minx, long miny, long maxx, long maxy)
	{
		minX = minx;
		minY = miny;
		maxX = maxx;
		maxY = maxy;
	}

	/// <summary>
	/// True gives an all-zero rectangle; false gives an inverted one, with the mins at
	/// long.MaxValue and the maxes at long.MinValue, which IsEmpty reports as empty.
	/// </summary>
	public LongRect(bool globally)
	{
		if (globally)
		{
			minX = 0L;
			minY = 0L;
			maxX = 0L;
			maxY = 0L;
		}
		else
		{
			minX = long.MaxValue;
			minY = long.MaxValue;
			maxX = long.MinValue;
			maxY = long.MinValue;
		}
	}

	public LongRect(LongRect copy)
	{
		minX = copy.minX;
		minY = copy.minY;
		maxX = copy.maxX;
		maxY = copy.maxY;
	}

	public long GetWidth()
	{
		return maxX - minX;
	}

	public void SetWidth(long w)
	{
		maxX = minX + w;
	}

	public long GetHeight()
	{
		return maxY - minY;
	}

	public void SetHeight(long h)
	{
		maxY = minY + h;
	}

	/// <summary>
	/// A zero or negative width or height counts as empty.
	/// </summary>
	public bool IsEmpty()
	{
		if (maxY <= minY)
		{
			return true;
		}
		return maxX <= minX;
	}

	public NodeValue GetCenter()
	{
		// Integer division truncates, so minX 1 and maxX 4 give a center X of 2.
		return new NodeValue((minX + maxX) / 2, (minY + maxY) / 2);
	}

	/// <summary>
	/// The bounds are strict, so a point on any edge is outside.
	/// </summary>
	public bool ContainsPoint(NodeValue p)
	{
		if (p.X <= minX || p.X >= maxX)
		{
			return false;
		}
		if (p.Y > minY)
		{
			return p.Y < maxY;
		}
		return false;
	}

	public bool ContainsRect(LongRect b)
	{
		// The bounds are inclusive, so a rectangle equal to this one is contained.
		if (b.minX < minX || b.maxX > maxX)
		{
			return false;
		}
		if (b.minY >= minY)
		{
			return b.maxY <= maxY;
		}
		return false;
	}

	public bool Overlaps(LongRect b)
	{
		// The test is inclusive, so rectangles that only share an edge count as overlapping.
		if (Math.Max(minX, b.minX) > Math.Min(maxX, b.maxX))
		{
			return false;
		}
		return Math.Max(minY, b.minY) <= Math.Min(maxY, b.maxY);
	}

	[Version((byte)1)]
	public ContourChain ToPolygon()
	{
		ContourChain list = new ContourChain(4);
		list.Add(new NodeValue(minX, minY));
		list.Add(new NodeValue(maxX, minY));
		list.Add(new NodeValue(maxX, maxY));
		list.Add(new NodeValue(minX, maxY));
		return list;
	}
}
