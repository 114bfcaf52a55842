/// <summary>
/// Abstract base holding plain report entry data: a set of strings plus a level, a creation time
/// and a name format index. Its accessors store and return values exactly as given, with no
/// validation or defaults.
/// </summary>
abstract class ReportEntryBase
{
  string path;
  int level;
  string title;
  /// <summary>
  /// Stays DateTime.MinValue until SetCreatedAt is called, so an unset time looks like a real but
  /// very early date.
  /// </summary>
  System.DateTime createdAt;
  string category;
  string subtitle;
  string prefix;
  string suffix;
  /// <summary>
  /// A plain index with no range check here. It starts at zero until assigned.
  /// </summary>
  int nameFormatIndex;
  public string GetPath()
  {
    return this.path;
  }
  public void SetPath(string value)
  {
    path = value;
  }
  public int GetLevel()
  {
    return this.level;
  }
  public void SetLevel(int value)
  {
    level = value;
  }
  public string Title
  {
    get
    {
      return this.title;
    }
    set
    {
      title = value;
    }
  }
  public System.DateTime GetCreatedAt()
  {
    return this.createdAt;
  }
  public void SetCreatedAt(System.DateTime value)
  {
    createdAt = value;
  }
  public string GetCategory()
  {
    return this.category;
  }
  public void SetCategory(string value)
  {
    category = value;
  }
  public string GetSubtitle()
  {
    return this.subtitle;
  }
  public void SetSubtitle(string value)
  {
    subtitle = value;
  }
  public string GetPrefix()
  {
    return this.prefix;
  }
  public void SetPrefix(string value)
  {
    prefix = value;
  }
  public string GetSuffix()
  {
    return this.suffix;
  }
  public void SetSuffix(string value)
  {
    suffix = value;
  }
  public int NameFormatIndex
  {
    get
    {
      return this.nameFormatIndex;
    }
    set
    {
      nameFormatIndex = value;
    }
  }
}
