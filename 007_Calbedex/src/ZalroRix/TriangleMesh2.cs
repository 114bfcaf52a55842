/*
 * Holds a 2D triangle mesh as a flat point list, an index list read in groups of three, and cycles
 * of point indices that outline its shapes. BuildFromGroups flattens point groups and gets
 * triangle indices from PointIndexBuilder. It then drops degenerate triangles and unused points,
 * and takes cycles either from the groups or by tracing the boundary edges of the remaining
 * triangles. Meshes can be merged by shifting the second mesh's indices, written to and read from
 * XML, or packed as raw integers and doubles into a compressed zip entry. Neither the XML nor the
 * binary form stores cycles, so a mesh read back has an empty cycle list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;

namespace ZalroRix
{
	internal sealed class TriangleMesh2
	{
		/// <summary>
		/// Flat triangle list: entries i, i+1 and i+2 (for i a multiple of three) are positions in
		/// Points forming one triangle.
		/// </summary>
		public List<int> Indices = new List<int>();
		public List<Vector2> Points = new List<Vector2>();
		/// <summary>
		/// Each array is one closed outline given as positions in Points; the last position
		/// connects back to the first.
		/// </summary>
		internal List<int[]> Cycles = new List<int[]>();
		public static TriangleMesh2 FromShapes(PointClusterCollection shapes)
		{
			TriangleMesh2 result;
			// Each cluster's vertex list becomes one group, in cluster order, so point positions
			// follow the concatenation of all clusters.
			List<List<Vector2>> groups = shapes.GetClusters().Select((Polygon polygon) => polygon.GetVertices()).ToList();
			result = BuildFromGroups(groups, default(RenderMode));
			return result;
		}

		public static TriangleMesh2 FromPointGroups(List<List<Vector2>> groups)
		{
			TriangleMesh2 result;
			TriangleMesh2 mesh = BuildFromGroups(groups, default(RenderMode));
			result = mesh;
			return result;
		}

		public static TriangleMesh2 Create(List<Vector2> points, List<int> indices, List<int[]> cycles)
		{
			TriangleMesh2 mesh = new TriangleMesh2();
			mesh.Points = points;
			mesh.Indices = indices;
			mesh.Cycles = cycles;
			return mesh;
		}

		public List<int[]> GetCycles()
		{
			return Cycles;
		}

		/// <summary>
		/// The result starts from new lists built by Concat, so neither input mesh's lists are
		/// changed. The second mesh's indices and cycle entries are shifted by the first mesh's
		/// point count: with 4 points in the first mesh, a second-mesh index 2 becomes 6.
		/// </summary>
		public static TriangleMesh2 Merge(TriangleMesh2 first, TriangleMesh2 second)
		{
			TriangleMesh2 mesh = new TriangleMesh2();
			mesh.Indices = first.Indices;
			mesh.Cycles = first.Cycles;
			mesh.Points = first.Points;
			int count = first.Points.Count();
			IEnumerable<int> shiftedIndices = second.Indices.Select((int index) => index + count);
			mesh.Indices = mesh.Indices.Concat(shiftedIndices).ToList();
			IEnumerable<int[]> shiftedCycles = second.Cycles.Select((int[] cycle) => cycle.Select((int index) => index + count).ToArray());
			mesh.Cycles = mesh.Cycles.Concat(shiftedCycles).ToList();
			mesh.Points = mesh.Points.Concat(second.Points).ToList();
			return mesh;
		}

		/// <summary>
		/// Produces a root element holding an indices child and a points child, each a
		/// separator-joined list; a child stays empty when its list is empty, which FromXml reads
		/// back as an empty list. Cycles are not written.
		/// </summary>
		public XElement ToXml()
		{
			XElement indicesElement = new XElement(ResourceStringLoader.LookupString(1372473573));
			XElement pointsElement = new XElement(ResourceStringLoader.LookupString(1372473559));
			if (Indices.Count() > 0)
			{
				indicesElement.Add(string.Join(ResourceStringLoader.LookupString(1372535064), Indices.Select((int index) => index.ToString())));
			}
			if (Points.Count() > 0)
			{
				pointsElement.Add(string.Join(ResourceStringLoader.LookupString(1372572720), Points.Select((Vector2 point) => point.ToString())));
			}
			XElement meshElement = new XElement(ResourceStringLoader.LookupString(1372473543));
			meshElement.Add(indicesElement);
			meshElement.Add(pointsElement);
			return meshElement;
		}

		public override string ToString()
		{
			return ToXml().ToString();
		}

		/// <summary>
		/// Indices are split on a single space, and points on the same separator that ToXml writes;
		/// empty text gives an empty list. Cycles are not read back, so they are empty.
		/// </summary>
		public static TriangleMesh2 FromXml(XElement element)
		{
			return new TriangleMesh2
			{
				Indices = (from text in element.Element(ResourceStringLoader.LookupString(1372473573)).Value.Split(new char[]
				{
					' '
				}, StringSplitOptions.RemoveEmptyEntries)
					   select int.Parse(text)).ToList(),
				Points = (from text in element.Element(ResourceStringLoader.LookupString(1372473559)).Value.Split(new string[]
				{
					ResourceStringLoader.LookupString(1372572720)
				}, StringSplitOptions.RemoveEmptyEntries)
					   select Vector2.Parse(text)).ToList()
			};
		}

		public static TriangleMesh2 Parse(string text)
		{
			// Null or empty text gives null instead of a mesh.
			return (!string.IsNullOrEmpty(text)) ? FromXml(XElement.Parse(text)) : null;
		}

		/// <summary>
		/// A null mesh gives an empty array. Otherwise one zip entry holds an int32 index count and
		/// an int32 coordinate count (twice the point count), then each index as int32, then X and
		/// Y of each point as doubles, all in the machine's native byte order.
		/// </summary>
		public static byte[] Serialize(TriangleMesh2 mesh)
		{
			byte[] result;
			if (mesh == null)
			{
				result = new byte[0];
			}
			else
			{
				int indexCount = mesh.Indices.Count();
				int coordinateCount = mesh.Points.Count() * 2;
				int[] indexArray = mesh.Indices.ToArray();
				byte[] indexBytes = new byte[indexArray.Length * 4];
				Buffer.BlockCopy(indexArray, 0, indexBytes, 0, indexBytes.Length);
				double[] coordinates = mesh.Points.SelectMany(delegate (Vector2 point)
				{
					List<double> list = new List<double>();
					list.Add(point.X);
					list.Add(point.Y);
					return list;
				}).ToArray();
				byte[] coordinateBytes = new byte[coordinates.Length * 8];
				Buffer.BlockCopy(coordinates, 0, coordinateBytes, 0, coordinateBytes.Length);
				using (MemoryStream memoryStream = new MemoryStream())
				{
					using (ZipArchive zipArchive = new ZipArchive(memoryStream, ZipArchiveMode.Create, true))
					{
						// The archive is opened with leaveOpen true and disposed before ToArray,
						// so the zip's closing records are written into memoryStream before its
						// bytes are taken.
						using (Stream stream = zipArchive.CreateEntry(ResourceStringLoader.LookupString(1372473588), CompressionLevel.Optimal).Open())
						{
							byte[] bytes = BitConverter.GetBytes(indexCount);
							stream.Write(bytes, 0, bytes.Length);
							byte[] bytes2 = BitConverter.GetBytes(coordinateCount);
							stream.Write(bytes2, 0, bytes2.Length);
							stream.Write(indexBytes, 0, indexBytes.Length);
							stream.Write(coordinateBytes, 0, coordinateBytes.Length);
						}
					}
					result = memoryStream.ToArray();
				}
			}
			return result;
		}

		public static TriangleMesh2 Deserialize(byte[] data)
		{
			TriangleMesh2 result;
			if (data == null)
			{
				result = null;
			}
			else
			{
				using (MemoryStream memoryStream = new MemoryStream(data))
				{
					using (ZipArchive zipArchive = new ZipArchive(memoryStream, ZipArchiveMode.Read))
					{
						// Single requires exactly one entry with the name Serialize uses and
						// throws otherwise.
						using (Stream stream = (from entry in zipArchive.Entries
							where entry.Name == ResourceStringLoader.LookupString(1372473588)
							select entry).Single<ZipArchiveEntry>().Open())
						{
							using (MemoryStream entryData = new MemoryStream())
							{
								stream.CopyTo(entryData);
								byte[] bytes = entryData.ToArray();
								int indexCount = BitConverter.ToInt32((from value in bytes.Take(4)
									select value).ToArray<byte>(), 0);
								// The second header value counts doubles, not points.
								int coordinateCount = BitConverter.ToInt32((from value in bytes.Skip(4).Take(4)
									select value).ToArray<byte>(), 0);
								byte[] indexBytes = new byte[4 * indexCount];
								Array.Copy(bytes, 8, indexBytes, 0, 4 * indexCount);
								List<int> indices = (from i in Enumerable.Range(0, indexBytes.Length / 4)
												  select BitConverter.ToInt32(indexBytes, i * 4)).ToList<int>();
								double[] coordinates = new double[coordinateCount];
								// Coordinates begin after the two header ints and the index block:
								// with 3 indices they start at byte 4 * (2 + 3) = 20.
								Buffer.BlockCopy(bytes, 4 * (2 + indexCount), coordinates, 0, coordinateCount * 8);
								List<Vector2> points = new List<Vector2>();
								// Consecutive doubles are paired as X then Y; an odd trailing
								// double would be ignored.
								for (int j = 0; j < coordinates.Length - 1; j += 2)
								{
									Vector2 item = new Vector2(coordinates[j], coordinates[j + 1]);
									points.Add(item);
								}
								// Cycles are not stored in the binary form, so they stay as the
								// empty list from the field initializer.
								result = new TriangleMesh2
								{
									Indices = indices,
									Points = points
								};
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Point positions are the flattened group order, so the indices from PointIndexBuilder
		/// refer to that order.
		/// </summary>
		private static TriangleMesh2 BuildFromGroups(List<List<Vector2>> groups, RenderMode mode)
		{
			List<int> indices = PointIndexBuilder.BuildIndices(groups, mode).ToList();
			List<Vector2> allPoints = groups.SelectMany((List<Vector2> group) => group).ToList();
			List<Vector2> points = allPoints;
			double averageArea = AverageDoubledArea(indices, points);
			// The result holds positions within the index list, not point numbers, so the Where
			// below drops each degenerate triangle's three entries together.
			HashSet<int> excluded = FindDegenerateTriangles(indices, points, averageArea);
			indices = indices.Where((int index, int position) => !excluded.Contains(position)).ToList();
			// Points no longer used by any kept triangle.
			List<int> removed = Enumerable.Range(0, points.Count).Except(indices).ToList();
			// Each index is lowered by the number of removed points below it: with points 0 to 4
			// and point 2 removed, index 3 becomes 2 and index 4 becomes 3.
			indices = indices.Select(delegate (int index)
			{
				int value = index;
				return value - removed.Count((int removedIndex) =>
					removedIndex < value);
			}).ToList();
			points = points.Where((Vector2 point, int position) => !removed.Contains(position)).ToList<Vector2>();
			TriangleMesh2 mesh = new TriangleMesh2();
			mesh.Indices = indices;
			// When no point was dropped, the group outlines still match point positions and are
			// reused. With no triangles left, there is nothing to trace, so the full point list is
			// kept.
			if (removed.Count == 0 || indices.Count == 0)
			{
				mesh.Points = allPoints;
				mesh.Cycles = GroupCycles(groups);
			}
			else
			{
				mesh.Points = points;
				mesh.Cycles = TraceBoundaryCycles(indices);
			}
			return mesh;
		}

		private static List<int[]> TraceBoundaryCycles(List<int> indices)
		{
			return WalkCycles(BuildAdjacency(CollectBoundaryEdges(indices)));
		}

		/// <summary>
		/// An edge used by two triangles is toggled in and then out again whatever its direction,
		/// so only edges used an odd number of times remain, which are the mesh's boundary edges.
		/// Each remaining edge keeps the direction in which it was first seen.
		/// </summary>
		private static HashSet<ValueTuple<int, int>> CollectBoundaryEdges(List<int> indices)
		{
			HashSet<ValueTuple<int, int>> edges = new HashSet<ValueTuple<int, int>>();
			for (int i = 0; i < indices.Count; i += 3)
			{
				int first = indices[i];
				int second = indices[i + 1];
				int third = indices[i + 2];
				ToggleEdge(edges, first, second);
				ToggleEdge(edges, second, third);
				ToggleEdge(edges, third, first);
			}
			return edges;
		}

		/// <summary>
		/// Builds an undirected neighbour list, adding each edge to both of its end points.
		/// </summary>
		private static Dictionary<int, List<int>> BuildAdjacency(HashSet<ValueTuple<int, int>> edges)
		{
			Dictionary<int, List<int>> dictionary = new Dictionary<int, List<int>>(edges.Count * 2);
			foreach (ValueTuple<int, int> edge in edges)
			{
				List<int> startNeighbours;
				if (!dictionary.TryGetValue(edge.Item1, out startNeighbours))
				{
					startNeighbours = new List<int>(2);
					dictionary[edge.Item1] = startNeighbours;
				}
				startNeighbours.Add(edge.Item2);
				List<int> endNeighbours;
				if (!dictionary.TryGetValue(edge.Item2, out endNeighbours))
				{
					endNeighbours = new List<int>(2);
					dictionary[edge.Item2] = endNeighbours;
				}
				endNeighbours.Add(edge.Item1);
			}
			return dictionary;
		}

		/// <summary>
		/// Starting from each point that still has a neighbour, it follows the first remaining
		/// neighbour and removes each edge it uses from both ends, until it returns to the start.
		/// Because edges are consumed, each edge belongs to at most one cycle, and later starts
		/// only follow edges not yet used.
		/// </summary>
		private static List<int[]> WalkCycles(Dictionary<int, List<int>> adjacency)
		{
			List<int[]> cycles = new List<int[]>();
			foreach (int start in adjacency.Keys.ToList<int>())
			{
				List<int> neighbours = adjacency[start];
				if (neighbours.Count != 0)
				{
					List<int> cycle = new List<int>();
					cycle.Add(start);
					int current = neighbours[0];
					neighbours.RemoveAt(0);
					adjacency[current].Remove(start);
					while (current != start)
					{
						cycle.Add(current);
						int next = adjacency[current][0];
						adjacency[current].RemoveAt(0);
						adjacency[next].Remove(current);
						current = next;
					}
					// Loops of one or two points enclose no area and are dropped.
					if (cycle.Count > 2)
					{
						cycles.Add(cycle.ToArray());
					}
				}
			}
			return cycles;
		}

		private static void ToggleEdge(HashSet<ValueTuple<int, int>> edges, int from, int to)
		{
			if (edges.Contains(new ValueTuple<int, int>(to, from)))
			{
				edges.Remove(new ValueTuple<int, int>(to, from));
			}
			else if (edges.Contains(new ValueTuple<int, int>(from, to)))
			{
				edges.Remove(new ValueTuple<int, int>(from, to));
			}
			else
			{
				edges.Add(new ValueTuple<int, int>(from, to));
			}
		}

		/// <summary>
		/// Each group becomes one cycle of consecutive positions: groups of 3 and 4 points give [0,
		/// 1, 2] and [3, 4, 5, 6].
		/// </summary>
		private static List<int[]> GroupCycles(List<List<Vector2>> groups)
		{
			List<int[]> cycles = new List<int[]>();
			int offset = 0;
			for (int i = 0; i < groups.Count; i++)
			{
				cycles.Add(Enumerable.Range(offset, groups[i].Count).ToArray());
				offset += groups[i].Count;
			}
			return cycles;
		}

		/// <summary>
		/// Twice the triangle's area, unsigned, so winding order does not matter: (0,0), (1,0),
		/// (0,1) gives 1, for an area of 0.5.
		/// </summary>
		private static double DoubledTriangleArea(Vector2 a, Vector2 b, Vector2 c)
		{
			return Math.Abs(a.X * (b.Y - c.Y) + b.X * (c.Y - a.Y) + c.X * (a.Y - b.Y));
		}

		private static double AverageDoubledArea(List<int> indices, List<Vector2> points)
		{
			double total = 0.0;
			for (int i = 0; i < indices.Count - 2; i += 3)
			{
				int first = indices[i];
				int second = indices[i + 1];
				int third = indices[i + 2];
				total += DoubledTriangleArea(points[first], points[second], points[third]);
			}
			// The total is divided by the triangle count, indices.Count / 3, using integer
			// division.
			return total / (indices.Count / 3);
		}

		private static bool IsDegenerate(Vector2 a, Vector2 b, Vector2 c, double averageArea)
		{
			bool result;
			// A triangle counts as degenerate when its doubled area is under one thousandth of the
			// mesh average, or when its smallest angle is under 0.001 radians.
			if (DoubledTriangleArea(a, b, c) < averageArea * 0.001)
			{
				result = true;
			}
			else
			{
				double smallestAngle = SmallestAngle(a, b, c);
				result = (smallestAngle < 0.001);
			}
			return result;
		}

		private static double SmallestAngle(Vector2 a, Vector2 b, Vector2 c)
		{
			double sideAB = Vector2.Distance(a, b);
			double sideBC = Vector2.Distance(b, c);
			double sideCA = Vector2.Distance(c, a);
			// Uses the law of cosines for the angles at B and C, in radians.
			double angleB = Math.Acos((Math.Pow(sideAB, 2.0) + Math.Pow(sideBC, 2.0) - Math.Pow(sideCA, 2.0)) / (2.0 * sideAB * sideBC));
			double angleC = Math.Acos((Math.Pow(sideBC, 2.0) + Math.Pow(sideCA, 2.0) - Math.Pow(sideAB, 2.0)) / (2.0 * sideBC * sideCA));
			// The angle at A follows from the three angles summing to pi.
			double angleA = Math.PI - angleB - angleC;
			double smallest = new List<double>
			{
				angleB,
				angleC,
				angleA
			}.Min();
			return smallest;
		}

		private static HashSet<int> FindDegenerateTriangles(List<int> indices, List<Vector2> points, double averageArea)
		{
			HashSet<int> positions = new HashSet<int>();
			for (int i = 0; i < indices.Count - 2; i += 3)
			{
				int first = indices[i];
				int second = indices[i + 1];
				int third = indices[i + 2];
				Vector2 a = points[first];
				Vector2 b = points[second];
				Vector2 c = points[third];
				// Triangles that repeat a point are dropped without any area check.
				if (first == second || first == third || second == third || IsDegenerate(a, b, c, averageArea))
				{
					positions.Add(i);
					positions.Add(i + 1);
					positions.Add(i + 2);
				}
			}
			return positions;
		}
	}
}
