/// <summary>
/// Provides an identity together with its display name and description.
/// </summary>
internal interface IIdentitySource
{
    Identifier GetIdentity();

    string GetDisplayName();

    string GetDescription();
}
