/*
 * Plain mutable record describing a model: optional ids and external ids, name, version, a
 * non-nullable Path and an optional list of MetadataEntry items, all set through public setters.
 */
using System.Collections.Generic;

internal sealed class ModelDescriptor
{
    public string? ExternalID { get; set; }
    public long? MasterID { get; set; }
    public long? FolderID { get; set; }
    public long? BuildingModelBaseID { get; set; }
    public long? BuildingModelID { get; set; }
    public string? BuildingModelExternalID { get; set; }
    public string? DrawingExternalID { get; set; }
    public string? Name { get; set; }
    public string? Version { get; set; }
    public string Path { get; set; }
    public List<MetadataEntry>? Metadata { get; set; }
}
