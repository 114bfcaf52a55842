using System;

/// <summary>
/// A path node's flags: where an open path starts and ends, and which nodes are local extremes
/// (LocalMin also marks a node already registered as a loop).
/// </summary>
[Flags]
internal enum Payload
{
    None = 0,
    OpenStart = 1,
    OpenEnd = 2,
    LocalMax = 4,
    LocalMin = 8
}
