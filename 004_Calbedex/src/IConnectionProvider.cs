using System;
using System.Collections.Generic;

public interface IConnectionProvider
{
    ProductQuery Connect(string url, nint windowHandle);
    ProductQuery Connect(string url, nint windowHandle, ModelSourceApp sourceApp);
    void Disconnect();
    System.Net.NetworkCredential GetCredentials();
}
