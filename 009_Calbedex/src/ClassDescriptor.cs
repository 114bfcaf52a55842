/*
 * Describes a CLR type as a class-kind geometry type, taking its name and a generic-type flag from
 * the contract built for that type.
 */
using System.Linq;

internal sealed class ClassDescriptor : GeometryTypeBase
{
  private readonly string name;
  private readonly bool isSpecial;
  /// <summary>
  /// The array and list passed to the constructor are stored by reference, not copied.
  /// </summary>
  public ColumnDescriptor[] Components;
  public System.Collections.Generic.List<CacheKey> Attributes;

  public override string GetName() => this.name;

  public ClassDescriptor(System.Type type, ColumnDescriptor[] coreParams, System.Collections.Generic.List<CacheKey> obfuscatedParams) : base(type)
  {
    // First() throws if the contract has no tags.
    this.name = ContractFactory.CreateContract(type, NameStyle.Plain).GetTags().First();
    this.Components = coreParams;
    this.Attributes = obfuscatedParams;
    // Fixed at construction and returned by IsSpecial.
    this.isSpecial = ContractFactory.IsGenericType(type);
  }

  public bool IsSpecial() => this.isSpecial;

  public override ObjectKind GetUnits() => ObjectKind.Class;
}
