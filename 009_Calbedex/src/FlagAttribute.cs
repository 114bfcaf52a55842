/*
 * Attribute, usable on any target, carrying one boolean fixed when it is applied.
 */
using System;
[AttributeUsage(AttributeTargets.All)]
public sealed class FlagAttribute : Attribute {
private readonly bool enabled;public FlagAttribute(bool enCd1){this.enabled = enCd1;}
public bool IsEnabled() { return this.enabled; }}
