/*
 * Represents a set of two or more distinct value keys, in which an EmptyRule member marks the set
 * as also accepting an empty alternative. The key and tag list are built from the members in
 * order. Normalize and MakeNullable remove or add that EmptyRule member and return a new
 * composite, a single member or this instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class CompositeNode2 : EquatableEntity
{
  public readonly IReadOnlyList<IValueKey> Items;

  public CompositeNode2(params IValueKey[] items)
  {
    // Duplicates are dropped before counting, so new CompositeNode2(a, a, b) keeps two items and
    // new CompositeNode2(a, a) throws.
    IReadOnlyList<IValueKey> list = (IReadOnlyList<IValueKey>) ((IEnumerable<IValueKey>) items).Distinct<IValueKey>().ToList<IValueKey>();
    this.Items = list;
    if (list.Count < 2)
      throw new TooFewNodesException(this.Items.Count);
  }

  public sealed override string GetKey()
  {
    string separator = ResourceStringLoader.LookupString(1372490356);
    return string.Join(separator, this.Items.Select<IValueKey, string>(item => item.GetKey()));
  }

  public sealed override IReadOnlyList<string> GetTags()
  {
    return (IReadOnlyList<string>) this.Items.SelectMany<IValueKey, string>(item => item.GetTags()).ToList<string>();
  }

  public sealed override IValueKey Normalize()
  {
    // Example: items {a, EmptyRule} leave one item, so a itself is returned instead of a one-item
    // composite, which the constructor would reject.
    IValueKey[] array = this.Items.Where<IValueKey>(item => !(item is EmptyRule)).ToArray<IValueKey>();
    if (array.Length == this.Items.Count)
      return (IValueKey) this;
    switch (array.Length)
    {
      case 0:
        throw new InvalidOperationException(ResourceStringLoader.LookupString(1372490338));
      case 1:
        return array[0];
      default:
        return (IValueKey) new CompositeNode2(array);
    }
  }

  public sealed override IValueKey MakeNullable()
  {
    IValueKey[] items = new EmptyRule[1]{ new EmptyRule() };
    // An EmptyRule is appended only when none is already present, so calling this twice adds one
    // at most.
    return !this.Items.Any<IValueKey>(item => item is EmptyRule) ? (IValueKey) new CompositeNode2(this.Items.Concat<IValueKey>((IEnumerable<IValueKey>) items).ToArray<IValueKey>()) : (IValueKey) this;
  }

  public sealed override bool IsValid()
  {
    return this.Items.Any<IValueKey>(item => item is EmptyRule);
  }
}
