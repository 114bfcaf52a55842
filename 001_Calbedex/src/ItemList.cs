/*
 * List of Vector2D values; Join formats each at the given precision and puts a resolved separator
 * after every item, including the last one.
 */
#nullable enable

using System.Collections.Generic;
using System.Text;

internal sealed class ItemList : List<Vector2D>
{
    public string Join(int precision)
    {
        StringBuilder stringBuilder = new StringBuilder();
        foreach (var facet in this)
        {
            stringBuilder.Append(facet.FormatCoordinates(precision));
            stringBuilder.Append(StringResolver.Resolve(539593378));
        }
        return stringBuilder.ToString();
    }
}
