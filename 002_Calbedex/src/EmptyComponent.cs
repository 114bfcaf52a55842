/*
 * Component with a fixed display name and an empty column list.
 */
using System.Collections.Generic;

internal sealed class EmptyComponent : NamedBase
{
    public sealed override string DisplayName()
    {
        return StringResolver.ResolveString(-1736954188);
    }

    public sealed override IReadOnlyList<string> ColumnNames()
    {
        return new List<string>();
    }
}
