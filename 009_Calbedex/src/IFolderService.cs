using System;
using System.Collections.Generic;
using System.Threading.Tasks;

internal interface IFolderService
{
    void CreateFolder(CollectionContext context, string path);
    void CreateFolders(CollectionContext context, IEnumerable<string> paths);
    bool FolderExists(string path);
}
