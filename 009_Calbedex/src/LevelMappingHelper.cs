using Autodesk.Revit.UI;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class LevelMappingHelper : ILevelMappingBuilder
{
  private static readonly Dictionary<string, TaskRecord> matchedLevelCache = new();

  #region LevelMapping 

    /// <summary>
    /// Builds one mapping row per Revit level, in the same order as revitLevels, and gives each row
    /// a dropdown of the given platform levels.
    /// </summary>
    public List<PluginWeb_LevelMapping> BuildLevelMappings(List<CopiedRecord> revitLevels, List<TaskRecord> calbedexLevels)
    {
      // Update dropdown options for selectedBuildingLevels in the LevelMapping dialog.
      // Existing mapping settings from a previous sync are restored.
      List<PluginWeb_LevelMapping> levelMappings =
      [
        .. revitLevels.Select(level => new PluginWeb_LevelMapping(level))
      ];

      foreach (PluginWeb_LevelMapping levelMapping in levelMappings)
      {
        SetupMappingDropdown(levelMapping, calbedexLevels);
      }

      return levelMappings;
    }

    /// <summary>
    /// Setup the <see cref="PluginWeb_LevelMapping.CalbedexLevels"/>.
    /// </summary>
    private static void SetupMappingDropdown(PluginWeb_LevelMapping levelMapping, List<TaskRecord> calbedexLevels)
    {
      BoxPropertyDropdown dropdown;
      try
      {
        if (levelMapping == null)
        {
          return;
        }

        dropdown = BoxDropdownBuilder.CreateDropdownFromMeasurements(calbedexLevels);

        // Unmapped rows get the two special options at the top. Inserting Replace first and then
        // New at index 0 leaves New as the first entry and Replace second.
        if (!levelMapping.IsMappedInitially)
        {
          // We are here since this level is not synced before, or user has deleted the mapping in CalbedexBIM
          dropdown.Entries.Insert(0, LevelMappingUploader.ReplaceLevelOption());
          dropdown.Entries.Insert(0, LevelMappingUploader.NewLevelOption());
          // Levels chosen for export default to creating a new level, and the others default to
          // the replace option.
          dropdown.SelectedEntry = !levelMapping.IsChosenForExport ? LevelMappingUploader.ReplaceLevelOption() : LevelMappingUploader.NewLevelOption();
          // Save level name for import within CalbedexBIM.

          levelMapping.NewLevelName = levelMapping.SelectedCalbedexLevel?.GetTitle() ?? levelMapping.Name;
        }

        // A previously selected platform level found in the dropdown wins over the default chosen
        // above. If there is no match, or the selection is null, the default stays.
        dropdown.SelectedEntry = dropdown.Entries.Find(entry => entry.Id == levelMapping.SelectedCalbedexLevel?.GetCode()) ?? dropdown.SelectedEntry;

        levelMapping.CalbedexLevels = dropdown;
      }
      catch (Exception ex)
      {
        // Any failure is logged and the row is left without a new dropdown, so one bad level does
        // not stop the rest.
        FileLogger.Error(string.Format(StringTable.GetString(1874097101), levelMapping?.Name, levelMapping?.Elevation, levelMapping?.SelectedCalbedexLevel?.GetTitle()), ex);
      }
    }

    /// <summary>
    /// Only rows set to create a new level are checked against the existing platform levels and the
    /// levels queued so far. Each checked row is then appended to createAllBuildingLevels, so later
    /// rows are compared against it too.
    /// </summary>
    public System.Text.StringBuilder BuildUnmappedLevelReport(List<PluginWeb_LevelMapping> levelMappings, List<TaskRecord> calbedexLevels, List<KeyValuePair<string, double>> createAllBuildingLevels)
    {
      System.Text.StringBuilder warningLog = new();
      //Level list to create in CalbedexBIM. 
      foreach (PluginWeb_LevelMapping eachLevelMapping in levelMappings.Where(e => e.CalbedexLevels.SelectedEntry.Key != LevelMappingUploader.ReplaceLevelOption().Key))
      {
        if (eachLevelMapping.CalbedexLevels.SelectedEntry.Key == LevelMappingUploader.NewLevelOption().Key)
        {
          KeyValuePair<string, double> calbedexLevelToCreate = new KeyValuePair<string, double>(eachLevelMapping.NewLevelName, eachLevelMapping.Elevation);
          ComparisonHelpers.AppendComparisons(calbedexLevelToCreate, calbedexLevels, warningLog);
          ComparisonHelpers.AppendPairComparisons(calbedexLevelToCreate, createAllBuildingLevels, warningLog);
          // The append happens after both comparisons, so a level is never compared against
          // itself.
          createAllBuildingLevels.Add(new KeyValuePair<string, double>(eachLevelMapping.NewLevelName, eachLevelMapping.Elevation));
        }
        else if(!calbedexLevels.Exists(e => e.GetCode() == eachLevelMapping.CalbedexLevels.SelectedEntry.Id))
        {
          // The selected platform level is no longer in the current list, for example because it
          // was removed on the platform.
          warningLog.AppendLine(MessageCatalog.CreateFromStringB(eachLevelMapping.CalbedexLevels.SelectedEntry.DisplayValue).Render());
        }
      }
      return warningLog;
    }
  #endregion

  #region AssignDrawingLevels

  /// <summary>
  /// 3D views match the Revit level whose Tags hold the model file guid. Drawings match each item's
  /// code against the level guid. Other file types are ignored.
  /// </summary>
  public static void ProcessFile(ImportResult app, UploadConfiguration opt, PluginWeb_File file, List<TaskRecord> buildingLevels, List<ValueBox2> allLevelsFromAPI, List<CopiedRecord> bimLevels)
    {
      ProjectInfo modelFile = app.FindRow(file.NativeFileGuid);

      // match depending on whether it is 3D (basefor+topfor) or 2D (viewlev)
      switch (file.FileAssetType)
      {
        case ModelType.View:
          // We want to match BIM level guid with level region
          // F.x. if a 3D model has base level Niveau 1 against a level region C210-BN1-N1. This is done to be able to tie a registration to the 3D model
          CopiedRecord bimBaseLevel = bimLevels.Find(level => level?.Tags?.Exists(levelGuid => levelGuid == modelFile.Guid) ?? false);

          SetDrawingLevels(opt, bimBaseLevel, buildingLevels, allLevelsFromAPI);

          MatchWithUpdatedCache(opt.Lookup, bimBaseLevel);
          break;

        case ModelType.Drawing:
          foreach (PluginEntry drawing in modelFile.GetItems())
          {
            // seems to be only one level guid for a drawing, but loop it anyway!
            CopiedRecord drawingLevel = bimLevels.Find(level => level.Guid == drawing.ItemCode);

            SetDrawingLevels(opt, drawingLevel, buildingLevels, allLevelsFromAPI);
            MatchWithUpdatedCache(opt.Lookup, drawingLevel);
          }
          break;

        default:
          // Do nothing for other types of files
          break;
      }
    }

  private static void SetDrawingLevels(UploadConfiguration opt, CopiedRecord bimLevel, List<TaskRecord> calbedexLevels, List<ValueBox2> allLevels)
    {
      if (bimLevel == null || bimLevel.ResolvedItem != null)
      {
        // We are here since this level is mapped or already has imported or matched a CalbedexBIM level.
        // Nothing necessary to do
        return;
      }

      bimLevel.SetMappedLevelCode(NearestMatchingCalbedexLevel(bimLevel, calbedexLevels, allLevels)?.GetCode());

      // Update user decision from first upload to be consistent between level mapping, push and pull files operation
      if (bimLevel.GetMappedLevelCode() != null)
      {
        //This is a previously and already mapped or imported level.
        bimLevel.SetIsMapped(true);
      }
      else
      {
        bimLevel.SetIsMapped(false);
        // Levels listed in the configuration tags are marked ignored. The rest are marked as new levels for later
        // creation.
        if (opt.GetTagsCopy().Contains(bimLevel.Guid))
        {
          bimLevel.SetIsIgnored(true);
        }
        else
        {
          bimLevel.SetIsIgnored(false);
          bimLevel.SetIsNewLevel(true); // these should now be flagged for later new level creation in CalbedexBIM
        }

        // Create stand in level for this drawing / level region.
        // If pushing multiple drawings at once, we don't want to create the same level more than once.
        TaskRecord nonMatchedLevel = new();
        nonMatchedLevel.SetTitle(bimLevel.Name);
        nonMatchedLevel.SetAmount(bimLevel.GetElevation());
        nonMatchedLevel.SetCode(bimLevel.Guid);
        nonMatchedLevel.SetUnit(null);
        nonMatchedLevel.SetNote(null);
        nonMatchedLevel.SetOwnerRecord(LevelKind.Created);

        SetEntry(nonMatchedLevel.GetCode(), nonMatchedLevel);

        // Pass on for use in PushFilesWithLevelAssignment
        bimLevel.SetMappedLevelCode(nonMatchedLevel.GetCode());
        bimLevel.SetIsMapped(false);
      }
    }
    public static CopiedRecord FindLevelForFile(ImportResult activeUser, PluginWeb_File responseLink, List<CopiedRecord> bimLevels)
    {
      ProjectInfo modelFile = activeUser.FindRow(responseLink.NativeFileGuid);

      // match depending if 3D file or 2D file
      switch (responseLink.FileAssetType)
      {
        case ModelType.View:
          // for 3D model, levels is always base level.
          return bimLevels.Find(level => level?.Tags?.Exists(levelGuid => levelGuid == modelFile.Guid) ?? false);

        case ModelType.Drawing:
          // for Drawings, drawing layout level
          string drawingLevelGuid = ComparisonHelpers.FindEntryName(modelFile, responseLink);
          return bimLevels.Find(level => level.Guid == drawingLevelGuid);

        default:
          // this doesn't map to the drawing level characteristics.
          return null;
      }
    }

    /// <summary>
    /// First looks for the closest elevation within 0.01 m among the API level pairs. On equal
    /// distances the first one wins, because the check uses a strict less-than. For example, values
    /// 3.005 and 2.995 against a level at 3.000 keep 3.005.
    /// </summary>
    private static TaskRecord NearestMatchingCalbedexLevel(CopiedRecord revitLevel, List<TaskRecord> calbedexLevels, List<ValueBox2> revitCalbedexLevels)
    {
      //1. Get the nearest matched Revit Calbedex Level and Id which is used to query in matchedCache
      const double tolerance = 0.01; //meter
      string matchedLevelGuid = string.Empty;
      // Starting the threshold at the tolerance means a difference of exactly 0.01 is never
      // matched.
      double diff = tolerance;

      // Loop through all levels to find nearest Revit Calbedex level Guid based on elevation difference, return first match if several ones are equal on matching.
      foreach (ValueBox2 revitCalbedexLevel in revitCalbedexLevels)
      {
        if(Math.Abs(revitCalbedexLevel.GetNumber() - revitLevel.GetElevation()) < diff)
        {
          diff = Math.Abs(revitCalbedexLevel.GetNumber() - revitLevel.GetElevation());
          matchedLevelGuid = revitCalbedexLevel.GetText();
        }
      }

      //2. Get the nearest building level to match CalbedexBIM level before naming it non mapped level 
      const double buildTolerance = 0.2; //m fallback tolerance
      double buildDiff = buildTolerance;
      double level = revitLevel.GetElevation();

      // loop through Available buildingLevels in CalbedexBIM to find closest matching level
      {
        TaskRecord result = null;
        foreach (TaskRecord calbedexLevel in calbedexLevels)
        {
          // If step 1 found nothing, matchedLevelGuid is empty and only codes that are exactly
          // empty can match here.
          if(matchedLevelGuid == calbedexLevel.GetCode()) // No need to look further if we already got a full match
          {
            result = calbedexLevel;
            break;
          }
          else if(calbedexLevel.GetAmount().HasValue) // Fallback only used if we do not get a full match above based on Guid
          {
            if(Math.Abs(calbedexLevel.GetAmount().Value - level) < buildDiff)
            {
              buildDiff = Math.Abs(calbedexLevel.GetAmount().Value - level); // Update threshold only. 
              result = calbedexLevel; // could potentially be changed in the next iteration.
            }
          }
        }
        return result;
      }
    }

    /// <summary>
    /// A level the user mapped before (kept in the configuration's lookup by its guid) takes back
    /// that mapping's elevation, mapped level code and flags.
    /// </summary>
    private static void MatchWithUpdatedCache(Dictionary<string, CopiedRecord> lookup, CopiedRecord level)
    {
      if (level == null || lookup == null || !lookup.TryGetValue(level.Guid, out CopiedRecord stored))
      {
        return;
      }
      level.SetElevation(stored.GetElevation());
      level.SetMappedLevelCode(stored.GetMappedLevelCode());
      level.SetIsMapped(stored.GetIsMapped());
      level.SetIsIgnored(stored.GetIsIgnored());
      level.SetIsNewLevel(stored.GetIsNewLevel());
    }

    protected internal static void RegisterEntries(List<TaskRecord> alreadyMatchedWrappers)
    {
      // Clearing first drops levels that were deleted since the last registration. Entries with an
      // empty code are skipped, and duplicate codes keep the last one.
      matchedLevelCache.Clear(); // empty it out because a building level can be removed via CalbedexBIM app during plugin session.
      alreadyMatchedWrappers.ForEach(wrapper =>
      {
        // This can be null through weird User actions
        if(string.IsNullOrEmpty(wrapper.GetCode()))
        {
          return;
        }
        matchedLevelCache[wrapper.GetCode()] = wrapper;
      });
    }

    protected internal static TaskRecord GetEntry(string guid)
    {
      // Do not handle weird User actions
      return string.IsNullOrEmpty(guid)
        ? null
        : matchedLevelCache.TryGetValue(guid, out TaskRecord result)
        ? result
        : null;
    }

    /// <summary>
    /// Overwrites any existing entry for the key. A null key throws.
    /// </summary>
    protected internal static void SetEntry(string key, TaskRecord value) => matchedLevelCache[key] = value;
  #endregion
}
