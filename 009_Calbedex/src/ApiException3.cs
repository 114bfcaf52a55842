using System;
using System.Collections.Generic;

[System.CodeDom.Compiler.GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal class ApiException3 : Exception
{
	private int statusCode;
	private string response;
	private IReadOnlyDictionary<string, IEnumerable<string>> headers;

	public ApiException3(string message, int statusCode, string response, IReadOnlyDictionary<string, IEnumerable<string>> headers, Exception innerException)
		: base(string.Concat(new string[]
		{
			message,
			StringTable.kjf(1874170911),
			statusCode.ToString(),
			StringTable.kjf(1874170894),
			response == null ? StringTable.kjf(1874170939) : response.Substring(0, response.Length >= 512 ? 512 : response.Length)
		}), innerException)
	{
		SetStatusCode(statusCode);
		SetResponseBody(response);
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

	public string GetResponseBody()
	{
		return response;
	}

	private void SetResponseBody(string value)
	{
		response = value;
	}

	public IReadOnlyDictionary<string, IEnumerable<string>> GetHeaders()
	{
		return headers;
	}

	private void SetHeaders(IReadOnlyDictionary<string, IEnumerable<string>> value)
	{
		headers = value;
	}

	public override string ToString()
	{
		return string.Format(StringTable.kjf(1874170926), GetResponseBody(), base.ToString());
	}
}
