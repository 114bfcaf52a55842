/*
 * Stores a key in a file per environment inside the settings folder. Once Merge has supplied a
 * fallback token, GetKey rewrites that file from the fallback whenever the file is missing or
 * blank, and then reads it.
 */
using System.IO;

/// <summary>
/// A key stored in a file per environment, that can be restored from a fallback token.
/// </summary>
internal sealed class EnvironmentConfigFile : ICloneToken
{
    private readonly string _filePath;
    private ICloneToken _fallback;

    public EnvironmentConfigFile(Calbedex.Plugins.Core.RPC.Environment environment)
    {
        // An environment that prints as Test maps to test.key.
        string fileName = environment.ToString().ToLowerInvariant() + ".key";
        _filePath = Path.Combine(FilenameIllegalLetters.GetSettingsFolder(), fileName);
    }

    public string GetKey()
    {
        if (!File.Exists(_filePath) || string.IsNullOrWhiteSpace(File.ReadAllText(_filePath)))
        {
            Logger.LogWarning("The file " + _filePath + " is missing or empty.", null);
            if (_fallback != null)
            {
                CopyFrom(_fallback);
            }
        }

        // If the file is still absent here, for example because there is no fallback or the write
        // failed, ReadAllText throws; a blank key is only logged and then returned.
        string key = File.ReadAllText(_filePath);
        if (string.IsNullOrWhiteSpace(key))
        {
            Logger.LogWarning("The key file is empty.", null);
        }

        return key;
    }

    public ICloneToken Merge(ICloneToken fallback)
    {
        if (fallback.IsEmpty())
        {
            Logger.LogWarning("The fallback token is empty.", null);
            // An empty fallback is rejected, and any previously merged fallback stays in place.
            return null;
        }

        _fallback = fallback;
        return this;
    }

    public bool IsEmpty()
    {
        return _fallback != null;
    }

    private void CopyFrom(ICloneToken source)
    {
        try
        {
            File.WriteAllText(_filePath, source.GetKey());
        }
        catch (System.Exception ex)
        {
            Logger.LogWarning("The key file could not be written.", ex);
        }
    }
}
