internal sealed class NullableHlParser : ParsedValueConverter<LongKey?>
{
    /// <summary>
    /// Delegates to LongKey, so null results propagate as a null value.
    /// </summary>
    internal override LongKey? ParseValue(string val)
    {
        return LongKey.ParseNullable(val);
    }
}
