using System;
using System.Collections.Generic;

internal sealed class FileItem
{
    public string Id;
    public string Name;
    public string Path;
    public SpatialBounds Location;
    public RangeFilter Metadata;
}
