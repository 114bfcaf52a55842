#pragma warning disable
#nullable disable

internal sealed class CredentialPair {
    public string Key;
    public string Secret;
}
