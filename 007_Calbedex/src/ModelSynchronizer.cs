/*
 * Registers each uploaded entry's file records with the API and matches the upload entries it
 * returns back to records by file name. TrySyncBatch gathers, for each entry, the revision-0
 * results and sheets tied to its Guid and passes them to AllocateRecords. AllocateRecords names
 * each record, calls _api.AllocateModel, consumes matched records through ApplyEntries and, when
 * attachments come back, through AllocateAttachments. Matched records are removed from the one
 * shared list, so the records left over drive the checks and the retry with secondPass set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ModelSynchronizer
{
    private readonly ICalbedexApi _api;
    private readonly Calbedex.Plugins.Core.Client.Shared.Models.CadProgram _cadProgram;
    private readonly IModelConverter _converter;
    private readonly long _modelId;

    public ModelSynchronizer(ICalbedexApi api, Calbedex.Plugins.Core.Client.Shared.Models.CadProgram cadProgram, IModelConverter converter, long modelId)
    {
        _api = api;
        _cadProgram = cadProgram;
        _converter = converter;
        _modelId = modelId;
    }

    /// <summary>
    /// Returns true when each entry either had no records or was fully allocated; the first failing
    /// entry returns false and later entries are not processed.
    /// </summary>
    public bool TrySyncBatch(UploadItem item)
    {
        try
        {
            foreach (var entry in item.Entries)
            {
                List<FileRecord2> records = new List<FileRecord2>();
                // Results and sheets go into one list, so a single AllocateRecords call covers
                // both kinds for this Guid.
                var contexts = item.Results.Items.Where(e => e.GetGuid() == entry.Guid && e.GetRevision() == 0).ToList();
                var sheets = item.ViewFilter.Sheets.Where(e => e.SourceModelGuid == entry.Guid && e.GetRevision() == 0).ToList();
                records.AddRange(contexts);
                records.AddRange(sheets);
                // An entry with nothing to upload is logged and skipped rather than treated as a
                // failure.
                if (!records.Any())
                {
                    Logger.LogInfo(ResourceStringLoader.LookupString(1372561847) + entry?.Name + ResourceStringLoader.LookupString(1372549109), null);
                    continue;
                }

                if (!AllocateRecords(records, entry.Guid, false))
                {
                    return false;
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            // Any exception in the loop lands here and becomes false, including the SyncException
            // thrown by ApplyEntries.
            Logger.LogError(ResourceStringLoader.LookupString(1372561798), ex);
            return false;
        }
    }

    /// <summary>
    /// Runs at most two rounds. If records remain after the first round and the reference check
    /// passes, it recurses once with secondPass true; if the second round still leaves records, it
    /// logs an error and returns false.
    /// </summary>
    private bool AllocateRecords(List<FileRecord2> records, string elementGuid, bool secondPass)
    {
        var guid = elementGuid;
        // The Select sets each record's FileName as a side effect, and ToList runs it at once so
        // mainName below can read the new names.
        var names = records.Select(e =>
        {
            var name = HashUtilities.ComputeHashIfNeeded(e.GetGuid(), guid, null);
            e.FileName = name;
            return name;
        }).ToList();
        // The record whose Guid equals the entry Guid is the main file: its name is sent on its
        // own and dropped from the other names. When no record matches, mainName is null and all
        // names are sent.
        var mainName = records.FirstOrDefault(e => e.GetGuid() == guid)?.FileName;
        if (mainName != null)
        {
            names.Remove(mainName);
        }

        UploadBatch batch = _api.AllocateModel(mainName, names, guid, _modelId, secondPass);
        // secondPass becomes useFirst, so in the second round returned entries are applied to the
        // remaining records in order instead of by name.
        ApplyEntries(ref records, secondPass, batch);
        if (!EnumHelpers.IsNullOrEmpty(batch.GetAttachments()) && !AllocateAttachments(records, batch.GetAttachments(), guid))
        {
            return false;
        }

        // An empty list means every record was matched, which counts as success.
        if (!records.Any())
        {
            Logger.LogInfo(ResourceStringLoader.LookupString(1372561734), null);
            return true;
        }

        // A null reference list skips this check; otherwise it must be non-empty and its count
        // must equal the number of unmatched records, e.g. 3 references for 3 remaining records.
        if (batch.GetReferences() != null)
        {
            if (!batch.GetReferences().Any() || batch.GetReferences().Count != records.Count)
            {
                Logger.LogError(ResourceStringLoader.LookupString(1372561706), null);
                return false;
            }
        }

        if (!secondPass)
        {
            return AllocateRecords(records, guid, true);
        }

        Logger.LogError(ResourceStringLoader.LookupString(1372561626), null);
        return false;
    }

    private bool AllocateAttachments(List<FileRecord2> records, List<Attachment> attachments, string elementGuid)
    {
        var guid = elementGuid;
        var ids = attachments.Select(e => e.GetId()).ToList();
        // Any converter status other than Exists fails the whole allocation.
        switch (_converter.Exists(ids))
        {
            case LookupStatus.Exists:
                Logger.LogDebug(ResourceStringLoader.LookupString(1372561562), null);
                break;
            default:
                Logger.LogError(ResourceStringLoader.LookupString(1372561515), null);
                return false;
        }

        // As in AllocateRecords, the main record's name is sent separately and kept out of the
        // attachment names.
        var excludedName = records.FirstOrDefault(e => e.GetGuid() == guid)?.FileName;
        var names = attachments.Where(e => e.GetName() != excludedName).Select(e => e.GetName()).ToList();
        var batch = _api.AllocateModel(excludedName, names, guid, _modelId, false);
        // The returned entries must match the attachments one for one; a null entry list skips
        // this count check.
        if (batch?.GetEntries() != null && batch.GetEntries().Count != attachments.Count)
        {
            Logger.LogError(ResourceStringLoader.LookupString(1372561450), null);
            return false;
        }

        // The same list object comes from AllocateRecords, so the records matched here also
        // disappear from the caller's view.
        ApplyEntries(ref records, false, batch);
        return true;
    }

    /// <summary>
    /// Copies each returned entry's file name and size onto a record and removes that record, so
    /// the list ends up holding only unmatched records. With useFirst, each entry takes whatever
    /// record is first at that moment, so n entries consume the first n records in order.
    /// </summary>
    private static void ApplyEntries(ref List<FileRecord2> records, bool useFirst, UploadBatch batch)
    {
        if (EnumHelpers.IsNullOrEmpty(batch.GetEntries()))
        {
            return;
        }

        foreach (var entry in batch.GetEntries())
        {
            FileRecord2 record = null;
            if (useFirst)
            {
                record = records[0];
            }
            else
            {
                record = records.FirstOrDefault(e => e.FileName == entry?.GetFileName());
            }

            // A returned entry with no record throws; TrySyncBatch catches it and reports false.
            // In useFirst mode, more entries than records make records[0] throw instead, and that
            // is caught the same way.
            if (record == null)
            {
                Logger.LogError(ResourceStringLoader.LookupString(1372562401) + entry.GetFileName() + ResourceStringLoader.LookupString(1372562366), null);
                throw new SyncException(ResourceStringLoader.LookupString(1372562315));
            }

            record.FileName = entry.GetFileName();
            record.SetSize(entry.GetSizeBytes());
            records.Remove(record);
        }
    }
}
