/*
 * Returns a fixed key string and a new empty parts list on every call.
 */
using System.Collections.Generic;

internal sealed class StaticListProvider : EquatableRecord
{
    public sealed override string GetKey() => "2e2c9d7b-bdd2-4a00-8445-20a9dc5bb7aa";

    public sealed override IReadOnlyList<string> GetParts() => new List<string>();
}
