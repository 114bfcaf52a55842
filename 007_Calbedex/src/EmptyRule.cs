/*
 * An EquatableEntity with no tags that reports itself valid, returns itself from MakeNullable, and
 * throws InvalidOperationException whenever Normalize is called.
 */
using System;
using System.Collections.Generic;

internal sealed class EmptyRule : EquatableEntity
{
    public sealed override string GetKey() => ResourceStringLoader.LookupString(1372469726);

    public sealed override IReadOnlyList<string> GetTags() => new List<string>();

    public sealed override IValueKey Normalize() =>
        throw new InvalidOperationException(ResourceStringLoader.LookupString(1372490573));

    public sealed override IValueKey MakeNullable() => this;

    public sealed override bool IsValid() => true;
}
