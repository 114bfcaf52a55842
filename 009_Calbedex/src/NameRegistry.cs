using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The upload session's record of the platform's model files, keyed by the native file id they
/// were exported from (their external id). Registering a file with a key already held replaces it.
/// </summary>
internal sealed class NameRegistry
{
    private readonly Dictionary<string, Attachment> m_items = new Dictionary<string, Attachment>();

    public void RegisterItems(IEnumerable<Attachment> items)
    {
        foreach (Attachment item in items)
        {
            string key = item?.GetExternalId();
            if (key != null)
            {
                m_items[key] = item;
            }
        }
    }

    /// <summary>The file registered for the native file id, or null when none is.</summary>
    public Attachment FindItem(string key)
    {
        if (key == null)
        {
            return null;
        }
        m_items.TryGetValue(key, out Attachment item);
        return item;
    }

    /// <summary>
    /// True when the platform file with the given master id is already held by a native file other
    /// than fileKey.
    /// </summary>
    public bool ContainsPair(string fileKey, string masterId)
    {
        return m_items.Any(pair => pair.Key != fileKey && pair.Value.GetUserSiteId()?.ToString() == masterId);
    }
}
