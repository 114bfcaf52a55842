/*
 * Attaches a MappingSource and a MappingTarget to any code element; GetPrimary and GetSecondary
 * return them unchanged.
 */
using System;

[AttributeUsage(AttributeTargets.All)]
public sealed class MappingAttribute2 : Attribute
{
    private readonly MappingSource source;

    private readonly MappingTarget target;

    public MappingAttribute2(MappingSource source, MappingTarget target)
    {
        this.source = source;
        this.target = target;
    }

    public MappingSource GetPrimary()
    {
        return source;
    }

    public MappingTarget GetSecondary()
    {
        return target;
    }
}
