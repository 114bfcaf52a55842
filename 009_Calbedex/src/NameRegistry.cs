using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The upload session's stored file links: for each native file (by its guid) the key (master id)
/// of the platform file it overwrites, and the platform files met so far, by that key.
/// </summary>
internal sealed class NameRegistry
{
    private readonly Dictionary<string, string> m_links = new Dictionary<string, string>();
    private readonly Dictionary<string, Attachment> m_items = new Dictionary<string, Attachment>();

    public void SetEntry(string fileGuid, string key)
    {
        m_links[fileGuid] = key;
    }

    public void RemoveEntry(string fileGuid)
    {
        m_links.Remove(fileGuid);
    }

    /// <summary>
    /// Registering a platform file whose key is already held replaces it.
    /// </summary>
    public void RegisterItems(IEnumerable<Attachment> items)
    {
        foreach (Attachment item in items)
        {
            string key = item?.GetUserSiteId()?.ToString();
            if (key != null)
            {
                m_items[key] = item;
            }
        }
    }

    /// <summary>
    /// The platform file the native file is linked to, or null when it has no link or the linked
    /// file was not registered.
    /// </summary>
    public Attachment FindItem(string fileGuid)
    {
        if (fileGuid == null || !m_links.TryGetValue(fileGuid, out string key) || key == null)
        {
            return null;
        }
        m_items.TryGetValue(key, out Attachment item);
        return item;
    }

    /// <summary>
    /// True when a native file other than fileGuid is linked to the platform file with this key.
    /// </summary>
    public bool ContainsPair(string fileGuid, string key)
    {
        return m_links.Any(link => link.Key != fileGuid && link.Value == key);
    }
}
