using System;
using System.Collections.Generic;
using System.Threading.Tasks;

/// <summary>
/// Implementers should keep Equals(object) and GetHashCode consistent with
/// Equals(ISemanticVersion), or hash-based collections misbehave.
/// </summary>
internal interface ISemanticVersion : IEquatable<ISemanticVersion>
{
    string FormatVersion();

    IReadOnlyList<string> GetSegments();

    ISemanticVersion Increment();

    ISemanticVersion Decrement();

    bool IsPrerelease();
}
