/*
 * Holds the data a StoreAdapter yields, split into separate lists, plus the validation failures
 * found while reading rows. Instances come only from Load, which pulls each part from the adapter
 * in a fixed order and logs counts along the way. The getters hand out the stored list objects
 * themselves, so changes a caller makes to them show up in this result. The Find helpers search
 * the loaded rows and records by Guid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FluentValidation.Results;

/// <summary>
/// Data loaded from a store adapter, together with the validation failures
/// that were found while loading it.
/// </summary>
internal sealed class ImportResult
{
    private string _identifier;
    /// <summary>
    /// Lists start empty, so a result built from a null adapter still has lists; only the
    /// identifier stays null in that case.
    /// </summary>
    private List<PluginData> _notes = new List<PluginData>();
    private List<PluginConfig> _records = new List<PluginConfig>();
    private List<LinkedPluginData> _sections = new List<LinkedPluginData>();
    private List<ProjectInfo> _rows = new List<ProjectInfo>();
    private List<Tuple<ValidationFailure, ProjectInfo>> _failures =
        new List<Tuple<ValidationFailure, ProjectInfo>>();
    private List<ProjectDataRecord> _warnings = new List<ProjectDataRecord>();
    private List<ViewOptions2> _messages = new List<ViewOptions2>();

    /// <summary>
    /// Private, so Load is the only way to build an instance.
    /// </summary>
    private ImportResult() { }

    /// <summary>Hydrate from a store adapter.</summary>
    internal static ImportResult Load(StoreAdapter adapter)
    {
        var version = new ImportResult();
        // A null adapter gives an empty result rather than an exception.
        if (adapter == null) return version;

        // GetRows reports rejected rows through the out parameter, which the next line stores and
        // the log line then counts.
        version.SetRows(adapter.GetRows(out var failed));
        version.SetFailures(failed);
        FileLogger.Debug($"Validation on renders complete. {version.GetRows().Count} renders passed. {failed.Count} renders failed.", null);

        version.SetRecords(adapter.GetRecords());
        FileLogger.Debug($"Unpacked Layers. There are {version.GetRecords().Count} layers.", null);

        version.SetSections(adapter.GetSections());
        FileLogger.Debug($"Unpacked categories. There are {version.GetSections().Count} categories.", null);

        version.SetWarnings(adapter.GetWarnings());
        FileLogger.Debug($"Unpacked finish schedule hosts. There are {version.GetWarnings().Count} finish schedule hosts.", null);

        version.SetMessages(adapter.GetMessages());
        version.SetIdentifier(adapter.GetName());
        version.SetNotes(adapter.GetNotes());

        return version;
    }

    public List<PluginData> GetNotes() => _notes;
    private void SetNotes(List<PluginData> v) => _notes = v;

    public List<PluginConfig> GetRecords() => _records;
    private void SetRecords(List<PluginConfig> v) => _records = v;

    public List<LinkedPluginData> GetSections() => _sections;
    private void SetSections(List<LinkedPluginData> v) => _sections = v;

    public List<ProjectInfo> GetRows() => _rows;
    private void SetRows(List<ProjectInfo> v) => _rows = v;

    public List<Tuple<ValidationFailure, ProjectInfo>> GetFailures() => _failures;
    private void SetFailures(List<Tuple<ValidationFailure, ProjectInfo>> v) => _failures = v;

    public List<ProjectDataRecord> GetWarnings() => _warnings;
    private void SetWarnings(List<ProjectDataRecord> v) => _warnings = v;

    public List<ViewOptions2> GetMessages() => _messages;
    private void SetMessages(List<ViewOptions2> v) => _messages = v;

    public string GetIdentifier() => _identifier;
    private void SetIdentifier(string v) => _identifier = v;

    /// <summary>Look up a record by guid. Returns null if not found.</summary>
    public PluginConfig FindRecord(string id)
        => GetRecords().Find(r => r.Guid == id);

    /// <summary>Look up a row by guid. Returns null if not found.</summary>
    public ProjectInfo FindRow(string id)
        => GetRows().Find(c => c.Guid == id);

    /// <summary>Resolve a list of row guids.</summary>
    public List<ProjectInfo> FindRowsByGuids(List<string> ids)
        => GetRows().FindAll(r => ids.Contains(r.Guid));
}
