/// <summary>
/// An EquatableRecord whose key is one fixed resolved string and whose parts list holds only that
/// key.
/// </summary>
internal sealed class ItemNameProvider : EquatableRecord
{
    public sealed override string GetKey() => StringResolver.Resolve(539502576);

    public sealed override System.Collections.Generic.IReadOnlyList<string> GetParts()
    {
        var list = new System.Collections.Generic.List<string>();
        list.Add(GetKey());
        return list;
    }
}
