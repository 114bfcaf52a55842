/// <summary>
/// Pairs a message text with an integer code; the constructor takes text first, then code.
/// </summary>
internal struct CodedMessage
{
	public int Code;
	public string Text;

	public CodedMessage(string text, int code)
	{
		Code = code;
		Text = text;
	}
}
