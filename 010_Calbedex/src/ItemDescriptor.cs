/// <summary>
/// Plain data record for an item: code, name, state flags and texts.
/// </summary>
public sealed class ItemDescriptor
{
  public string Code;

  public string Name;

  public bool IsActive;

  public bool IsLocked;

  public bool IsVisible;

  public string Description;

  public string Notes;
}
