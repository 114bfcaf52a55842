using System;
using System.Collections.Generic;
using System.Text.Json;
using Calbedex.Plugins.Core.Validation.VersionValidation;

/// <summary>
/// Parses plugin configuration JSON into <see cref="IPluginConfig"/>.
/// </summary>
internal static partial class ConfigJsonParser
{
    #region Fields
    /// <summary>
    /// Comments in the JSON are skipped and trailing commas are accepted, so hand-edited config
    /// files still parse.
    /// </summary>
    private static readonly JsonSerializerOptions m_jsonSerializerOptions = new JsonSerializerOptions
    {
        ReadCommentHandling = JsonCommentHandling.Skip,
        AllowTrailingCommas = true
    };
    #endregion Fields

    #region Methods
    /// <summary>
    /// Parses JSON string into an instance of an object that implements <see cref="IPluginConfig"/>.
    /// </summary>
    /// <param name="p_strConfigJson"> JSON string that contains plugin config. </param>
    /// <returns>
    /// <see cref="IPluginConfig"/> object that was filled from JSON. If the JSON string is empty, then the returned object will be <see langword="null"/>.
    /// </returns>
    public static IPluginConfig? Parse(string? p_strConfigJson)
    {
        // Null, empty or whitespace-only input returns null rather than an empty config.
        if (string.IsNullOrWhiteSpace(p_strConfigJson))
            return null;

        // Parse JSON into our config object
        PluginConfigProvider config = new PluginConfigProvider();
        // Parse errors are logged inside TryFillConfig and not rethrown, so a config object is
        // returned even when filling it throws.
        TryFillConfig(config, p_strConfigJson);

        return config;
    }//Parse()

    private static void TryFillConfig(PluginConfigProvider config, string strConfigJson)
    {
        try
        {
            FillConfig(config, strConfigJson);
        }
        catch (JsonException jsonException)
        {
            FileLogger.Fatal("Failed to parse plugin config from response JSON (JSON parsing failed).", jsonException);
        }
        catch (Exception exception)
        {
            FileLogger.Fatal("Failed to parse plugin config from response JSON.", exception);
        }
    }//TryFillConfig()

    private static List<VersionFlagPair> ParseVersionFlags(List<ValueDictionary<string>> entries)
    {
        List<VersionFlagPair> result = new List<VersionFlagPair>();
        foreach (ValueDictionary<string> entry in entries)
        {
            // Entries without the version key are skipped. Entries whose flag is missing or is not
            // a boolean are dropped too.
            if (!entry.TryGetValue(StringTable.kjf(1874128034), out string version))
                continue;

            if (entry.TryGetValue(StringTable.kjf(1874127956), out string flagText))
            {
                // Quotes become spaces and are trimmed, so values like "true" or 'false' written
                // with quotes still parse.
                flagText = flagText.Replace('"', ' ').Replace('\'', ' ').Trim();
                if (bool.TryParse(flagText, out bool flag))
                {
                    VersionFlagPair pair = new VersionFlagPair(new PluginVersion(version), flag);
                    result.Add(pair);
                }
            }
        }

        return result;
    }//ParseVersionFlags()

    private static T? Deserialize<T>(string strJson)
    {
        return JsonSerializer.Deserialize<T>(strJson, m_jsonSerializerOptions);
    }//Deserialize()

    private static T? Deserialize<T>(JsonElement jsonElement)
    {
        return JsonSerializer.Deserialize<T>(jsonElement, m_jsonSerializerOptions);
    }//Deserialize()
    #endregion Methods
}//ConfigJsonParser
