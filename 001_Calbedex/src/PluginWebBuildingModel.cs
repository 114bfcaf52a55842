using System;

/// <summary>
/// Data holder for a building model upload record, with every value set and read through plain get
/// and set calls and no checks of its own.
/// </summary>
internal sealed class PluginWebBuildingModel : IValueStore {
    private int _number;
    /// <summary>
    /// Null stands for an optional number that was never given, unlike the plain number, which
    /// defaults to zero.
    /// </summary>
    private int? _optionalNumber;
    private SyncState _status;
    private string _title;
    private DateTime _timestamp;
    private string _description;
    private string _code;
    private string _notes;
    private string _reference;
    private SiteLabels _source;

    public int GetNumber() {
        return _number;
    }

    public void SetNumber(int value) {
        _number = value;
    }

    public int? GetOptionalNumber() {
        return _optionalNumber;
    }

    public void SetOptionalNumber(int? value) {
        _optionalNumber = value;
    }

    /// <summary>
    /// FileName is the one plain property, so property-based code can reach it.
    /// </summary>
    public string FileName { get; set; }

    public SyncState GetStatus() {
        return _status;
    }

    public void SetStatus(SyncState value) {
        _status = value;
    }

    public string GetTitle() {
        return _title;
    }

    public void SetTitle(string value) {
        _title = value;
    }

    public DateTime GetTimestamp() {
        return _timestamp;
    }

    public void SetTimestamp(DateTime value) {
        _timestamp = value;
    }

    public string GetDescription() {
        return _description;
    }

    public void SetDescription(string value) {
        _description = value;
    }

    public string GetCode() {
        return _code;
    }

    public void SetCode(string value) {
        _code = value;
    }

    public string GetNotes() {
        return _notes;
    }

    public void SetNotes(string value) {
        _notes = value;
    }

    public string GetReference() {
        return _reference;
    }

    public void SetReference(string value) {
        _reference = value;
    }

    public SiteLabels GetSource() {
        return _source;
    }

    public void SetSource(SiteLabels value) {
        _source = value;
    }
}
