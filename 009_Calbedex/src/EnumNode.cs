using System;

/// <summary>
/// An enum in the page-client contract: written under its type's name, like any named type.
/// </summary>
internal sealed class EnumNode : TypeNameNode
{
    public EnumNode(Type type) : base(type)
    {
    }
}
