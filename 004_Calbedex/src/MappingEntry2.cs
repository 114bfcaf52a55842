using System.Collections.Generic;

internal sealed class MappingEntry2
{
    public string Key;
    public string Label;
    public string Value;
    /// <summary>
    /// Measurements and Options may be null when no bounds or details exist.
    /// </summary>
    public BoundingBoxInfo Measurements;
    public ItemDetails Options;
}
