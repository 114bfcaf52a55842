/*
 * Open project session, opened by numeric id or string key. It exposes names, code and repository,
 * raises a refreshed event through Add/Remove handlers, and lists open files with an out flag that
 * reports completeness.
 */
using System;
using System.Collections.Generic;

public interface IProjectSession
{
    void AddRefreshed(EventHandler<EventArgs> handler);
    void RemoveRefreshed(EventHandler<EventArgs> handler);
    string GetProjectName();
    IProjectRepository GetRepository();
    string GetUserName();
    string GetProjectCode();
    List<KeyValuePair<string, IFileNode>> GetOpenFiles(out bool isComplete);
    void Open(long projectId);
    void Open(string projectKey);
}
