/*
 * Marks a parameter with the ParameterSource given at construction, which GetSource returns
 * unchanged.
 */
using System;

[AttributeUsage(AttributeTargets.Parameter)]
public sealed class ArgumentSourceAttribute : Attribute
{
  private readonly ParameterSource source;

  public ArgumentSourceAttribute(ParameterSource source)
  {
    this.source = source;
  }

  public ParameterSource GetSource()
  {
    return source;
  }
}
