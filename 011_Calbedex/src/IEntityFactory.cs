using azz = Identifier;
/// <summary>
/// Resolves an identity from a name and a numeric id.
/// </summary>
internal interface IEntityFactory
{
    azz ResolveIdentity(string p0, long p1);
}
