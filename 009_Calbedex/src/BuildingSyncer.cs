/*
 * Assigns server-side building model ids to files that still lack one, grouped per native model
 * guid. SyncFiles signs a name per file, opens an upload session and matches returned assets back
 * to files, removing each matched file from the working list. Sheets in the session go through
 * SyncSheets, and leftover files get one retry. A failing group stops the whole run.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class BuildingSyncer
{
    private readonly IProjectApiService apiService;
    private readonly BimSoftware software;
    private readonly IIdListConverter idConverter;
    private readonly long projectId;

    public BuildingSyncer(IProjectApiService apiService, BimSoftware software, IIdListConverter idConverter, long projectId)
    {
        this.apiService = apiService;
        this.software = software;
        this.idConverter = idConverter;
        this.projectId = projectId;
    }

    /// <summary>
    /// True only when every entry synced; entries with no unassigned files are skipped, and
    /// exceptions become false.
    /// </summary>
    public bool SyncEntries(UploadContext context)
    {
        try
        {
            foreach (PluginFileEntry entry in context.Entries)
            {
                List<UploadedFileBase> files = new List<UploadedFileBase>();
                // A building model id of 0 marks a file that has not been synced yet.
                List<PluginWebFileModel> webFiles = context.Result.uwe
                    .Where(file => file.GetNativeFileGuid() == entry.Guid && file.GetBuildingModelId() == 0L)
                    .ToList();
                List<PluginFileUpload> uploads = context.Grouping.usp
                    .Where(upload => upload.SourceModelGuid == entry.Guid && upload.GetBuildingModelId() == 0L)
                    .ToList();
                files.AddRange(webFiles);
                files.AddRange(uploads);

                if (!files.Any())
                {
                    FileLogger.Info(StringTable.kjf(1874089911) + entry?.Name + StringTable.kjf(1874106913), null);
                    continue;
                }

                if (!SyncFiles(files, entry.Guid, false))
                {
                    return false;
                }
            }
            return true;
        }
        catch (Exception ex)
        {
            FileLogger.Error(StringTable.kjf(1874089798), ex);
            return false;
        }
    }

    private bool SyncFiles(List<UploadedFileBase> files, string guid, bool isRetry)
    {
        // Each file's external id is overwritten with its signed name, which AssignIds later
        // matches against asset names.
        List<string> names = files.Select(file =>
        {
            string name = HashHelper.SignUrl(file.GetNativeFileGuid(), guid, null);
            file.BuildingModelExternalId = name;
            return name;
        }).ToList();

        // The file whose own guid equals the entry guid is the parent; its name is passed
        // separately and removed from the child names list.
        string parentName = files.FirstOrDefault(file => file.GetNativeFileGuid() == guid)?.BuildingModelExternalId;
        if (parentName != null)
        {
            names.Remove(parentName);
        }

        ElementGroups groups = apiService.CreateUploadSession(parentName, names, guid, projectId, isRetry);
        // On the first pass assets are matched by name; on the retry each asset takes whatever
        // file is first in the list.
        AssignIds(ref files, isRetry, groups);

        if (!EnumHelpers.IsEmptyOrNull(groups.GetSheets()) && !SyncSheets(files, groups.GetSheets(), guid))
        {
            return false;
        }

        if (!files.Any())
        {
            FileLogger.Info(StringTable.kjf(1874089734), null);
            return true;
        }

        // A non-null schedule list must have one schedule per remaining file, otherwise the sync
        // fails.
        if (groups.GetSchedules() != null)
        {
            if (!groups.GetSchedules().Any() || groups.GetSchedules().Count != files.Count)
            {
                FileLogger.Error(StringTable.kjf(1874089762), null);
                return false;
            }
        }

        // Files still without ids after the first pass get exactly one retry; anything left after
        // that ends in failure.
        if (!isRetry)
        {
            return SyncFiles(files, guid, true);
        }

        FileLogger.Error(StringTable.kjf(1874089618), null);
        return false;
    }

    /// <summary>
    /// Converts the sheet ids, then opens a session for the sheet labels; primary items must number
    /// one per sheet before they are assigned by name.
    /// </summary>
    private bool SyncSheets(List<UploadedFileBase> files, List<ItemReference> sheets, string guid)
    {
        List<long> sheetIds = sheets.Select(sheet => sheet.GetItemId()).ToList();
        ResultCode code = idConverter.ConvertIds(sheetIds);
        if (code != ResultCode.Success)
        {
            FileLogger.Error(StringTable.kjf(1874089571), null);
            return false;
        }
        FileLogger.Debug(StringTable.kjf(1874089554), null);

        // The parent is looked up again among the files still unassigned, so it is null if
        // AssignIds already removed it.
        string parentName = files.FirstOrDefault(file => file.GetNativeFileGuid() == guid)?.BuildingModelExternalId;
        List<string> names = sheets
            .Where(sheet => sheet.GetItemLabel() != parentName)
            .Select(sheet => sheet.GetItemLabel())
            .ToList();

        ElementGroups groups = apiService.CreateUploadSession(parentName, names, guid, projectId, false);
        if (groups?.GetPrimaryItems() != null && groups.GetPrimaryItems().Count != sheets.Count)
        {
            FileLogger.Error(StringTable.kjf(1874089506), null);
            return false;
        }

        AssignIds(ref files, false, groups);
        return true;
    }

    /// <summary>
    /// Mutates the caller's list: each matched asset sets the file's external id and sets its
    /// building model id from the asset's version, then removes the file; an unmatched asset raises
    /// bsy, which SyncEntries catches as a failure.
    /// </summary>
    private static void AssignIds(ref List<UploadedFileBase> files, bool useFirst, ElementGroups groups)
    {
        if (EnumHelpers.IsEmptyOrNull(groups.GetPrimaryItems()))
        {
            return;
        }

        foreach (AssetRecord asset in groups.GetPrimaryItems())
        {
            UploadedFileBase file = useFirst
                ? files[0]
                : files.FirstOrDefault(candidate => candidate.BuildingModelExternalId == asset?.GetName());

            if (file == null)
            {
                FileLogger.Error(StringTable.kjf(1874089449) + asset.GetName() + StringTable.kjf(1874089390), null);
                throw new bsy(StringTable.kjf(1874089283));
            }

            file.BuildingModelExternalId = asset.GetName();
            file.SetBuildingModelId(asset.GetVersion());
            files.Remove(file);
        }
    }
}
