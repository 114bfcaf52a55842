/// <summary>
/// Maps an API elevation mapping to a ValueBox2 (elevation as number, external id as text); null
/// maps to null.
/// </summary>
internal static class ElevationMappingExtensions
{
    public static ValueBox2? ToElevation(this BimApiClient.ResponseLevelsElevationMapping field)
    {
        if (field == null)
            return null;
        var mapping = new ValueBox2();
        mapping.SetNumber(field.Elevation);
        mapping.SetText(field.ExternalID);
        return mapping;
    }
}
