internal sealed class TextParser : IdJsonConverter<Identifier2>
{
	internal override Identifier2 ParseId(string json) => Identifier2.Parse(json);
}
