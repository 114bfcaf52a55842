#pragma warning disable
#nullable disable

/// <summary>
/// The edges are always present. Size, scale and rotation are nullable, so null means not given and
/// is different from zero.
/// </summary>
internal sealed class CadSettings {
    public string Name;
    public string Code;
    public double Left;
    public double Top;
    public double Right;
    public double Bottom;
    public double? Width;
    public double? Height;
    public double? Depth;
    public double? Scale;
    public double? Rotation;
}
