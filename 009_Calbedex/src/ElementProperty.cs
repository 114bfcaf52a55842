internal sealed class ElementProperty : ViewOptions2
{
    private bool copyFlag;

    /// <summary>
    /// Copies elevation, tags, level id, Guid, name and label from source. The copy flag always starts
    /// false.
    /// </summary>
    public ElementProperty(ViewOptions2 source)
    {
        SetElevation(source.GetElevation());
        Tags = source.Tags;
        SetLevelId(source.GetLevelId());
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
