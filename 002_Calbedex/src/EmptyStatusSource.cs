/*
 * Supplies a resolved-string title and, on every call, a new empty tag list.
 */
using System.Collections.Generic;

internal sealed class EmptyStatusSource : NamedBase
{
    public sealed override string GetTitle()
    {
        return StringResolver.ResolveString(-1736879040);
    }

    public sealed override IReadOnlyList<string> GetTags()
    {
        return new List<string>();
    }
}
