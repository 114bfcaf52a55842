/// <summary>
/// Two authentication choices numbered from 1, so the default value 0 matches neither name.
/// </summary>
internal enum AuthMethod {
    NordeBexAuth = 1,
    ServiceToken,
}
