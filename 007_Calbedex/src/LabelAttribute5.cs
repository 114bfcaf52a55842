/*
 * Attribute that holds one text string. It may appear several times on an assembly, property or
 * field. The constructor stores the text and Text returns it unchanged.
 */
using System;

#nullable disable

[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
public sealed class LabelAttribute5 : Attribute
{
  private readonly string text;

  public LabelAttribute5([MarkerAttribute3] string s) => this.text = s;

  [MarkerAttribute3]
  public string Text => this.text;
}
