/// <summary>
/// Record type that adds a long ProjectID to its base.
/// </summary>
internal sealed class ProjectRecord : avf<boe>
{
  public long ProjectID;
}
