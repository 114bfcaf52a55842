/// <summary>
/// Plain holder for layout options. No ranges are enforced, so negative or zero columns, rows,
/// spacing or padding are stored as given. Until a setter is called, numbers are 0 and flags are
/// false.
/// </summary>
public sealed class LayoutOptions
{
    private int columns;

    private int rows;

    private int spacing;

    private int padding;

    private bool showHeader;

    private bool showFooter;

    private bool allowResize;

    private bool allowMove;

    private bool isLocked;

    public int GetColumns()
    {
        return columns;
    }

    public void SetColumns(int value)
    {
        columns = value;
    }

    public int GetRows()
    {
        return rows;
    }

    public void SetRows(int value)
    {
        rows = value;
    }

    public int GetSpacing()
    {
        return spacing;
    }

    public void SetSpacing(int value)
    {
        spacing = value;
    }

    public int GetPadding()
    {
        return padding;
    }

    public void SetPadding(int value)
    {
        padding = value;
    }

    public bool GetShowHeader()
    {
        return showHeader;
    }

    public void SetShowHeader(bool value)
    {
        showHeader = value;
    }

    public bool GetShowFooter()
    {
        return showFooter;
    }

    public void SetShowFooter(bool value)
    {
        showFooter = value;
    }

    public bool GetAllowResize()
    {
        return allowResize;
    }

    public void SetAllowResize(bool value)
    {
        allowResize = value;
    }

    public bool GetAllowMove()
    {
        return allowMove;
    }

    public void SetAllowMove(bool value)
    {
        allowMove = value;
    }

    public bool GetIsLocked()
    {
        return isLocked;
    }

    public void SetIsLocked(bool value)
    {
        isLocked = value;
    }
}
