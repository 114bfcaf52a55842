/// <summary>
/// Extends a LevelInfo2 with a location string and enabled, visible and locked flags. The
/// constructor takes the level id, unique id, elevation, Guid, name and building guid from the
/// source level, then starts with an empty location and all three flags false. Resource is looked
/// up from LevelMappingService's cache by the current location on every read, so it follows later
/// SetLocation calls.
/// </summary>
internal sealed class LinkedItem : LevelInfo2
{
    private string _location;
    private bool _isEnabled;
    private bool _isVisible;
    private bool _isLocked;

    public LinkedItem(LevelInfo2 source)
    {
        SetLevelId(source.GetLevelId());
        UniqueId = source.UniqueId;
        SetElevation(source.GetElevation());
        Guid = source.Guid;
        Name = source.Name;
        SetBuildingGuid(source.GetBuildingGuid());
        SetLocation(string.Empty);
        SetIsEnabled(false);
        SetIsVisible(false);
        SetIsLocked(false);
    }

    public string GetLocation()
    {
        return _location;
    }

    public void SetLocation(string location)
    {
        _location = location;
    }

    public bool GetIsEnabled()
    {
        return _isEnabled;
    }

    public void SetIsEnabled(bool isEnabled)
    {
        _isEnabled = isEnabled;
    }

    public bool GetIsVisible()
    {
        return _isVisible;
    }

    public void SetIsVisible(bool isVisible)
    {
        _isVisible = isVisible;
    }

    public bool GetIsLocked()
    {
        return _isLocked;
    }

    public void SetIsLocked(bool isLocked)
    {
        _isLocked = isLocked;
    }

    public TitleBlock Resource
    {
        get { return LevelMappingService.GetCachedEntry(GetLocation()); }
    }
}
