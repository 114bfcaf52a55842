internal sealed class HlReader : ParsedValueConverter<EntityId>
{
    internal override EntityId ParseValue(string value)
    {
        // Parsing is left to EntityId.Parse, so invalid input fails as that method fails.
        return EntityId.Parse(value);
    }
}
