/*
 * Holds six report layout values in private fields, each exposed through a get and set method
 * pair. The setters store values exactly as given with no range checks, so zero, negative or null
 * values pass through unchanged, and unset fields read as zero for numbers and null for text.
 */
using System.Security;

public sealed class ReportSettings
{
    private int maxRows;
    private int pageSize;
    private string title;
    private int columns;
    private string footer;
    private string header;

    public int GetMaxRows()
    {
        return this.maxRows;
    }

    public void SetMaxRows(int value)
    {
        this.maxRows = value;
    }

    public int GetPageSize()
    {
        return this.pageSize;
    }

    public void SetPageSize(int value)
    {
        this.pageSize = value;
    }

    public string GetTitle()
    {
        return this.title;
    }

    public void SetTitle(string value)
    {
        this.title = value;
    }

    public int GetColumns()
    {
        return this.columns;
    }

    public void SetColumns(int value)
    {
        this.columns = value;
    }

    public string GetFooter()
    {
        return this.footer;
    }

    public void SetFooter(string value)
    {
        this.footer = value;
    }

    public string GetHeader()
    {
        return this.header;
    }

    public void SetHeader(string value)
    {
        this.header = value;
    }
}
