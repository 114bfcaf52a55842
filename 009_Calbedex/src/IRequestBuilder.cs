using System.Collections.Generic;

internal interface IRequestBuilder
{
    ExportResult2 BuildRequest(UploadContext context, List<ExportPackage> packages);
}
