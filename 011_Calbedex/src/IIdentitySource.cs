using azz = Identifier;
/// <summary>
/// Identity plus text to display for it.
/// </summary>
internal interface IIdentitySource
{
    azz GetIdentity();

    string GetDisplayName();

    string GetDescription();
}
