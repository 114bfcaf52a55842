/*
 * Rewrites a text file in place in a single pass over its lines. It takes the current name from
 * lines matching a first pattern. Lines matching a second pattern are altered, and a key built
 * from the current name is remembered. When a later header line names a remembered key, the header
 * and the whole block after it are prefixed.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

internal sealed class LineRewriter
{
	internal static void RewriteFile(string path)
	{
		string[] lines = File.ReadAllLines(path);
		List<string> list = new List<string>();
		HashSet<string> hashSet = new HashSet<string>();
		string currentName = null;
		bool commenting = false;
		foreach (string line in lines)
		{
			// While prefixing, every line gets the prefix, including the line that ends the block.
			if (commenting)
			{
				if (line.StartsWith(StringResolver.ResolveString(-1736912762)))
				{
					commenting = false;
				}
				list.Add(StringResolver.ResolveString(-1736963101) + line);
				continue;
			}
			Match match = Regex.Match(line, StringResolver.ResolveString(-1736963083));
			if (match.Success)
			{
				currentName = match.Groups[1].Value;
				list.Add(line);
				continue;
			}
			if (Regex.Match(line, StringResolver.ResolveString(-1736963110)).Success)
			{
				string replaced = line.Replace(StringResolver.ResolveString(-1736959251), StringResolver.ResolveString(-1736963287));
				// The key comes from the latest name seen, so only header lines later in the file
				// can match it.
				hashSet.Add(currentName + StringResolver.ResolveString(-1736964491));
				list.Add(replaced + StringResolver.ResolveString(-1736963274));
				continue;
			}
			match = Regex.Match(line, StringResolver.ResolveString(-1736963261));
			if (match.Success)
			{
				string item = match.Groups[1].Value;
				// A header naming a remembered key gets an inserted line above it and starts
				// prefixing; other headers pass through unchanged.
				if (hashSet.Contains(item))
				{
					list.Add(StringResolver.ResolveString(-1736963420));
					list.Add(StringResolver.ResolveString(-1736963101) + line);
					commenting = true;
				}
				else
				{
					list.Add(line);
				}
			}
			else
			{
				list.Add(line);
			}
		}
		File.WriteAllLines(path, list);
	}
}
