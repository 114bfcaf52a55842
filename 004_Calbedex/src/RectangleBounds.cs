using System.Collections.Generic;

internal sealed class RectangleBounds
{
    public double Left;
    public double Top;
    public double Right;
    public double Bottom;
}
