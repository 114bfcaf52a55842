/// <summary>
/// Carries an external ID, a name, an optional building model ID and a drawing flag.
/// </summary>
internal sealed class ExternalObjectInfo
{
    public string ExternalID { get; set; }

    public string Name { get; set; }

    public long? BuildingModelID { get; set; }

    public bool IsDrawing { get; set; }
}
