/// <summary>
/// Holds an external ID, name, optional building model ID and drawing flag.
/// </summary>
internal sealed class ModelInfo
{
    public string ExternalID { get; set; }
    public string Name { get; set; }
    public long? BuildingModelID { get; set; }
    public bool IsDrawing { get; set; }
}
