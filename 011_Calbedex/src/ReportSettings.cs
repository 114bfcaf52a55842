/// <summary>
/// Report options: title, subtitle, header, footer and image flags, the footer text and a template
/// name.
/// </summary>
public sealed class ReportSettings
{
    public string ReportTitle;
    public string ReportSubtitle;
    public bool IncludeHeader;
    public bool IncludeFooter;
    public bool IncludeImages;
    public string FooterText;
    public string TemplateName;
}
