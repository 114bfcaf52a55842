/// <summary>
/// Two authentication schemes numbered from one, so a default zero value matches neither member.
/// </summary>
internal enum AuthScheme
{
    NordeBexAuth = 1,
    ServiceToken = 2,
}
