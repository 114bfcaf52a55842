using System;
using System.Collections.Generic;

internal sealed class NameValue
{
    public string Name;
    public string Value;
}
