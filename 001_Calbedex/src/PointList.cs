/*
 * A list of GridPoint whose ToString joins each point's text and adds a resolved separator after
 * every point, including the last.
 */
using System.Collections.Generic;

[VersionAttribute((byte)1)]
[BinaryTagAttribute((byte)0)]
internal sealed class PointList : List<GridPoint>
{
    public override string ToString()
    {
        string result = string.Empty;
        foreach (GridPoint point in this)
        {
            result = result + point.ToString() + StringResolver.Resolve(539593378);
        }
        return result;
    }
}
