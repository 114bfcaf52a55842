using System;
using System.Collections.Generic;

/// <summary>
/// Ear-clipping triangulation of a simple polygon; the output is index triples into the input
/// array.
/// </summary>
internal sealed class Triangulator
{
	public Point2D[] polygon;

	private Node head;

	/// <summary>
	/// Starting bounds for GetSize; coordinates beyond plus or minus 1e10 give wrong widths.
	/// </summary>
	public static float SearchBound = 1e+10f;

	private bool SegmentsIntersect(Point2D start, Point2D end, Point2D otherStart, Point2D otherEnd)
	{
		Point2D direction = end - start;
		Point2D otherDirection = otherEnd - otherStart;
		Point2D normal = new Point2D(-otherDirection.Y, otherDirection.X);
		double t = (Point2D.Dot(normal, start) - Point2D.Dot(normal, otherStart)) / Point2D.Dot(normal, direction);
		if (t >= 0d || t <= 1d)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Both edges start at previous and are normalized, so the cross product is the sine of the
	/// turn angle. Relaxed mode also counts near-collinear points, within 1e-5, as convex.
	/// Duplicate points give false.
	/// </summary>
	private bool IsConvex(Point2D previous, Point2D current, Point2D next, bool relaxed)
	{
		if (next == previous || current == previous)
		{
			return false;
		}
		Point2D first = current - previous;
		Point2D second = next - previous;
		first.Normalize();
		second.Normalize();
		double cross = Point2D.Cross(first, second);
		if (relaxed)
		{
			if (cross < 1e-05)
			{
				return true;
			}
		}
		else if (cross < -1e-05)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// A point is inside only when it is not on the outer side of any of the three edges.
	/// </summary>
	private bool IsInsideTriangle(Point2D a, Point2D b, Point2D c, Point2D point, bool relaxed)
	{
		if (IsConvex(b, a, point, relaxed))
		{
			return false;
		}
		if (IsConvex(c, b, point, relaxed))
		{
			return false;
		}
		if (IsConvex(a, c, point, relaxed))
		{
			return false;
		}
		return true;
	}

	private bool ContainsOtherPoint(Point2D a, Point2D b, Point2D c, bool relaxed)
	{
		foreach (Point2D point in polygon)
		{
			if (point != a && point != b && point != c && IsInsideTriangle(a, b, c, point, relaxed))
			{
				return true;
			}
		}
		return false;
	}

	public void GetSize(out float width, out float height)
	{
		GetSize(polygon, out width, out height);
	}

	/// <summary>
	/// Width and height of the axis-aligned bounding box. For (0,0), (4,0), (4,3) this gives width
	/// 4 and height 3.
	/// </summary>
	public void GetSize(Point2D[] points, out float width, out float height)
	{
		Point2D min = new Point2D((double)SearchBound, (double)SearchBound);
		Point2D max = new Point2D((double)(-SearchBound), (double)(-SearchBound));
		for (int i = 0; i < points.Length; i++)
		{
			if (points[i].X < min.X)
			{
				min.X = points[i].X;
			}
			if (points[i].Y < min.Y)
			{
				min.Y = points[i].Y;
			}
			if (points[i].X > max.X)
			{
				max.X = points[i].X;
			}
			if (points[i].Y > max.Y)
			{
				max.Y = points[i].Y;
			}
		}
		width = (float)(max.X - min.X);
		height = (float)(max.Y - min.Y);
	}

	public double GetAbsoluteArea()
	{
		return Math.Abs(ComputeSignedArea(polygon));
	}

	/// <summary>
	/// Fan sum of cross products from the first point, halved. It needs at least one point; with
	/// fewer than three the result is 0.
	/// </summary>
	public double ComputeSignedArea(Point2D[] points)
	{
		double area = 0d;
		Point2D origin = points[0];
		for (int i = 1; i < points.Length - 1; i++)
		{
			Point2D current = points[i];
			Point2D next = points[i + 1];
			area += Point2D.Cross(next - origin, current - origin);
		}
		return area * 0.5;
	}

	/// <summary>
	/// A negative area marks the winding that gets reversed so clipping always sees one winding.
	/// The ring indices are mapped back to the caller's order. With keepWinding, each triangle's
	/// last two indices are swapped to restore the input winding.
	/// </summary>
	public int[] Triangulate(Point2D[] points, bool keepWinding)
	{
		double area = ComputeSignedArea(points);
		if (area < 0d)
		{
			polygon = new Point2D[points.Length];
			for (int i = points.Length - 1; i >= 0; i--)
			{
				polygon[i] = points[points.Length - 1 - i];
			}
			head = BuildRing(polygon, true);
		}
		else
		{
			polygon = points;
			head = BuildRing(points, false);
		}
		int[] indices = ClipEars(head);
		if (area < 0d & keepWinding)
		{
			int[] flipped = new int[indices.Length];
			for (int i = 0; i < indices.Length / 3; i++)
			{
				flipped[i * 3] = indices[i * 3];
				flipped[i * 3 + 1] = indices[i * 3 + 2];
				flipped[i * 3 + 2] = indices[i * 3 + 1];
			}
			return flipped;
		}
		return indices;
	}

	/// <summary>
	/// In reversed mode, node i holds reversed point i and carries original index n-1-i. For n=4
	/// the indices are 3, 2, 1, 0. Needs at least two points, since next stays null with one.
	/// </summary>
	private Node BuildRing(Point2D[] points, bool reversed)
	{
		Node first = new Node();
		Node current = first;
		Node next = null;
		current.Item = points[0];
		if (reversed)
		{
			current.Index = points.Length - 1;
		}
		else
		{
			current.Index = 0;
		}
		for (int i = 1; i < points.Length; i++)
		{
			next = new Node();
			if (reversed)
			{
				next.Index = points.Length - i - 1;
			}
			else
			{
				next.Index = i;
			}
			current.Next = next;
			next.Item = points[i];
			current = next;
		}
		next.Next = first;
		return first;
	}

	private int[] ClipEars(Node start)
	{
		List<int> indices = new List<int>();
		Node current = start;
		int iterations = 0;
		// The loop is capped at 100 passes per vertex so a polygon that cannot be clipped still
		// ends. After 30 passes per vertex the inside test is relaxed.
		while (iterations < 100 * polygon.Length)
		{
			iterations++;
			Point2D a = current.Item;
			Point2D b = current.Next.Item;
			Point2D c = current.Next.Next.Item;
			if (IsConvex(a, b, c, false) && !ContainsOtherPoint(a, b, c, iterations > 30 * polygon.Length))
			{
				indices.Add(current.Index);
				indices.Add(current.Next.Index);
				indices.Add(current.Next.Next.Index);
				// Removes the ear tip from the ring; the current node stays and is tested against
				// its new neighbour.
				current.Next = current.Next.Next;
			}
			// Stops when only two nodes remain, so a full clip gives n-2 triangles.
			if (ReferenceEquals(current.Next.Next, current))
			{
				break;
			}
			current = current.Next;
		}
		return indices.ToArray();
	}
}
