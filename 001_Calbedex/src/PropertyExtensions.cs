/*
 * Extension helpers for plugin properties and entity handles. They merge a property into a list
 * keyed by its definition master ID, and test whether several model types carry a positive
 * definition ID. They also convert an EntityId to and from a prefixed string.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal static class PropertyExtensions
{
    public static void AddOrMergeProperty(this List<PluginWeb_Property> properties,
        PluginWeb_Property sourceprop)
    {
        // Find returns only the first entry whose master ID matches, both compared as long.
        var existingProp = properties.Find((prop) =>
            (long)prop.PropertyDefinitionMasterID == (long)sourceprop.PropertyDefinitionMasterID);
        // A match is updated in place through CopySharedValues, so the list gains no second entry
        // for that ID.
        if (existingProp != null)
        {
            PluginWeb_Property.CopySharedValues(sourceprop, existingProp);
        }
        else
        {
            properties.Add(sourceprop);
        }
    }

    /// <summary>
    /// Zero or negative definition IDs count as absent.
    /// </summary>
    public static bool IsNonEmpty(this FileUploadHandler m) => (long)m.PropertyDefinition() > 0L;

    public static bool HasDefinitionId(this BoxCADProperty m) => (long)m.PropertyDefinitionMasterID > 0L;

    public static bool HasUploadDefinitionId(this PluginWeb_Property m) => (long)m.PropertyDefinitionMasterID > 0L;

    public static string ToHandleString(EntityId key) => StringResolver.Resolve(539571740) + key.ToString();

    public static EntityId ParseHandle(string handle)
    {
        // Replace strips every occurrence of the prefix, not just a leading one, before TryParse.
        if (EntityId.TryParse(handle.Replace(StringResolver.Resolve(539571740), string.Empty), out var key))
            return key;

        // A handle that fails to parse is logged and yields -1 instead of throwing.
        FileLogger.Error(StringResolver.Resolve(539571731) + handle + StringResolver.Resolve(539596560), null);
        return (EntityId)(-1L);
    }
}
