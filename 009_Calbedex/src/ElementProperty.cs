internal sealed class ElementProperty : ViewOptions2
{
    private bool isChosenForExport;

    /// <summary>
    /// Copies elevation, tags, level id, Guid, name and label from source. The export choice
    /// always starts false.
    /// </summary>
    public ElementProperty(ViewOptions2 source)
    {
        SetElevation(source.GetElevation());
        Tags = source.Tags;
        SetLevelId(source.GetLevelId());
        Guid = source.Guid;
        Name = source.Name;
        SetLabel(source.GetLabel());
        SetIsChosenForExport(false);
    }

    public bool GetIsChosenForExport()
    {
        return isChosenForExport;
    }

    public void SetIsChosenForExport(bool value)
    {
        isChosenForExport = value;
    }
}
