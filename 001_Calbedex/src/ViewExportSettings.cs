/*
 * Plain value holder for IValueStore: six private fields behind Get and Set method pairs plus
 * three auto-properties. Each setter only overwrites its field, with no checks or side effects.
 */
using System;

public sealed class ViewExportSettings : IValueStore
{
    private int number;
    /// <summary>
    /// Null means no value, which is distinct from a zero stored in number.
    /// </summary>
    private int? optionalNumber;
    private string note;
    /// <summary>
    /// Stays DateTime.MinValue until SetTimestamp is called.
    /// </summary>
    private DateTime timestamp;
    private DocumentInfo layout;
    private SourceFormat owner;

    public int GetNumber()
    {
        return number;
    }

    public void SetNumber(int value)
    {
        number = value;
    }

    public int? GetOptionalNumber()
    {
        return optionalNumber;
    }

    public void SetOptionalNumber(int? value)
    {
        optionalNumber = value;
    }

    public string FileName { get; set; }

    public string Name { get; set; }

    public string GetNote()
    {
        return note;
    }

    public void SetNote(string value)
    {
        note = value;
    }

    public bool Surroundings { get; set; }

    public DateTime GetTimestamp()
    {
        return timestamp;
    }

    public void SetTimestamp(DateTime value)
    {
        timestamp = value;
    }

    public DocumentInfo GetLayout()
    {
        return layout;
    }

    public void SetLayout(DocumentInfo value)
    {
        layout = value;
    }

    public SourceFormat GetOwner()
    {
        return owner;
    }

    public void SetOwner(SourceFormat value)
    {
        owner = value;
    }
}
