/*
 * Opens the one manifest resource in this assembly whose name equals the given name or ends with a
 * dot plus it, ignoring case, so x.json finds a.b.x.json. No match or several matches throw
 * IOException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

internal static class EmbeddedResources
{
	public static Stream OpenEmbeddedResource(string spxName)
	{
		List<string> list = (from s in Assembly.GetExecutingAssembly().GetManifestResourceNames()
			where s.EndsWith("." + spxName, StringComparison.OrdinalIgnoreCase) || s.Equals(spxName, StringComparison.OrdinalIgnoreCase)
			select s).ToList();
		if (!list.Any())
		{
			throw new IOException("Failed to find an embedded file named " + spxName + ".");
		}
		if (list.Count != 1)
		{
			throw new IOException("Multiple embedded files named " + spxName + " found.");
		}
		return Assembly.GetExecutingAssembly().GetManifestResourceStream(list.FirstOrDefault());
	}
}
