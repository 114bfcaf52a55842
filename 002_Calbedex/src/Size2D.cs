#pragma warning disable
#nullable disable

public struct Size2D {
    public double Width;
    public double Height;
}
