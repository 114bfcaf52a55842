/*
 * Static 2D geometry helpers over Vector2 points, where point lists are treated as closed
 * polygons: orientation and crossing tests, line and segment intersection, distances, signed area,
 * point-in-polygon tests and vertex cleanup. The polygon classifiers build on SegmentsIntersect.
 * They cast a segment from each vertex to a far point and count crossings against every edge of
 * every reference polygon, then test edge against edge. RayCastInside with EvaluatePolygons and
 * WindingNumber with IsInsidePolygon are two separate point tests. No state is kept; the two
 * Remove methods edit the passed list in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class PolygonGeometry
{
	public static double Determinant(double a, double b, double c, double d)
	{
		return a * d - b * c;
	}

	/// <summary>
	/// True when C lies strictly to the left of the direction A to B (positive cross product of B-A
	/// and C-A in a y-up frame); collinear points give false.
	/// </summary>
	private static bool IsCounterClockwise(Vector2 A, Vector2 B, Vector2 C)
	{
		return (C.Y - A.Y) * (B.X - A.X) > (B.Y - A.Y) * (C.X - A.X);
	}

	public static bool SegmentsIntersect(Vector2 A, Vector2 B, Vector2 C, Vector2 D)
	{
		// The segments cross when A and B fall on different sides of CD and C and D on different
		// sides of AB; because the side test is strict, segments that only touch or lie along one
		// line can report false.
		return IsCounterClockwise(A, C, D) != IsCounterClockwise(B, C, D) && IsCounterClockwise(A, B, C) != IsCounterClockwise(A, B, D);
	}

	public static Vector2 IntersectLines(Vector2 P1, Vector2 P2, Vector2 P3, Vector2 P4)
	{
		double x = P1.X;
		double x2 = P2.X;
		double x3 = P3.X;
		double x4 = P4.X;
		double y = P1.Y;
		double y2 = P2.Y;
		double y3 = P3.Y;
		double y4 = P4.Y;
		// Both coordinates share the denominator, which is zero for parallel lines, so those give
		// infinite or NaN coordinates.
		double num = Determinant(Determinant(x, y, x2, y2), x - x2, Determinant(x3, y3, x4, y4), x3 - x4) / Determinant(x - x2, y - y2, x3 - x4, y3 - y4);
		double num2 = Determinant(Determinant(x, y, x2, y2), y - y2, Determinant(x3, y3, x4, y4), y3 - y4) / Determinant(x - x2, y - y2, x3 - x4, y3 - y4);
		return new Vector2(num, num2);
	}

	public static Vector2? IntersectSegments(Vector2 A, Vector2 B, Vector2 C, Vector2 D, double maxError = 0.0)
	{
		Vector2 v = B - A;
		Vector2 v2 = D - C;
		Vector2 v3 = C - A;
		double num = v3.Dot(new Vector2(0.0 - v.Y, v.X));
		double num2 = v3.Dot(new Vector2(0.0 - v2.Y, v2.X));
		double num3 = v.Dot(new Vector2(0.0 - v2.Y, v2.X));
		// num/num3 is the hit parameter along CD and num2/num3 the one along AB. A hit is kept
		// only when both lie between 0 and num3 with maxError pulled in from each end, so a
		// positive maxError rejects near-endpoint hits; num3 of zero (parallel) returns null.
		if (num3 > 0.0)
		{
			if (num < 0.0 + maxError || num + maxError > num3)
			{
				Vector2? result = default(Vector2?);
				return result;
			}
			if (num2 < 0.0 + maxError || num2 + maxError > num3)
			{
				Vector2? result = default(Vector2?);
				return result;
			}
		}
		else
		{
			if (num3 == 0.0 || num + maxError > 0.0 || num < num3 + maxError)
			{
				Vector2? result = default(Vector2?);
				return result;
			}
			if (num2 + maxError > 0.0 || num2 < num3 + maxError)
			{
				Vector2? result = default(Vector2?);
				return result;
			}
		}
		// Example: A(0,0), B(2,0), C(1,-1), D(1,1) give num = -2, num2 = -2 and num3 = -4; the
		// negative branch passes, and the result is C + (D-C)*0.5 = (1,0).
		double num4 = num / num3;
		return C + (D - C) * num4;
	}

	public static double DistanceToRectangle(Vector2 P, Vector2 X1, Vector2 X2)
	{
		double num = default(double);
		// X1 is used as the minimum corner and X2 as the maximum; each axis gap is how far P lies
		// outside that range, clamped to zero, so points in the box give 0. Example: P(5,1) with
		// box (0,0)-(3,3) gives gaps 2 and 0, distance 2.
		double b = Math.Max(0.0, Math.Max(X1.X - P.X, P.X - X2.X));
		double b2 = Math.Max(0.0, Math.Max(X1.Y - P.Y, P.Y - X2.Y));
		num = b2;
		return Math.Sqrt(b * b + num * num);
	}

	public static int ClassifyPolygon(List<Vector2> polyToSearch, List<List<Vector2>> func, int fillType)
	{
		// fillType 1 selects even-odd counting; any other value uses non-zero winding.
		if (fillType == 1)
		{
			return ClassifyEvenOdd(polyToSearch, func);
		}
		return ClassifyNonZero(polyToSearch, func);
	}

	/// <summary>
	/// Returns 1 when every vertex of polyToSearch is inside func, -1 when every vertex is outside,
	/// and 0 when the result is mixed, an edge crosses, or polyToSearch is empty. Each vertex
	/// counts crossings of its segment to (1e30, 1e30) against all func edges, with the last vertex
	/// of each func polygon wrapping to the first.
	/// </summary>
	public static int ClassifyEvenOdd(List<Vector2> polyToSearch, List<List<Vector2>> func)
	{
		Vector2 p = new Vector2(1E+30, 1E+30);
		bool flag = false;
		bool flag2 = false;
		for (int i = 0; i < polyToSearch.Count; i++)
		{
			int num = 0;
			for (int j = 0; j < func.Count; j++)
			{
				for (int k = 0; k < func[j].Count; k++)
				{
					if (SegmentsIntersect(func[j][k % func[j].Count], func[j][(k + 1) % func[j].Count], polyToSearch[i], p))
					{
						num++;
					}
				}
			}
			if (num % 2 == 0)
			{
				flag2 = true;
			}
			else
			{
				flag = true;
			}
			// One inside and one outside vertex already settle a straddle, so the search stops
			// early.
			if (flag2 && flag)
			{
				return 0;
			}
		}
		// Even with every vertex on one side, a polyToSearch edge crossing a func edge means the
		// outlines overlap, so 0; polyToSearch's own closing edge from its last vertex to its
		// first is not tested.
		for (int l = 0; l < func.Count; l++)
		{
			for (int m = 0; m < func[l].Count; m++)
			{
				for (int n = 0; n < polyToSearch.Count - 1; n++)
				{
					if (SegmentsIntersect(func[l][m % func[l].Count], func[l][(m + 1) % func[l].Count], polyToSearch[n], polyToSearch[n + 1]))
					{
						return 0;
					}
				}
			}
		}
		if (flag)
		{
			return 1;
		}
		if (flag2)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Same scheme as ClassifyEvenOdd, but each crossing adds or subtracts one by the edge's
	/// orientation around the vertex, so a vertex is inside when the signed total is non-zero.
	/// </summary>
	public static int ClassifyNonZero(List<Vector2> polyToSearch, List<List<Vector2>> func)
	{
		Vector2 p = new Vector2(1E+30, 1E+30);
		bool flag = false;
		bool flag2 = false;
		for (int i = 0; i < polyToSearch.Count; i++)
		{
			int num = 0;
			for (int j = 0; j < func.Count; j++)
			{
				for (int k = 0; k < func[j].Count; k++)
				{
					if (SegmentsIntersect(func[j][k % func[j].Count], func[j][(k + 1) % func[j].Count], polyToSearch[i], p))
					{
						if (IsCounterClockwise(polyToSearch[i], func[j][k % func[j].Count], func[j][(k + 1) % func[j].Count]))
						{
							num--;
						}
						else
						{
							num++;
						}
					}
				}
			}
			if (num == 0)
			{
				flag2 = true;
			}
			else
			{
				flag = true;
			}
			if (flag2 && flag)
			{
				return 0;
			}
		}
		for (int l = 0; l < func.Count; l++)
		{
			for (int m = 0; m < func[l].Count; m++)
			{
				for (int n = 0; n < polyToSearch.Count - 1; n++)
				{
					if (SegmentsIntersect(func[l][m % func[l].Count], func[l][(m + 1) % func[l].Count], polyToSearch[n], polyToSearch[n + 1]))
					{
						return 0;
					}
				}
			}
		}
		if (flag)
		{
			return 1;
		}
		if (flag2)
		{
			return -1;
		}
		return 0;
	}

	public static bool HasPositiveArea(List<Vector2> points)
	{
		// Example: the square (0,0),(1,0),(1,1),(0,1), counterclockwise in a y-up frame, gives
		// SignedArea -1, so this returns true.
		if (SignedArea(points) < 0.0)
		{
			return true;
		}
		return false;
	}

	public static double SignedArea(List<Vector2> points)
	{
		double num = 0.0;
		for (int i = 0; i < points.Count; i++)
		{
			// Each term is x(i+1)*y(i) - x(i)*y(i+1), the negated shoelace term, so the sign is
			// the reverse of the usual convention; the last vertex wraps to the first.
			num += points[(i + 1) % points.Count].X * points[i].Y - points[i].X * points[(i + 1) % points.Count].Y;
		}
		return 0.5 * num;
	}

	public static Vector2? IntersectPoint(Vector2 x1, Vector2 x2, Vector2 y1, Vector2 y2)
	{
		Vector2? val = IntersectParameters(x1, x2, y1, y2);
		if (!val.HasValue)
		{
			Vector2? result = default(Vector2?);
			return result;
		}
		// Only the first parameter is applied, along x1-x2, with no range check, so the point may
		// lie outside both segments.
		return new Vector2(x1.X + val.Value.X * (x2.X - x1.X), x1.Y + val.Value.X * (x2.Y - x1.Y));
	}

	public static Vector2? IntersectParameters(Vector2 x1, Vector2 x2, Vector2 y1, Vector2 y2)
	{
		double x = x1.X;
		double y = x1.Y;
		double x3 = x2.X;
		double y3 = x2.Y;
		double x5 = y1.X;
		double y5 = y1.Y;
		double x6 = y2.X;
		double y6 = y2.Y;
		double num = (y6 - y5) * (x3 - x) - (x6 - x5) * (y3 - y);
		// Near-parallel lines return null; the 1e-05 limit is absolute, so its effect depends on
		// the coordinate scale.
		if (Math.Abs(num) < 1E-05)
		{
			Vector2? result = default(Vector2?);
			return result;
		}
		num = 1.0 / num;
		double x7 = ((x6 - x5) * (y - y5) - (y6 - y5) * (x - x5)) * num;
		double y7 = ((x3 - x) * (y - y5) - (y3 - y) * (x - x5)) * num;
		// X and Y are the parameters along x1-x2 and y1-y2, with 0 and 1 at each line's endpoints.
		return new Vector2(x7, y7);
	}

	public static double DistanceToSegment(Vector2 lp1, Vector2 lp2, Vector2 offPt)
	{
		Vector2 v = lp2 - lp1;
		Vector2 v2 = offPt - lp1;
		// Before lp1 along the segment direction the distance is to lp1, past lp2 it is to lp2,
		// and otherwise it is the perpendicular distance to the line.
		if (v.Dot(v2) < 0.0)
		{
			return v2.Length();
		}
		Vector2 v3 = offPt - lp2;
		if (v.Dot(v3) > 0.0)
		{
			return v3.Length();
		}
		Vector2 normal = new Vector2(0.0 - v.Y, v.X);
		normal.Normalize();
		return Math.Abs(normal.Dot(v2));
	}

	public static double SignedDistanceToLine(Vector2 lp1, Vector2 lp2, Vector2 pt)
	{
		Vector2 direction = lp2 - lp1;
		direction.Normalize();
		Vector2 v = pt - lp1;
		Vector2 normal = new Vector2(0.0 - direction.Y, direction.X);
		normal.Normalize();
		// Positive when pt lies left of the direction lp1 to lp2 in a y-up frame, negative to the
		// right.
		return normal.Dot(v);
	}

	public static bool EvaluatePolygons(Vector2 pnt, List<List<Vector2>> polys, bool notInPolygon)
	{
		// With notInPolygon false the flag starts false and is OR-ed, so the result is true if pnt
		// is inside any polygon; with true it starts true and is AND-ed, so it stays true only if
		// pnt is inside every one. An empty list returns notInPolygon.
		bool flag = notInPolygon;
		List<Vector2> pts = null;
		foreach (List<Vector2> poly in polys)
		{
			pts = poly;
			if (!notInPolygon)
			{
				flag |= RayCastInside(pnt, pts);
			}
			else
			{
				flag &= RayCastInside(pnt, pts);
			}
		}
		return flag;
	}

	public static double CrossProduct(Vector2 A, Vector2 B, Vector2 P)
	{
		// Positive when P is left of the directed line A to B, negative when right, zero on it.
		return (B.X - A.X) * (P.Y - A.Y) - (P.X - A.X) * (B.Y - A.Y);
	}

	public static int WindingNumber(Vector2 point, List<Vector2> poly)
	{
		int count = poly.Count;
		int num = 0;
		for (int i = 0; i < count; i++)
		{
			// Upward edges with the point strictly left add one and downward edges with it
			// strictly right subtract one; the half-open Y tests count a vertex on the scan line
			// only once.
			if (poly[i].Y <= point.Y)
			{
				if (poly[(i + 1) % count].Y > point.Y && CrossProduct(poly[i], poly[(i + 1) % count], point) > 0.0)
				{
					num++;
				}
			}
			else if (poly[(i + 1) % count].Y <= point.Y && CrossProduct(poly[i], poly[(i + 1) % count], point) < 0.0)
			{
				num--;
			}
		}
		return num;
	}

	public static bool IsInsidePolygon(Vector2 point, List<Vector2> poly)
	{
		return WindingNumber(point, poly) != 0;
	}

	public static bool RayCastInside(Vector2 point, List<Vector2> poly)
	{
		int num = 0;
		for (int i = 1; i <= poly.Count; i++)
		{
			// Only edges whose ends lie on opposite sides of the point's Y can meet the rightward
			// ray. Edges wholly to the right count directly, and edges straddling the point's X
			// count when their crossing with the horizontal line lies to the right; an odd total
			// means inside.
			if (poly[i - 1].Y > point.Y != poly[i % poly.Count].Y > point.Y)
			{
				if (poly[i - 1].X > point.X && poly[i % poly.Count].X > point.X)
				{
					num++;
				}
				else if (poly[i - 1].X > point.X != poly[i % poly.Count].X > point.X && IntersectLines(poly[i - 1], poly[i % poly.Count], new Vector2(point.X, point.Y), new Vector2(point.X + 1.0, point.Y)).X > point.X)
				{
					num++;
				}
			}
		}
		if (num % 2 != 0)
		{
			return true;
		}
		return false;
	}

	public static void RemoveCloseVertices(List<Vector2> pts, double min_dist)
	{
		for (int num = pts.Count - 1; num >= 0; num--)
		{
			// Each vertex is compared with its successor, the last one wrapping to the first, and
			// the successor is dropped when closer than min_dist; the Count check stops removal
			// once one point remains.
			if (pts.Count > 1 && pts[num].DistanceTo(pts[(num + 1) % pts.Count]) < min_dist)
			{
				pts.RemoveAt((num + 1) % pts.Count);
			}
		}
	}

	public static void RemoveCollinearVertices(List<Vector2> pts, double min_dist)
	{
		for (int num = pts.Count - 1; num >= 0; num--)
		{
			Vector2 p0 = pts[num];
			Vector2 p1 = pts[(num + 1) % pts.Count];
			Vector2 p2 = pts[(num + 2) % pts.Count];
			Vector2 d1 = p1 - p0;
			Vector2 d2 = p2 - p1;
			d1.Normalize();
			d2.Normalize();
			// min_dist is compared against the absolute cosine between the two edge directions,
			// not a distance, so the middle point is removed when the edges run nearly the same
			// way or nearly opposite, which collapses both straight runs and back-tracking spikes.
			double num2 = Math.Abs(d1.Dot(d2));
			if (num2 < 1.0 + min_dist && num2 > 1.0 - min_dist)
			{
				pts.RemoveAt((num + 1) % pts.Count);
			}
		}
	}
}
