/// <summary>
/// Resolves an Identifier from a name and a numeric id.
/// </summary>
internal interface IEntityFactory
{
    Identifier ResolveIdentity(string name, long id);
}
