/// <summary>
/// Maps RawValueKind to ValueKind for text, number and flag. Every other raw kind becomes Unknown.
/// </summary>
internal static class ValueKindMapper
{
    public static ValueKind ToValueKind(this RawValueKind kind)
    {
        switch (kind)
        {
            case RawValueKind.Text:
                return ValueKind.Text;
            case RawValueKind.Number:
                return ValueKind.Number;
            case RawValueKind.Flag:
                return ValueKind.Flag;
            default:
                return ValueKind.Unknown;
        }
    }
}
