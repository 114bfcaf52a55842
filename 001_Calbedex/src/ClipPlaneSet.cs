/// <summary>
/// Holds a public array of exactly three VectorD slots, created with the instance.
/// </summary>
public sealed class ClipPlaneSet
{
    public VectorD[] slots = new VectorD[3];
}
