/*
 * Attribute that can mark any target with one boolean, read back through GetEnabled.
 */
using System;

[AttributeUsage(AttributeTargets.All)]
public sealed class FlagAttribute : Attribute
{
    private readonly bool enabled;

    public FlagAttribute(bool enabled)
    {
        this.enabled = enabled;
    }

    public bool GetEnabled()
    {
        return enabled;
    }
}
