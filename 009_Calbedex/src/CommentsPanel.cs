/// <summary>
/// The comments web view that the comments pane hosts.
/// </summary>
internal sealed class CommentsPanel : EntryDialogs.HostedViewControl
{
    public CommentsPanel()
        : base("Comments")
    {
    }
}
