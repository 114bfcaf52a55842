#pragma warning disable
#nullable disable

internal interface IErrorHandler {
    System.Action<string, System.Exception> GetErrorCallback();
    void SetErrorCallback(System.Action<string, System.Exception> callback);
    System.Action<string> GetMessageCallback();
    void SetMessageCallback(System.Action<string> callback);
    string GetLabel();
    void SetLabel(string value);
    Endpoint GetEndpoint(string text);
    Endpoint CreateEndpoint(string first, string second, System.Func<string, string, Endpoint> merge);
    string FormatEndpoint(Endpoint endpoint);
}
