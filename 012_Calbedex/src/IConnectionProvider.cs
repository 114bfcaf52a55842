/// <summary>
/// Opens connection sessions for an address and window handle, optionally tagged with a CadSource,
/// and disconnects.
/// </summary>
public interface IConnectionProvider
{
    ConnectionSession GetSession(string address, nint windowHandle);
    ConnectionSession GetSessionFor(string address, nint windowHandle, CadSource source);
    void Disconnect();
    System.Net.NetworkCredential GetCredentials();
}
