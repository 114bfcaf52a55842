/*
 * Turns the text of a plugin's manifest.json into an IPluginConfig. ParseDocument returns null for
 * null or whitespace text, otherwise creates a PluginSettings and hands it to ParseManifest, which
 * fills it through ParseContentFromManifest and logs parse failures as fatal instead of letting
 * them propagate. DistillProductIntoObjects and the SafeReadJson helpers share the lenient
 * Options.
 */
using Calbedex.Plugins.Core.Validation.VersionValidation;
using System;
using System.Collections.Generic;
using System.Text.Json;

internal static partial class JsonSettingsParser
{
    /// <summary>
    /// Manifests may contain comments and trailing commas without failing deserialization.
    /// </summary>
    private static readonly JsonSerializerOptions Options = new()
    {
        ReadCommentHandling = JsonCommentHandling.Skip,
        AllowTrailingCommas = true,
    };
    
    /// <summary>
    ///     Parses the plugin's manifest.json file.
    /// </summary>
    /// <returns>Returns null if the content is empty</returns>
    public static IPluginConfig? ParseDocument(string? manifestContent)
    {
        if (string.IsNullOrWhiteSpace(manifestContent))
            return null;

        PluginSettings manifest = new PluginSettings();
        ParseManifest(manifest, manifestContent);

        return manifest;
    }

    private static void ParseManifest(PluginSettings output, string manifestToParse)
    {
        try
        {
            ParseContentFromManifest(output, manifestToParse);
        }
        catch (JsonException ex)
        {
            // This clause must stay before the general catch so that malformed JSON gets its own
            // message.
            Logger.LogFatal("Malformed manifest.json file!", ex);
        }
        catch (Exception ex)
        {
            Logger.LogFatal("Failed to parse manifest.json file!", ex);
        }
    }
    /// <summary>
    /// Entries without a "Name" or a "Supported" key, or whose Supported value is not a boolean,
    /// are skipped. The output keeps the input order.
    /// </summary>
    private static List<PluginVersionKey> DistillProductIntoObjects(List<CaseInsensitiveDictionary<string>> jObjectsFromJsonArray)
    {
        List<PluginVersionKey> result = new();
        foreach (CaseInsensitiveDictionary<string> productStatus in jObjectsFromJsonArray)
        {
            if (!productStatus.TryGetValue("Name", out string? tempProductName)) continue;

            if (!productStatus.TryGetValue("Supported", out string? tempSupported)) continue;

            // Quotes become spaces and are then trimmed. For example "\"true\"" becomes "true" and
            // "'False'" becomes "False", and both parse because bool.TryParse ignores case. "yes"
            // fails and the entry is skipped.
            tempSupported = tempSupported.Replace('"', ' ').Replace('\'', ' ').Trim();

            if (!bool.TryParse(tempSupported, out bool boolSupported))
            {
                continue;
            }

            PluginVersionKey productResult = new PluginVersionKey(
                new PluginVersion(tempProductName),
                boolSupported);

            result.Add(productResult);
        }

        return result;
    }

    /// <exception cref="JsonException"></exception>
    private static T? SafeReadJson<T>(string jsonString)
    {
        // Returns null when the JSON text is the literal null.
        return JsonSerializer.Deserialize<T>(jsonString, Options);
    }

    /// <exception cref="JsonException"></exception>
    private static T? SafeReadJson<T>(JsonElement jsonElement)
    {
        return JsonSerializer.Deserialize<T>(jsonElement, Options);
    }
}
