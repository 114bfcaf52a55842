/*
 * Mutable holder for one export's details, implementing IValueStore through paired Get/Set methods
 * over private fields, with FileName exposed as a plain property instead. No setter validates or
 * copies anything, so callers are responsible for keeping what they store consistent.
 */
using System;

internal sealed class ExportRecord : IValueStore
{
    public int GetRevision() => this.revision;
    public void SetRevision(int value) => this.revision = value;

    /// <summary>
    /// Kept apart from revision because it is nullable; null here is distinct from 0, which is what
    /// revision holds until set.
    /// </summary>
    public int? GetOptionalRevision() => this.optionalRevision;
    public void SetOptionalRevision(int? value) => this.optionalRevision = value;

    public string FileName { get => fileName; set => fileName = value; }

    public ExportFormat GetFormat() => this.format;
    public void SetFormat(ExportFormat value) => this.format = value;

    public string GetTitle() => this.title;
    public void SetTitle(string value) => this.title = value;

    /// <summary>
    /// Until set, this is default(DateTime), not the current time.
    /// </summary>
    public DateTime GetTimestamp() => this.timestamp;
    public void SetTimestamp(DateTime value) => this.timestamp = value;

    public string GetPath() => this.path;
    public void SetPath(string value) => this.path = value;

    public string GetFolder() => this.folder;
    public void SetFolder(string value) => this.folder = value;

    public string GetLabel() => this.label;
    public void SetLabel(string value) => this.label = value;

    public string GetComment() => this.comment;
    public void SetComment(string value) => this.comment = value;

    public StringSettings GetOptions() => this.options;
    public void SetOptions(StringSettings value) => this.options = value;

    #region Private Fields

    private int revision;

    private int? optionalRevision;

    private string fileName;

    private ExportFormat format;

    private string title;

    private DateTime timestamp;

    private string path;

    private string folder;

    private string label;

    private string comment;

    private StringSettings options;
    #endregion
}
