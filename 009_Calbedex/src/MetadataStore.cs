using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

/// <summary>
/// Keeps the identity of each local model file (platform id, project, name, discipline, hash and
/// the projects that link it) in a small file beside it: the model's path plus ".identity".
/// </summary>
internal sealed class MetadataStore : ISettingsStore
{
    private static string GetStorePath(string key)
    {
        return key + ".identity";
    }

    /// <summary>
    /// Null when the file has no identity stored.
    /// </summary>
    public ModelIdentity GetSetting(string key)
    {
        string path = GetStorePath(key);
        if (!File.Exists(path))
        {
            return null;
        }
        JObject stored = JObject.Parse(File.ReadAllText(path));
        Identifier.TryParse((string)stored["FileId"], out Identifier fileId);
        return new ModelIdentity
        {
            FileId = fileId,
            NativeId = (string)stored["NativeId"],
            Name = (string)stored["Name"],
            DisciplineId = (long?)stored["DisciplineId"] ?? 0,
            Hash = (string)stored["Hash"],
            LinkedModelGuids = stored["LinkedModelGuids"]?.ToObject<List<string>>() ?? new List<string>()
        };
    }

    public void SetSetting(string key, ModelIdentity value)
    {
        JObject stored = new JObject
        {
            ["FileId"] = value.FileId.ToString(),
            ["NativeId"] = value.NativeId,
            ["Name"] = value.Name,
            ["DisciplineId"] = value.DisciplineId,
            ["Hash"] = value.Hash,
            ["LinkedModelGuids"] = new JArray(value.LinkedModelGuids ?? new List<string>())
        };
        File.WriteAllText(GetStorePath(key), stored.ToString());
    }

    public void RemoveSetting(string key)
    {
        File.Delete(GetStorePath(key));
    }
}
