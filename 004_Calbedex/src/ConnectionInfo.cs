using System;
using System.Collections.Generic;

internal sealed class ConnectionInfo
{
	public string Host;

	public string UserName;

	public bool UseSsl;

	public bool IsTrusted;
}
