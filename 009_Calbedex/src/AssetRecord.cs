/// <summary>
/// Holds a mutable version number and a name behind plain getter and setter pairs, without
/// validation or defaults.
/// </summary>
public sealed class AssetRecord
{   private long version;
    private string name;
    public long GetVersion()
    {
         return version; }
    public void SetVersion(long size)
    {
         version = size; }
    public string GetName()
    {
         return name; }
    public void SetName(string value)
    {
         name = value; }
}
