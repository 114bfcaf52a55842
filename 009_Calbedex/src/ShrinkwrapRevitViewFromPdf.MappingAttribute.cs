/*
 * Attribute for classes, parameters and generic parameters that pairs a mapping source with a
 * target; both are fixed by the constructor and exposed read-only.
 */
using System;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Parameter | AttributeTargets.GenericParameter)]
public sealed class MappingAttribute : Attribute
{
    private readonly MappingSource _source;
    private readonly MappingTarget _target;

    public MappingAttribute(MappingSource source, MappingTarget target)
    {
        _source = source;
        _target = target;
    }

    [MappingAttribute2]
    public MappingSource Source
    {
        get
        {
            return _source;
        }
    }

    [MappingAttribute2]
    public MappingTarget Target
    {
        get
        {
            return _target;
        }
    }
}
