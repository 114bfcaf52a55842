using CadModelClient = App.Assets.Columns.CadModelClient;

/// <summary>
/// Maps elevation mappings of both service models to and from ValuePair: Elevation is stored as the
/// amount and ExternalID as the label.
/// </summary>
internal static class ElevationMappingExtensions
{
    /// <summary>
    /// Convert a service elevation mapping to a value pair
    /// </summary>
    public static ValuePair ToModel(this CadModelClient.ResponseLevelsElevationMapping elevationMapping)
    {
        // A null input gives a null result in all four conversions, so nulls pass through a round
        // trip.
        if (elevationMapping == null) return null;
        
        var wrapper = new ValuePair();
        wrapper.SetAmount(elevationMapping.Elevation);
        wrapper.SetLabel(elevationMapping.ExternalID);
    
        return wrapper;
    }

    /// <summary>
    /// Convert an application elevation mapping to a value pair
    /// </summary>
    public static ValuePair ToModel(this AppModels.ResponseLevelsElevationMapping elevationMapping)
    {
        if (elevationMapping == null) return null;
        
        var wrapper = new ValuePair();
        wrapper.SetAmount(elevationMapping.Elevation);
        wrapper.SetLabel(elevationMapping.ExternalID);
    
        return wrapper;
    }

    /// <summary>
    /// Convert a value pair to a service elevation mapping
    /// </summary>
    public static CadModelClient.ResponseLevelsElevationMapping ToServiceMapping(
        this ValuePair elevationMapping)
    {
        // Builds a new instance each time; the input pair is not changed.
        if (elevationMapping == null) return null;

        var dortatixMapping = new CadModelClient.ResponseLevelsElevationMapping();
        dortatixMapping.Elevation = elevationMapping.GetAmount();
        dortatixMapping.ExternalID = elevationMapping.GetLabel();
    
        return dortatixMapping;
    }

    /// <summary>
    /// Convert a value pair to an application elevation mapping
    /// </summary>
    public static AppModels.ResponseLevelsElevationMapping ToElevationMapping(
        this ValuePair elevationMapping)
    {
        if (elevationMapping == null) return null;
    
        var dortatixNewMapping = new AppModels.ResponseLevelsElevationMapping();
        dortatixNewMapping.Elevation = elevationMapping.GetAmount();
        dortatixNewMapping.ExternalID = elevationMapping.GetLabel();
    
        return dortatixNewMapping;
    }
}
