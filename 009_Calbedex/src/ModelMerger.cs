/// <summary>
/// If either model is null, the other is returned as it is. Otherwise target's shapes, connectors
/// and frames are extended from source through AddDistinctBy, keyed by ProjectKey, GetId and
/// GetUserSiteId, and target itself is returned.
/// </summary>
internal static class ModelMerger
{
    public static SlideContent MergeModels(SlideContent target, SlideContent source)
    {
        if (target == null)
            return source;

        if (source == null)
            return target;

        CollectionExtensions3.AddDistinctBy(target.Shapes, source.Shapes, shape => shape.ProjectKey);
        CollectionExtensions3.AddDistinctBy(target.GetConnectors(), source.GetConnectors(), connector => connector.GetId());
        CollectionExtensions3.AddDistinctBy(target.Frames, source.Frames, frame => frame.GetUserSiteId());

        return target;
    }
}
