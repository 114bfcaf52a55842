/// <summary>
/// Merges current into original through ListHelpers.MergeBy, keying records by Id, attachments by
/// user and markers by start date, then returns original. A null original returns current, and a
/// null current returns null.
/// </summary>
internal static class ListMerge
{
    public static ReportDataSource Merge(ReportDataSource original, ReportDataSource current)
    {
        if (original == null) return current;

        if (current == null) return null;

        ListHelpers.MergeBy(original.Records, current.Records, ec => ec.Id);
        ListHelpers.MergeBy(original.GetAttachments(), current.GetAttachments(), ec => ec.GetUser());

        ListHelpers.MergeBy(original.Markers, current.Markers, ec => ec.GetStartDate());

        return original;
    }
}
