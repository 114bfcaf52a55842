/// <summary>
/// Holds a fixed array of three Size2D slots, allocated when the holder is created.
/// </summary>
public sealed class ItemSlotHolder
{
	public Size2D[] Slots = new Size2D[3];
}
