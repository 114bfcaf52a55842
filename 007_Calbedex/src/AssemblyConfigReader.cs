using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

/// <summary>
/// Reads the add-in's binding file: one entry per assembly name, holding the version to load and
/// the public key token (the members of 006's AssemblyData).
/// </summary>
internal static class AssemblyConfigReader
{
	public static Dictionary<string, NamedVersion> ParseBindings(string json)
	{
		Dictionary<string, NamedVersion> bindings = new Dictionary<string, NamedVersion>();
		using System.Text.Json.JsonDocument document = System.Text.Json.JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
		foreach (JsonProperty entry in document.RootElement.EnumerateObject())
		{
			string? version = entry.Value.TryGetProperty(nameof(Version), out JsonElement v) ? v.GetString() : null;
			string? token = entry.Value.TryGetProperty("PublicKeyToken", out JsonElement t) ? t.GetString() : null;
			if (version != null && Version.TryParse(version, out Version? parsed))
				bindings[entry.Name] = new NamedVersion(token ?? string.Empty, parsed);
		}
		return bindings;
	}
}

/// <summary>
/// Reads a whole text file; a missing file gives an empty string.
/// </summary>
internal static class FileTextReader
{
	public static string ReadFileText(string path)
	{
		return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
	}
}
