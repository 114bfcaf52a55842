using System.Collections.Generic;

internal static partial class TextJoiner
{
	/// <summary>
	/// Forwards the array to the enumerable overload, passing true for its third argument.
	/// </summary>
	public static string JoinValues(string separator, string[] values)
	{
		return JoinValues(separator, (IEnumerable<string>)values, true);
	}
}
