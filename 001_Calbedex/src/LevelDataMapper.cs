using Calbedex.Plugins.Core.Upload.RPC.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// Service class to get and handle levels of the Revit model
/// </summary>
internal sealed class LevelDataMapper : ILevelExporter
{
    /// <summary>
    /// Merges the retrieved levels with the levels retrieved from Calbedex
    /// </summary>
    /// <param name="retrievedRevitLevels">Levels retrieved from Revit</param>
    /// <param name="calbedexFile">Connected data retrieved from Calbedex</param>
    /// <returns>List of level datas containing both Revit and Calbedex level</returns>
    public List<PluginWeb_LevelData> MergeWithRetrievedCalbedexLevels(
        List<ComponentModel2> retrievedRevitLevels,
        SceneData calbedexFile)
    {
        // Each level is converted and then given its own list. A failed list is logged and the
        // level is still returned.
        var levelDatas = ConvertToLevelDatas(retrievedRevitLevels);
        var calbedexLevels = GetLevelRecords(calbedexFile);

        foreach (var levelData in levelDatas)
        {
            CreateLevelDropdown(levelData, calbedexLevels);
        }

        return levelDatas;
    }

    private void CreateLevelDropdown(
        PluginWeb_LevelData levelData,
        List<ProjectSheetInfo> calbedexLevels)
    {
        // A failure here is logged and skipped, so this level keeps a null CalbedexLevels. Any
        // later code that reads CalbedexLevels.SelectedEntry for it will fail.
        try
        {
            var calbedexLevelsDropdown = DropdownExtensions.GetLevelDropdown(calbedexLevels);
            if (!levelData.IsMappedInitially)
            {
                // Both entries are inserted at index 0, so the new-level option ends up first and
                // the skip option second, above the existing levels.
                calbedexLevelsDropdown.Entries.Insert(0, LevelMapper.RemoveLevelEntry());
                calbedexLevelsDropdown.Entries.Insert(0, LevelMapper.NewLevelEntry());

                calbedexLevelsDropdown.SelectedEntry = levelData.NoLevelMappingSelected
                    ? LevelMapper.RemoveLevelEntry()
                    : LevelMapper.NewLevelEntry();

                // Set the new level name to the selected level name by default (the Revit level name
                // when none is selected) to avoid the name being blank and fail validation if the user doesn't change the name
                levelData.NewLevelName = levelData.SelectedCalbedexLevel?.Name ?? levelData.Name;
            }

            // Only a matching id replaces the default chosen above. If nothing matches, the
            // new-level or skip option stays selected, or the list's own default does for levels
            // that were linked at the start.
            calbedexLevelsDropdown.SelectedEntry = calbedexLevelsDropdown.Entries
                .Find(l => l.Id == levelData.SelectedCalbedexLevel?.GetDescription()) ?? calbedexLevelsDropdown.SelectedEntry;

            levelData.CalbedexLevels = calbedexLevelsDropdown;
        }
        catch (Exception ex)
        {
            // The message itself reads SelectedCalbedexLevel.Name, so it can throw again if that
            // value is null.
            Logger.ReportException($"Exception when trying to create dropdown " +
                                   $"for {levelData.Name} with elevation " +
                                   $"{levelData.Elevation} and selected level {levelData.SelectedCalbedexLevel.Name}", ex);
        }
    }

    public List<PluginWeb_LevelData> ConvertToLevelDatas(List<ComponentModel2> retrievedRevitLevels)
    {
        return retrievedRevitLevels.Select(l =>
        {
            var levelData = new PluginWeb_LevelData
            {
                Name = l.Name,
                Guid = l.Guid,
                Elevation = l.GetElevation(),
                ViewGuids = l.XcLevelViewGuids,
                CalbedexLevels = null,
                SelectedCalbedexLevel = l.XcCalbedexMappedLevel,
                IsMappedInitially = l.IsMappedWithCalbedex(),
                NoLevelMappingSelected = l.IsNoMappingForLevel(),
                IsLevelMappable = false
            };
            return levelData;
        }).ToList();
    }

    public List<ProjectSheetInfo> GetLevelRecords(SceneData calbedexFile)
    {
        // A missing file or missing layers gives an empty list, not null, so callers can still
        // build the lists.
        if (calbedexFile == null || calbedexFile.GetLayers() == null)
        {
            Logger.ReportException("No Calbedex project was provided when retrieving Calbedex levels.", null);
            return new List<ProjectSheetInfo>();
        }
        var calbedexLevels = calbedexFile.GetLayers();
        // Levels without an elevation are dropped, so they never show up in the list or take part
        // in validation.
        var validLevels = calbedexLevels.Where(l => l.Elevation != null).ToList();
        Logger.ReportOperation($"{calbedexLevels.Count()} Calbedex levels were " +
                               $"retrieved. Only {validLevels.Count()} of these had elevation and were valid.", null);
        return validLevels;
    }

    /// <summary>
    /// Validates a level and appends any validation errors.
    /// - if (no level mapping) is selected the level is not validated
    /// - if an existing Calbedex level is selected it has to be one of the given levels
    /// - if (new level) is selected the level can't be within 0.2 feet of an existing level
    /// - if (new level) is selected the level's name can't match an existing level
    /// </summary>
    /// <param name="levelData">The level to validate</param>
    /// <param name="addedRevitLevels">The levels to compare against</param>
    /// <param name="addedCalbedexElevations">The Calbedex level elevations that have already been added</param>
    /// <param name="validationMessage">validation message describing whether the level was valid or not</param>
    public void WriteLevel(
        PluginWeb_LevelData levelData,
        List<ProjectSheetInfo> addedRevitLevels,
        List<KeyValuePair<string, double>> addedCalbedexElevations,
        StringBuilder validationMessage)
    {
        // Levels set to skip the link get no checks at all, and they are never added to
        // addedCalbedexElevations, so later levels are not compared with them.
        if (levelData.CalbedexLevels.SelectedEntry.Key ==
            LevelMapper.RemoveLevelEntry().Key)
        {
            return;
        }

        var newLevelSelectedByUser = levelData.CalbedexLevels.SelectedEntry.Key ==
                                     LevelMapper.NewLevelEntry().Key;
        var isSelectedCalbedexLevelValid = false;
        foreach (var addedRevitLevel in addedRevitLevels)
        {
            if (newLevelSelectedByUser)
            {
                // Revit Level name cannot be 2 elevations within 0.2 feet of each other
                double? revitElevation = addedRevitLevel.Elevation;
                // The difference is rounded to 5 decimals so floating noise does not decide the
                // limit. For example, 10.0 against 10.19999999 gives 0.2 and passes, while 10.0
                // against 10.15 gives 0.15 and fails.
                if (Math.Round(Math.Abs(levelData.Elevation - (double)revitElevation), 5) < 0.2)
                {
                    validationMessage.AppendLine(
                        Localizer.Translate(
                            UiStrings.ModelLevelValidationLevelDistanceError,
                            new object[]
                            {
                                DropdownExtensions.FormatLabel(levelData.NewLevelName, levelData.Elevation),
                                DropdownExtensions.FormatLabel(addedRevitLevel.Name, (double)revitElevation)
                            }));
                }
                // Names are compared exactly, so names that differ only in case or spacing are not
                // counted as the same.
                if (levelData.NewLevelName == addedRevitLevel.Name)
                {
                    validationMessage.AppendLine(
                        Localizer.Translate(
                            UiStrings.ModelLevelValidationLevelEqualsErrorTearchCannotCreateNewLevel,
                            new object[]
                            {
                                DropdownExtensions.FormatLabel(levelData.NewLevelName, levelData.Elevation),
                                DropdownExtensions.FormatLabel(addedRevitLevel.Name, (double)revitElevation)
                            }));
                }
            }
            else
            {
                // Once a match is found the flag stays true for the rest of the loop; a later
                // level that differs cannot reset it.
                isSelectedCalbedexLevelValid = !isSelectedCalbedexLevelValid
                    ? levelData.CalbedexLevels.SelectedEntry.Id == addedRevitLevel.GetDescription()
                    : isSelectedCalbedexLevelValid;
            }
        }

        // Validation error if the selected Calbedex level does not exist
        if (!isSelectedCalbedexLevelValid && !newLevelSelectedByUser)
        {
            validationMessage.AppendLine(
                Localizer.Translate(UiStrings.ModelLevelValidationLevelDoesNotExistError,
                    new object[] { levelData.CalbedexLevels.SelectedEntry.DisplayValue }));
        }

        // The new level is checked against earlier new levels in this same pass, so the order of
        // the calls decides which level of a clashing pair gets the message.
        if (newLevelSelectedByUser)
        {
            foreach (var addedCalbedexElevation in addedCalbedexElevations)
            {
                // New Calbedex level name cannot be 2 elevations within 0.2 feet of each other
                if (Math.Round(Math.Abs(levelData.Elevation - addedCalbedexElevation.Value), 5) < 0.2)
                {
                    validationMessage.AppendLine(
                        Localizer.Translate(
                            UiStrings.ModelLevelValidationLevelDistanceNewLevelError,
                            new object[]
                            {
                                DropdownExtensions.FormatLabel(levelData.NewLevelName, levelData.Elevation),
                                DropdownExtensions.FormatLabel(addedCalbedexElevation.Key, addedCalbedexElevation.Value)
                            }));
                }
                if (levelData.NewLevelName == addedCalbedexElevation.Key)
                {
                    validationMessage.AppendLine(
                        Localizer.Translate(
                            UiStrings.ModelLevelValidationLevelEqualsErrorNewLevel,
                            new object[]
                            {
                                DropdownExtensions.FormatLabel(levelData.NewLevelName, levelData.Elevation),
                                DropdownExtensions.FormatLabel(addedCalbedexElevation.Key, addedCalbedexElevation.Value)
                            }));
                }
            }

            // Add the new level name for evaluation for next level
            addedCalbedexElevations.Add(
                new KeyValuePair<string, double>(levelData.NewLevelName, levelData.Elevation));
        }
    }

    /// <summary>
    /// Gets the description of the entry matching the level selected on the Calbedex file
    /// </summary>
    /// <param name="drawingFile">The file holding the entries</param>
    /// <param name="calbedexFile">Connected file retrieved from Calbedex</param>
    /// <returns>Description of the matching entry</returns>
    public static string ResolveLevelCode(DrawingFile drawingFile, PluginWeb_File calbedexFile)
    {
        // The property key is negative, so it cannot clash with positive property ids. If the
        // property is missing there is no level code.
        var property = calbedexFile.GetPropertyIfExists((EntityId)(-997L));
        if (property == null)
        {
            return null;
        }

        // The selected entry id is matched against the entry Guid, not against its Description.
        var levelId = property.DropdownValue.SelectedEntry.Id;

        // Get the matching entry
        var calbedexLevel = drawingFile.GetEntries().Find(l => l.Guid == levelId);

        if (calbedexLevel == null || calbedexLevel.Description == null)
        {
            return null;
        }
        return calbedexLevel.Description;
    }
}
