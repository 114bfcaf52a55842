/*
 * An EquatableRecord keyed by one resolved string, whose parts are a new empty list on every call.
 */
using System.Collections.Generic;

internal sealed class DefaultLabelProvider : EquatableRecord
{
    public sealed override string GetKey()
    {
        return StringResolver.Resolve(539503390);
    }

    public sealed override IReadOnlyList<string> GetParts()
    {
        return new List<string>();
    }
}
