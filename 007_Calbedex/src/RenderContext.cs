/*
 * Plain holder of rendering settings: labels, header and footer styles, a theme and the sheet
 * entries. Each setter stores the given reference without copying, and every field stays null
 * until it is set.
 */
using System.Collections.Generic;

internal sealed class RenderContext
{
    private Dictionary<string, string> labels;

    private DisciplineValue headerStyle;

    private DisciplineValue footerStyle;

    private DictionaryHolder theme;

    public List<SheetItem> Entries { get; set; }

    public Dictionary<string, string> GetLabels()
    {
        return labels;
    }

    public void SetLabels(Dictionary<string, string> value)
    {
        labels = value;
    }

    public DisciplineValue GetHeaderStyle()
    {
        return headerStyle;
    }

    public void SetHeaderStyle(DisciplineValue value)
    {
        headerStyle = value;
    }

    public DisciplineValue GetFooterStyle()
    {
        return footerStyle;
    }

    public void SetFooterStyle(DisciplineValue value)
    {
        footerStyle = value;
    }

    public DictionaryHolder GetTheme()
    {
        return theme;
    }

    public void SetTheme(DictionaryHolder value)
    {
        theme = value;
    }
}
