/// <summary>
/// Read-only name and GUID, the GUID held as a string.
/// </summary>
internal interface INamedItem
{
    string Name { get; }
    string Guid { get; }
}
