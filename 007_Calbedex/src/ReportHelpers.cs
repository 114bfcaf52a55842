/*
 * Static helpers that build text reports comparing named numeric values, and fetch level-mapping
 * and dropdown data for uploads. The two Append methods test one name/value entry against title
 * blocks or other pairs. They use ValuesAreClose for the value test and plain string equality for
 * the name test, and write localized lines into the caller's StringBuilder. BuildUploadResult asks
 * the API for the level mapping of the first model file and returns non-null lists on every path.
 * The nested filter classes supply delegates that are cached in static fields on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal static class ReportHelpers
{
    /// <summary>
    /// Each title block is tested twice independently. A block whose scale is close and whose name
    /// equals the key adds two lines, and a block matching neither adds none.
    /// </summary>
    public static void AppendEntryReport(KeyValuePair<string, double> entry, List<TitleBlock> titleBlocks, StringBuilder report)
    {
        foreach (TitleBlock titleBlock in titleBlocks)
        {
            double? scale = titleBlock.GetScale();
            if (ValuesAreClose(entry.Value, scale.Value))
            {
                report.AppendLine(MessageFactory.FromStringAndStringOne(DropdownBuilder.FormatEntryLabel(entry.Key, entry.Value), DropdownBuilder.FormatEntryLabel(titleBlock.GetName(), scale.Value)).ToLocalizedText());
            }

            if (entry.Key == titleBlock.GetName())
            {
                report.AppendLine(MessageFactory.FromStringAndStringTwo(DropdownBuilder.FormatEntryLabel(entry.Key, entry.Value), DropdownBuilder.FormatEntryLabel(titleBlock.GetName(), scale.Value)).ToLocalizedText());
            }
        }
    }

    /// <summary>
    /// Runs the same two tests as AppendEntryReport, but against other pairs. If pairs contains the
    /// entry itself, both a close-value line and a same-name line are appended for it.
    /// </summary>
    public static void AppendPairReport(KeyValuePair<string, double> entry, List<KeyValuePair<string, double>> pairs, StringBuilder report)
    {
        foreach (KeyValuePair<string, double> other in pairs)
        {
            if (ValuesAreClose(entry.Value, other.Value))
            {
                report.AppendLine(MessageFactory.FromStringAndStringThree(DropdownBuilder.FormatEntryLabel(entry.Key, entry.Value), DropdownBuilder.FormatEntryLabel(other.Key, other.Value)).ToLocalizedText());
            }

            if (entry.Key == other.Key)
            {
                report.AppendLine(MessageFactory.FromStringAndStringFour(DropdownBuilder.FormatEntryLabel(entry.Key, entry.Value), DropdownBuilder.FormatEntryLabel(other.Key, other.Value)).ToLocalizedText());
            }
        }
    }

    /// <summary>
    /// The difference is rounded to five decimals and must be strictly below 0.2. For example, 1.0
    /// vs 1.15 gives 0.15 and counts as close, while 1.0 vs 1.2 rounds to 0.2 and does not.
    /// </summary>
    public static bool ValuesAreClose(double first, double second)
    {
        return Math.Round(Math.Abs(first - second), 5) < 0.2;
    }

    public static bool KeysAndValuesMatch(string firstKey, double firstValue, string secondKey, double secondValue)
    {
        // Values count as equal when their difference rounds to zero at three decimals: 0.0004
        // apart matches, 0.002 apart does not. Only then are the keys compared.
        if (Math.Round(Math.Abs(firstValue - secondValue), 3) != 0d)
        {
            return false;
        }

        return firstKey == secondKey;
    }

    public static LevelMappingItem BuildUploadResult(ICalbedexApi api, UploadController controller)
    {
        // Fallback with empty lists. It is returned unchanged when anything in the try block
        // throws, so callers get non-null lists even on failure.
        LevelMappingItem emptyResult = new LevelMappingItem();
        emptyResult.SetElevationMappings(new List<Measurement>());
        emptyResult.SetLevels(new List<TitleBlock>());
        LevelMappingItem result = emptyResult;
        try
        {
            List<PluginWeb_File> files = controller.AllFiles;
            // The delegate is created once, stored in a static field and reused on later calls.
            Func<PluginWeb_File, bool> modelFilter = FileFilters.ModelFileFilter;
            if (modelFilter == null)
            {
                modelFilter = new Func<PluginWeb_File, bool>(FileFilters.Instance.IsModelFile);
                FileFilters.ModelFileFilter = modelFilter;
            }

            // This is null when no file passes the model filter, and that null guid is still
            // passed to the API.
            string nativeFileGuid = Enumerable.FirstOrDefault<PluginWeb_File>(files, modelFilter)?.NativeFileGuid;
            LevelMappingItem mapping = api.GetLevelMapping(controller.Session.ure, nativeFileGuid);
            List<Measurement> measurements = mapping.GetElevationMappings();
            if (measurements == null)
            {
                measurements = new List<Measurement>();
            }

            mapping.SetElevationMappings(measurements);
            mapping.SetLevels(mapping.GetLevels() ?? new List<TitleBlock>());
            result = mapping;
        }
        catch (Exception ex)
        {
            Logger.LogError(ResourceStringLoader.LookupString(1372585779), ex);
            return result;
        }

        // Keeps only non-null levels whose scale has a value, caching that filter delegate on
        // first use.
        result.SetLevels(result.GetLevels() == null ? new List<TitleBlock>() : Enumerable.ToList<TitleBlock>(Enumerable.Where<TitleBlock>(result.GetLevels(), FileFilters.HasValueFilter ?? (FileFilters.HasValueFilter = new Func<TitleBlock, bool>(FileFilters.Instance.HasNumericValue)))));
        result.SetElevationMappings(result.GetElevationMappings() ?? new List<Measurement>());
        return result;
    }

    public static string FindDropdownName(ProjectDetails details, PluginWeb_File file)
    {
        PropertyEntryFilter filter = new PropertyEntryFilter();
        // Without this property the result is null. Otherwise the selected entry's Id is matched
        // against each entry's Guid, and null is also returned when no entry matches.
        PluginWeb_Property property = file.GetPropertyIfExists((EntityId)(-997L));
        if (property == null)
        {
            return null;
        }

        filter.EntryId = property.DropdownValue.SelectedEntry.Id;
        return details.GetEntries().Find(new Predicate<BoxPropertyInfo>(filter.MatchesEntryId))?.mmy;
    }

    private sealed class PropertyEntryFilter
    {
        public string EntryId;

        internal bool MatchesEntryId(BoxPropertyInfo info)
        {
            return info.Guid == EntryId;
        }
    }

    [Serializable]
    private sealed class FileFilters
    {
        public static Func<PluginWeb_File, bool> ModelFileFilter;
        public static Func<TitleBlock, bool> HasValueFilter;
        public static readonly FileFilters Instance = new FileFilters();

        internal bool IsModelFile(PluginWeb_File file)
        {
            return file.IsModel();
        }

        internal bool HasNumericValue(TitleBlock titleBlock)
        {
            if (titleBlock == null)
            {
                return false;
            }

            return titleBlock.GetScale().HasValue;
        }
    }
}
