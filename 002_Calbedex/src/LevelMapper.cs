/*
 * Turns source levels into PluginWeb_LevelData rows, each with a dropdown of target CalbedexLevel
 * entries, and checks the chosen mappings for conflicts. BuildLevels converts the source levels
 * and fetches the target levels that have an elevation. It then gives each row its dropdown
 * through MapLevel. WriteLevelRows is meant to be called once per row with the same newLevels list
 * and StringBuilder, so new levels proposed by earlier rows are compared with later ones and all
 * conflict texts collect in one place. GetMappedLevelGuid reads a file's chosen level entry back
 * to plugin data on a drawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class LevelMapper : ILevelBuilder
{
    public List<PluginWeb_LevelData> BuildLevels(List<SourceLevel> sourceLevels, LevelMappingModel model)
    {
        List<PluginWeb_LevelData> levelData = ConvertLevels(sourceLevels);
        // Fetched once and shared by every row's dropdown; rows fail independently, since MapLevel
        // catches its own errors.
        List<CalbedexLevel> calbedexLevels = GetLevelKeys(model);
        foreach (PluginWeb_LevelData data in levelData)
        {
            MapLevel(data, calbedexLevels);
        }
        return levelData;
    }

    private void MapLevel(PluginWeb_LevelData levelData, List<CalbedexLevel> calbedexLevels)
    {
        try
        {
            CAD_Dropdown dropdown = DropdownExtensions.CreateDropdownWithValues(calbedexLevels);
            if (!levelData.IsMappedInitially)
            {
                // Both entries go in at index 0, so NewLevel ends up first and NoLevelMapping
                // second, ahead of the target levels. Only rows not mapped at the start get these
                // entries.
                dropdown.Entries.Insert(0, CommandBuilder.NoLevelMappingEntry());
                dropdown.Entries.Insert(0, CommandBuilder.NewLevelEntry());
                dropdown.SelectedEntry = levelData.NoLevelMappingSelected ? CommandBuilder.NoLevelMappingEntry() : CommandBuilder.NewLevelEntry();
                // The proposed name of a new level starts from the name of the source level.
                levelData.NewLevelName = levelData.Name;
            }
            // If the selected target level's id matches an entry, that entry wins. Otherwise the
            // selection stays as set above, or as the dropdown was created for rows mapped at the
            // start.
            dropdown.SelectedEntry = dropdown.Entries.Find(entry => entry.Id == levelData.SelectedCalbedexLevel?.GetId()) ?? dropdown.SelectedEntry;
            levelData.CalbedexLevels = dropdown;
        }
        catch (Exception ex)
        {
            // Errors are logged and swallowed, which leaves CalbedexLevels null on this row, and
            // WriteLevelRows skips such rows.
            Logger.Error(string.Format(StringResolver.ResolveString(-1736885316), levelData.Name, levelData.Elevation, levelData.SelectedCalbedexLevel?.Name), ex);
        }
    }

    public List<PluginWeb_LevelData> ConvertLevels(List<SourceLevel> sourceLevels)
    {
        // CalbedexLevels stays null and IsLevelMappable false here. MapLevel fills the dropdown
        // afterwards, and a row whose MapLevel fails keeps the null.
        return sourceLevels.Select(level => new PluginWeb_LevelData
        {
            Name = level.Name,
            Guid = level.Guid,
            Elevation = level.GetElevation(),
            ViewGuids = level.ViewGuids,
            CalbedexLevels = null,
            SelectedCalbedexLevel = level.SelectedCalbedexLevel,
            IsMappedInitially = level.IsMapped(),
            NoLevelMappingSelected = level.IsNoMappingSelected(),
            IsLevelMappable = false
        }).ToList();
    }

    public List<CalbedexLevel> GetLevelKeys(LevelMappingModel model)
    {
        // With no model or no levels, an error is logged, and the empty list leaves every dropdown
        // with only the entries MapLevel inserts.
        if (model == null || model.GetLevels() == null)
        {
            Logger.Error(StringResolver.ResolveString(-1736885305), null);
            return new List<CalbedexLevel>();
        }

        // Levels without an elevation are dropped, which lets WriteLevelRows read Elevation.Value
        // on each one. The log line records the total count and the kept count.
        List<CalbedexLevel> levels = model.GetLevels().Where(level => level.Elevation.HasValue).ToList();
        Logger.Info(string.Format(StringResolver.ResolveString(-1736885496), model.GetLevels().Count(), levels.Count()), null);
        return levels;
    }

    public void WriteLevelRows(PluginWeb_LevelData levelData, List<CalbedexLevel> calbedexLevels, List<KeyValuePair<string, double>> newLevels, StringBuilder messages)
    {
        // Rows set to no mapping, or without a dropdown, create nothing and point at nothing, so
        // there is nothing to check.
        if (levelData.CalbedexLevels == null || levelData.CalbedexLevels.SelectedEntry.Key == CommandBuilder.NoLevelMappingEntry().Key)
        {
            return;
        }

        // Any selected entry other than the two inserted ones is treated as an existing target
        // level.
        bool isNewLevel = levelData.CalbedexLevels.SelectedEntry.Key == CommandBuilder.NewLevelEntry().Key;
        bool foundSelected = false;
        foreach (CalbedexLevel level in calbedexLevels)
        {
            // Rounding to five places hides floating-point noise in the difference. For a new
            // level at 3.0 against 3.15, the difference is 0.15, so a message is written. Against
            // 3.2, the raw difference is 0.20000000000000018 but rounds to 0.2, which is not below
            // 0.2, so no message.
            if (isNewLevel && Math.Round(Math.Abs(levelData.Elevation - level.Elevation.Value), 5) < 0.2)
            {
                messages.AppendLine(Localizer.Format(StringResolver.ResolveString(-1736885426), new object[]
                {
                    DropdownExtensions.FormatLabel(levelData.NewLevelName, levelData.Elevation),
                    DropdownExtensions.FormatLabel(level.Name, level.Elevation.Value)
                }));
            }

            // Names compare with ordinal, case-sensitive equality, so "Level 1" and "level 1" do
            // not clash. One level can trigger both the elevation message and the name message.
            if (isNewLevel && levelData.NewLevelName == level.Name)
            {
                messages.AppendLine(Localizer.Format(StringResolver.ResolveString(-1736885606), new object[]
                {
                    DropdownExtensions.FormatLabel(levelData.NewLevelName, levelData.Elevation),
                    DropdownExtensions.FormatLabel(level.Name, level.Elevation.Value)
                }));
            }

            // Once a match is found, foundSelected stays true; a selection whose id matches no
            // target level gets the message below.
            if (!isNewLevel && !foundSelected)
            {
                foundSelected = levelData.CalbedexLevels.SelectedEntry.Id == level.GetId();
            }
        }

        if (!foundSelected && !isNewLevel)
        {
            messages.AppendLine(Localizer.Format(StringResolver.ResolveString(-1736885700), new object[] { levelData.CalbedexLevels.SelectedEntry.DisplayValue }));
        }

        if (isNewLevel)
        {
            // newLevels holds only the new levels from earlier rows in this pass. With rows A at
            // 3.0 and B at 3.1 both new, A passes and B reports the clash with A.
            foreach (KeyValuePair<string, double> newLevel in newLevels)
            {
                if (Math.Round(Math.Abs(levelData.Elevation - newLevel.Value), 5) < 0.2)
                {
                    messages.AppendLine(Localizer.Format(StringResolver.ResolveString(-1736885648), new object[]
                    {
                        DropdownExtensions.FormatLabel(levelData.NewLevelName, levelData.Elevation),
                        DropdownExtensions.FormatLabel(newLevel.Key, newLevel.Value)
                    }));
                }

                if (levelData.NewLevelName == newLevel.Key)
                {
                    messages.AppendLine(Localizer.Format(StringResolver.ResolveString(-1736885864), new object[]
                    {
                        DropdownExtensions.FormatLabel(levelData.NewLevelName, levelData.Elevation),
                        DropdownExtensions.FormatLabel(newLevel.Key, newLevel.Value)
                    }));
                }
            }
            // Added even when messages were written, so later rows are also checked against this
            // one.
            newLevels.Add(new KeyValuePair<string, double>(levelData.NewLevelName, levelData.Elevation));
        }
    }

    public static string GetMappedLevelGuid(DrawingInfo drawing, PluginWeb_File file)
    {
        // Returns the Caption of the drawing's plugin data whose Guid equals the id of the
        // selected LevelMapping entry. It returns null when the file has no such property, no
        // plugin data matches, or the caption is null.
        PluginWeb_Property property = file.GetPropertyIfExists(EntityId.LevelMapping);
        if (property == null)
        {
            return null;
        }

        string selectedEntryId = property.DropdownValue.SelectedEntry.Id;
        PluginData data = drawing.GetPluginData().Find(item => item.Guid == selectedEntryId);
        if (data == null || data.Caption == null)
        {
            return null;
        }
        return data.Caption;
    }
}
