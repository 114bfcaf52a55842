/// <summary>
/// Accepts a string only when PathUtilities finds no control character in it. Normalize returns the
/// text of a message that MessageFactory builds from it.
/// </summary>
internal sealed class StringFilter : ValidatorBase<string>
{
	private bool IsValid(string value)
	{
		return !PathUtilities.HasControlCharacter(value);
	}

	private static string Normalize(string value)
	{
		return MessageFactory.FromStringSlotSeven(value).GetText();
	}
}
