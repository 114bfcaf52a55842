using System;

/// <summary>
/// Thrown when a composite of contract nodes is built from fewer than two distinct nodes.
/// </summary>
internal sealed class TooFewNodesException : Exception
{
    public TooFewNodesException(int count) : base("A composite needs at least two distinct nodes; it was given " + count + ".")
    {
    }
}
