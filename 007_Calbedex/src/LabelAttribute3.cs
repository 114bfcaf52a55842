/*
 * Attribute for fields, parameters and properties that stores a label given at construction and
 * exposes it read-only.
 */
using System;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Property)]
public sealed class LabelAttribute3 : Attribute
{
  private readonly string label;

  public LabelAttribute3([MarkerAttribute3] string label) => this.label = label;

  [MetadataAttribute3]
  public string Label
  {
    get
    {
      return this.label;
    }
  }
}
