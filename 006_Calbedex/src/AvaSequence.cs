/// <summary>
/// Joins the moa(index) text of every segment in list order, adding a ResourceStrings.lvj separator
/// after each one; an empty list returns empty text.
/// </summary>
[global::Revision(1)]
[global::Stage(0)]
internal sealed class AvaSequence : global::System.Collections.Generic.List<Segment>
{
    public string BuildText(int index)
    {
        string text = global::System.String.Empty;

        foreach (Segment segment in this)
        {
            text += segment.moa(index) + ResourceStrings.lvj(-1597452935);
        }

        return text;
    }
}
