/// <summary>
/// Holds an array of Extent2D slots, created with three entries.
/// </summary>
public sealed class SlotHolder
{
    public Extent2D[] Slots = new Extent2D[3];

    public SlotHolder()
    {
    }
}
