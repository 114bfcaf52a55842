/*
 * Pairs two value keys into one key whose text wraps both keys between looked-up delimiters, and
 * whose tags are the first key's tags followed by the second key's. The constructor rejects a
 * first key of an unsupported kind. MakeNullable wraps the pair together with an EmptyRule in a
 * CompositeNode2 and does not alter the pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class NodePair : EquatableEntity
{
  private readonly IValueKey first;
  private readonly IValueKey second;

  public NodePair(IValueKey first, IValueKey second)
  {
    this.first = first;
    this.second = second;
    // Only the first key is checked; the second may be any IValueKey. The exception message ends
    // with the rejected key's text.
    if (!NodePair.IsSupported(first))
      throw new ArgumentOutOfRangeException(ResourceStringLoader.LookupString(1372490499), ResourceStringLoader.LookupString(1372490504) + first.GetKey());
  }

  public sealed override string GetKey()
  {
    return string.Concat(new string[5]
    {
      ResourceStringLoader.LookupString(1372490448),
      this.first.GetKey(),
      ResourceStringLoader.LookupString(1372523730),
      this.second.GetKey(),
      ResourceStringLoader.LookupString(1372481404)
    });
  }

  public sealed override IReadOnlyList<string> GetTags()
  {
    IReadOnlyList<string> strings = this.first.GetTags();
    return (IReadOnlyList<string>) strings.Concat<string>(this.second.GetTags()).ToList<string>();
  }

  public sealed override IValueKey Normalize() => (IValueKey) this;

  public sealed override IValueKey MakeNullable() => (IValueKey) new CompositeNode2(new IValueKey[2]
  {
    (IValueKey) this,
    (IValueKey) new EmptyRule()
  });

  /// <summary>
  /// Always false; CompositeNode2 returns true only when it holds an EmptyRule member.
  /// </summary>
  public sealed override bool IsValid() => false;

  private static bool IsSupported(IValueKey key)
  {
    CompositeNode2 composite = key as CompositeNode2;
    // A composite is supported when each of its non-EmptyRule members is supported, checked
    // recursively; for example, {RootNode, EmptyRule} passes because the EmptyRule is skipped.
    if (composite != null)
      return composite.Items.Where<IValueKey>(item => !(item is EmptyRule)).All<IValueKey>(new Func<IValueKey, bool>(NodePair.IsSupported));
    return key is RootNode || key is PlaceholderPlugin || key is NodeDescriptor || key is PluginDescriptor;
  }
}
