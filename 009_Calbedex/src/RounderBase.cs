/// <summary>
/// The clipping engine under the project's clippers: integer paths go in as subject or clip
/// (open or closed), a boolean operation runs under a fill rule, and the result is read either as
/// closed and open paths or as a tree of nested rings. The sweep is the Clipper2 package's; the
/// added paths stay for further runs, each run's result is dropped by ClearSolution.
/// </summary>
internal abstract class RounderBase : Clipper2Lib.Clipper64
{
    /// <summary>
    /// Set before a run whose result is read as a tree (ReadTree) rather than as paths (ReadPaths).
    /// </summary>
    protected bool usingTree;

    /// <summary>
    /// Whether the last run succeeded.
    /// </summary>
    protected bool runSucceeded;

    private readonly Clipper2Lib.Paths64 closedResult = new Clipper2Lib.Paths64();
    private readonly Clipper2Lib.Paths64 openResult = new Clipper2Lib.Paths64();
    private readonly Clipper2Lib.PolyTree64 treeResult = new Clipper2Lib.PolyTree64();

    protected void AddIntPath(ItemList path, PolyType polyType, bool isOpen)
    {
        AddPath(ToPath64(path), ToPathType(polyType), isOpen);
    }

    protected void AddIntPaths(JoinedItemList paths, PolyType polyType, bool isOpen)
    {
        Clipper2Lib.Paths64 converted = new Clipper2Lib.Paths64(paths.Count);
        foreach (ItemList path in paths)
        {
            converted.Add(ToPath64(path));
        }
        AddPaths(converted, ToPathType(polyType), isOpen);
    }

    /// <summary>
    /// Runs the operation on the paths added so far.
    /// </summary>
    protected void RunOperation(BooleanOp operation, FillRule fillRule)
    {
        Clipper2Lib.ClipType clipType = operation switch
        {
            BooleanOp.Intersection => Clipper2Lib.ClipType.Intersection,
            BooleanOp.Union => Clipper2Lib.ClipType.Union,
            BooleanOp.Difference => Clipper2Lib.ClipType.Difference,
            _ => Clipper2Lib.ClipType.Xor,
        };
        Clipper2Lib.FillRule rule = fillRule switch
        {
            FillRule.NonZero => Clipper2Lib.FillRule.NonZero,
            FillRule.Positive => Clipper2Lib.FillRule.Positive,
            FillRule.Negative => Clipper2Lib.FillRule.Negative,
            _ => Clipper2Lib.FillRule.EvenOdd,
        };
        runSucceeded = usingTree ? Execute(clipType, rule, treeResult, openResult) : Execute(clipType, rule, closedResult, openResult);
    }

    protected void ReadPaths(JoinedItemList closedSolution, JoinedItemList openSolution)
    {
        CopyPaths(closedResult, closedSolution);
        CopyPaths(openResult, openSolution);
    }

    protected void ReadTree(TreeNode tree, JoinedItemList openSolution)
    {
        AddChildren(treeResult, tree);
        CopyPaths(openResult, openSolution);
    }

    protected void ClearSolution()
    {
        usingTree = false;
        closedResult.Clear();
        openResult.Clear();
        treeResult.Clear();
    }

    private static void AddChildren(Clipper2Lib.PolyPath64 source, TreeNode target)
    {
        for (int i = 0; i < source.Count; i++)
        {
            Clipper2Lib.PolyPath64 child = source.Child(i);
            AddChildren(child, target.Accept(ToItemList(child.Polygon)));
        }
    }

    private static void CopyPaths(Clipper2Lib.Paths64 source, JoinedItemList target)
    {
        foreach (Clipper2Lib.Path64 path in source)
        {
            target.Add(ToItemList(path));
        }
    }

    private static Clipper2Lib.PathType ToPathType(PolyType polyType)
    {
        return polyType == PolyType.Clip ? Clipper2Lib.PathType.Clip : Clipper2Lib.PathType.Subject;
    }

    private static Clipper2Lib.Path64 ToPath64(ItemList path)
    {
        Clipper2Lib.Path64 converted = new Clipper2Lib.Path64(path.Count);
        foreach (IntPoint point in path)
        {
            converted.Add(new Clipper2Lib.Point64(point.X, point.Y));
        }
        return converted;
    }

    private static ItemList ToItemList(Clipper2Lib.Path64 path)
    {
        ItemList converted = new ItemList(path.Count);
        foreach (Clipper2Lib.Point64 point in path)
        {
            converted.Add(new IntPoint(point.X, point.Y));
        }
        return converted;
    }
}
