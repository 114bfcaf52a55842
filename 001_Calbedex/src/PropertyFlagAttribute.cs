/*
 * Marks a property with one boolean, fixed at construction and read back through IsEnabled.
 */
using System;

[AttributeUsage(AttributeTargets.Property)]
public  sealed class PropertyFlagAttribute : System.Attribute
{
    private readonly bool _enabled;

    public PropertyFlagAttribute(bool enabled)
    {
        _enabled = enabled;
    }


    public bool IsEnabled()
    {
        var result = _enabled;
        return result;
    }
}
