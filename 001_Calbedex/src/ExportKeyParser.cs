/*
 * Splits a key at '@' into at most three parts.
 */
using System;

internal sealed class ExportKeyParser
{
	public static string[] SplitKey(string link)
	{
		// With a limit of 3, "a@b@c@d" gives "a", "b" and "c@d", so later '@' stay in the last
		// part.
		return link.Split(new char[]
		{
			'@'
		}, 3);
	}
}
