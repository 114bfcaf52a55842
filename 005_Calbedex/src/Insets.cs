/// <summary>
/// Four edge offsets declared in top, right, bottom, left order.
/// </summary>
internal sealed class Insets
{
    public double Top;
    public double Right;
    public double Bottom;
    public double Left;
}
