using System.Collections.Generic;

/// <summary>
/// A project's level mapping as the service returns it: its levels and its elevation mappings.
/// Both lists are held by reference and stay null until set.
/// </summary>
public sealed class LevelMappingItem
{
    private List<TitleBlock> levels;

    private List<ValueBox2> elevationMappings;

    public List<TitleBlock> GetLevels()
    {
        return levels;
    }

    public void SetLevels(List<TitleBlock> value)
    {
        levels = value;
    }

    public List<ValueBox2> GetElevationMappings()
    {
        return elevationMappings;
    }

    public void SetElevationMappings(List<ValueBox2> value)
    {
        elevationMappings = value;
    }
}
