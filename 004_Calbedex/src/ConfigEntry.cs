using System.Collections.Generic;

internal sealed class ConfigEntry
{
    public string Key;
    public string Value;
}
