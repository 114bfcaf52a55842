using System;
using System.Collections.Generic;

internal sealed class NameValuePair2
{
    public string Name;
    public string Value;
}
