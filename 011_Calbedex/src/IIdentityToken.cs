using bvx = IItemProvider;
/// <summary>
/// Identity with sign-in, expiry and validity checks.
/// </summary>
internal interface IIdentityToken : IIdentitySource, bvx
{
    string GetIdentityName();

    bool IsSignedIn();

    bool IsExpired();

    bool IsValid();
}
