using System;
using System.Collections.Generic;
using System.Reflection;

internal sealed class ViewportSettings
{
    public string Name;
    public List<string> Tags;
    public double? MinX;
    public double? MaxX;
    public double? MinY;
    public double? MaxY;
}
