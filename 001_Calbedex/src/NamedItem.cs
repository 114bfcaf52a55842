/// <summary>
/// Holds a name, exposed as a property, and a description, exposed through get and set methods,
/// with no validation.
/// </summary>
public sealed class NamedItem
{
  private string name;
  private string description;
  public string Name
  {
    get
    {
      return this.name;
    }
    set
    {
      name = value;
    }
  }
  public string GetDescription()
  {
    return this.description;
  }
  public void SetDescription(string value)
  {
    description = value;
  }
}
