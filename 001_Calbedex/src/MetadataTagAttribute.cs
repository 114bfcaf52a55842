/*
 * An attribute that stores one key string and returns it as Description. It may be applied several
 * times to assemblies, properties and fields.
 */
using System;

[AttributeUsage(System.AttributeTargets.Assembly | System.AttributeTargets.Property | System.AttributeTargets.Field, AllowMultiple = true)]
public sealed class MetadataTagAttribute : System.Attribute
{
    private readonly string key;
    public MetadataTagAttribute([Marker] string key)
    {
        this.key = key;
    }

    [Marker]
    public string Description { get => key; }
}
