/*
 * Finds the eight corners of a box given as six clipping planes. TryGetBoxCorners pairs each plane
 * with a parallel partner and requires exactly three pairs. It then takes one plane from each pair
 * in all eight combinations. Each triple becomes three plane equations, which must be mutually
 * perpendicular, and GetIntersection solves them through TryIntersectPlanes, throwing where the
 * latter would return false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Comments.Models;

internal static class BoxGeometry
{
	private static Vector32 GetIntersection(List<LineEquation> lines)
	{
		if (lines.Count != 3)
		{
			throw new Exception(string.Format(ResourceStringLoader.LookupString(1372530266), lines.Count));
		}
		if (!TryIntersectPlanes(lines[0], lines[1], lines[2], out Vector32 point))
		{
			throw new Exception(ResourceStringLoader.LookupString(1372530203));
		}
		return point;
	}

	private static bool TryIntersectPlanes(LineEquation first, LineEquation second, LineEquation third, out Vector32 point)
	{
		// Solves n·p + Offset = 0 for all three planes with cross products. The determinant is the
		// scalar triple product of the normals, and a magnitude below 0.0001 means they are nearly
		// coplanar. Example: normals along X, Y and Z with offsets -2, -3 and -4 give determinant
		// 1 and point (2, 3, 4).
		double determinant = Vector32.Dot(Vector32.Cross(first.GetNormal(), second.GetNormal()), third.GetNormal());
		if (Math.Abs(determinant) < 0.0001f)
		{
			point = Vector32.Zero();
			return false;
		}
		point = VectorUtils.Multiply(-(first.Offset * Vector32.Cross(second.GetNormal(), third.GetNormal())) - second.Offset * Vector32.Cross(third.GetNormal(), first.GetNormal()) - third.Offset * Vector32.Cross(first.GetNormal(), second.GetNormal()), 1d / determinant);
		return true;
	}

	public static bool TryGetBoxCorners(List<BoxCommentLocationModelClippingPlane> planes, out List<Vector32> corners)
	{
		corners = new List<Vector32>();
		if (planes.Count != 6)
		{
			return false;
		}
		List<(int, int)> pairs = new List<(int, int)>();
		for (int index = 0; index < planes.Count; index++)
		{
			BoxCommentLocationModelClippingPlane plane = planes[index];
			// Takes the last other plane whose direction is parallel to this one within 0.001. A
			// plane with no parallel partner ends the whole search with false.
			BoxCommentLocationModelClippingPlane match = planes.Where(other => !ReferenceEquals(other, plane)).LastOrDefault(other => GeometryHelpers.IsParallel(other.Direction, plane.Direction, 0.001));
			if (match == null)
			{
				Logger.LogDebug(string.Format(ResourceStringLoader.LookupString(1372527066), plane.Location, plane.Direction), null);
				return false;
			}
			// A pair is skipped when the current plane or its match already starts a recorded
			// pair. This stops the partner's own visit from adding the same pair reversed, so
			// planes 0–5 in opposite pairs yield (0,1), (2,3) and (4,5).
			if (!pairs.Any(pair => pair.Item1 == index || pair.Item1 == planes.IndexOf(match)))
			{
				pairs.Add((index, planes.IndexOf(match)));
			}
		}
		if (pairs.Count != 3)
		{
			Logger.LogError(string.Format(ResourceStringLoader.LookupString(1372526987), pairs.Count), null);
			return false;
		}
		(int, int) firstPair = pairs.First();
		(int, int) middlePair = pairs[pairs.Count - 2];
		(int, int) lastPair = pairs.Last();
		// Choosing one plane from each of the three pairs gives 2 × 2 × 2 = 8 triples, one per box
		// corner.
		List<List<int>> combinations = new List<List<int>>
		{
			new List<int> { firstPair.Item1, middlePair.Item1, lastPair.Item1 },
			new List<int> { firstPair.Item1, middlePair.Item1, lastPair.Item2 },
			new List<int> { firstPair.Item1, middlePair.Item2, lastPair.Item1 },
			new List<int> { firstPair.Item1, middlePair.Item2, lastPair.Item2 },
			new List<int> { firstPair.Item2, middlePair.Item1, lastPair.Item1 },
			new List<int> { firstPair.Item2, middlePair.Item1, lastPair.Item2 },
			new List<int> { firstPair.Item2, middlePair.Item2, lastPair.Item1 },
			new List<int> { firstPair.Item2, middlePair.Item2, lastPair.Item2 }
		};
		foreach (List<int> combination in combinations)
		{
			List<LineEquation> lines = new List<LineEquation>();
			foreach (int planeIndex in combination)
			{
				LineEquation line = GeometryHelpers.CreateConnection(planes[planeIndex].Direction, planes[planeIndex].Location);
				lines.Add(line);
			}
			for (int i = 0; i < lines.Count; i++)
			{
				List<LineEquation> others = new List<LineEquation>(lines);
				others.Remove(lines[i]);
				foreach (LineEquation other in others)
				{
					// Every plane in the triple must be at right angles to the other two.
					// Otherwise false is returned, and corners keeps any points already added.
					if (!GeometryHelpers.IsRightAngle(lines[i].GetNormal(), other.GetNormal(), 0.001))
					{
						Logger.LogError(ResourceStringLoader.LookupString(1372526917), null);
						return false;
					}
				}
			}
			corners.Add(GetIntersection(lines));
		}
		return true;
	}
}
