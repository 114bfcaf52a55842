internal sealed class HlReader : ParsedValueConverter<LongKey>
{
    internal override LongKey ParseValue(string value)
    {
        // Parsing is left to LongKey.Parse, so invalid input fails as that method fails.
        return LongKey.Parse(value);
    }
}
