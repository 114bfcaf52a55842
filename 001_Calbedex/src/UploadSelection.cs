/*
 * Mutable holder for an upload choice: one project's export settings plus lists of files, folders
 * and warnings, each behind a get/set pair.
 */
using System.Collections.Generic;

public sealed class UploadSelection
{
    /// <summary>
    /// All fields stay null until their setters run.
    /// </summary>
    private ViewExportSettings _project;
    private List<DocumentInfo> _files;
    private List<DocumentInfo> _folders;
    private List<NamedItem> _warnings;

    public ViewExportSettings GetProject()
    {
        return _project;
    }
    public void SetProject(ViewExportSettings project)
    {
        _project = project;
    }
    public List<DocumentInfo> GetFiles()
    {
        return _files;
    }
    /// <summary>
    /// The list is kept by reference, so later changes by the caller show through GetFiles; folders
    /// and warnings behave the same way.
    /// </summary>
    public void SetFiles(List<DocumentInfo> files)
    {
        _files = files;
    }
    public List<DocumentInfo> GetFolders()
    {
        return _folders;
    }
    public void SetFolders(List<DocumentInfo> folders)
    {
        _folders = folders;
    }
    public List<NamedItem> GetWarnings()
    {
        return _warnings;
    }
    public void SetWarnings(List<NamedItem> warnings)
    {
        _warnings = warnings;
    }
}
