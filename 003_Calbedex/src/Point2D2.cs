using System;
using System.Collections.Generic;
using System.Reflection;
using Calbedex.Plugins.Core.Shared.Models;

/// <summary>
/// A struct, so assignment copies X and Y and changing the copy leaves the original unchanged.
/// </summary>
public struct Point2D2
{
    public double X;
    public double Y;
}
