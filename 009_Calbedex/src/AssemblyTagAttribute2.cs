/*
 * Assembly-level attribute that may be applied several times per assembly; each use carries one
 * note string, read back through Note.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly,AllowMultiple = true)]
public sealed class AssemblyTagAttribute2 : Attribute
{
  private readonly string note;

  public AssemblyTagAttribute2([MarkerAttribute3] string note)
  {
    this.note = note;
  }

  [MarkerAttribute3]
  public string Note
  {
    get { return note; }
  }
}
