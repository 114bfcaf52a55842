/*
 * FileValidationRules validates a ProjectDataModel through three predicates: whether it has a
 * model file, whether it has a drawing file, and whether its drawings fit the file limit. The
 * limit check counts sheets not yet in the uploaded-files map, adds the existing file count and
 * compares the sum with the maximum.
 */
using System.Linq;

sealed class FileValidationRules : ValidatorBase<ProjectDataModel>
{
    private bool HasModelFile(ProjectDataModel model)
    {
        return model.GetHasModelFile();
    }

    private bool HasDrawingFile(ProjectDataModel model)
    {
        return model.GetHasDrawingFile();
    }

    /// <summary>
    /// Checks that the new drawings fit within the project's file limit, if any.
    /// </summary>
    private bool IsWithinFileLimit(ProjectDataModel model)
    {
        // Without sync options the limit cannot be read, so the check logs a warning and fails.
        if (model.GetSyncOptions() == null)
        {
            FileLogger.Warn(StringResolver.Resolve(539563800), null);
            return false;
        }

        // A maximum of zero or less means no limit, and the check passes.
        if (model.GetSyncOptions().GetMaxFiles() > 0)
        {
            int newFiles;
            // Verified models match sheets by native file GUID, others by external drawing id, and
            // a sheet counts as new only when its key is missing from the map.
            if (model.GetIsVerified())
            {
                newFiles = model.DrawingData.Sheets.Count(sheet => !model.DrawingData.GetUploadedFiles().ContainsKey(sheet.GetNativeFileGuid()));
            }
            else
            {
                newFiles = model.DrawingData.Sheets.Count(sheet => !model.DrawingData.GetUploadedFiles().ContainsKey(sheet.DrawingExternalId));
            }

            int existingFiles = model.GetSyncOptions().GetFileCount();
            // For example, a maximum of 100 with 95 existing files and 6 new ones gives 101 and
            // fails, while exactly 100 passes.
            if (existingFiles + newFiles > model.GetSyncOptions().GetMaxFiles())
            {
                FileLogger.Error(string.Format(StringResolver.Resolve(539563692), newFiles, existingFiles, model.GetSyncOptions().GetMaxFiles()), null);
                return false;
            }
        }
        return true;
    }
}
