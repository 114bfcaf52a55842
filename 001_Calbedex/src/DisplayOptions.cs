/// <summary>
/// A mutable bag of display settings for a view. It holds limits and usage counts for building
/// polygons and drawings, and on/off flags for elements, surroundings, rooms, gridlines and levels.
/// Each value has a plain get/set pair with no side effects, so another setting never changes when
/// one is set.
/// </summary>
public sealed class DisplayOptions
{
    /// <summary>
    /// The limits and used counts are kept in separate fields. A caller has to compare a used count
    /// with its max value itself, for example 5 used against a max of 4.
    /// </summary>
    private int _maxBuildingPolygons;
    private int _usedBuildingPolygons;
    private int _maxDrawings;
    private int _usedDrawings;
    /// <summary>
    /// All flags start as false and all counts start at 0 until a setter is called.
    /// </summary>
    private bool _hasElements;
    private bool _surroundings;
    private bool _rooms;
    private bool _gridlines;
    private bool _levelsAllowed;

    /// <summary>
    /// No range is checked here; callers decide what a polygon limit means.
    /// </summary>
    public int GetMaxBuildingPolygons()
    {
        return _maxBuildingPolygons;
    }

    public void SetMaxBuildingPolygons(int value)
    {
        _maxBuildingPolygons = value;
    }

    public int GetUsedBuildingPolygons()
    {
        return _usedBuildingPolygons;
    }

    public void SetUsedBuildingPolygons(int value)
    {
        _usedBuildingPolygons = value;
    }

    public int GetMaxDrawings()
    {
        return _maxDrawings;
    }

    public void SetMaxDrawings(int value)
    {
        _maxDrawings = value;
    }

    public int GetUsedDrawings()
    {
        return _usedDrawings;
    }

    public void SetUsedDrawings(int value)
    {
        _usedDrawings = value;
    }

    public bool GetHasElements()
    {
        return _hasElements;
    }

    public void SetHasElements(bool value)
    {
        _hasElements = value;
    }

    public bool GetSurroundings()
    {
        return _surroundings;
    }

    public void SetSurroundings(bool value)
    {
        _surroundings = value;
    }

    public bool GetRooms()
    {
        return _rooms;
    }

    public void SetRooms(bool value)
    {
        _rooms = value;
    }

    public bool GetGridlines()
    {
        return _gridlines;
    }

    public void SetGridlines(bool value)
    {
        _gridlines = value;
    }

    public bool GetLevelsAllowed()
    {
        return _levelsAllowed;
    }

    public void SetLevelsAllowed(bool value)
    {
        _levelsAllowed = value;
    }
}
