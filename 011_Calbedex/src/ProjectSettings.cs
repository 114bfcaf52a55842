/// <summary>
/// Project placement values: code, label, X and Y offset, scale and rotation, plus nullable minimum
/// and maximum width and height and a maximum depth.
/// </summary>
internal sealed class ProjectSettings
{
    public string Code;
    public string Label;
    public double OffsetX;
    public double OffsetY;
    public double Scale;
    public double Rotation;
    public double? MinWidth;
    public double? MaxWidth;
    public double? MinHeight;
    public double? MaxHeight;
    public double? MaxDepth;
}
