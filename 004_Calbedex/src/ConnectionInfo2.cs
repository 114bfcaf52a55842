/*
 * Holds a host, user name and token as mutable fields.
 */
using System.Collections.Generic;

internal sealed class ConnectionInfo2
{
    public string Host;
    public string Username;
    public string Token;
}












