[System.CodeDom.Compiler.GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal class ApiException2 : System.Exception
{
private int statusCode;
private string response;
private System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>> headers;
public ApiException2(string message, int statusCode, string response, System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>> headers, System.Exception innerException) : base(message + ResourceStringLoader.LookupString(1372480986) + statusCode.ToString() + ResourceStringLoader.LookupString(1372480969) + (response == null ? "" : response.Substring(0, response.Length >= 512 ? 512 : response.Length)), innerException)
{
SetStatusCode(statusCode);
SetResponse(response);
SetHeaders(headers);
}
public int GetStatusCode()
{
return statusCode;
}
private void SetStatusCode(int value)
{
statusCode = value;
}
public string GetResponse()
{
return response;
}
private void SetResponse(string value)
{
response = value;
}
public System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>> GetHeaders()
{
return headers;
}
private void SetHeaders(System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>> value)
{
headers = value;
}
public override string ToString()
{
string format = ResourceStringLoader.LookupString(1372480937);
string responseText = GetResponse();
string text = string.Format(format, responseText, base.ToString());
return text;
}
}
