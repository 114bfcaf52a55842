#pragma warning disable
#nullable disable

public struct Point2D {
    public double X;
    public double Y;
}
