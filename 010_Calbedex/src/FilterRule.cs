using System;
using System.Collections.Generic;

internal sealed class FilterRule
{
    public string Pattern;
    public List<string> Tags;
    public double? MinWidth;
    public double? MaxWidth;
    public double? MinHeight;
    public double? MaxHeight;
}
