/*
 * Groups a project id and name, an upload token, file entries and upload options for one upload.
 */
using System.Collections.Generic;

internal sealed class ModelUploadBatch
{
    public string ProjectId;
    public string ProjectName;
    public string UploadToken;
    public List<ModelFileEntry> Files;
    public UploadOptions Options;
}
