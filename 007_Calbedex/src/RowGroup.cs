/*
 * Holds a row range and two BoundsRect lists, both starting empty.
 */
using System.Collections.Generic;

internal sealed class RowGroup
{
    public int startRow;
    public int endRow;
    public List<BoundsRect> leftItems = new List<BoundsRect>();
    public List<BoundsRect> rightItems = new List<BoundsRect>();
}
