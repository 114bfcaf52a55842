/*
 * Turns six clipping planes, each given as a direction and a location, into the eight corners of
 * the box they bound. TryComputeCorners sorts the planes into three parallel pairs and takes every
 * choice of one plane per pair. It checks that each choice is mutually perpendicular, converts it
 * to PlaneDefinitions with CreatePlane, and solves it through IntersectPlanes and
 * TryIntersectPlanes. The angle helpers supply the parallel and perpendicular tests; ApplyRotation
 * stands apart from this path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core.RPC;

internal sealed class ClippingGeometry
{
	/// <summary>
	/// Builds the plane n·x + offset = 0 through location; e.g. direction (0,0,2) and location
	/// (1,1,5) give normal (0,0,1) and offset -5, the plane z = 5.
	/// </summary>
	public static PlaneDefinition CreatePlane(Vector3 direction, Vector3 location)
	{
		Vector3 normal = Vector3.Normalize(direction);
		double offset = -Vector3.Dot(normal, location);
		return new PlaneDefinition(normal, offset);
	}

	/// <summary>
	/// Throws instead of returning a flag, both for a count other than three and for normals with
	/// no single meeting point.
	/// </summary>
	private static Vector3 IntersectPlanes(List<PlaneDefinition> planes)
	{
		if (planes.Count != 3)
		{
			throw new Exception(string.Format(StringResolver.Resolve(539580485), planes.Count));
		}
		Vector3 corner;
		if (ClippingGeometry.TryIntersectPlanes(planes[0], planes[1], planes[2], out corner))
		{
			return corner;
		}
		throw new Exception(StringResolver.Resolve(539582342));
	}

	/// <summary>
	/// Returns false after logging when there are not six planes, when a plane has no parallel
	/// partner, when the pairs do not number three, or when a triple is not mutually perpendicular.
	/// </summary>
	public static bool TryComputeCorners(List<BoxCommentLocationModelClippingPlane> newClippingPlanes, out List<Vector3> corners)
	{
		corners = new List<Vector3>();
		if (newClippingPlanes.Count != 6)
		{
			return false;
		}
		List<ValueTuple<int, int>> list = new List<ValueTuple<int, int>>();
		int i = 0;
		// Pairs each plane with the last other plane parallel to it; with 0∥3, 1∥4, 2∥5 this adds
		// (0,3), (1,4), (2,5), and at i=3 the match 0 is already an Item1, so no duplicate is
		// added.
		while (i < newClippingPlanes.Count)
		{
			BoxCommentLocationModelClippingPlane newPlane = newClippingPlanes[i];
			BoxCommentLocationModelClippingPlane largestMatchingPlane = newClippingPlanes
				.Where(plane => plane != newPlane)
				.LastOrDefault(plane => ClippingGeometry.IsParallel(plane.Direction, newPlane.Direction, 0.001));
			if (largestMatchingPlane == null)
			{
				FileLogger.Info(string.Format(StringResolver.Resolve(539582405), newPlane.Location, newPlane.Direction), null);
				return false;
			}
			if (!list.Any((ValueTuple<int, int> indices) => indices.Item1 == i || indices.Item1 == newClippingPlanes.IndexOf(largestMatchingPlane)))
			{
				list.Add(new ValueTuple<int, int>(i, newClippingPlanes.IndexOf(largestMatchingPlane)));
			}
			i++;
		}
		if (list.Count != 3)
		{
			FileLogger.Error(string.Format(StringResolver.Resolve(539582326), list.Count), null);
			return false;
		}
		// One plane from each pair, ordered like a three-bit count with the first pair as the high
		// bit (Item1 = 0, Item2 = 1), which fixes the order of the corners.
		List<List<int>> combinations = new List<List<int>>
		{
			new List<int>
			{
				list.First<ValueTuple<int, int>>().Item1,
				list[list.Count - 2].Item1,
				list.Last<ValueTuple<int, int>>().Item1
			},
			new List<int>
			{
				list.First<ValueTuple<int, int>>().Item1,
				list[list.Count - 2].Item1,
				list.Last<ValueTuple<int, int>>().Item2
			},
			new List<int>
			{
				list.First<ValueTuple<int, int>>().Item1,
				list[list.Count - 2].Item2,
				list.Last<ValueTuple<int, int>>().Item1
			},
			new List<int>
			{
				list.First<ValueTuple<int, int>>().Item1,
				list[list.Count - 2].Item2,
				list.Last<ValueTuple<int, int>>().Item2
			},
			new List<int>
			{
				list.First<ValueTuple<int, int>>().Item2,
				list[list.Count - 2].Item1,
				list.Last<ValueTuple<int, int>>().Item1
			},
			new List<int>
			{
				list.First<ValueTuple<int, int>>().Item2,
				list[list.Count - 2].Item1,
				list.Last<ValueTuple<int, int>>().Item2
			},
			new List<int>
			{
				list.First<ValueTuple<int, int>>().Item2,
				list[list.Count - 2].Item2,
				list.Last<ValueTuple<int, int>>().Item1
			},
			new List<int>
			{
				list.First<ValueTuple<int, int>>().Item2,
				list[list.Count - 2].Item2,
				list.Last<ValueTuple<int, int>>().Item2
			}
		};
		foreach (List<int> indexList in combinations)
		{
			List<PlaneDefinition> list2 = new List<PlaneDefinition>();
			foreach (int num in indexList)
			{
				PlaneDefinition item = ClippingGeometry.CreatePlane(newClippingPlanes[num].Direction, newClippingPlanes[num].Location);
				list2.Add(item);
			}
			// Each plane must be within 0.001 radians of perpendicular to the other two, so one
			// skewed triple fails the whole call.
			for (int j = 0; j < list2.Count; j++)
			{
				List<PlaneDefinition> list3 = new List<PlaneDefinition>(list2);
				list3.Remove(list2[j]);
				foreach (PlaneDefinition other in list3)
				{
					bool flag = !ClippingGeometry.IsPerpendicular(list2[j].Normal(), other.Normal(), 0.001);
					if (flag)
					{
						FileLogger.Error(StringResolver.Resolve(539582136), null);
						return false;
					}
				}
			}
			corners.Add(ClippingGeometry.IntersectPlanes(list2));
		}
		return true;
	}

	/// <summary>
	/// The triple product is near zero, below about 1e-4, when the normals are coplanar and there
	/// is no single point. Otherwise the summed cross products, the numerator of the standard
	/// three-plane formula, are passed to GeometryHelpers.nqq with the reciprocal of that product.
	/// </summary>
	private static bool TryIntersectPlanes(PlaneDefinition a, PlaneDefinition b, PlaneDefinition c, out Vector3 intersection)
	{
		double num = Vector3.Dot(Vector3.Cross(a.Normal(), b.Normal()), c.Normal());
		if (Math.Abs(num) < 9.999999747378752E-05)
		{
			intersection = Vector3.Zero();
			return false;
		}
		double value = 1.0 / num;
		intersection = GeometryHelpers.nqq(-(a.Offset * Vector3.Cross(b.Normal(), c.Normal())) - b.Offset * Vector3.Cross(c.Normal(), a.Normal()) - c.Offset * Vector3.Cross(a.Normal(), b.Normal()), value);
		return true;
	}

	/// <summary>
	/// For unit vectors |a-b| = 2·sin(θ/2), so θ = 2·asin(|a-b|/2). Obtuse angles use -a-b and
	/// subtract the result from π, which keeps the result in radians from 0 to π.
	/// </summary>
	public static double AngleBetween(Vector3 a, Vector3 b, double d = 0.001)
	{
		a.Normalize();
		b.Normalize();
		double result;
		if (Vector3.Dot(a, b) >= 0.0)
		{
			Vector3 difference = a - b;
			result = 2.0 * Math.Asin(difference.Length() / 2.0);
		}
		else
		{
			Vector3 sum = -a - b;
			result = 3.1415926535897931 - 2.0 * Math.Asin(sum.Length() / 2.0);
		}
		return result;
	}

	public static Identifier ApplyRotation(Vector3 a, Identifier b)
	{
		Identifier rotation = Identifier.CreateTranslation(-a);
		return rotation * b * Identifier.Invert(rotation);
	}

	public static bool IsPerpendicular(Vector3 a, Vector3 b, double d = 0.001)
	{
		// True when the angle lies within d radians of π/2.
		double num = Math.Abs(ClippingGeometry.AngleBetween(a, b, 0.001) - 1.5707963267948966);
		return num < d;
	}

	public static bool IsParallel(Vector3 a, Vector3 b, double d = 0.001)
	{
		// Compares |cos θ| with 1 - d, so opposite directions also count; d = 0.001 allows about
		// 2.6 degrees. A zero-length vector gives NaN and so false.
		double num = Math.Abs(Vector3.Dot(a, b) / (a.Length() * b.Length()));
		return num > 1.0 - d;
	}
}
