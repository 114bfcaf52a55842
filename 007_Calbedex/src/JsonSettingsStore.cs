/*
 * Persists ExportSettings as JSON in a companion file beside a given path. Save, Delete and Load
 * derive the same file name by swapping the path's extension for one defined in resources, so all
 * three must change together.
 */
#region

using System;

#endregion

internal sealed class JsonSettingsStore : IDataStore
{
    // We accept JSON with comments to allow users annotating
    // their data.
    private static readonly System.Text.Json.JsonSerializerOptions serializerOptions =
        new System.Text.Json.JsonSerializerOptions
        {
            ReadCommentHandling = System.Text.Json.JsonCommentHandling.Skip, AllowTrailingCommas = true,
            UnmappedMemberHandling = System.Text.Json.Serialization.JsonUnmappedMemberHandling.Skip,
            Converters = {new CfJsonConverter()}
        };

    public void Save(string path, ExportSettings settings)
    {
        // Save plug-in target configuration as a companion file
        string fileName = System.IO.Path.ChangeExtension(path, ResourceStringLoader.LookupString(1372531684));

        string serialized = System.Text.Json.JsonSerializer.Serialize(settings, serializerOptions);
        // Overwrites any existing companion file.
        System.IO.File.WriteAllText(fileName, serialized);
    }

    public void Delete(string path)
    {
        string fileName = System.IO.Path.ChangeExtension(path, ResourceStringLoader.LookupString(1372531684));

        // File.Delete does not treat a missing file as an error, but it does throw for a missing
        // directory.
        System.IO.File.Delete(fileName);
    }

    public ExportSettings Load(string path)
    {
        ExportSettings result = null;

        string fileName = System.IO.Path.ChangeExtension(path, ResourceStringLoader.LookupString(1372531684));
        // A missing file returns null, just as unreadable or invalid JSON does below, so callers
        // cannot tell these cases apart.
        if (!System.IO.File.Exists(fileName)) return null;

        try
        {
            string content = System.IO.File.ReadAllText(fileName);

            result = System.Text.Json.JsonSerializer.Deserialize<ExportSettings>(content, serializerOptions);
        }
        catch (Exception ex)
        {
            // The logged message contains the original path, the companion file name and the
            // exception.
            Logger.LogError(string.Format(ResourceStringLoader.LookupString(1372531664), path, fileName, ex), null);
            result = null;
        }

        return result;
    }
}
