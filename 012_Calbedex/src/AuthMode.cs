/// <summary>
/// Selects the authentication scheme; no member is zero, so default(AuthMode) has no name.
/// </summary>
internal enum AuthMode
{
    NordeBexAuth = 1,
    ServiceToken = 2
}
