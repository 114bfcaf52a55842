/// <summary>
/// Builds a label's display string from its text, adds a fixed suffix if marked, and encloses the
/// result between two fixed strings if wrapped.
/// </summary>
internal static class LabelFormatter
{
    /// <summary>
    /// Get the string-formated value.
    /// </summary>
    public static string FormatLabel(this LabelInfo label)
    {
        string result = label.Text + (label.IsMarked ? "FC_HasError_MarkdownBold" :  string.Empty);
        if (!label.IsWrapped)
        {
            return result;
        }

        return "FC_Error_TIf" + result + "FC_PARAM_FIND_0";
    }
}
