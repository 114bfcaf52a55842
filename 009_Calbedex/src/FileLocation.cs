/// <summary>
/// Holds a directory, a base name and an extension as three mutable strings; the constructor fills
/// them through the setters, which store any value as given, including null.
/// </summary>
internal sealed class FileLocation
{
  private string directory;
  private string baseName;
  private string extension;

  public FileLocation(string directory,string baseName,string extension)
  {
    SetDirectory(directory);
    SetBaseName(baseName);
    SetExtension(extension);
  }

  public string GetDirectory()
  {
    return directory;
  }

  public void SetDirectory(string value)
  {
    directory = value;
  }

  public string GetBaseName()
  {
    return baseName;
  }

  public void SetBaseName(string value)
  {
    baseName = value;
  }

  public string GetExtension()
  {
    return extension;
  }

  public void SetExtension(string value)
  {
    extension = value;
  }
}
