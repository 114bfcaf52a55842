/// <summary>
/// Plain mutable holder for four independent strings: label, title, code and note. Each is read and
/// written through its own getter and setter with no validation, and each starts as null.
/// </summary>
internal sealed class LabelSet
{
    private string label;

    private string title;

    private string code;

    private string note;

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public string GetTitle()
    {
        return title;
    }

    public void SetTitle(string value)
    {
        title = value;
    }

    public string GetCode()
    {
        return code;
    }

    public void SetCode(string value)
    {
        code = value;
    }

    public string GetNote()
    {
        return note;
    }

    public void SetNote(string value)
    {
        note = value;
    }
}
