internal sealed class ElementProperty : ViewOptions2
{
    private bool copyFlag;

    /// <summary>
    /// Copies scale, tags, size, Guid, name and label from source. The copy flag always starts
    /// false.
    /// </summary>
    public ElementProperty(ViewOptions2 source)
    {
        SetScale(source.GetScale());
        Tags = source.Tags;
        SetSize(source.GetSize());
        Guid = source.Guid;
        Name = source.Name;
        SetLabel(source.GetLabel());
        SetCopyFlag(false);
    }

    public bool GetCopyFlag()
    {
        return copyFlag;
    }

    public void SetCopyFlag(bool value)
    {
        copyFlag = value;
    }
}
