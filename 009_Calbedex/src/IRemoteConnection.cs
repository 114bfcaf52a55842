using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using NetworkCredential = System.Net.NetworkCredential;

/// <summary>
/// The nint is a native window handle. The second overload also states which design application is
/// connecting.
/// </summary>
public interface IRemoteConnection
{
    TextEventArgs Connect(string address, nint handle);
    TextEventArgs Connect(string address, nint handle, BimSoftware software);
    void Disconnect();
    NetworkCredential GetCredentials();
    UploadItem GetCurrentProject();
    void AddSessionExpired(EventHandler<bool> handler);
    void RemoveSessionExpired(EventHandler<bool> handler);
}
