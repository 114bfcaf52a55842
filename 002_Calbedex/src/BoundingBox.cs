#pragma warning disable
#nullable disable

internal sealed class BoundingBox {
    public double Left;
    public double Top;
    public double Right;
    public double Bottom;
}
