/// <summary>
/// A plain mutable record of a document's numeric code, revision and sequence, and its title,
/// description and notes, each read and written through a get/set pair. No setter validates its
/// value. Strings stay null and integers stay zero until set, so callers must handle fields that
/// were never assigned.
/// </summary>
public sealed class DocumentInfo
{
    private int code;
    private int revision;
    private string title;
    private int sequence;
    private string description;
    private string notes;

    public int GetCode()
    {
        return this.code;
    }

    public void SetCode(int value)
    {
        this.code = value;
    }

    public int GetRevision()
    {
        return this.revision;
    }

    public void SetRevision(int value)
    {
        this.revision = value;
    }

    public string GetTitle()
    {
        return this.title;
    }

    public void SetTitle(string value)
    {
        this.title = value;
    }

    public int GetSequence()
    {
        return this.sequence;
    }

    public void SetSequence(int value)
    {
        this.sequence = value;
    }

    public string GetDescription()
    {
        return this.description;
    }

    public void SetDescription(string value)
    {
        this.description = value;
    }

    public string GetNotes()
    {
        return this.notes;
    }

    public void SetNotes(string value)
    {
        this.notes = value;
    }
}
