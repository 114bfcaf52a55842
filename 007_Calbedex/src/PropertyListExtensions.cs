/*
 * Helpers for property lists and entity ids: merging a property into a list by master id,
 * above-zero checks on several id types, and turning an id into a prefixed string and back.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal static class PropertyListExtensions
{
    public static void AddOrMerge(this System.Collections.Generic.List<PluginWeb_Property> propList, PluginWeb_Property newProp)
    {
        // Unlike FileMapper's merge, this copies only the shared values onto an existing entry.
        PluginWeb_Property? existing = propList.Find(c => (long)c.PropertyDefinitionMasterID == (long)newProp.PropertyDefinitionMasterID);
        if (existing != null)
        {
            PluginWeb_Property.CopySharedValues(newProp, existing);
        }
        else
        {
            propList.Add(newProp);
        }
    }

    /// <summary>
    /// Tests the definition id for being above zero.
    /// </summary>
    public static bool HasPositiveCount(this PluginPropertyHandler filter)
    {
        return (long)filter.GetDefinitionId() > 0L;
    }

    public static bool HasPositiveId<T>(this T entity) where T : IUserHolder
    {
        return (long)entity.GetUser() > 0L;
    }

    public static bool HasPositiveMasterId(this PluginWeb_Property p)
    {
        return (long)p.PropertyDefinitionMasterID > 0L;
    }

    public static string ToIdString(EntityId fileTemplateId)
    {
        return ResourceStringLoader.LookupString(1372577461) + fileTemplateId;
    }

    /// <summary>
    /// Removes every occurrence of the prefix added by ToIdString, then parses the rest; on failure
    /// it logs and returns -1. A null input throws at Replace.
    /// </summary>
    public static EntityId ParseId(string selectedValue)
    {
        EntityId result;
        if (EntityId.TryParse(selectedValue.Replace(ResourceStringLoader.LookupString(1372577461), string.Empty), out result))
        {
            return result;
        }

        Logger.LogDebug(ResourceStringLoader.LookupString(1372577468) + selectedValue + ResourceStringLoader.LookupString(1372524745));
        return (EntityId)(-1L);
    }
}
