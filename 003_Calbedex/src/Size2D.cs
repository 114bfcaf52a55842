using System;
using System.Collections.Generic;
using System.Reflection;
using Calbedex.Plugins.Core.Shared.Models;

/// <summary>
/// A value type whose default has zero width and height.
/// </summary>
public struct Size2D
{
    public double Width;
    public double Height;
}
