/*
 * Builds the per-file mapping rows for an upload dialog and turns a chosen row back into a
 * revision. GetFileMappings pairs the item and audit lists with the review and change records and
 * caches the resulting items in mappingAdapters. It then emits one row per item, grouped by match
 * context in the order Suggested, Manual, Automatic, and each row's dropdown comes from
 * CreatePropertyDropdown, which reads that cache. CreatePropertyDropdown and ConvertMapping
 * therefore see only the items from the latest GetFileMappings call.
 */
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Shared.Models;
using Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class FileMapper2 : IFileMappingProvider
{
    /// <summary>
    /// Replaced wholesale by each GetFileMappings call; before the first call it is empty, so every
    /// lookup misses.
    /// </summary>
    private Dictionary<string, FileMappingItem> mappingAdapters = new Dictionary<string, FileMappingItem>();
    public FileMapper2()
    {
    }

    /// <summary>
    /// Key of the shared "new" entry, compared against by GetMappingState and
    /// GetSelectedDropdownEntry; it is the hash code of the entry's display text, rendered as a
    /// string.
    /// </summary>
    internal static string newEntryKey = MessageFactory.tfn.ToDisplayText().GetHashCode().ToString();
    /// <summary>
    /// One static instance, placed first in every dropdown under headline group 2, apart from
    /// suggested revisions (group 1) and existing folders (group 3).
    /// </summary>
    internal static BoxPropertyDropdownEntry newEntry = new BoxPropertyDropdownEntry
    {
        Id = ResourceStringLoader.LookupString(1372556804),
        Key = newEntryKey,
        DisplayValue = MessageFactory.tfn.ToLocalizedText(),
        HeadlineGroupId = 2,
        HeadlineGroupName = MessageFactory.tfs.ToLocalizedText()
    };

    /// <summary>
    /// Checks run in a fixed order: Automatic wins whatever the entry, then a null entry, then the
    /// new-entry key, then the group. Example: Manual with a group-1 entry gives MappedToExisting,
    /// and with a group-3 entry gives Overwrite.
    /// </summary>
    internal static FileMappingState GetMappingState(BoxPropertyDropdownEntry e, MappingKind packageType)
    {
        if (packageType == MappingKind.Automatic)
        {
            return FileMappingState.AutoMapped;
        }
        if (e == null)
        {
            return FileMappingState.Unresolved;
        }
        if (e.Key == newEntry.Key)
        {
            return FileMappingState.New;
        }
        return e.HeadlineGroupId == 3
            ? FileMappingState.Overwrite
            : FileMappingState.MappedToExisting;
    }


    /// <summary>
    /// Always passes Manual, so the Automatic shortcut never applies and the state depends only on
    /// the selected entry; a null CalbedexFiles or selection gives Unresolved.
    /// </summary>
    internal static FileMappingState GetMappingStateFor(PluginWeb_FileMappingData e)
    {
        return GetMappingState(e.CalbedexFiles?.SelectedEntry, MappingKind.Manual);
    }

    public List<PluginWeb_FileMappingData> GetFileMappings(UploadState2 state)
    {
        // Groups user assignments by that method's value; MakeFileMapping indexes this by each
        // file's Guid, and a missing Guid yields an empty group rather than an error.
        ILookup<string, IProjectSettings>
            linkingLookup = state.GetUserAssignments().ToLookup(bm => bm.__n1d12a7539cc92f4bebb7a563());

        List<FileMappingItem> matchedModelFileMappings = MakeFileMapping(state.GetItemList().Cast<Plugin_AbstractData>().ToList(),
            state.GetReviewList().Cast<FileRecord>().ToList(), linkingLookup);
        List<FileMappingItem> matchedModelSheetFileMappings = MakeFileMapping(state.GetAuditList().Cast<Plugin_AbstractData>().ToList(),
            state.GetChangeList().Cast<FileRecord>().ToList(), linkingLookup);
        // The key is GetKey(), the same key that CreatePropertyDropdown and ConvertMapping look up.
        // ToDictionary throws if a model file and a sheet file share that key.
        mappingAdapters = (from x in matchedModelFileMappings.Concat(matchedModelSheetFileMappings) select x)
            .ToDictionary(x => x.GetKey());
        // Items whose context is none of the three listed kinds produce no row. For each kind,
        // model items come before sheet items.
        return (from z in new[]
                    {
                            (matchedModelFileMappings, MappingKind.Suggested),
                            (matchedModelSheetFileMappings, MappingKind.Suggested),
                            (matchedModelFileMappings, MappingKind.Manual),
                            (matchedModelSheetFileMappings, MappingKind.Manual),
                            (matchedModelFileMappings, MappingKind.Automatic),
                            (matchedModelSheetFileMappings, MappingKind.Automatic)
                    }
                from fileMapping in z.Item1
                where fileMapping.GetMatch().GetContext() == z.Item2
                select fileMapping)
            .Select(fileMapping => MakeFileMapping(state, fileMapping)).ToList();
    }

    /// <summary>
    /// Entries are added in the order new entry, suggested revisions, then existing folders; the
    /// last two are each conditional.
    /// </summary>
    public BoxPropertyDropdown CreatePropertyDropdown(ReferenceRegistry userConfig, DropdownContext prefs, string key, long? id, List<IProjectSettings> buildingModels)
    {
        // When the key is not cached the adapter stays null, both flags below become false, and
        // the dropdown holds only the new entry.
        mappingAdapters.TryGetValue(key, out FileMappingItem fileMappingAdapter);

        // Comparing a null adapter's lifted context with Suggested yields false, so no null check
        // is needed here.
        bool addNewFolder = fileMappingAdapter?.GetMatch().GetContext() == MappingKind.Suggested;
        bool pin = fileMappingAdapter?.IsDrawing() ?? false;

        List<BoxPropertyDropdownEntry> entries = new List<BoxPropertyDropdownEntry>
                {
                    newEntry
                };
        if (addNewFolder)
        {
            entries.AddRange(GetSuggestedBoxFolderEntries(fileMappingAdapter.fll));
        }

        // Existing folders are listed only for drawing items with a real folder id. Example: id
        // null or -1 skips them even when pin is true.
        if (ShouldListExistingFolders(id, pin))
        {
            entries.AddRange(BuildFolderEntries(key, buildingModels, userConfig));
        }

        BoxPropertyValue selected = userConfig?.GetEntry(key);
        return BuildBoxDropdown(key, entries, selected, prefs, addNewFolder);
    }

    private static bool ShouldListExistingFolders(long? id, bool pin)
    {
        return pin && id.HasValue && id.Value != -1L;
    }

    private static List<BoxPropertyDropdownEntry> GetSuggestedBoxFolderEntries(IReadOnlyList<BoxRevision> boxFolders)
    {
        List<BoxPropertyDropdownEntry> entries = new List<BoxPropertyDropdownEntry>();
        foreach (BoxRevision boxFolderData in boxFolders)
        {
            FileRecord file = boxFolderData.GetProvider();
            // Each revision becomes a group-1 entry whose detail text is formatted from the file's
            // category and modification time.
            BoxPropertyDropdownEntry entry = ColumnHelper.CreateDropdownEntry(
                boxFolderData.GetLabel(),
                file.GetPath(),
                string.Format(ResourceStringLoader.LookupString(1372553715), file.GetCategory(), file.GetModifiedAt()),
                boxFolderData.GetGuid(),
                1,
                MessageFactory.tfp.ToLocalizedText());
            entries.Add(entry);
        }
        return entries;
    }

    private static List<BoxPropertyDropdownEntry> BuildFolderEntries(string key, List<IProjectSettings> boxes, ReferenceRegistry userConfig)
    {
        if (boxes == null)
        {
            return new List<BoxPropertyDropdownEntry>();
        }
        return boxes.Select(boxData =>
        {
            // The start-date text serves as both Id and Key. An entry the registry already holds
            // for this key is disabled and gets different detail text.
            string value = boxData.GetStartDate().ToString();
            bool isDisabled = userConfig != null && userConfig.ContainsPath(key, value);
            BoxPropertyDropdownEntry entry = new BoxPropertyDropdownEntry()
            {
                Id = value,
                Key = value,
                DisplayValue = boxData.GetDescriptionText(),
                HeadlineGroupId = 3,
                HeadlineGroupName = MessageFactory.tfq.ToLocalizedText(),
                IsDisabled = isDisabled,
                Details = isDisabled ? MessageFactory.tft.ToLocalizedText() : MessageFactory.tfr.ToLocalizedText()
            };
            return entry;
        }).ToList();
    }

    private static BoxPropertyDropdown BuildBoxDropdown(string key, List<BoxPropertyDropdownEntry> entries, IProjectSettings selectedBuildingModel, DropdownContext preferences, bool folderExists)
    {
        // The selection comes first from the passed value's start date and otherwise from the
        // preferences mapping for this key.
        string selectedId = selectedBuildingModel?.GetStartDate()?.ToString();

        if (string.IsNullOrEmpty(selectedId))
        {
            if (preferences.HasMapping(key))
            {
                selectedId = preferences.GetMappedKey(key);
            }
        }
        BoxPropertyDropdownEntry selectedEntry = GetSelectedDropdownEntry(entries, selectedId, folderExists);

        return new BoxPropertyDropdown()
        {
            Entries = entries,
            SelectedEntry = selectedEntry,
            SelectedKey = selectedEntry?.Key,
        };
    }

    private static BoxPropertyDropdownEntry GetSelectedDropdownEntry(List<BoxPropertyDropdownEntry> entries, string selectedId, bool folderExists)
    {
        // If no key matches and folderExists is false, the code falls back to the new entry, which
        // is always present. With folderExists true it returns null, and a Suggested or Manual row
        // then shows as Unresolved.
        BoxPropertyDropdownEntry selectedEntry = entries.FirstOrDefault(e => e.Key == selectedId);
        if (selectedEntry != null || folderExists)
        {
            return selectedEntry;
        }

        return entries.FirstOrDefault(e => e.Key == newEntryKey);
    }


    private static List<FileMappingItem> MakeFileMapping(List<Plugin_AbstractData> studioFiles, List<FileRecord> matched,
        ILookup<string, IProjectSettings> localLinkingData)
    {
        // Each studio file yields exactly one item; the whole matched list goes to every item,
        // with that file's linked settings.
        return (from e in studioFiles
                select CreateMappingItem(e, matched, localLinkingData[e.Guid].ToList())).ToList();
    }


    private static List<BoxRevision> BuildRevisions(Plugin_AbstractData originalFile, ValidationOutcome<FileRecord> matched, List<IProjectSettings> buildings)
    {
        // One revision per element of GetErrors(). Facility projects skip name resolution and
        // carry the file size text in place of a start date.
        return matched.GetErrors().Select(file =>
        {
            if (FeatureFlags.IsFacilityProject())
            {
                return new BoxRevision(originalFile, file, null, file.GetSize().ToString());
            }
            IProjectSettings buildingModel = PluginMatching.ResolveByName(file, originalFile.Guid, buildings);
            return new BoxRevision(originalFile, file, buildingModel, buildingModel?.GetStartDate()?.ToString());
        }).ToList();
    }

    private PluginWeb_FileMappingData MakeFileMapping(UploadState2 local, FileMappingItem fileMappingAdapter)
    {
        // A missing box leaves buildingModel null, so the folder lookup uses -1 and children falls
        // back to an empty list.
        PluginWeb_BoxData buildingModel = local.GetBoxes().TryGetValue(fileMappingAdapter.GetKey(), out PluginWeb_BoxData box) ? box : null;
        Dictionary<EntityId, List<IProjectSettings>> buildingMap = local.GetBoxLinks();

        buildingMap.TryGetValue(buildingModel?.FolderId ?? (EntityId)(-1L), out List<IProjectSettings> children);
        children = children ?? new List<IProjectSettings>();
        ProjectDetails sheet = fileMappingAdapter.GetSource() as ProjectDetails;
        // Suggested matches are flagged as needing resolution by the user.
        bool pin = fileMappingAdapter.GetMatch().GetContext() == MappingKind.Suggested;

        EntityId? folderId = buildingModel?.FolderId;
        // The folder id is passed as null when no box exists, which keeps existing folders out of
        // the dropdown.
        BoxPropertyDropdown boxPropertyDropdown = CreatePropertyDropdown(local.GetSession(), local.GetWorkspace(),
            fileMappingAdapter.GetKey(), folderId.HasValue ? (long)folderId.Value : (long?)null, children);
        // IsModel is true whenever the source is not ProjectDetails. State uses the real match
        // context, so Automatic rows report AutoMapped whatever the selection.
        PluginWeb_FileMappingData fileMappingResult = new PluginWeb_FileMappingData
        {
            LocalFileName = fileMappingAdapter.GetSource().Name,
            NativeFileGuid = fileMappingAdapter.GetSource().Guid,
            SheetNumber = sheet?.Description ?? string.Empty,
            IsModel = sheet == null,
            FolderId = buildingModel?.FolderId ?? (EntityId)(-1L),
            FolderPath = buildingModel?.Path ?? string.Empty,
            CalbedexFiles = boxPropertyDropdown,
            CandidateFolders = makeSuggestedFolders(fileMappingAdapter, local.GetFolderList()),
            RequiresResolution = pin,
            State = GetMappingState(boxPropertyDropdown.SelectedEntry, fileMappingAdapter.GetMatch().GetContext())
        };
        return fileMappingResult;
    }

    private static Dictionary<string, PluginWeb_FileMappingFolder> makeSuggestedFolders(FileMappingItem fileMappingAdapter, List<PluginWeb_Folder> buildTree)
    {
        // Caches paths per folder id so that repeated ids build their path only once; ToDictionary
        // keyed by label throws if two revisions share a label.
        var map = new Dictionary<EntityId, string>();
        return fileMappingAdapter.fll
            .Where(r => r.GetLabel() != null && r.GetContext() != null)
            .Select(r => (Name: r.GetLabel(), FolderId: r.GetContext().GetDeadlineValue()))
            .Where(r => r.FolderId.HasValue)
            .ToDictionary(r => r.Name, r =>
            {
                if (!map.TryGetValue(r.FolderId.Value, out string folderPath))
                {
                    folderPath = GetFolderPath(r.FolderId, buildTree);
                    map[r.FolderId.Value] = folderPath;
                }
                return new PluginWeb_FileMappingFolder { FolderId = r.FolderId.Value, FolderPath = folderPath };
            });
    }

    private static string GetFolderPath(EntityId? folderId, List<PluginWeb_Folder> folders)
    {
        // Null, -1 or an empty folder list all give an empty path, never a build attempt.
        if (!folderId.HasValue || (long)folderId.Value == -1L || EnumHelpers.IsNullOrEmpty(folders))
        {
            return string.Empty;
        }
        return FolderPathBuilder.BuildPath(folderId, folders);
    }

    public BoxRevision ConvertMapping(PluginWeb_FileMappingData mapping)
    {
        // Only selections that are neither the new entry nor a group-3 folder pass; new, overwrite
        // and unselected rows throw.
        if (GetMappingStateFor(mapping) != FileMappingState.MappedToExisting)
        {
            throw new InvalidOperationException(ResourceStringLoader.LookupString(1372531557) + mapping.LocalFileName + ResourceStringLoader.LookupString(1372553724));
        }
        // This lookup uses NativeFileGuid, whereas the cache was filled with GetKey() values, so
        // it succeeds only where the two are equal.
        if (!mappingAdapters.TryGetValue(mapping.NativeFileGuid, out FileMappingItem fileMappingAdapter))
        {
            throw new InvalidOperationException(ResourceStringLoader.LookupString(1372531557) + mapping.LocalFileName + ResourceStringLoader.LookupString(1372553673));
        }
        // The selected entry's key is matched against each revision's GetLabel(). With no selection,
        // the key is null and only a revision with a null GetLabel() could match.
        BoxRevision revision = fileMappingAdapter?.fll?.FirstOrDefault(r => r.GetLabel() == mapping.CalbedexFiles?.SelectedEntry?.Key);
        if (revision == null)
        {
            // The message reads SelectedEntry.Key, which the state check above guarantees is
            // non-null.
            throw new InvalidOperationException(ResourceStringLoader.LookupString(1372553636) + mapping.CalbedexFiles.SelectedEntry.Key
                + ResourceStringLoader.LookupString(1372553629) + mapping.LocalFileName + ResourceStringLoader.LookupString(1372549109));
        }
        return revision;
    }
}
