/*
 * Turns a JSON configuration string into a plugin config reader. Parse returns null for blank
 * input and otherwise fills a new PluginConfigStore through DecodeVersionWithFallback. Any
 * exception there is logged and swallowed, so the caller still gets the store, possibly partly
 * filled. The helpers deserialize with one shared options object and convert production version
 * dictionaries into version keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Calbedex.Plugins.Core.Validation.VersionValidation;

static partial class JsonReader
{
    /// <summary>
    /// Shared, reused options: comments in the JSON are skipped and trailing commas are accepted.
    /// </summary>
    private static readonly JsonSerializerOptions _options = new() {
        ReadCommentHandling = JsonCommentHandling.Skip,
        AllowTrailingCommas = true
    };
    
    public static IPluginConfigReader Parse(string json) {
        if (string.IsNullOrWhiteSpace(json)) {
            return null; // No Version Set.
        }

        var rpcVersion = new PluginConfigStore();
        DeSerializeOldVersionWithFallback(rpcVersion, json);
        return rpcVersion;
    }
    
    /// <summary>
    /// System.Text.Json exceptions are caught separately from all others; both kinds are logged as
    /// fatal and neither is rethrown.
    /// </summary>
    private static void DeSerializeOldVersionWithFallback(PluginConfigStore rpcVersion, string respon) {
        System.Text.Json.JsonException systemTextJsonException = null;
        Exception newtonsoftJsonException = null;
        try {
            DecodeVersionWithFallback(rpcVersion, respon);
        } 
        catch (System.Text.Json.JsonException e) {
            systemTextJsonException = e;
            DiagnosticLogger.LogFatal("Failed to serialise version using system.text.json, using newtonsoft: Message", systemTextJsonException);
        }
        catch (Exception e) {
            newtonsoftJsonException = e;
            DiagnosticLogger.LogFatal("Unknown Exception loading version", newtonsoftJsonException);
        }
    }
    
    private static List<PluginVersionKey>
        ConvertProductionVersionToNewVersionSystem(System.Collections.Generic.List<ConfigurationList<string>> respon) {
        // Each entry needs both a "version" and an "is-supported" value. Entries missing either,
        // or whose supported value is not a boolean, become null and are filtered out. Quote
        // characters are turned into spaces and trimmed first, so 'false' becomes " false " and
        // then "false", which parses as false.
        List<PluginVersionKey> remoteVersion = respon
                       .Select(prd => {
                                   if (!prd.TryGetValue("version", out var version_string)) { return null; }

                                   if (!prd.TryGetValue("is-supported", out var supportedBoolString)) {
                                       return null;
                                   }

                                   supportedBoolString = supportedBoolString.Replace('"', ' ').Replace('\'', ' ')
                                   .Trim();
                                   
                                   if (!bool.TryParse(supportedBoolString, out var supportedBool)) {
                                       return null; 
                                   }

                                   return new PluginVersionKey(new PluginVersion(version_string), supportedBool);
                               }
                       )
                       .Where(version => version is not null)
                       .ToList();
        return remoteVersion;
    }

    private static T Deserialize<T>(string json) {
        return System.Text.Json.JsonSerializer.Deserialize<T>(json, _options);
    }

    private static T Deserialize<T>(System.Text.Json.JsonElement jo) {
        return System.Text.Json.JsonSerializer.Deserialize<T>(jo, _options);
    }
}
