/*
 * Runs polygon clipping at a fixed decimal precision on top of ClipperBase. Coordinates are
 * multiplied by a power-of-ten scale as paths are added, and multiplied by its inverse as results
 * come out. Callers first add subject paths with Write or WriteFlagged and clip paths with
 * WriteScaled, then call one TryCollect overload. That overload runs the operation, gathers the
 * output as flat closed and open chain lists or as a tree in a ValueProvider, and clears the
 * engine's solution. A failure inside the engine comes back as false, not as an exception.
 */
using System;
using System.Runtime.CompilerServices;

namespace Calbedex.Plugins.Core.Upload.Model;

[VersionAttribute(1)]
[PayloadAttribute(0)]
internal sealed class Clipper : ClipperBase
{
	private readonly double scale;

	private readonly double inverseScale;

	private readonly string precisionErrorMessage = ResourceStringLoader.LookupString(1372535088);

	public Clipper(int decimals = 2)
	{
		// Only -8 through 8 decimal places are accepted; any other value makes construction throw
		// a ClipperException.
		if (decimals < -8 || decimals > 8)
		{
			throw new ClipperException(precisionErrorMessage);
		}
		// For example, decimals 2 gives scale 100 and inverseScale 0.01, so 1.25 goes in as 125
		// and 125 comes out as 1.25. Negative decimals coarsen the grid: -1 gives scale 0.1.
		scale = Math.Pow(10.0, decimals);
		inverseScale = 1.0 / scale;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void PutRounded(ItemList v, Plane2 nt, bool reverse)
	{
		AddPath(ClipperScaling.ScaleItems(v, scale), nt, reverse);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void PutRounded(ValueList buffer, Plane2 nt, bool reverse)
	{
		AddPaths(ClipperScaling.ScaleValues(buffer, scale), nt, reverse);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void Write(ItemList v)
	{
		PutRounded(v, Plane2.Subject, reverse: false);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void WriteFlagged(ItemList v)
	{
		// Adds the path in the same subject role as Write, but passes the reverse flag through to
		// AddPath.
		PutRounded(v, Plane2.Subject, reverse: true);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void WriteScaled(ItemList v)
	{
		// Despite its name, this adds the path in the clip role rather than as a subject; every
		// overload scales its input the same way.
		PutRounded(v, Plane2.Clip, reverse: false);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void Write(ValueList buffer)
	{
		PutRounded(buffer, Plane2.Subject, reverse: false);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void WriteFlagged(ValueList buffer)
	{
		PutRounded(buffer, Plane2.Subject, reverse: true);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void WriteScaled(ValueList buffer)
	{
		PutRounded(buffer, Plane2.Clip, reverse: false);
	}

	public bool TryCollect(ClipType document, Side element, ValueList renumberedPointBuffer, ValueList removedPointBuffer)
	{
		ContourChainList closedChains = new ContourChainList(0);
		ContourChainList openChains = new ContourChainList(0);
		bool result = true;
		// Both lists are emptied first, so a false return leaves them empty rather than holding
		// stale chains.
		renumberedPointBuffer.Clear();
		removedPointBuffer.Clear();
		try
		{
			ExecuteInternal(document, element);
			BuildPaths(closedChains, openChains);
		}
		catch
		{
			result = false;
		}
		// The solution is cleared whether or not the engine threw, so each call starts from a
		// clean result state.
		ClearSolution();
		if (!result)
		{
			return false;
		}
		renumberedPointBuffer.Capacity = closedChains.Count;
		foreach (ContourChain item in closedChains)
		{
			// Closed chains go to the first list and open chains to the second, each converted
			// back to caller units by inverseScale.
			renumberedPointBuffer.Add(ClipperScaling.ScaleChain(item, inverseScale));
		}
		removedPointBuffer.Capacity = openChains.Count;
		foreach (ContourChain item2 in openChains)
		{
			removedPointBuffer.Add(ClipperScaling.ScaleChain(item2, inverseScale));
		}
		return true;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool TryCollect(ClipType document, Side element, ValueList removedPointBuffer)
	{
		// Here the caller's list receives the closed chains, while open chains are collected into
		// a temporary list and dropped.
		return TryCollect(document, element, removedPointBuffer, new ValueList(0));
	}

	public bool TryCollect(ClipType doc, Side element, ValueProvider buffer, ValueList removedPointBuffer)
	{
		buffer.Reset();
		removedPointBuffer.Clear();
		// Switches the engine to tree output before the run so that BuildTree can fill the
		// provider.
		UsingPolytree = true;
		// The provider is given the forward scale; in this overload only the open chains are
		// unscaled here.
		buffer.SetScale(scale);
		ContourChainList openChains = new ContourChainList(0);
		bool result = true;
		try
		{
			ExecuteInternal(doc, element);
			BuildTree(buffer, openChains);
		}
		catch
		{
			result = false;
		}
		ClearSolution();
		if (!result)
		{
			return false;
		}
		if (openChains.Count > 0)
		{
			removedPointBuffer.Capacity = openChains.Count;
			foreach (ContourChain item in openChains)
			{
				removedPointBuffer.Add(ClipperScaling.ScaleChain(item, inverseScale));
			}
		}
		return true;
	}

	public bool TryCollect(ClipType doc, Side element, ValueProvider buffer)
	{
		return TryCollect(doc, element, buffer, new ValueList(0));
	}
}
