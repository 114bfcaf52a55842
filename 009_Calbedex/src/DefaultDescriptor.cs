/*
 * Fixed descriptor named from the string table, whose tag list is just that name, its own parent,
 * and never enabled.
 */
using System.Collections.Generic;

internal sealed class DefaultDescriptor : NamedEntity
{
  public sealed override string GetName() => StringTable.GetString(1874159533);

  public sealed override IReadOnlyList<string> GetTags() => new List<string> { GetName() };

  public sealed override INode GetParent() => this;

  /// <summary>
  /// A new composite of itself and a NullEntry is built on each call.
  /// </summary>
  public sealed override INode GetOwner() => new CompositeItems(new INode[] { this, new NullEntry() });

  public sealed override bool IsEnabled() => false;
}
