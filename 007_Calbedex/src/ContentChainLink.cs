/*
 * Serves text from a cache file named after an environment. When that file is missing or blank, it
 * refills the file from a linked next record and reads it again. Append links only a record that
 * has no next of its own, and the next record's ReadContent may itself refill from further down
 * the chain.
 */
using System;
using System.IO;

internal sealed class ContentChainLink : IRecord
{
    private readonly string _cachePath;
    private IRecord _next;

    public ContentChainLink(Calbedex.Plugins.Core.RPC.Environment environment)
    {
        // The lower-cased environment name plus a fixed resource suffix gives one cache file per
        // environment in the data subfolder.
        string fileName = environment.ToString().ToLowerInvariant() + ResourceStringLoader.LookupString(1372528532);
        _cachePath = Path.Combine(AppUtilities.GetDataSubFolder(), fileName);
    }

    public string ReadContent()
    {
        if (!File.Exists(_cachePath) || string.IsNullOrWhiteSpace(File.ReadAllText(_cachePath)))
        {
            if (_next != null)
            {
                Logger.LogWarning(ResourceStringLoader.LookupString(1372528498) + _cachePath + ResourceStringLoader.LookupString(1372528437), null);
                // A failed write is only logged, and the second read below decides what is
                // returned.
                CopyFrom(_next);
            }
            else
            {
                Logger.LogWarning(ResourceStringLoader.LookupString(1372528498) + _cachePath + ResourceStringLoader.LookupString(1372527539), null);
                return null;
            }
        }
        // The file is read again after a possible refill. A file that is still missing returns null.
        if (!File.Exists(_cachePath))
        {
            return null;
        }
        string content = File.ReadAllText(_cachePath);
        if (string.IsNullOrWhiteSpace(content))
        {
            Logger.LogWarning(ResourceStringLoader.LookupString(1372528405), null);
            return null;
        }
        return content;
    }

    public IRecord Append(IRecord next)
    {
        if (next.HasNext())
        {
            Logger.LogWarning(ResourceStringLoader.LookupString(1372528580), null);
            // On refusal it returns null rather than this, and any existing link stays as it was.
            return null;
        }
        _next = next;
        return this;
    }

    public bool HasNext()
    {
        return _next != null;
    }

    private void CopyFrom(IRecord source)
    {
        try
        {
            File.WriteAllText(_cachePath, source.ReadContent());
        }
        catch (Exception ex)
        {
            Logger.LogWarning(ResourceStringLoader.LookupString(1372528347), ex);
        }
    }
}
