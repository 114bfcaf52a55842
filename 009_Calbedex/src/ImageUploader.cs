/*
 * Uploads selected export packages to a blob transfer service. A package qualifies when any item
 * uses the file name only or the package uses the legacy layout. Each qualifying package file is
 * read, given an id from its bytes, and uploaded under a name from the project API, and that name
 * is stored on the descriptor at the same index. The descriptors and packages lists are paired by
 * position, so they must match in length and order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class ImageUploader
{
    private readonly UploadContext _context;

    public ImageUploader(UploadContext context)
    {
        _context = context;
    }

    internal void UploadImages(List<UploadDescriptor> descriptors, List<ExportPackage> packages)
    {
        // Qualifying packages are counted up front so that exactly that many names are requested
        // in one call.
        int uploadCount = packages.Count(p => p.Items.Any(x => x.UseFileNameOnly) || p.GetUseLegacyLayout());
        List<string> names = GetDisciplineNames(_context.GetRevision(), uploadCount);
        ReleaseChannel channel = _context.Header.CurrentTrack;
        // Each transfer may take up to twenty minutes.
        FileTransferService transferService = new FileTransferService(channel.GetEndpoint(), TimeSpan.FromMinutes(20d));
        int nameIndex = 0;
        for (int i = 0; i < descriptors.Count; i++)
        {
            UploadDescriptor descriptor = descriptors[i];
            ExportPackage package = packages[i];
            if (package.Items.Any(x => x.UseFileNameOnly) || package.GetUseLegacyLayout())
            {
                string filePath = Path.Combine(package.WorkDirectory, package.PackageFileName);
                string name = names[nameIndex];
                byte[] bytes = File.ReadAllBytes(filePath);
                string id = HashUtility.ComputeIdFromBytes(bytes);
                transferService.UploadBlob(bytes, Path.GetFileName(filePath), name, id);
                descriptor.UploadSlotGuid = name;
                // nameIndex advances only for uploaded packages, so names are used in order of the
                // qualifying packages, not by loop index.
                nameIndex++;
            }
        }
    }

    private List<string> GetDisciplineNames(long revision, int count)
    {
        IProjectApiService projectApi = StoreProvider.GetCurrentToolbar().GetDocument();
        return projectApi.GetDisciplineNames(revision, new ValueBox(count));
    }
}
