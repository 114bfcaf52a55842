/*
 * Repeatable class attribute pairing a string key with a handler Type; the typeName and
 * attributeType arguments become Key and HandlerType.
 */
using System;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RouteAttribute : Attribute
{
    private readonly string key;
    private readonly Type handlerType;

    public RouteAttribute([Marker] string typeName, [Marker] Type attributeType)
    {
        this.key = typeName;
        this.handlerType = attributeType;
    }

    [Marker]
    public string Key => this.key;

    [Marker]
    public Type HandlerType => this.handlerType;
}
