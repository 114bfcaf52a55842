/*
 * Builds sort keys that order embedded numbers by value by left-padding every digit run shorter
 * than ten characters with zeros, and folds an int array into one hash.
 */
using System.Text;

internal sealed class NaturalKeys
{
	public static string ToNaturalKey(string value)
	{
		if (string.IsNullOrEmpty(value)) return value;
		StringBuilder sb = null;
		var start = 0;
		var isNumber = char.IsNumber(value[0]);
		for (var i = 1; i != value.Length; i++)
		{
			var nextIsNumber = char.IsNumber(value[i]);
			if (isNumber != nextIsNumber)
			{
				AppendRun(ref sb, value, start, i - 1, isNumber);
				start = i;
				isNumber = nextIsNumber;
			}
		}

		// No run boundary was crossed and the only run holds no digits, so the input comes back
		// unchanged; "a7b" instead becomes "a0000000007b".
		if (sb == null && !isNumber) return value;
		AppendRun(ref sb, value, start, value.Length - 1, isNumber);
		return sb.ToString();
	}

	private static void AppendRun(ref StringBuilder builder, string source, int start, int end, bool isNumber)
	{
		if (builder == null) builder = new StringBuilder(source.Length + 10);
		var length = end - start + 1;
		if (isNumber)
			if (length < 10)
				builder.Append(new string('0', 10 - length));

		builder.Append(source, start, length);
	}

	public static int ComputeHash(int[] values)
	{
		// A single element is returned as is; an empty array gives 17.
		if (values.Length == 1) return values[0];
		var hash = 17;
		foreach (var value in values) hash = hash * 23 + value;

		return hash;
	}
}
