/*
 * Builds the per-file mapping rows for an upload: GetFileMappings turns the bundle's documents and
 * attachments into file items, stores them by key in fileItemsByKey, and emits one
 * PluginWeb_FileMappingData per item. Each row's dropdown comes from BuildPropertyDropdown, which
 * reads fileItemsByKey, so GetFileMappings must run on the same instance before dropdowns are
 * built or MapFile is called; until then lookups miss. A dropdown offers the new entry, append
 * entries for ProcessOnly items, and one overwrite entry per user for drawings placed in a real
 * folder. ResolveState classifies the chosen entry, and MapFile turns a MappedToExisting row back
 * into its source descriptor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Shared.Models;
using Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed partial class FileMappingResolver : IFileMappingService
{
    // ── File mapping ────────────────────────────────────────

    // Tracks file key → FileItem mapping for reverse lookup
    private Dictionary<string, FileItem> fileItemsByKey = new Dictionary<string, FileItem>();

    /// <summary>
    /// string.GetHashCode is not guaranteed stable across processes, so this key is only meaningful
    /// within the running process and should not be persisted.
    /// </summary>
    internal static string NewEntryKey =
        MessageCatalog.MessageTemplate067.ToText().GetHashCode().ToString();

    /// <summary>
    /// One shared instance is placed first in every dropdown; group 2 separates it from append
    /// entries (group 1) and overwrite entries (group 3).
    /// </summary>
    internal static BoxPropertyDropdownEntry NewEntry =
        new BoxPropertyDropdownEntry
        {
            Id = StringTable.kjf(1874098116),
            Key = NewEntryKey,
            DisplayValue = MessageCatalog.MessageTemplate067.Render(),
            HeadlineGroupId = 2,
            HeadlineGroupName = MessageCatalog.MessageTemplate072.Render()
        };

    /// <summary>
    /// Checks run in a fixed order: ConfigOnly wins even when the entry is null, then null means
    /// Unresolved, then the new entry, then group 3. For example an Upload item with a group 1
    /// append entry selected ends as MappedToExisting.
    /// </summary>
    internal static FileMappingState ResolveState(
        BoxPropertyDropdownEntry? e,
        MappingStatus o)
    {
        // Config-only mode: no dropdowns
        if (o == MappingStatus.ConfigOnly)
            return FileMappingState.AutoMapped;

        if (e == null)
            return FileMappingState.Unresolved;

        // A new entry is being created
        if (e.Key == NewEntry.Key)
            return FileMappingState.New;

        // Overwriting an existing drawing
        if (e.HeadlineGroupId == 3)
            return FileMappingState.Overwrite;

        // Normal mapped state
        return FileMappingState.MappedToExisting;
    }

    internal static FileMappingState ResolveStateFromData(
        PluginWeb_FileMappingData e)
    {
        // Assumes Upload status, so the ConfigOnly shortcut never applies here; a null dropdown or
        // null selection yields Unresolved.
        return ResolveState(
            e.CalbedexFiles?.SelectedEntry,
            MappingStatus.Upload);
    }

    public List<PluginWeb_FileMappingData> GetFileMappings(FileMappingBundle e)
    {
        // An ILookup returns an empty sequence for a missing key, so files with no pending boxes
        // get an empty user list instead of an exception.
        var boxIndex = e.GetPendingBoxes()
            .ToLookup(b => ((Attachment)b).GetExternalId());

        // Documents are paired with revisions, and attachments with comments in the next call.
        var uploadEntries = BuildFileItems(
            e.GetDocuments().Cast<Plugin_AbstractData>().ToList(),
            e.GetRevisions().Cast<ArticleRecord>().ToList(),
            boxIndex);
        var configEntries = BuildFileItems(
            e.GetAttachments().Cast<Plugin_AbstractData>().ToList(),
            e.GetComments().Cast<ArticleRecord>().ToList(),
            boxIndex);

        // Build lookup for reverse mapping (PluginWeb_FileMappingData → FileItem)
        fileItemsByKey = uploadEntries.Concat(configEntries).ToDictionary(id => id.GetKey());

        // Rows come out ProcessOnly first, then Upload, then ConfigOnly, with upload items before
        // config items in each; items whose status matches none of these are dropped, and each
        // item appears at most once.
        return
        new (List<FileItem> items, MappingStatus status)[]
        {
            (uploadEntries, MappingStatus.ProcessOnly),
            (configEntries, MappingStatus.ProcessOnly),
            (uploadEntries, MappingStatus.Upload),
            (configEntries, MappingStatus.Upload),
            (uploadEntries, MappingStatus.ConfigOnly),
            (configEntries, MappingStatus.ConfigOnly)
        }
        .SelectMany(group => group.items.Where(item => item.GetMatch().GetStatus() == group.status))
        .Select(item => BuildMappingData(e, item))
        .ToList();
    }

    public BoxPropertyDropdown BuildPropertyDropdown(
        NameRegistry registry, FileMappingIndex mappingIndex, string dedupKey, long? preselectedFolderId, List<ICalbedexUser>? boxUsers)
    {
        // On a miss fileItem stays null, which turns off both append and overwrite entries below.
        fileItemsByKey.TryGetValue(dedupKey, out var fileItem);

        // Append option
        var allowAppend = fileItem?.GetMatch().GetStatus() == MappingStatus.ProcessOnly;
        // With no file item, isDrawing is false, so only the new entry and no overwrite entries
        // are offered.
        var isDrawing = fileItem?.IsDrawing() ?? false;

        var entries = new List<BoxPropertyDropdownEntry>
        {
            NewEntry
        };

        // allowAppend can only be true when fileItem was found, which is what the null-forgiving
        // operator relies on.
        if (allowAppend)
            entries.AddRange(BuildAppendEntries(fileItem!.ExistingItems));

        // Exclude when temporal model is "new" (folderId = -1), because there are no files in that new temporal model to pick
        if (OffersOverwrite(preselectedFolderId, isDrawing))
            entries.AddRange(BuildOverwriteEntries(dedupKey, boxUsers, registry));

        // A null registry gives a null attachment, so preselection falls back to the mapping
        // index.
        Attachment? attachment = registry?.FindItem(dedupKey);

        return BuildDropdown(
            dedupKey, entries, attachment, mappingIndex, allowAppend);
    }

    /// <summary>
    /// For example a drawing with folder 42 gets overwrite entries, while folder null or -1 gets
    /// none.
    /// </summary>
    private static bool OffersOverwrite(long? preselectedFolderId, bool isDrawing)
        => isDrawing && preselectedFolderId.HasValue && preselectedFolderId != -1;

    /// <summary>
    /// Adds existing drawing entries to the dropdown.
    /// All drawings are shown regardless of sheetNumber.
    /// </summary>
    private static List<BoxPropertyDropdownEntry> BuildAppendEntries(
        IReadOnlyList<SourceDescriptor> descriptors)
    {
        var result = new List<BoxPropertyDropdownEntry>();
        foreach (var descriptor in descriptors)
        {
            ArticleRecord article = descriptor.GetProvider();
            // Each append entry goes in group 1; its detail text is formatted from the article's
            // summary and creation date.
            var entry = CustomColumnBuilder.CreateDropdownEntry(
                descriptor.GetLabel(),
                article.GetDescription(),
                string.Format(StringTable.kjf(1874098171), article.GetSummary(), article.GetCreatedAt()),
                descriptor.GetGuid(),
                1,
                MessageCatalog.MessageTemplate069.Render());
            result.Add(entry);
        }
        return result;
    }

    /// <summary>
    /// Adds existing entries that can be overwritten.
    /// Entries already used by another file are disabled.
    /// </summary>
    private static List<BoxPropertyDropdownEntry> BuildOverwriteEntries(
        string _currentFileKey,
        List<ICalbedexUser>? boxUsers,
        NameRegistry? registry)
    {
        // A null user list yields no overwrite entries rather than an exception.
        boxUsers ??= new List<ICalbedexUser>();
        return boxUsers.Select(e =>
        {
            string key = e.GetUserSiteId().ToString();
            // Disabled when the registry already pairs this file with the user's site id, so the
            // entry is listed but not selectable.
            bool isDisabled = registry != null && registry.ContainsPair(_currentFileKey, key);

            return new BoxPropertyDropdownEntry
            {
                Id = key,
                Key = key,
                DisplayValue = e.GetEmail(),
                HeadlineGroupId = 3,
                HeadlineGroupName = MessageCatalog.MessageTemplate070.Render(),
                Details = isDisabled
                    ? MessageCatalog.MessageTemplate073.Render()
                    : MessageCatalog.MessageTemplate071.Render(),
                IsDisabled = isDisabled
            };
        }).ToList();
    }

    /// <summary>
    /// Builds the dropdown viewmodel, preselecting the entry from the attachment's site id
    /// or, failing that, from the stored mapping.
    /// </summary>
    private static BoxPropertyDropdown BuildDropdown(
        string _currentFileKey,
        List<BoxPropertyDropdownEntry> l,
        ICalbedexUser? attachment,
        FileMappingIndex mappingIndex,
        bool allowAppend)
    {
        // The attachment's site id takes priority; the stored mapping is consulted only when that
        // id is null or empty.
        string? preselectedKey = attachment?.GetUserSiteId()?.ToString();
        if (string.IsNullOrEmpty(preselectedKey))
        {
            if (mappingIndex.HasMapping(_currentFileKey))
                preselectedKey = mappingIndex.GetMappedKey(_currentFileKey);
        }

        var selected = ResolvePreselection(l, preselectedKey, allowAppend);

        var dropdown = new BoxPropertyDropdown
        {
            Entries = l,
            SelectedEntry = selected,
            SelectedKey = selected?.Key
        };
        return dropdown;
    }

    /// <summary>
    /// Picks the entry matching the preselected key; otherwise, unless appending, the new entry.
    /// </summary>
    private static BoxPropertyDropdownEntry? ResolvePreselection(
       List<BoxPropertyDropdownEntry> entries,
       string? preselectedKey,
       bool doAppend)
    {
        // Example: with key "7" absent and doAppend false, the new entry is returned; with
        // doAppend true the result is null, the row has no selection and ResolveState reports
        // Unresolved.
        var match = entries.FirstOrDefault(entry => entry.Key == preselectedKey);
        if (match != null || doAppend)
            return match;

        return entries.FirstOrDefault(entry => entry.Key == NewEntryKey);
    }

    private static List<FileItem> BuildFileItems(
        List<Plugin_AbstractData> sources, List<ArticleRecord> records, ILookup<string, ICalbedexUser> boxIndex)
    {
        // Each source's users come from the box lookup keyed by the source Guid; a missing Guid
        // yields an empty list.
        return sources.Select(e => CreateFileItem(e, records, boxIndex[e.Guid].ToList())).ToList();
    }

    private static List<SourceDescriptor> BuildSourceDescriptors(
        Plugin_AbstractData topEntry, FolderCollection<ArticleRecord> sheets, List<ICalbedexUser> usersToUse)
    {
        // One descriptor per candidate sheet: facility projects get no user and use the sheet
        // length as the id, while other projects look up a matching user and use its site id, or
        // null when none is found.
        return sheets.GetCandidates().Select(sheet =>
        {
            if (StoreProvider.IsFacilityProject())
            {
                return new SourceDescriptor(
                    topEntry, sheet, null, sheet.GetLength().ToString());
            }

            var filtered = ItemLookup.FindItem(
                sheet, topEntry.Guid, usersToUse);

            return new SourceDescriptor(
                topEntry, sheet, filtered, filtered?.GetUserSiteId()?.ToString());
        }).ToList();
    }

    /// <summary>
    /// Builds the mapping row for one file: dropdown, folder, candidate folders and state.
    /// </summary>
    private PluginWeb_FileMappingData BuildMappingData(
        FileMappingBundle bundle,
        FileItem localItem)
    {
        // A file with no box data gets folder -1, an empty path and no folder users.
        PluginWeb_BoxData? boxData = bundle.GetBoxDataByName().TryGetValue(localItem.GetKey(), out var found)
            ? found
            : null;
        Dictionary<Identifier2, List<ICalbedexUser>> usersByFolder = bundle.GetBoxesByProject();
        // -1 is the key used for "no folder", matching the check in OffersOverwrite.
        Identifier2 folderKey = (Identifier2)(long)(boxData?.FolderId ?? -1L);
        List<ICalbedexUser> users = usersByFolder.TryGetValue(folderKey, out var folderUsers)
            ? folderUsers
            : new List<ICalbedexUser>();

        // Only ProcessOnly items are flagged as needing resolution.
        bool requiresResolution = localItem.GetMatch().GetStatus() == MappingStatus.ProcessOnly;
        ProjectInfo? projectInfo = localItem.GetSource() as ProjectInfo;
        long? selectedFolderId = (long?)boxData?.FolderId;

        var dropdown = BuildPropertyDropdown(
                bundle.GetSession(),
                bundle.GetWorkspace(),
                localItem.GetKey(),
                selectedFolderId,
                users);

        var mappingData = new PluginWeb_FileMappingData
        {
            LocalFileName = localItem.GetSource().Name,
            NativeFileGuid = localItem.GetSource().Guid,
            SheetNumber = projectInfo?.Category ?? string.Empty,
            IsModel = projectInfo == null,
            FolderId = (Identifier2)(long)(boxData?.FolderId ?? -1L),
            FolderPath = boxData?.Path ?? string.Empty,
            CalbedexFiles = dropdown
        };

        mappingData.CandidateFolders = BuildCandidateFolders(localItem, bundle.GetFolders());
        mappingData.RequiresResolution = requiresResolution;
        // The state is derived from whatever the dropdown preselected, so it reflects the
        // preselection rules above.
        mappingData.State = ResolveState(
            dropdown.SelectedEntry,
            localItem.GetMatch().GetStatus());
        return mappingData;
    }

    /// <summary>
    /// Builds per-file candidate folders, resolving each folder path once.
    /// </summary>
    private static Dictionary<string, PluginWeb_FileMappingFolder> BuildCandidateFolders(FileItem e, List<PluginWeb_Folder> o)
    {
        // path and dict are shared across every lambda call, so each folder id's path is built
        // once and reused for later descriptors in the same folder.
        string path = string.Empty;
        var dict = new Dictionary<Identifier2, string>();
        return e.ExistingItems
            .Where(d => d.GetLabel() != null && d.GetContext() != null)
            .Select(by => (
                by.GetLabel(),
                by.GetContext().GetOrganizationId()))
            .Where(p => p.Item2.HasValue)
            .ToDictionary(p => p.Item1, p =>
            {
                if (!dict.TryGetValue(p.Item2!.Value, out path))
                {
                    path = GetFolderPath(p.Item2, o);
                    dict[p.Item2.Value] = path;
                }

                return new PluginWeb_FileMappingFolder
                {
                    FolderId = p.Item2.Value,
                    FolderPath = path
                };
            });
    }

    private static string GetFolderPath(Identifier2? folderId, List<PluginWeb_Folder> folders)
    {
        // Returns empty when the id is missing, equals -1, or no folders were supplied.
        if (folderId.HasValue && (long)folderId.Value != -1L && !EnumHelpers.IsEmptyOrNull(folders))
            return FolderPath.BuildPath(folderId, folders);

        return string.Empty;
    }

    public SourceDescriptor MapFile(PluginWeb_FileMappingData e)
    {
        // Only rows mapped to an existing entry can be mapped; new, overwrite and unresolved rows
        // throw.
        if (ResolveStateFromData(e) != FileMappingState.MappedToExisting)
        {
            throw new InvalidOperationException(
                StringTable.kjf(1874124105) + e.LocalFileName + StringTable.kjf(1874098156));
        }
        // Depends on fileItemsByKey having been filled by GetFileMappings on this instance.
        if (!fileItemsByKey.TryGetValue(e.NativeFileGuid, out var fileItem))
        {
            throw new InvalidOperationException(
                StringTable.kjf(1874124105) + e.LocalFileName + StringTable.kjf(1874098049));
        }

        // Finds the descriptor whose label equals the selected entry's key; a missing dropdown or
        // selection gives a null key and, unless a label is null, leads to the exception below.
        var node = fileItem?.ExistingItems?.FirstOrDefault(f => f.GetLabel() == e.CalbedexFiles?.SelectedEntry?.Key);
        if (node == null)
        {
            throw new InvalidOperationException(
                StringTable.kjf(1874098084) + e.CalbedexFiles?.SelectedEntry?.Key + StringTable.kjf(1874097997)
                + e.LocalFileName + StringTable.kjf(1874106913));
        }

        return node;
    }
}
