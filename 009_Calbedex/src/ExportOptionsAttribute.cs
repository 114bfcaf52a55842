/*
 * Tags a constructor, method or property with one OperationKind, fixed when the attribute is built
 * and read through GetTarget.
 */
using System;

[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property)]
public sealed class ExportOptionsAttribute : Attribute
{
  private readonly OperationKind target;

  public ExportOptionsAttribute(OperationKind target)
  {
    this.target = target;
  }

  public OperationKind GetTarget()
  {
    return target;
  }
}
