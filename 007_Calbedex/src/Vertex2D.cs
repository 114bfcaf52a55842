using System;
using System.Collections.Generic;

/// <summary>
/// A value type, so assignment copies X and Y.
/// </summary>
public struct Vertex2D
{
    public double X;
    public double Y;
}
