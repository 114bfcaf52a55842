/*
 * Turns a JSON string into an IPluginConfigReader, logging failures instead of throwing them. It
 * also offers helpers that deserialize with shared lenient options and that turn release-like
 * entries into version checks.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using Calbedex.Plugins.Core.Validation.VersionValidation;

/// <summary>
/// Parses configuration documents given as JSON strings.
/// </summary>
internal static partial class ConfigParser
{
	/// <summary>
	/// Shared by both Deserialize overloads: JSON comments are skipped and trailing commas are
	/// accepted.
	/// </summary>
	private static readonly JsonSerializerOptions _jsonSerializerOptions = new JsonSerializerOptions()
	{
		ReadCommentHandling = JsonCommentHandling.Skip,
		AllowTrailingCommas = true
	};

	public static IPluginConfigReader ParseConfig(string json)
	{
		var document = new ConfigDocument();
		// Errors are caught and logged inside TryFillDocument, so callers always get a document
		// back, possibly left unfilled.
		TryFillDocument(document, json);
		return document;
	}

	private static void TryFillDocument(ConfigDocument document, string json)
	{
		try
		{
			FillDocument(document, json);
		}
		catch (JsonException ex)
		{
			Logger.LogError("The configuration could not be parsed as JSON.", ex);
		}
		catch (Exception ex)
		{
			Logger.LogError("The configuration could not be read.", ex);
		}
	}

	private static List<VersionCheck> JsonToVersionList(List<PropertyBag<string>> data)
	{
		var versionList = new List<VersionCheck>();
		foreach (var entry in data)
		{
			// Entries are skipped without logging if they lack tag_name, lack body, or have a body
			// that is not a boolean.
			var success = entry.TryGetValue("tag_name", out var tagName);
			if (!success) continue;

			if (entry.TryGetValue("body", out var body))
			{
				// Blanking quotes and then trimming lets a quoted body parse: "true" becomes "
				// true ", which parses as true.
				body = body.Replace('"', ' ').Replace('\'', ' ').Trim();

				bool requiredUpdate;
				bool parseSuccess = bool.TryParse(body, out requiredUpdate);
				if (parseSuccess)
				{
					var versionCheck = new VersionCheck(new PluginVersion(tagName), requiredUpdate);
					versionList.Add(versionCheck);
				}
			}
		}

		return versionList;
	}

	private static T Deserialize<T>(string json)
	{
		return JsonSerializer.Deserialize<T>(json, _jsonSerializerOptions);
	}

	private static T Deserialize<T>(JsonElement element)
	{
		return JsonSerializer.Deserialize<T>(element, _jsonSerializerOptions);
	}
}
