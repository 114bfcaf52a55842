/*
 * Builds a plugin configuration from a configuration string. LoadConfig creates an empty
 * ConfigEntries and hands it to ParseRevitConfigList, logging JSON and other errors instead of
 * throwing, so callers get a config object back even when parsing fails. ParseRevitConfigData
 * turns a list of string dictionaries into VersionKey entries, and both Deserialize overloads
 * share one options object.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;

internal static partial class ConfigLoader
{
	public static IPluginConfigReader LoadConfig(string configurationResult)
	{
		var config = new ConfigEntries();

		HandleGlobalConfiguration(config, configurationResult);

		return config;
	}

	private static void HandleGlobalConfiguration(ConfigEntries plugin, string configurationResult)
	{
		try
		{
			ParseRevitConfigList(plugin, configurationResult);
		}
		catch (JsonException exception)
		{
			// Malformed JSON is logged with its own message, so this catch must stay before the
			// general Exception catch.
			Logger.crs("Error in Global Config JSON formatting.", exception);
		}
		catch (Exception exception2)
		{
			Logger.crs("Error parsing Global configuration.", exception2);
		}
	}

	private static List<VersionKey> ParseRevitConfigData(List<ComparableDictionary<string>> configResult)
	{
		var list = new List<VersionKey>();

		foreach (ComparableDictionary<string> dictionary in configResult)
		{
			// Check if the "cadVersion" key exists
			if (!dictionary.TryGetValue("cadVersion", out var cadVersion))
			{
				continue;  // Skip to the next dictionary entry if "cadVersion" is not present
			}

			// An entry is kept only if it has both keys; a missing updateRequired, or one that is
			// still not a boolean after cleanup, drops the entry silently.
			if (dictionary.TryGetValue("updateRequired", out var updateRequired))
			{
				// Quotes become spaces and are then trimmed off, so "true" or 'false' reach
				// bool.TryParse as true or false.
				updateRequired = updateRequired.Replace('"', ' ').Replace('\'', ' ').Trim();

				if (bool.TryParse(updateRequired, out var flag))
				{
					VersionKey catconfigsettings = new VersionKey(new Calbedex.Plugins.Core.Validation.VersionValidation.PluginVersion(cadVersion), flag);

					list.Add(catconfigsettings);
				}
			}
		}

		return list;
	}

	private static T Deserialize<T>(string result)
	{
		var @string = result;
		var result2 = JsonSerializer.Deserialize<T>(@string, _options);
		return result2;
	}

	private static T Deserialize<T>(JsonElement result)
	{
		var result2 = JsonSerializer.Deserialize<T>(result, _options);
		return result2;
	}

	/// <summary>
	/// Lets the JSON contain comments and trailing commas.
	/// </summary>
	private static readonly JsonSerializerOptions _options = new JsonSerializerOptions
	{
		ReadCommentHandling = JsonCommentHandling.Skip,
		AllowTrailingCommas = true
	};
}
