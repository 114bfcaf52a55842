/// <summary>
/// Attaches one or more string tags to an assembly, each stored at construction and exposed
/// read-only through Name.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple = true)]
public sealed class AssemblyTagAttribute2 : System.Attribute
{
  private readonly string name;
  public AssemblyTagAttribute2([Marker] string name)
  {
    this.name = name;
  }
  [Marker]
  public string Name
  {
    get
    {
      return this.name;
    }
  }
}
