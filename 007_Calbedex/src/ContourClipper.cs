/*
 * Collects subject and clip contours and runs a clipping operation, returning the result either as
 * flat lists of closed and open contours or as a tree. The Add methods hand paths to the base
 * class tagged with a plane and an open flag, so they must be called before Execute. Each Execute
 * clears its outputs, runs the operation, builds the result, and then clears the solution state
 * whether or not an exception was thrown.
 */
using System.Runtime.CompilerServices;

[Version(1)]
[Payload(0)]
internal sealed class ContourClipper : ContourClipperBase
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void AddPath(ContourChain path, Plane2 plane, bool isOpen)
    {
        AddContour(path, plane, isOpen);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AddReusableData(PolygonBuffer buffer)
    {
        AddBuffer(buffer);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void AddPaths(ContourChainList paths, Plane2 plane, bool isOpen)
    {
        AddContours(paths, plane, isOpen);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AddSubject(ContourChainList paths)
    {
        // Subjects added here are closed; open subject paths go through AddOpenSubject, while
        // AddClip only ever adds closed paths.
        AddPaths(paths, Plane2.Subject, false);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AddOpenSubject(ContourChainList paths)
    {
        AddPaths(paths, Plane2.Subject, true);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AddClip(ContourChainList paths)
    {
        AddPaths(paths, Plane2.Clip, false);
    }

    public bool Execute(ClipType clipType, Side side, ContourChainList closedResult, ContourChainList openResult)
    {
        closedResult.Clear();
        openResult.Clear();
        try
        {
            RunOperation(clipType, side);
            BuildContours(closedResult, openResult);
        }
        catch
        {
            // An exception from either step is swallowed and shows up only as a false return.
            succeeded = false;
        }

        // ClearSolution runs after the catch, on both the success and the failure path.
        ClearSolution();
        return succeeded;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Execute(ClipType clipType, Side side, ContourChainList closedResult)
    {
        // Open results go to a new empty list that is dropped afterwards, so callers of this
        // overload never see open paths.
        return Execute(clipType, side, closedResult, new ContourChainList(0));
    }

    public bool Execute(ClipType clipType, Side side, ContourTree tree, ContourChainList openResult)
    {
        tree.Clear();
        openResult.Clear();
        // The tree flag is raised before RunOperation, and nothing in this method sets it back.
        usingTree = true;
        try
        {
            RunOperation(clipType, side);
            BuildTree(tree, openResult);
        }
        catch
        {
            succeeded = false;
        }

        ClearSolution();
        return succeeded;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Execute(ClipType clipType, Side side, ContourTree tree)
    {
        return Execute(clipType, side, tree, new ContourChainList(0));
    }
}
