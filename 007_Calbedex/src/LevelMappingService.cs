/*
 * Builds level mappings from linked items and gives each mapping a dropdown of levels. It reports
 * how the chosen levels add new ones, and gives each linked item of a file a level by elevation. A
 * static dictionary keyed by level code caches levels: CacheEntries refills it from a list, and
 * AssignLevel adds a model level for any item with no close match. For a View, MapFileLevels and
 * FindCalbedexLevel pick the item whose uti list holds the native file's Guid. For a Drawing, they
 * pick items by Guids from the native file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed partial class LevelMappingService : ILevelMappingBuilder
{
    /// <summary>
    /// Shared by every instance and call; entries stay until CacheEntries clears them.
    /// </summary>
    private static readonly Dictionary<string, TitleBlock> entryCache = new Dictionary<string, TitleBlock>();

    private static Dictionary<string, TitleBlock> GetEntryCache()
    {
        return entryCache;
    }

    /// <summary>
    /// Wraps each item in a mapping, keeping the order, then fills every mapping's dropdown from
    /// the same levels list.
    /// </summary>
    public List<PluginWeb_LevelMapping> BuildMappings(List<LinkedItem> items, List<TitleBlock> levels)
    {
        List<PluginWeb_LevelMapping> mappings = items.Select(item => new PluginWeb_LevelMapping(item)).ToList();
        foreach (PluginWeb_LevelMapping mapping in mappings)
        {
            ConfigureLevelDropdown(mapping, levels);
        }
        return mappings;
    }

    /// <summary>
    /// Any failure is logged with the mapping's name, elevation and selected level and swallowed,
    /// so one bad mapping leaves the others configured; a failed mapping keeps its previous
    /// CalbedexLevels.
    /// </summary>
    private static void ConfigureLevelDropdown(PluginWeb_LevelMapping mapping, List<TitleBlock> levels)
    {
        try
        {
            if (mapping == null)
            {
                return;
            }
            BoxPropertyDropdown dropdown = DropdownBuilder.CreateDropdownFromLevels(levels);
            // Keep and New Level go to the top, with Keep first because each Insert at 0 pushes
            // the earlier entry down. A mapping chosen for export defaults to Keep, and any other
            // to New Level.
            if (!mapping.IsMappedInitially)
            {
                dropdown.Entries.Insert(0, LevelMappingSync.CreateNewLevelEntry());
                dropdown.Entries.Insert(0, LevelMappingSync.CreateKeepEntry());
                dropdown.SelectedEntry = !mapping.IsChosenForExport ? LevelMappingSync.CreateNewLevelEntry() : LevelMappingSync.CreateKeepEntry();
                // Under a Keep selection, BuildReport later reports and records the level under
                // this name.
                mapping.NewLevelName = mapping.SelectedCalbedexLevel?.GetName();
            }
            // An entry whose Id equals the selected level's code replaces the default; with no
            // matching entry, the default set above stays.
            dropdown.SelectedEntry = dropdown.Entries.Find(entry => entry.Id == mapping.SelectedCalbedexLevel?.GetCode()) ?? dropdown.SelectedEntry;
            mapping.CalbedexLevels = dropdown;
        }
        catch (Exception ex)
        {
            Logger.LogError(string.Format(ResourceStringLoader.LookupString(1372553740), mapping?.Name, mapping?.Elevation, mapping?.SelectedCalbedexLevel?.GetName()), ex);
        }
    }

    /// <summary>
    /// Skips mappings set to New Level. A Keep selection is reported against the existing levels
    /// and against the newLevels gathered so far, then added to newLevels in place, so later Keep
    /// mappings are checked against it too. Any other selection whose Id matches no level's code
    /// adds one message line.
    /// </summary>
    public StringBuilder BuildReport(List<PluginWeb_LevelMapping> mappings, List<TitleBlock> levels, List<KeyValuePair<string, double>> newLevels)
    {
        StringBuilder report = new StringBuilder();
        // Selections are compared by Key, not by reference.
        foreach (PluginWeb_LevelMapping mapping in mappings.Where(m => m.CalbedexLevels.SelectedEntry.Key != LevelMappingSync.CreateNewLevelEntry().Key))
        {
            if (mapping.CalbedexLevels.SelectedEntry.Key == LevelMappingSync.CreateKeepEntry().Key)
            {
                KeyValuePair<string, double> entry = new KeyValuePair<string, double>(mapping.NewLevelName, mapping.Elevation);
                ReportHelpers.AppendEntryReport(entry, levels, report);
                ReportHelpers.AppendPairReport(entry, newLevels, report);
                newLevels.Add(new KeyValuePair<string, double>(mapping.NewLevelName, mapping.Elevation));
            }
            else if (!levels.Exists(level => level.GetCode() == mapping.CalbedexLevels.SelectedEntry.Id))
            {
                report.AppendLine(MessageFactory.FromStringTwo(mapping.CalbedexLevels.SelectedEntry.DisplayValue).ToLocalizedText());
            }
        }
        return report;
    }

    /// <summary>
    /// Only View and Drawing files are handled. Every other type returns without changes. Each item
    /// found gets AssignLevel and is then passed to ewc with rules.nbz.
    /// </summary>
    public static void MapFileLevels(ExportReport2 report, AssetRuleModel rules, PluginWeb_File file, List<TitleBlock> levels, List<Measurement> measurements, List<LinkedItem> items)
    {
        ProjectDetails nativeFile = report.FindItemByGuid(file.NativeFileGuid);
        ViewFileType fileType = file.FileAssetType;
        if (fileType == ViewFileType.View)
        {
            // A null candidate or a null uti list counts as no match; a null result is ignored by
            // AssignLevel.
            LinkedItem item = items.Find(candidate => candidate?.uti?.Exists(uti => uti == nativeFile.Guid) ?? false);
            AssignLevel(rules, item, levels, measurements);
            ewc(rules.nbz, item);
            return;
        }
        if (fileType != ViewFileType.Drawing)
        {
            return;
        }
        foreach (BoxPropertyInfo element in nativeFile.GetEntries())
        {
            LinkedItem item = items.Find(candidate => candidate.Guid == element.mmy);
            AssignLevel(rules, item, levels, measurements);
            ewc(rules.nbz, item);
        }
    }

    private static void AssignLevel(AssetRuleModel rules, LinkedItem item, List<TitleBlock> levels, List<Measurement> measurements)
    {
        // Items that already have a Resource keep their current level.
        if (item == null || item.Resource != null)
        {
            return;
        }
        // The location becomes null when FindClosestLevel finds nothing close.
        item.SetLocation(FindClosestLevel(item, levels, measurements)?.GetCode());
        if (item.GetLocation() != null)
        {
            item.SetIsVisible(true);
            return;
        }
        // With no close level, a model level is built from the item's own name, elevation and Guid
        // and cached under that Guid. It becomes the item's location, so GetCachedEntry can find
        // it later.
        item.SetIsVisible(false);
        // Items whose Guid is among the rule tags are locked; all others are unlocked and enabled.
        if (rules.GetTagsCopy().Contains(item.Guid))
        {
            item.SetIsLocked(true);
        }
        else
        {
            item.SetIsLocked(false);
            item.SetIsEnabled(true);
        }
        TitleBlock level = new TitleBlock();
        level.SetName(item.Name);
        level.SetScale(item.GetElevation());
        level.SetCode(item.Guid);
        level.SetRevision(null);
        level.SetAuthor(null);
        level.SetOwner(Calbedex.Plugins.Core.Client.Bim.Models.LevelUserType.Model);
        SetCachedEntry(level.GetCode(), level);
        item.SetLocation(level.GetCode());
        // Unlike an item matched to an existing level, the item stays hidden.
        item.SetIsVisible(false);
    }

    /// <summary>
    /// Finds the same item as MapFileLevels for a View. For a Drawing, it uses the Guid that
    /// FindDropdownName gives for the file, and any other type returns null.
    /// </summary>
    public static LinkedItem FindCalbedexLevel(ExportReport2 report, PluginWeb_File file, List<LinkedItem> items)
    {
        ProjectDetails nativeFile = report.FindItemByGuid(file.NativeFileGuid);
        ViewFileType fileType = file.FileAssetType;
        if (fileType == ViewFileType.View)
        {
            return items.Find(candidate => candidate?.uti?.Exists(uti => uti == nativeFile.Guid) ?? false);
        }
        if (fileType == ViewFileType.Drawing)
        {
            string levelGuid = ReportHelpers.FindDropdownName(nativeFile, file);
            return items.Find(candidate => candidate.Guid == levelGuid);
        }
        return null;
    }

    private static TitleBlock FindClosestLevel(LinkedItem item, List<TitleBlock> levels, List<Measurement> measurements)
    {
        // First pass: the measurement whose amount is nearest the item's elevation, and closer
        // than 0.01, gives its unit as the code to look for.
        string closestCode = string.Empty;
        double closestMeasurement = 0.01;
        foreach (Measurement measurement in measurements)
        {
            if (Math.Abs(measurement.GetAmount() - item.GetElevation()) < closestMeasurement)
            {
                closestMeasurement = Math.Abs(measurement.GetAmount() - item.GetElevation());
                closestCode = measurement.GetUnit();
            }
        }

        // Second pass over levels in order: a level with that code wins at once, otherwise the
        // level whose scale is nearest the elevation within 0.2 is kept. For elevation 10.0 and
        // scales 9.9 then 10.15, 9.9 is kept at 0.1 and 10.15 loses at 0.15; ties keep the earlier
        // level.
        double closestDistance = 0.2;
        double elevation = item.GetElevation();
        TitleBlock match = null;
        foreach (TitleBlock level in levels)
        {
            if (closestCode == level.GetCode())
            {
                match = level;
                break;
            }
            if (level.GetScale().HasValue && Math.Abs(level.GetScale().Value - elevation) < closestDistance)
            {
                closestDistance = Math.Abs(level.GetScale().Value - elevation);
                match = level;
            }
        }
        return match;
    }

    /// <summary>
    /// Empties the cache, then adds levels with a non-empty code; a later level with the same code
    /// overwrites an earlier one.
    /// </summary>
    protected internal static void CacheEntries(List<TitleBlock> levels)
    {
        GetEntryCache().Clear();
        levels.ForEach(level =>
        {
            if (!string.IsNullOrEmpty(level.GetCode()))
            {
                GetEntryCache()[level.GetCode()] = level;
            }
        });
    }

    /// <summary>
    /// Returns null for a null or empty code, or for a code not in the cache.
    /// </summary>
    protected internal static TitleBlock GetCachedEntry(string code)
    {
        if (string.IsNullOrEmpty(code))
        {
            return null;
        }
        GetEntryCache().TryGetValue(code, out TitleBlock level);
        return level;
    }

    /// <summary>
    /// Adds or overwrites without the empty-code check of CacheEntries; a null code makes the
    /// Dictionary indexer throw ArgumentNullException.
    /// </summary>
    protected internal static void SetCachedEntry(string code, TitleBlock level)
    {
        GetEntryCache()[code] = level;
    }
}
