/// <summary>
/// Versioned item with an EntityRef version, a name and a code.
/// </summary>
internal interface IVersionedItem
{
    EntityRef GetVersion();
    string GetName();
    string GetCode();
}
