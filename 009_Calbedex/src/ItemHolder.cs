/// <summary>
/// Holds exactly three Vector2D3 slots, which start at their default values.
/// </summary>
public sealed class ItemHolder
{
	public Vector2D3[] Items = new Vector2D3[3];
}
