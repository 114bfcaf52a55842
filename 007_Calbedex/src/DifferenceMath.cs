/*
 * Builds Minkowski sums and differences of a pattern polygon swept along a path. Each path vertex
 * gets a translated copy of the pattern, neighbouring copies are stitched into quads, and
 * bcl.Union merges the quads under the NonZero rule. The Scaled variants multiply decimal
 * coordinates by 10^decimals before the work and scale the result back by the inverse. A closed
 * path also links its last vertex back to the first.
 */
using System;

internal sealed class DifferenceMath
{
	private static ContourChainList Minkowski(ContourChain pattern, ContourChain path, bool isSum, bool closed)
	{
		// First path index that receives quads: 1 for an open path, whose vertex 0 has no
		// predecessor, 0 for a closed one.
		int num = (!closed) ? 1 : 0;
		int count = pattern.Count;
		int count2 = path.Count;
		ContourChainList translated = new ContourChainList(count2);
		foreach (NodeValue item2 in path)
		{
			ContourChain chain = new ContourChain(count);
			if (isSum)
			{
				foreach (NodeValue item3 in pattern)
				{
					chain.Add(item2 + item3);
				}
			}
			else
			{
				foreach (NodeValue item4 in pattern)
				{
					chain.Add(item2 - item4);
				}
			}
			translated.Add(chain);
		}
		// Each quad joins pattern edge (num3, j) at the previous path vertex num2 to the same edge
		// at vertex i; e.g. a closed 4-vertex path with a 3-point pattern gives 4 * 3 = 12 quads.
		ContourChainList quads = new ContourChainList((count2 - num) * count);
		// For a closed path the predecessor of vertex 0 is the last vertex, closing the loop; num3
		// likewise starts at the last pattern point so each pattern edge wraps around.
		int num2 = (closed ? (count2 - 1) : 0);
		int num3 = count - 1;
		for (int i = num; i < count2; i++)
		{
			for (int j = 0; j < count; j++)
			{
				ContourChain quad = new ContourChain(4)
				{
					translated[num2][num3],
					translated[i][num3],
					translated[i][j],
					translated[num2][j]
				};
				// Quads failing this check are passed through bcl.ReversePath before being added, so every
				// quad reaches the union in one consistent form.
				if (!bcl.IsPositive(quad))
				{
					quads.Add(bcl.ReversePath(quad));
				}
				else
				{
					quads.Add(quad);
				}
				num3 = j;
			}
			num2 = i;
		}
		return quads;
	}

	public static ContourChainList ComputeSums(ContourChain pattern, ContourChain path, bool closed)
	{
		return bcl.Union(DifferenceMath.Minkowski(pattern, path, true, closed), Side.NonZero);
	}

	public static ValueList ComputeScaledSums(ItemList pattern, ItemList path, bool closed, int decimals)
	{
		// e.g. decimals 3 gives p = 1000, so 1.2345 becomes 1234.5 before ToIntPath and the
		// results are multiplied by 0.001.
		double p = Math.Pow(10.0, (double)decimals);
		return bcl.ToDecimalPaths(bcl.Union(DifferenceMath.Minkowski(bcl.ToIntPath(pattern, p), bcl.ToIntPath(path, p), true, closed), Side.NonZero), 1.0 / p);
	}

	public static ContourChainList ComputeDifferences(ContourChain pattern, ContourChain path, bool closed)
	{
		return bcl.Union(DifferenceMath.Minkowski(pattern, path, false, closed), Side.NonZero);
	}

	public static ValueList ComputeScaledDifferences(ItemList pattern, ItemList path, bool closed, int decimals)
	{
		double p = Math.Pow(10.0, (double)decimals);
		return bcl.ToDecimalPaths(bcl.Union(DifferenceMath.Minkowski(bcl.ToIntPath(pattern, p), bcl.ToIntPath(path, p), false, closed), Side.NonZero), 1.0 / p);
	}
}
