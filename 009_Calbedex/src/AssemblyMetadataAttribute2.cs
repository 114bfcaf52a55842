/*
 * Attaches a named key and content string to an assembly, any number of times per assembly; both
 * values are fixed by the constructor and exposed read-only.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
public sealed class AssemblyMetadataAttribute2 : Attribute
{
    private readonly string key;
    private readonly string content;

    public AssemblyMetadataAttribute2([MarkerAttribute3] string key, [MarkerAttribute3] string content)
    {
        this.key = key;
        this.content = content;
    }

    [MarkerAttribute3]
    public string Key
    {
        get { return key; }
    }

    [MarkerAttribute3]
    public string Content
    {
        get { return content; }
    }
}
