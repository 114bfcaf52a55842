/// <summary>
/// Lists two kinds of authentication token, numbered from one, so the default value zero matches
/// neither member.
/// </summary>
internal enum AuthTokenKind
{
    NordeBexAuth = 1,
    ServiceToken = 2,
}
