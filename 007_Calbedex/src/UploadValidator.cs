/*
 * Checks an upload against its drawing quota: the check fails when no scope selection exists, or
 * when drawings used plus new drawings would exceed a positive maximum.
 */
using System.Linq;

internal sealed class UploadValidator : ValidatorBase<UploadItem>
{
    private bool HasDrawingsSelected(UploadItem upload)
    {
        return upload.HasDrawings();
    }

    private bool HasDrawingFileSelected(UploadItem upload)
    {
        return upload.HasDrawingFile();
    }

    private bool IsWithinFileLimit(UploadItem upload)
    {
        if (upload.ScopeSelection() == null)
        {
            // A missing scope selection logs an error and fails the check.
            Logger.LogError(ResourceStringLoader.LookupString(1372582287), null);
            return false;
        }

        // A maximum of zero or less skips the limit, so the check passes.
        if (upload.ScopeSelection().GetMaxDrawings() > 0)
        {
            // Drawings whose external ID is already a label key are not counted as new; for
            // example, with max 10 and 7 used, 4 new gives 11 and fails, while 3 gives 10 and
            // passes.
            var numberToUpload = upload.ViewFilter.uwr
                .Count(item => !upload.ViewFilter.GetLabels().ContainsKey(item.DrawingExternalId));
            var alreadyUploaded = upload.ScopeSelection().GetUsedDrawings();
            if (alreadyUploaded + numberToUpload > upload.ScopeSelection().GetMaxDrawings())
            {
                Logger.LogWarning(string.Format(ResourceStringLoader.LookupString(1372582171), numberToUpload, alreadyUploaded, upload.ScopeSelection().GetMaxDrawings()), null);
                return false;
            }
        }
        return true;
    }
}
