/// <summary>
/// Credential kinds numbered 1 and 2; zero matches neither.
/// </summary>
internal enum CredentialType
{
    NordeBexAuth = 1,
    ServiceToken = 2
}
