/// <summary>
/// A four-component point held by reference, since it is a sealed class.
/// </summary>
internal sealed class Point4D
{
    public double X;
    public double Y;
    public double Z;
    public double W;
}
