/// <summary>
/// Places a named cell at Row and Column in a Rows by Columns grid, with scale and offsets.
/// </summary>
internal sealed class GridCell
{
    public string Name;
    public double Scale;
    public int Row;
    public int Column;
    public int Rows;
    public int Columns;
    public double OffsetX;
    public double OffsetY;
}
