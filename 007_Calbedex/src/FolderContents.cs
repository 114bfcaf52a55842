/*
 * Result of a folder file operation that holds the folder's id and its file entries, both null
 * until set.
 */
using System.Collections.Generic;

internal sealed class FolderContents :
    FileOperationResult
{
    long? folderId = null;
    List<FileEntry> files = null;
    public long? FolderID { get => this.folderId; set => this.folderId = value; }
    public List<FileEntry> Files { get => this.files; set => this.files = value; }
}
