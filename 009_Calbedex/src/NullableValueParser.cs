/// <summary>
/// Supplies the base converter's id parsing for nullable Identifier2 values by returning
/// Identifier2.ParseOrNull's result unchanged.
/// </summary>
internal sealed class NullableValueParser : IdJsonConverter<Identifier2?>
{
    internal override Identifier2? ParseId(string e)
    {
        return Identifier2.ParseOrNull(e);
    }
}
