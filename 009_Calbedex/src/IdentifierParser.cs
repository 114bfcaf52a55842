/// <summary>
/// A page's file id (an Identifier, sent as its GUID text, as ValueKindJsonConverter reads it for
/// System.Text.Json); text that TryParse rejects fails the conversion.
/// </summary>
internal sealed class IdentifierParser : IdJsonConverter<Identifier>
{
	internal override Identifier ParseId(string value) => Identifier.TryParse(value, out Identifier id) ? id : throw new System.ArgumentException(value);
}
