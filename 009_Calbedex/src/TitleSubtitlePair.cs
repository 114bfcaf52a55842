/*
 * Immutable pair of a title and subtitle, set once through private setters in the constructor.
 */
using System;

internal sealed class TitleSubtitlePair 
{
    private String _title;
    private String _subtitle;

    public TitleSubtitlePair(String title, String subtitle)
    {
        SetTitle(title);
        SetSubtitle(subtitle);
    }

    public String GetTitle()
    {
        return _title;
    }

    private void SetTitle(String title)
    {
        _title = title;
    }

    public String GetSubtitle()
    {
        return _subtitle;
    }

    private void SetSubtitle(String subtitle)
    {
        _subtitle = subtitle;
    }

    public override String ToString()
    {
        // Example: title "Level 1" and subtitle "Plan" give "Level 1 -> Plan"; a null part appears
        // as empty text.
        return GetTitle() + " -> " + GetSubtitle();
    }
}
