/*
 * Checks a code's shape after trimming. It must be 5 to 12 characters long and contain two table
 * strings. Its last '~' must sit at index 1 to 6, before the last '.'. It needs 1 to 3 characters
 * after that '.', and only digits between the two.
 */
using System;

internal sealed class CodeValidator
{
	public static bool IsValidCode(string e)
	{
		if (string.IsNullOrWhiteSpace(e))
		{
			return false;
		}
		string text = e.Trim();
		int length = text.Length;
		if (length < 5 || length > 12 || !text.Contains(StringTable.qlt(-1170408421)) || !text.Contains(StringTable.qlt(-1170363537)))
		{
			return false;
		}
		int num = text.LastIndexOf('~');
		int num2 = text.LastIndexOf('.');
		int num3 = length - num2 - 1;
		if (num >= num2 || Math.Abs(num - num2) < 1 || num < 1 || num > 6 || num2 > 8 || num3 < 1 || num3 > 3)
		{
			return false;
		}
		char[] array = text.Substring(num + 1, num2 - num - 1).ToCharArray();
		foreach (char c in array)
		{
			if (!char.IsDigit(c))
			{
				return false;
			}
		}
		return true;
	}
}
