using System.Collections.Generic;

internal static class FaceFilter
{
    /// <summary>
    /// Groups are expanded recursively; embedded files and triangles pass without the type check,
    /// everything else only if allowedFoeTypes accepts its emitted bounds.
    /// </summary>
    public static List<LayoutElement> FlattenAndFilter(List<LayoutElement> foes, Bounds allowedFoeTypes)
    {
        LayoutElement foe = null;
        var source = new List<LayoutElement>();
        foreach (var allFoe in foes)
        {
            foe = allFoe;
            if (foe is EmbeddedFile || foe is Triangle)
            {
                source.Add(foe);
                continue;
            }
            if (foe is ShapeGroup)
            {
                var node = foe as ShapeGroup;
                source.AddRange(FlattenAndFilter(node.Children, allowedFoeTypes));
                continue;
            }
            var metadata = new Bounds();
            foe.Emit(metadata);
            if (allowedFoeTypes.Intersects(metadata))
                source.Add(foe);
        }
        return source;
    }
}
