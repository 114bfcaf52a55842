using System.Collections.Generic;
using System.IO;
using System.Linq;

public sealed class FileSource : IPermissionProvider, IModelSource, IItemProvider
{
    private readonly Identifier _id;
    private readonly string _hash;
    private readonly string _path;
    private readonly IPathResolver _resolver;

    public FileSource(Identifier id, string hash, string path, IPathResolver resolver)
    {
        _id = id;
        _hash = hash;
        _path = path;
        _resolver = resolver;
    }

    public Identifier GetIdentifier()
    {
        return _id;
    }

    public string GetHash()
    {
        return _hash;
    }

    public string GetPath()
    {
        // Returns an empty string when the file at the stored path is absent, so callers cannot
        // tell a missing file from an empty one.
        if (!CanView())
        {
            return string.Empty;
        }
        return UniqueIdParser.ReadFileText(GetRole());
    }

    public string GetRole()
    {
        return _path;
    }

    public bool CanView()
    {
        // CanView checks the local file system, while CanEdit asks the resolver; the two can
        // disagree for the same path.
        return File.Exists(GetRole());
    }

    public bool CanEdit()
    {
        return _resolver.Exists(GetRole());
    }

    public bool HasValidExtensions()
    {
        List<string> entries = _resolver.ListEntries(GetRole());
        return entries.All(MatchesOutputPath);
    }

    public OperationResult2 GetPrimaryItem()
    {
        return _resolver.ResolvePath(GetRole());
    }

    public OperationResult2 GetSecondaryItem()
    {
        return _resolver.ResolveFolder(GetRole());
    }

    public OperationResult2 GetTertiaryItem()
    {
        return _resolver.ResolveTemp(GetRole());
    }

    private bool MatchesOutputPath(string entry)
    {
        // An entry matches only on exact, case-sensitive string equality with the resolver's
        // output path.
        return entry == _resolver.GetOutputPath();
    }
}
