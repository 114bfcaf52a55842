using System;
using System.Collections.Generic;

/// <summary>
/// Values start at 1, so a default zero matches neither mode.
/// </summary>
internal enum AuthenticationMode : int
{
    NordeBexAuth = 1,
    ServiceToken = 2,
}
