// The tree's other hidden-string lookups, each pointed at StringResolver.Resolve, the one lookup
// that the tree declares. Nothing here decodes a string.

internal static partial class StringResolver
{
    internal static string ResolveString(int id) => Resolve(id);
}

internal static class StringTable
{
    internal static string Get(int id) => StringResolver.Resolve(id);
    internal static string GetString(int id) => StringResolver.Resolve(id);
    internal static string kjf(int id) => StringResolver.Resolve(id);
    internal static string qlt(int id) => StringResolver.Resolve(id);
    internal static string mly(int id) => StringResolver.Resolve(id);
    internal static string gfn(int id) => StringResolver.Resolve(id);
    internal static string huy(int id) => StringResolver.Resolve(id);
}

internal static class ResourceStringLoader
{
    internal static string LookupString(int id) => StringResolver.Resolve(id);
}

internal static class StringDecoder
{
    internal static string Get(int id) => StringResolver.Resolve(id);
    internal static string Decode(int id) => StringResolver.Resolve(id);
    internal static string huy(int id) => StringResolver.Resolve(id);
}

internal static class Resources2
{
    internal static string Resolve(int id) => StringResolver.Resolve(id);
    internal static string ResolveString(int id) => StringResolver.Resolve(id);
}

internal static class ash
{
    internal static string lkz(int id) => StringResolver.Resolve(id);
}

internal static class arv
{
    internal static string kwh(int id) => StringResolver.Resolve(id);
}

internal static class amk
{
    internal static string kfk(int id) => StringResolver.Resolve(id);
}

/// <summary>Which kind of caller first touched StringResolver.</summary>
[System.Flags]
internal enum ResolveFlags
{
    RuntimeMethodHandle = 1,
    KnownStack = 2,
    NullType = 4,
}

internal static class Resources
{
    internal static string fpy(int id) => StringResolver.Resolve(id);
}
