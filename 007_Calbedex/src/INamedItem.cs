/// <summary>
/// Read-only pair of a name string and a GUID string.
/// </summary>
internal interface INamedItem {
    string Name { get; }
    string Guid { get; }
}
