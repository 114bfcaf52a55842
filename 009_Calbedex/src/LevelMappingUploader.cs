/*
 * Drives a level-mapping window for an upload session. It builds mapping rows from the session's
 * level records and the model's primary items, and checks those rows for unmapped levels. It then
 * writes each chosen mapping back onto its record and pushes level values to the affected view and
 * drawing files. LoadLevelMappings and ValidateLevelMappings both reload _itemStore from the open
 * document, and ApplyLevelMappings reads it when a row maps to an existing level, so one of them
 * must run first. Records set to replace stay in the Disciplines lookup, and SyncProjectLevels
 * later copies that stored state back and resends the files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed partial class LevelMappingUploader : IUserSessionProvider
{
    private readonly UploadPluginBase _plugin;
    private readonly ILevelMappingBuilder _mappingBuilder;
    /// <summary>
    /// Item store loaded from the document; it is null until LoadLevelMappings or
    /// ValidateLevelMappings runs, and each of those calls replaces it.
    /// </summary>
    private ItemListStore _itemStore;
    /// <summary>
    /// Native file Guids of the models picked for this run; an empty list makes every mapping row
    /// enabled.
    /// </summary>
    private readonly List<string> _selectedModelGuids;

    public LevelMappingUploader(UploadPluginBase plugin, List<string> selectedModelGuids)
    {
        _plugin = plugin;
        _mappingBuilder = new LevelMappingHelper();
        _selectedModelGuids = selectedModelGuids;
    }

    /// <summary>
    /// The session's level records, as the level property (the active-view column) holds them;
    /// empty while that property is absent or has none.
    /// </summary>
    internal static List<CopiedRecord> GetLevelRecords(UploadSession session)
    {
        GpsSyncedDateProperty levelProperty = session?.FindCustomProperty(p => p is GpsSyncedDateProperty) as GpsSyncedDateProperty;
        return levelProperty?.GetItems() ?? new List<CopiedRecord>();
    }

    /// <summary>
    /// The Key is the string form of the message id's hash code and Id stays null, so ApplyMapping
    /// recognises this choice by comparing Keys built the same way, not by Id.
    /// </summary>
    public static BoxPropertyDropdownEntry NewLevelOption()
    {
        return new BoxPropertyDropdownEntry { DisplayValue = MessageCatalog.MessageTemplate075.Render(), Key = MessageCatalog.MessageTemplate075.GetId().GetHashCode().ToString(), Id = null };
    }

    /// <summary>
    /// Built like NewLevelOption but from its own message; ApplyMapping compares against this Key
    /// to tell replace apart from new.
    /// </summary>
    public static BoxPropertyDropdownEntry ReplaceLevelOption()
    {
        return new BoxPropertyDropdownEntry { DisplayValue = MessageCatalog.MessageTemplate076.Render(), Key = MessageCatalog.MessageTemplate076.GetId().GetHashCode().ToString(), Id = null };
    }

    /// <summary>
    /// Sets up a 550 by 500 window at left 700, top 600, owned by the plugin window. Its
    /// description is a URI joined from the session-based address and another table string. The
    /// command list, holding a LevelMappingServiceCommands bound to this uploader, is set as layers
    /// and then passed by ref to the plugin's AddCommands.
    /// </summary>
    public RenderOptions GetRenderOptions()
    {
        var options = new RenderOptions();
        options.SetName(StringTable.GetString(1874097074));
        options.SetWidth(550);
        options.SetLeft(700);
        options.SetHeight(500);
        options.SetTop(600);
        options.SetHandle(_plugin.GetWindowHandle());

        string baseAddress = _plugin.GetSessionId() + StringTable.GetString(1874121952);
        var commands = new List<PluginCommands>();
        commands.Add(new LevelMappingServiceCommands(this));

        options.SetDescription(new Uri(string.Join(StringTable.GetString(1874119644), new string[] { baseAddress, StringTable.GetString(1874096991) })).ToString());
        options.SetLayers(commands);
        _plugin.AddCommands(ref commands);
        return options;
    }

    public List<PluginWeb_LevelMapping> LoadLevelMappings()
    {
        // Records come from the session's level property and candidate levels from the primary
        // items of the freshly loaded store; the builder pairs them into rows before the selection
        // decides which rows are enabled.
        List<CopiedRecord> records = GetLevelRecords(_plugin.UploadModel());
        _itemStore = ComparisonHelpers.LoadUploadModel(_plugin.GetSession().GetToolbar().GetDocument(), _plugin.UploadModel());
        List<PluginWeb_LevelMapping> mappings = _mappingBuilder.BuildLevelMappings(records, _itemStore.GetPrimaryItems());
        EnableMappingsForSelection(mappings);
        return mappings;
    }

    public bool ValidateLevelMappings(List<PluginWeb_LevelMapping> mappings)
    {
        var unmatched = new List<KeyValuePair<string, double>>();
        // Reloading here means validation sees the document's current items rather than those
        // present when the rows were loaded.
        _itemStore = ComparisonHelpers.LoadUploadModel(_plugin.GetSession().GetToolbar().GetDocument(), _plugin.UploadModel());
        List<TaskRecord> items = _itemStore.GetPrimaryItems();
        StringBuilder report = _mappingBuilder.BuildUnmappedLevelReport(mappings, items, unmatched);
        // An empty report passes; any report text is shown to the user as a warning and the
        // mappings are rejected.
        if (report.Length <= 0)
        {
            return true;
        }

        _plugin.MessageRouter().Notify(report.ToString(), MessageNotifier.MessageKind.warning, 10000);
        return false;
    }

    public void ApplyLevelMappings(List<PluginWeb_LevelMapping> mappings)
    {
        var changedFiles = new List<PluginWeb_File>();
        List<CopiedRecord> records = GetLevelRecords(_plugin.UploadModel());

        foreach (var mapping in mappings)
        {
            // Mappings are matched to records by Guid; a mapping without a record is only logged,
            // so the remaining mappings still apply.
            CopiedRecord record = records.Find(r => r.Guid == mapping.Guid);
            if (record == null)
            {
                FileLogger.Debug(StringTable.GetString(1874096965) + mapping.Guid + StringTable.GetString(1874096922), null);
            }
            else
            {
                ApplyMapping(mapping, record);
                CollectAffectedFiles(record, changedFiles);
            }
        }

        // No file update is sent when no view or drawing took a new level value.
        if (!changedFiles.Any())
        {
            return;
        }

        FileLogger.Debug(string.Format(StringTable.GetString(1874097224), changedFiles.Count), null);
        _plugin.SendFilesUpdate(changedFiles);
    }

    /// <summary>
    /// Order matters: the record is first dropped from Disciplines and marked not ignored, then re-added
    /// only for "replace". For "new" it stays out of Disciplines and a new level; for an existing level
    /// it is no new level and points at that item.
    /// </summary>
    private void ApplyMapping(PluginWeb_LevelMapping mapping, CopiedRecord record)
    {
        BoxPropertyDropdownEntry selectedEntry = mapping.CalbedexLevels.SelectedEntry;
        _plugin.UploadModel().Disciplines.Lookup.Remove(record.Guid);
        record.SetIsIgnored(false);

        if (selectedEntry.Key == NewLevelOption().Key || selectedEntry.Key == ReplaceLevelOption().Key)
        {
            // New and replace both register a custom-owned task keyed by the record's Guid, titled
            // with the row's new level name and carrying its elevation as amount; for example,
            // record Guid g1 gives a task with code g1.
            var task = new TaskRecord();
            task.SetTitle(mapping.NewLevelName);
            task.SetAmount(mapping.Elevation);
            task.SetCode(record.Guid);
            task.SetUnit(null);
            task.SetNote(null);
            task.SetOwnerRecord(LevelKind.Custom);

            LevelMappingHelper.SetEntry(task.GetCode(), task);
            record.SetIsNewLevel(true);

            // Replace marks the record ignored and no new level and re-registers it, so SyncProjectLevels
            // later copies its state back.
            if (selectedEntry.Key == ReplaceLevelOption().Key)
            {
                record.SetIsIgnored(true);
                record.SetIsNewLevel(false);
                // Because this method removed the Guid from the lookup at its start, this Add
                // never meets it already present.
                _plugin.UploadModel().Disciplines.Lookup.Add(record.Guid, record);
                return;
            }
        }
        else
        {
            // Matching uses the dropdown entry's Id; if no item has that code the mapped level code is
            // left as it was but the record is still no new level.
            TaskRecord item = _itemStore.GetPrimaryItems().Find(i => i.GetCode() == selectedEntry.Id);
            if (item != null)
            {
                record.SetMappedLevelCode(item.GetCode());
            }
            record.SetIsNewLevel(false);
        }
    }

    /// <summary>
    /// A view is added for its matching tag; a drawing is checked only once, on the first tag.
    /// Duplicates in changedFiles are not removed here.
    /// </summary>
    private void CollectAffectedFiles(CopiedRecord record, List<PluginWeb_File> changedFiles)
    {
        // The view and drawing files and the level property are looked up again on every call, so
        // once per record.
        List<PluginWeb_File> files = _plugin.UploadModel().Files.FindAll(f => f.FileAssetType == ModelType.View || f.FileAssetType == ModelType.Drawing);
        BoxProperty levelProperty = _plugin.UploadModel().FindCustomProperty(p => p.GetId() == Identifier2.SyncedDate);

        foreach (var file in files)
        {
            foreach (string tag in record.Tags)
            {
                // The error is reset for each tag, so the warning below reports only what
                // TrySetValue left for this tag.
                string error = string.Empty;
                // Views match directly on a tag equal to their native Guid; drawings go through the
                // project info's item list.
                if (file.FileAssetType == ModelType.View && file.NativeFileGuid == tag)
                {
                    if (levelProperty.TrySetValue(_plugin, file, record.Guid, ref error))
                    {
                        changedFiles.Add(file);
                    }
                }
                else if (file.FileAssetType == ModelType.Drawing && tag == record.Tags.First())
                {
                    ProjectInfo projectInfo = _plugin.GetImportResult().FindRow(file.NativeFileGuid);
                    // A drawing whose import row is missing or has no items cannot resolve a
                    // level, so it is skipped for this tag.
                    if (projectInfo?.GetItems() == null || projectInfo?.GetItems().Count == 0)
                    {
                        continue;
                    }

                    string fileGuid = FileMappingProvider.GetSelectedEntryId(file);
                    if (fileGuid == string.Empty)
                    {
                        continue;
                    }

                    // Find can return null if the selected entry id is not among the items; such a
                    // drawing is skipped.
                    if (projectInfo.GetItems().Find(i => i.Guid == fileGuid)?.ItemCode == record.Guid && levelProperty.TrySetValue(_plugin, file, record.Guid, ref error))
                    {
                        // For example, for record Guid L1, a drawing whose selected entry e7 is an
                        // item with ItemCode L1 gets L1 as its level value and is collected.
                        changedFiles.Add(file);
                    }
                }

                // A failed set leaves text in the error, which is logged as a warning naming the
                // file and its native Guid.
                if (!string.IsNullOrEmpty(error))
                {
                    FileLogger.Warn(string.Concat(new string[] { StringTable.GetString(1874097302), file.FileName, StringTable.GetString(1874097242), file.NativeFileGuid, StringTable.GetString(1874086999), error }), null);
                }
            }
        }
    }

    private void EnableMappingsForSelection(List<PluginWeb_LevelMapping> mappings)
    {
        // With no selection every row is enabled; otherwise only rows matched by a selected file
        // are switched on, and the rest keep the value the builder gave them.
        if (_selectedModelGuids.Count == 0)
        {
            mappings.ForEach(m => m.IsEnabled = true);
            return;
        }

        foreach (var file in _plugin.UploadModel().Files.Where(IsSelectedModel).ToList())
        {
            // Selected files without an import row cannot be matched and are skipped.
            ProjectInfo projectFile = _plugin.GetImportResult().FindRow(file.NativeFileGuid);
            PluginWeb_LevelMapping mapping = null;
            if (projectFile == null)
            {
                continue;
            }

            // Views match the row whose SourceGuids include the import row's Guid; drawings match
            // the row whose Guid equals the entry name found for that file.
            if (file.FileAssetType == ModelType.View)
            {
                mapping = mappings.Find(m => m.SourceGuids.Exists(g => g == projectFile.Guid));
            }
            if (file.FileAssetType == ModelType.Drawing)
            {
                string levelGuid = ComparisonHelpers.FindEntryName(projectFile, file);
                mapping = mappings.Find(m => m.Guid == levelGuid);
            }
            if (mapping != null)
            {
                mapping.IsEnabled = true;
            }
        }
    }

    public bool SyncProjectLevels()
    {
        // The null-conditional covers the whole chain, so a missing plugin or a missing level
        // property both return false before anything changes.
        BoxProperty levelProperty = _plugin?.UploadModel().FindCustomProperty(p => p.GetId() == Identifier2.SyncedDate);
        if (levelProperty == null)
        {
            return false;
        }

        List<CopiedRecord> records = GetLevelRecords(_plugin.UploadModel());
        var changedFiles = new List<PluginWeb_File>();

        // Copies each stored discipline's scale, mapped level code and flags back onto the matching level
        // record before collecting files.
        foreach (var entry in _plugin.UploadModel().Disciplines.Lookup)
        {
            // Lookup entries with no matching level record are skipped.
            CopiedRecord record = records.Find(r => r.Guid == entry.Key);
            if (record != null)
            {
                record.SetElevation(entry.Value.GetElevation());
                record.SetMappedLevelCode(entry.Value.GetMappedLevelCode());
                record.SetIsMapped(entry.Value.GetIsMapped());
                record.SetIsIgnored(entry.Value.GetIsIgnored());
                record.SetIsNewLevel(entry.Value.GetIsNewLevel());
                CollectAffectedFiles(record, changedFiles);
            }
        }

        if (changedFiles.Any())
        {
            FileLogger.Debug(string.Format(StringTable.GetString(1874097224), changedFiles.Count), null);
            _plugin.SendFilesUpdate(changedFiles);
        }

        // The method returns true after a sync even when no file changed.
        FileLogger.Debug(StringTable.GetString(1874097355), null);
        return true;
    }

    private bool IsSelectedModel(PluginWeb_File file)
    {
        // The file's native Guid must match a selection entry exactly, with case-sensitive string
        // equality.
        return _selectedModelGuids.Contains(file.NativeFileGuid);
    }
}
