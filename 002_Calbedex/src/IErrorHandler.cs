#pragma warning disable
#nullable disable

internal interface IErrorHandler {
    System.Action<string, System.Exception> GetErrorCallback();
    void SetErrorCallback(System.Action<string, System.Exception> p0);
    System.Action<string> GetMessageCallback();
    void SetMessageCallback(System.Action<string> p0);
    string GetLabel();
    void SetLabel(string p0);
    Endpoint GetEndpoint(string p0);
    Endpoint CreateEndpoint(string p0, string p1, System.Func<string, string, Endpoint> p2);
    string FormatEndpoint(Endpoint p0);
}
