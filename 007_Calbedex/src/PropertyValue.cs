using System;
using System.Collections.Generic;

internal sealed class PropertyValue
{
    public string Name;
    public string Value;
    public string Unit;
}
