/// <summary>
/// JSON converter that turns strings into nullable EntityId values through EntityId.ParseNullable.
/// </summary>
internal sealed class NullableIdParser : ParsingJsonConverter<EntityId?>
{
	internal override EntityId? Parse(string value)
	{
		return EntityId.ParseNullable(value);
	}
}
