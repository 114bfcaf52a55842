/*
 * Holds an enabled flag, a list of file nodes and a list of property values, and serves them
 * through the IItemCollector members. GetItems returns the node list, HasChanges returns the flag,
 * and GetFields returns the values cast to IProjectSettings.
 */
using System.Collections.Generic;
using System.Linq;

public sealed class FilterState : IItemCollector
{
    private bool enabled;

    private List<IFileNode> fileNodes;

    private List<BoxPropertyValue> propertyValues;

    public bool GetEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    public List<IFileNode> GetBoms()
    {
        return fileNodes;
    }

    public void SetBoms(List<IFileNode> value)
    {
        fileNodes = value;
    }

    public List<BoxPropertyValue> GetZhs()
    {
        return propertyValues;
    }

    public void SetZhs(List<BoxPropertyValue> value)
    {
        propertyValues = value;
    }

    public List<IFileNode> GetItems()
    {
        return GetBoms();
    }

    public int CountItems(EntityId id)
    {
        // Returns the sort order of the first node whose GetUser equals id, or -1 when none
        // matches. The matched node must be a DocumentInfo or the cast throws, and SetBoms must
        // have been called first.
        KeyMatcher matcher = new KeyMatcher();
        matcher.Key = id;
        return ((DocumentInfo)(from node in GetBoms()
                where matcher.MatchesKey(node)
                select node).FirstOrDefault())?.GetSortOrder() ?? (-1);
    }

    public bool HasChanges()
    {
        return GetEnabled();
    }

    public List<IProjectSettings> GetFields()
    {
        return GetZhs().Cast<IProjectSettings>().ToList();
    }

    private sealed class KeyMatcher
    {
        public EntityId Key;

        internal bool MatchesKey(IFileNode node)
        {
            return node.GetUser() == Key;
        }
    }
}
