using System;
using System.Collections.Generic;

public sealed class ItemSettings
{
    public string Name;
    public string Description;
    public bool IsEnabled;
    public bool IsVisible;
    public bool IsRequired;
    public string Category;
    public string Unit;
}
