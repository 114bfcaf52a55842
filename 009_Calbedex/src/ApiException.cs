/*
 * Generic API exception that passes message, status code, response body, headers and inner
 * exception on to ApiException3 and also holds a typed result, which GetResult returns.
 */
using System;
using System.Collections.Generic;

[global::System.CodeDom.Compiler.GeneratedCode(
    "NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))"
)]
internal sealed class ApiException<TResult>(
    string message,
    int statusCode,
    string response,
    IReadOnlyDictionary<string, IEnumerable<string>> headers,
    TResult result,
    Exception innerException) : ApiException3(message, statusCode, response, headers, innerException)
{
    public TResult GetResult() => result;
}
