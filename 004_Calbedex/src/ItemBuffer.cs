/// <summary>
/// A public array of three Vector2D slots, all default at first.
/// </summary>
internal sealed class ItemBuffer
{
    public Vector2D[] Slots = new Vector2D[3];
}
