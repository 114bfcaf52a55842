/*
 * File-system view of a project: root, working, temp and home paths, writable and hidden flags,
 * file and directory info, directory creation, support checks and child listing.
 */
using System.Collections.Generic;

public interface IProjectDirectory
{
    string GetRootPath();
    string GetWorkingPath();
    string GetTempPath();
    string GetHomePath();
    bool IsWritable();
    bool IsHidden();
    QueryResult GetFileInfo(string path);
    QueryResult GetDirectoryInfo(string path);
    QueryResult EnsureDirectory(string path);
    bool IsSupported(string path);
    List<string> ListChildren(string path);
}
