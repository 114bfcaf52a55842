using System;
using System.Collections.Generic;

internal sealed class ExportRequest
{
    public List<LayoutElement> Items;

    public List<DrawingLoader.LayerInfo> Features;

    /// <summary>
    /// Placement of the drawing on the page
    /// </summary>
    public Bounds3 Transform;

    public Viewport2 Page;

    /// <summary>
    /// Default of 1 means no scaling until SaveToFile replaces it.
    /// </summary>
    public Double Scale = 1d;
}
