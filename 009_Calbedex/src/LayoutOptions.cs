/// <summary>
/// Plain holder for a site's limits. No ranges are enforced, so negative or zero polygon and
/// drawing counts are stored as given. Until a setter is called, numbers are 0 and flags are
/// false.
/// </summary>
public sealed class LayoutOptions
{
    /// <summary>
    /// Nothing ties this field to usedBuildingPolygons, so a used count above the maximum is stored
    /// and returned unchanged. Any capacity check is left to callers.
    /// </summary>
    private int maxBuildingPolygons;

    private int usedBuildingPolygons;

    /// <summary>
    /// Drawings work like the polygon pair: maxDrawings and usedDrawings are set separately and
    /// never compared, so changing one leaves the other as it was.
    /// </summary>
    private int maxDrawings;

    private int usedDrawings;

    /// <summary>
    /// The five flags are independent, and no setter touches another field, so setting one flag
    /// never sets or clears another.
    /// </summary>
    private bool hasElements;

    private bool surroundings;

    private bool rooms;

    private bool gridlines;

    private bool levelsAllowed;

    public int GetMaxBuildingPolygons()
    {
        return maxBuildingPolygons;
    }

    /// <summary>
    /// Each setter overwrites the stored value. With no increment helper, a caller updating a count
    /// must read it, change it and write it back.
    /// </summary>
    public void SetMaxBuildingPolygons(int value)
    {
        maxBuildingPolygons = value;
    }

    public int GetUsedBuildingPolygons()
    {
        return usedBuildingPolygons;
    }

    public void SetUsedBuildingPolygons(int value)
    {
        usedBuildingPolygons = value;
    }

    public int GetMaxDrawings()
    {
        return maxDrawings;
    }

    public void SetMaxDrawings(int value)
    {
        maxDrawings = value;
    }

    public int GetUsedDrawings()
    {
        return usedDrawings;
    }

    public void SetUsedDrawings(int value)
    {
        usedDrawings = value;
    }

    public bool GetHasElements()
    {
        return hasElements;
    }

    public void SetHasElements(bool value)
    {
        hasElements = value;
    }

    public bool GetSurroundings()
    {
        return surroundings;
    }

    public void SetSurroundings(bool value)
    {
        surroundings = value;
    }

    public bool GetRooms()
    {
        return rooms;
    }

    public void SetRooms(bool value)
    {
        rooms = value;
    }

    public bool GetGridlines()
    {
        return gridlines;
    }

    public void SetGridlines(bool value)
    {
        gridlines = value;
    }

    public bool GetLevelsAllowed()
    {
        return levelsAllowed;
    }

    public void SetLevelsAllowed(bool value)
    {
        levelsAllowed = value;
    }
}
