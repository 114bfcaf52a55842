/*
 * Builds lists that pair each documentation view's native GUID with a value to show for a mapping
 * property. BuildKeyValues picks one of three sources by property id: the display value of a
 * user-input custom property, a sheet-name variant built from the file's CAD name and sheet
 * number, or a string dictionary fetched from the file store. BuildCustomMappingValues first
 * resolves a property id through the model's disciplines and the read-only property list to a
 * stored key, then passes that key and the matched value to BuildKeyValues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.Dialog.Components.PropertyMapping;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using CustomMappingPropertyId = Calbedex.Plugins.Core.Upload.Dialog.Components.PropertyMapping.CustomMappingPropertyId;

internal static class DropdownBuilder
{
    public static List<KeyValueStringString> BuildKeyValues(List<string> documentationViews, string documentationViewNativeGuid, Identifier2 propertyId, UploadPluginBase plugin)
    {
        List<KeyValueStringString> model = new List<KeyValueStringString>();
        if (propertyId.Equals((Identifier2)(long)CustomMappingPropertyId.UserInput))
        {
            documentationViews.ForEach(documentationView =>
            {
                PluginWeb_File file = plugin.UploadModel().FindFileByNativeGuid(documentationView);
                // If no custom property has this master id, the ?. gives a null value for every
                // view.
                model.Add(new KeyValueStringString(documentationView, plugin.UploadModel().FindCustomProperty(property => (long)property.GetMasterId() == (long)propertyId)?.GetDisplayValue(file)));
            });
            return model;
        }
        if (IsSheetNameProperty(propertyId))
        {
            documentationViews.ForEach(documentationView =>
            {
                model.Add(new KeyValueStringString(documentationView, GetSheetNumberedName(plugin.UploadModel().FindFileByNativeGuid(documentationView), propertyId)));
            });
            return model;
        }
        Dictionary<string, string> dependencies = plugin.FileStore().GetValues(documentationViewNativeGuid);
        // Views missing from the stored dictionary get an empty string, so the result has one
        // entry per view, in input order.
        documentationViews.ForEach(documentationView => model.Add(new KeyValueStringString(documentationView, dependencies.TryGetValue(documentationView, out string result) ? result : String.Empty)));
        return model;
    }

    public static List<KeyValueStringString> BuildCustomMappingValues(UploadPluginBase plugin, Identifier2 propertyId, List<PluginWeb_File> documentationViews)
    {
        KeyValueRpc_IdString? matchingEntry = null;
        bool found = false;
        // Each matching discipline overwrites matchingEntry, so with duplicates the last one in
        // the cloned order wins.
        foreach (KeyValuePair<string, string> discipline in plugin.UploadModel().Disciplines.CloneValues().Where(pair => (long)CollectionExtensions2.ParseKey(pair.Key) == (long)propertyId))
        {
            matchingEntry = new KeyValueRpc_IdString(propertyId, discipline.Value);
            found = true;
        }
        if (!found)
        {
            return new List<KeyValueStringString>();
        }

        List<KeyValueRpc_IdString> storedValues = UploadPropertyMapper.GetReadonlyProperties();
        Identifier2 storedKey = default;
        if (storedValues.Exists(entry => entry.Value == matchingEntry?.Value))
        {
            storedKey = storedValues.Find(entry => entry.Value == matchingEntry?.Value).Key;
        }
        // A stored key equal to default is treated the same as no match and gives an empty list.
        if (storedKey == default)
        {
            return new List<KeyValueStringString>();
        }
        // The matched discipline value, not a file GUID, becomes the key that BuildKeyValues
        // passes to the file store.
        return BuildKeyValues(documentationViews.Select(documentationView => documentationView.NativeFileGuid).ToList(), matchingEntry?.Value, storedKey, plugin);
    }

    public static string GetSheetNumberedName(PluginWeb_File file, Identifier2 propertyId)
    {
        string name = AppUtilities.StripKnownSuffix(file.NativeCadName);
        if (file.SheetNumber == null)
        {
            return name;
        }
        int index = GetVariantIndex(propertyId);
        // ToList()[index] requires BuildKeyVariants to yield more than index variants for this
        // name and sheet number.
        return KeyPairBuilder.BuildKeyVariants(name, file.SheetNumber).ToList()[index];
    }

    private static int GetVariantIndex(Identifier2 propertyId)
    {
        // NameFormat0 to NameFormat3 map to variants 0 to 3; any other id falls back to variant 0.
        switch ((CustomMappingPropertyId)(long)propertyId)
        {
            case CustomMappingPropertyId.NameFormat0:
                return 0;
            case CustomMappingPropertyId.NameFormat1:
                return 1;
            case CustomMappingPropertyId.NameFormat2:
                return 2;
            case CustomMappingPropertyId.NameFormat3:
                return 3;
        }
        return 0;
    }

    private static bool IsSheetNameProperty(Identifier2 propertyId)
    {
        // The range runs from NameFormat3 up to NameFormat0, so it holds only while NameFormat3's
        // value is not greater than NameFormat0's, and any other member with a value between them
        // also counts.
        return propertyId >= (long)CustomMappingPropertyId.NameFormat3 && propertyId <= (long)CustomMappingPropertyId.NameFormat0;
    }

    public static int GetMinimumPropertyIndex()
    {
        // Returns one below the smallest enum value, for example 4 when the values run from 5 to
        // 9; Cast<int> needs the enum's underlying type to be int.
        return Enum.GetValues(typeof(CustomMappingPropertyId)).Cast<int>().Min() - 1;
    }
}
