using System.Collections.Generic;

public interface IPathResolver
{
    string GetRootPath();
    string GetBasePath();
    string GetTempPath();
    string GetOutputPath();
    bool IsRooted();
    bool IsValid();
    OperationResult2 ResolvePath(string path);
    OperationResult2 ResolveFolder(string path);
    OperationResult2 ResolveTemp(string path);
    bool Exists(string path);
    List<string> ListEntries(string path);
}
