using System;

/// <summary>
/// Marks a class whose public methods the web page calls through the bridge.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
internal sealed class RpcCommandAttribute : Attribute
{
}
