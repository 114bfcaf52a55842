/*
 * Describes an enum for the schema: it reports ObjectKind.Enum, caches the first name
 * ClrTypeHelper.Resolve gives for the type, and exposes the supplied Values.
 */
using System;
using System.Linq;

internal sealed class EnumTypeMapping : TypeBase
{
    private readonly string enumName;
    public IndexedText[] Values;

    public EnumTypeMapping(Type type, IndexedText[] values) : base(type)
    {
        enumName = ClrTypeHelper.Resolve(type, ReflectionMode.TypeName).GetNames().First();
        Values = values;
    }

    public override string EnumName()
    {
        return enumName;
    }

    public override ObjectKind SchemaKind()
    {
        return ObjectKind.Enum;
    }
}
