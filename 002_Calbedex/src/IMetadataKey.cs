#pragma warning disable
#nullable disable

internal interface IMetadataKey : System.IEquatable<IMetadataKey> {
    string GetKey();
    System.Collections.Generic.IReadOnlyList<string> GetAliases();
}
