/*
 * Mutable record of a building model's upload details, made of getter and setter pairs over
 * private fields plus one auto-property for the file name. Setters store values exactly as given,
 * and no field is checked against another.
 */
using System;

internal sealed class PluginWebBuildingModel : IValueStore {
    private int _number;
    /// <summary>
    /// Unlike _number, which defaults to 0, this defaults to null, so a value that was never set
    /// can be told apart from zero.
    /// </summary>
    private int? _optionalNumber;
    private SyncState _uncommittedModelInfo;
    private string _modelExternalId;
    /// <summary>
    /// Holds DateTime.MinValue until set, and SetTimestamp keeps whatever Kind the caller's value
    /// has, with no conversion to UTC.
    /// </summary>
    private DateTime _timestamp;
    private string _packagePath;
    private string _geometrySelection;
    private string _fileExternalId;
    private string _boundingVolume;
    private SiteLabels _drawingInfo;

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
    /// The only member exposed as a property; every other value goes through Get and Set methods.
    /// </summary>
    public string FileName { get; set; }

    public SyncState GetUncommittedModelInfo() {
        return _uncommittedModelInfo;
    }

    public void SetUncommittedModelInfo(SyncState value) {
        _uncommittedModelInfo = value;
    }

    public string GetModelExternalId() {
        return _modelExternalId;
    }

    public void SetModelExternalId(string value) {
        _modelExternalId = value;
    }

    public DateTime GetTimestamp() {
        return _timestamp;
    }

    public void SetTimestamp(DateTime value) {
        _timestamp = value;
    }

    public string GetPackagePath() {
        return _packagePath;
    }

    public void SetPackagePath(string value) {
        _packagePath = value;
    }

    public string GetGeometrySelection() {
        return _geometrySelection;
    }

    public void SetGeometrySelection(string value) {
        _geometrySelection = value;
    }

    public string GetFileExternalId() {
        return _fileExternalId;
    }

    public void SetFileExternalId(string value) {
        _fileExternalId = value;
    }

    public string GetBoundingVolume() {
        return _boundingVolume;
    }

    public void SetBoundingVolume(string value) {
        _boundingVolume = value;
    }

    public SiteLabels GetDrawingInfo() {
        return _drawingInfo;
    }

    public void SetDrawingInfo(SiteLabels value) {
        _drawingInfo = value;
    }
}
