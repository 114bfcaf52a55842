/// <summary>
/// Class for converting types.
/// </summary>
internal static class IssueRecordExtensions
{
    /// <summary>
    /// The issue as one log line: its id and title.
    /// </summary>
    public static string ToSiteText(this IIssueRecord issue)
    {
        return string.Format("{0} {1}", issue.GetIssueId(), issue.GetTitle());
    }
}
