/// <summary>
/// Holds a three-element Point2D array, created with each instance.
/// </summary>
public sealed class SlotHolder2
{
    public Point2D[] Slots = new Point2D[3];
}
