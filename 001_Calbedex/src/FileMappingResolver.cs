/*
 * Produces a list of native file id to string value pairs for one mapped property, for upload.
 * BuildMappings finds the configured mapping for a property and translates its value to a fixed
 * property key. It then calls ResolveMappings with the file ids. ResolveMappings fills each value
 * in one of three ways: from a user input handler, from a sheet-aware bookmark name, or from
 * cached combined properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal static class FileMappingResolver
{
    public static List<KeyValueStringString> ResolveMappings(
        List<string> nativeCadIds,
        string baseDir,
        LongKey propertyId,
        UploadCoordinator manager)
    {
        var propertyValues = new List<KeyValueStringString>();

        // Special case for UserInput
        if ((long)propertyId == (long)CustomMappingPropertyId.UserInput)
        {
            // A value comes from the first handler whose property definition matches. It is null
            // when no such handler exists.
            nativeCadIds.ForEach(id =>
            {
                var pwebFile = manager.GetController().FindFileByGuid(id);
                propertyValues.Add(new KeyValueStringString
                {
                    Key = id,
                    Value = manager.GetController().FindCandidate(handler => (long)handler.PropertyDefinition() == (long)propertyId)?.GetPropertyValue(pwebFile)
                });
            });
            return propertyValues;
        }

        // Special case for SheetNumber/Name
        if (IsBookmarkGeneratingDataProperty(propertyId))
        {
            nativeCadIds.ForEach(id =>
            {
                var file = manager.GetController().FindFileByGuid(id);
                var bookmarkName = GetSheetAwareName(file, propertyId);

                propertyValues.Add(new KeyValueStringString
                {
                    Key = id,
                    Value = bookmarkName
                });
            });
            return propertyValues;
        }

        // The mapping value passed in as baseDir selects the cached property set. Ids missing from
        // it get an empty string rather than being left out, so the output always has one pair per
        // id.
        var cachedPropertyValues = manager.GetStore().GetCombinedProperties(baseDir);
        nativeCadIds.ForEach(id =>
        {
            propertyValues.Add(new KeyValueStringString
            {
                Key = id,
                Value = cachedPropertyValues.ContainsKey(id) ? cachedPropertyValues[id] : string.Empty
            });
        });

        return propertyValues;
    }

    public static List<KeyValueStringString> BuildMappings(
        UploadCoordinator manager,
        LongKey propertyId,
        List<PluginWeb_File> files)
    {
        var propertyValues = new List<KeyValueStringString>();
        var mapping = default(KeyValuePair<LongKey, string>);
        bool found = false;

        // Every matching entry overwrites the previous one, so if several mappings parse to the
        // same property, the last one wins.
        foreach (var entry in manager.GetController().Service.GetPropertyMappings().Where(id => (long)PropertyExtensions.ParseHandle(id.Key) == (long)propertyId))
        {
            mapping = new KeyValuePair<LongKey, string>(propertyId, entry.Value);
            found = true;
        }

        if (!found) { return propertyValues; }

        // The mapping's value is looked up among the fixed key values to find the property key it
        // stands for. If nothing matches, an empty list is returned.
        LongKey? mappedId = PropertyRpcMapper.GetFixedKeyValues().Find(id => id.Value == mapping.Value)?.Key;
        if (!mappedId.HasValue) { return propertyValues; }

        // The mapping value is passed as the baseDir argument, which is the key for the cached
        // property lookup.
        propertyValues = ResolveMappings(files.Select(id => id.NativeFileGuid).ToList(), mapping.Value, mappedId.Value, manager);
        return propertyValues;
    }

    /// <summary>
    /// Gets the bookmark name for the selected id
    /// </summary>
    /// <param name="file"></param>
    /// <returns></returns>
    public static string GetSheetAwareName(PluginWeb_File file, LongKey propertyId)
    {
        var viewName = AppUtilities.SanitizeFileName(AppUtilities.StripKnownSuffix(file.NativeCadName));

        // Without a sheet number, every bookmark property resolves to the plain view name.
        if (file.SheetNumber == null) { return viewName; }

        var inputIndex = GetBookmarkGeneratingDataIndex(propertyId);
        // BuildPairs must yield more entries than the chosen index; for example,
        // BookmarkNameSheetName picks index 1, the second entry, and a shorter list throws.
        return LabelFormatter.BuildPairs(viewName, file.SheetNumber).ToList()[inputIndex];
    }

    /// <summary>
    /// Returns index of the property that should appear in bookmark name.
    /// </summary>
    /// <param name="propertyId"></param>
    /// <returns></returns>
    private static int GetBookmarkGeneratingDataIndex(LongKey propertyId)
    {
        // Index order is 0 sheet number, 1 sheet name, 2 both, 3 SheetName; any other id falls
        // back to 0.
        switch (propertyId)
        {
            case LongKey.BookmarkNameSheetNumber:
                return 0;
            case LongKey.BookmarkNameSheetName:
                return 1;
            case LongKey.BookmarkNameSheetNumberAndSheetName:
                return 2;
            case LongKey.SheetName:
                return 3;
        }
        return 0;
    }

    /// <summary>
    /// Uses this method to check whether a property is a SheetNumber or SheetName property used for bookmark name mapping. 
    /// </summary>
    /// <param name="propertyId"></param>
    /// <returns></returns>
    private static bool IsBookmarkGeneratingDataProperty(LongKey propertyId)
    {
        switch (propertyId)
        {
            case LongKey.BookmarkNameSheetNumber:
            case LongKey.BookmarkNameSheetName:
            case LongKey.BookmarkNameSheetNumberAndSheetName:
            case LongKey.SheetName:
                return true;
        }
        return false;
    }

    public static int GetMinimumPropertyIndex()
    {
        // The enum must have int as its underlying type for Cast<int> to succeed. The result sits
        // one below the smallest member, so if the smallest is -3 the method returns -4.
        return Enum.GetValues(typeof(CustomMappingPropertyId)).Cast<int>().Min() - 1;
    }
}
