/// <summary>
/// Mutable value type grouping four strings (name, address, credential and version) as public
/// fields assigned directly by its constructor.
/// </summary>
public struct ServiceInfo
{
    public string Name;
    public string Address;
    public string Credential;
    public string Version;

    public ServiceInfo(string name, string address, string credential, string version)
    {
        Name = name;
        Address = address;
        Credential = credential;
        Version = version;
    }
}
