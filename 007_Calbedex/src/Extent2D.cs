using System;
using System.Collections.Generic;

/// <summary>
/// A value type, so it defaults to zero width and height.
/// </summary>
public struct Extent2D
{
    public double Width;
    public double Height;
}
