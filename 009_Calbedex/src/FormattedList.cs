using System.Collections.Generic;

internal sealed class FormattedList : List<Vector2D>
{
    public FormattedList(int capacity) : base(capacity)
    {
    }

    /// <summary>
    /// Every point, including the last, is followed by ".". An empty list gives an empty string.
    /// </summary>
    public string FormatAll(int precision)
    {
        var result = string.Empty;
        foreach (var point in this)
        {
            result = result + point.ToDisplayString(precision) + @".";
        }

        return result;
    }
}
