internal sealed class NullableHlParser : ParsedValueConverter<EntityId?>
{
    /// <summary>
    /// Delegates to EntityId, so null results propagate as a null value.
    /// </summary>
    internal override EntityId? ParseValue(string val)
    {
        return EntityId.ParseNullable(val);
    }
}
