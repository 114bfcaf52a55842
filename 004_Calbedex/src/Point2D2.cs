using System.Collections.Generic;

/// <summary>
/// A mutable struct: changing a copy, such as a list element or a return value, leaves the original
/// unchanged.
/// </summary>
public struct Point2D2
{
    public double X;
    public double Y;
}
