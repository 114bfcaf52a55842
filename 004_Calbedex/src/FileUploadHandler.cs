/*
 * Supplies a custom button whose action builds a window through ILevelCreationService and shows it
 * through the context's window manager. Static helpers handle upload preparation.
 * ValidateUploadFiles stores an empty list in the context's temp data under the same key used as
 * the button Id, unless one of its conditions returns early. BuildUploadList turns loaded linked
 * documents that match a model file into pending, selected upload items.
 */
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Upload.RevitAddin.Extensions;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class FileUploadHandler : ICustomButtonProvider
{
    /// <summary>
    /// The window is attached to the window manager first, and the session returned by Attach is
    /// what Show displays.
    /// </summary>
    public void RunButtonAction(ExecutionContext context, List<string> buttonArgs)
    {
        var service = new ILevelCreationService(context, buttonArgs);
        BrowserWindow window = service.CreateWindow();
        IClientSession session = context.GetWindowManager().Attach<BrowserWindow>(window);
        context.GetWindowManager().Show(session);
    }

    /// <summary>
    /// Creates the custom button
    /// </summary>
    /// <returns></returns>
    public PluginWeb_CustomButton GetCustomButton()
    {
        var button = new PluginWeb_CustomButton()
        {
            Id = StringTable.Get(-1170386499),
            Icon = StringTable.Get(-1170386551),
            SortPriority = 1,
            Name = ErrorFactory.ErrorMessage020.GetMessage(),
            Placement = ButtonPlacement.Default
        };
        return button;
    }

    public static void ValidateUploadFiles(ExecutionContext context)
    {
        var revitFiles = context.GetSession().RevitFiles;

        // Returns if any session file is not "ViewOnly"; with no files at all the check fails and
        // validation continues.
        if (revitFiles.Exists(file => file.BoxData.Version != "ViewOnly"))
        {
            return;
        }

        if (TypeUtil.IsOfType<RestrictedMode>(context.GetHost().GetMode()))
        {
            return;
        }

        var latestVersion = context.PluginWeb().ManagedModelUpdaterService().ProjectRepository()
            .GetByName(context.GetSession().FileStructure.Id, null);

        // A missing repository result or missing lists produce null, and GetValueOrDefault turns
        // null into false, so a null latestVersion leads to the temp value being set.
        var versionsHavePlacement = latestVersion?.GetVersions()?
            .Any(v => v.GetPlacement().HasValue);
        var hasPlacedVersions = versionsHavePlacement.GetValueOrDefault();
        var nativeFilesExist = latestVersion?.GetNativeFiles()?.Any();
        var hasNativeFiles = nativeFilesExist.GetValueOrDefault();

        if (hasPlacedVersions | hasNativeFiles)
            return;

        // Reached only when every file is view-only, the host is not in restricted mode, no
        // version has a placement and there are no native files.
        context.SetTemp(StringTable.Get(-1170386499), new List<string>());
    }

    public static List<UploadItem> BuildUploadList(UploadSession session, UploadOptions options, out Dictionary<long, string> changedDocuments)
    {
        List<LinkedDocument> linkedDocuments = ILevelCreationService.GetLinkedDocuments(session);
        var uploadItems = new List<UploadItem>();
        changedDocuments = new Dictionary<long, string>();

        if (!linkedDocuments.Any())
            return uploadItems;

        var modelFiles = session.Files.Where(file => file.IsModel()).ToList();

        foreach (LinkedDocument document in linkedDocuments)
        {
            // Selects loaded documents whose first native file GUID equals some model file's
            // NativeFileGuid; the negated All is the same as Any with equality.
            if (document.IsLoaded() &&
                !modelFiles.All(file => file.NativeFileGuid != document.NativeFileGuids.FirstOrDefault()))
            {
                // Documents with a repeated Guid produce one upload item, but each one still gets
                // its own entry in changedDocuments.
                if (!uploadItems.Exists(item => item.GetGuid() == document.Guid))
                {
                    var uploadItem = new UploadItem();
                    uploadItem.SetGuid(document.Guid);
                    uploadItem.SetName(document.Name);
                    uploadItem.SetPath(document.GetPathName());
                    uploadItem.SetIsSelected(true);
                    uploadItem.SetState(UploadState.Pending);
                    uploadItems.Add(uploadItem);
                }

                // Keyed by document id, so a later document with the same id replaces the earlier
                // Guid.
                changedDocuments[document.GetId()] = document.Guid;
            }
        }

        return uploadItems;
    }
}
