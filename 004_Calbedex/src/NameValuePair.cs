using System.Collections.Generic;

internal sealed class NameValuePair
{
    public string Name;
    public string Value;
}
