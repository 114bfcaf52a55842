/*
 * Response that wraps a list of FileResponse entries; the list is null until assigned.
 */
using System.Collections.Generic;

internal sealed class FileUploadResult : ResponseBase
{
    public List<FileResponse> FileResponses;
}
