/*
 * Collects subject and clip paths into inherited state, then runs a boolean operation over them.
 * The Apply methods only forward to base-class adders: ApplyDefault adds closed subject paths,
 * ApplyDefaultAndReset adds open subject paths, and ApplyFlagged adds closed clip paths. Execute
 * empties the outputs it is given, runs the operation, and reads the results into flat lists or a
 * tree. It then calls ClearSolution. An exception thrown during the run is swallowed and reported
 * as a false return.
 */
using System.Runtime.CompilerServices;

internal sealed class PolygonClipper : RounderBase
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void ApplyChange(ItemList path, PolyType polyType, bool isOpen)
    {
        AddIntPath(path, polyType, isOpen);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void ApplyBatch(BatchCollector batch)
    {
        dcl(batch);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void ApplyTo(JoinedItemList paths, PolyType polyType, bool isOpen)
    {
        AddIntPaths(paths, polyType, isOpen);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void ApplyDefault(JoinedItemList paths)
    {
        ApplyTo(paths, PolyType.Subject, false);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void ApplyDefaultAndReset(JoinedItemList paths)
    {
        ApplyTo(paths, PolyType.Subject, true);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void ApplyFlagged(JoinedItemList paths)
    {
        ApplyTo(paths, PolyType.Clip, false);
    }

    public bool Execute(BooleanOp operation, FillRule fillRule, JoinedItemList solution, JoinedItemList openSolution)
    {
        // Both outputs are emptied first, so their earlier contents never survive a call.
        solution.Clear();
        openSolution.Clear();
        try
        {
            RunOperation(operation, fillRule);
            ReadPaths(solution, openSolution);
        }
        catch
        {
            // Every exception type is caught here, so the return value is the only sign of
            // failure.
            runSucceeded = false;
        }
        // Runs after the try block whether it succeeded or failed.
        ClearSolution();
        return runSucceeded;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Execute(BooleanOp operation, FillRule fillRule, JoinedItemList solution)
    {
        // Open results go into a throwaway list and are dropped.
        return Execute(operation, fillRule, solution, new JoinedItemList(0));
    }

    public bool Execute(BooleanOp operation, FillRule fillRule, TreeNode tree, JoinedItemList openSolution)
    {
        tree.ClearChildren();
        openSolution.Clear();
        // Only this overload sets the flag, and this class never resets it.
        usingTree = true;
        try
        {
            RunOperation(operation, fillRule);
            ReadTree(tree, openSolution);
        }
        catch
        {
            runSucceeded = false;
        }
        ClearSolution();
        return runSucceeded;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Execute(BooleanOp operation, FillRule fillRule, TreeNode tree)
    {
        return Execute(operation, fillRule, tree, new JoinedItemList(0));
    }
}
