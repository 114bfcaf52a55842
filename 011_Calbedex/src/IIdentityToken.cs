/// <summary>
/// Identity source and item provider that also reports its name, sign-in, expiry and validity.
/// </summary>
internal interface IIdentityToken : IIdentitySource, IItemProvider
{
    string GetIdentityName();

    bool IsSignedIn();

    bool IsExpired();

    bool IsValid();
}
