/// <summary>
/// Parses an <see cref="EntityId"/> from its string form.
/// </summary>
internal sealed class StringParser : ParsingJsonConverter<EntityId>
{
	#region internal interface

	/// <summary>
	/// Delegates entirely to EntityId.Parse; empty or malformed input gets whatever that method
	/// does with it.
	/// </summary>
	internal override EntityId Parse(string index)
	{
		return EntityId.Parse(index);
	}

	#endregion
}
