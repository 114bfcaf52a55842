/*
 * An EquatableRecord with a fixed key from StringResolver and no parts.
 */
using System.Collections.Generic;

internal sealed class DefaultMetadata : EquatableRecord
{
    public sealed override string GetKey()
    {
        return StringResolver.Resolve(539500620);
    }

    public sealed override IReadOnlyList<string> GetParts()
    {
        // Each call returns a new, empty list.
        return new List<string>();
    }
}
