/*
 * Builds file-guid and value pairs for the attribute mapping pane. BuildFileKeyValues finds the
 * selection entry for the source id and looks up that entry's value in BoxCache's property list to
 * get a property id. It then passes the CAD files' native guids to BuildKeyValues. BuildKeyValues
 * reads values from one of three places: a custom property handler, a sheet-name variant for ids
 * -5 to -2, or a per-key value dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.Dialog.Components.PropertyMapping;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal static class PropertyMappingHelper
{
    public static List<KeyValueStringString> BuildKeyValues(List<string> uniqueIds, string projectId, EntityId modelsheetSourceId, UploadControllerBase controller)
    {
        var values = new List<KeyValueStringString>();
        // In this branch the handler is searched by the NoSource id itself, once per guid; a
        // missing handler gives a null value.
        if (modelsheetSourceId.Equals(EntityId.NoSource))
        {
            uniqueIds.ForEach(c =>
            {
                PluginWeb_File fileInfo = controller.GetSession2().FindFileByGuid(c);
                PluginPropertyHandler handler = controller.GetSession2().FindCustomProperty(h => h.GetDefinitionId() == modelsheetSourceId);
                values.Add(new KeyValueStringString(c, handler?.GetFileValue(fileInfo)));
            });
            return values;
        }
        // Ids -5 through -2 are taken from the file's sheet-name variants through
        // ResolveSheetName.
        if (IsCustomMapping(modelsheetSourceId))
        {
            uniqueIds.ForEach(c =>
            {
                string sourceString = ResolveSheetName(controller.GetSession2().FindFileByGuid(c), modelsheetSourceId);
                values.Add(new KeyValueStringString(c, sourceString));
            });
            return values;
        }
        Dictionary<string, string> mappedValues = controller.GetContext().GetPropertyValues(projectId);
        uniqueIds.ForEach(c =>
        {
            string value;
            // Guids missing from the dictionary get an empty string rather than null.
            values.Add(new KeyValueStringString(c, mappedValues.TryGetValue(c, out value) ? value : string.Empty));
        });
        return values;
    }

    /// <summary>
    /// Add remaining values to Build Attribute Mapping Pane (for each CAD).
    /// </summary>
    public static List<KeyValueStringString> BuildFileKeyValues(UploadControllerBase controller, EntityId modelsheetSourceId, List<PluginWeb_File> cadFiles)
    {
        KeyValueRpc_IdString key = null;
        bool mSuccess = false;
        // If several selection entries match the source id, the last one wins.
        foreach (var i in controller.GetSession2().Selection.GetEntries().Where(x => PropertyListExtensions.ParseId(x.Key) == modelsheetSourceId))
        {
            key = new KeyValueRpc_IdString(modelsheetSourceId, i.Value);
            mSuccess = true;
        }

        if (!mSuccess)
        {
            return new List<KeyValueStringString>();
        }

        List<KeyValueRpc_IdString> properties = BoxCache.GetProperties();
        // Zero marks no match, so a cached property whose key is 0 also gives an empty result.
        EntityId uniqueId = 0;
        if (properties.Exists(x => x.Value == key?.Value))
        {
            uniqueId = properties.Find(x => x.Value == key?.Value).Key;
        }

        if (uniqueId == 0)
        {
            return new List<KeyValueStringString>();
        }

        // The selection value goes in the projectId slot, and the cached property key becomes the
        // source id.
        return BuildKeyValues(cadFiles.Select(x => x.NativeFileGuid).ToList(), key?.Value, uniqueId, controller);
    }

    public static string ResolveSheetName(PluginWeb_File file, EntityId propertySourceId)
    {
        // Without a sheet number, the name with its known extension removed is returned as is.
        string name = AppUtilities.StripKnownExtension(file.NativeCadName);
        if (file.SheetNumber == null)
        {
            return name;
        }
        int index = GetMappingPropertySideId(propertySourceId);
        // For example, id -5 picks index 3 and -2 picks index 0; NameVariants must yield more than
        // index items, or the list indexer throws.
        return NameVariants.Build(name, file.SheetNumber).ToList()[index];
    }

    private static int GetMappingPropertySideId(EntityId propertySourceIds)
    {
        long id = (long)propertySourceIds;
        // id - -5 is id + 5, so -2 gives case 3 and index 0, -3 gives 1, -4 gives 2, -5 gives 3;
        // any other id falls back to 0.
        switch (id - -5)
        {
            case 3:
                return 0;
            case 2:
                return 1;
            case 1:
                return 2;
            case 0:
                return 3;
        }
        return 0;
    }

    private static bool IsCustomMapping(EntityId propertySourceIds)
    {
        long id = (long)propertySourceIds;
        if (id >= -5 && id <= -2)
        {
            return true;
        }
        return false;
    }

    public static int GetInvalidPropertyId()
    {
        // One below the smallest CustomMappingPropertyId value, so it matches no defined member;
        // an empty enum would make Min throw.
        var v = Enum.GetValues(typeof(CustomMappingPropertyId)).Cast<int>().Min() - 1;
        return v;
    }
}
