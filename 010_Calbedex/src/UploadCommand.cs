/*
 * Supplies a custom toolbar button whose action maps the chosen files to the project and uploads
 * them. ApplyButtonRules builds a mapping service from the connection and its project info, then
 * adds the file paths. It then sends an upload request built from that service and passes the
 * response to NotifyFileUploaded.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class UploadCommand : ICustomButtonProvider
{
    /// <inheritdoc />
    public void ApplyButtonRules(ButtonContext pluginConnection, List<string> filePaths)
    {
        var uploadedFile = new IFileMappingService(pluginConnection, pluginConnection.ProjectInfos(), new UploadedModelSettingsOnDevice());
        // Paths have to be added before SendUploadRequest, because the request is built from the
        // service's current state.
        uploadedFile.AddPathsToModel(filePaths);
        var uploadData = SendUploadRequest(pluginConnection, uploadedFile);
        pluginConnection.FileOperations().NotifyFileUploaded(uploadData);
    }

    /// <inheritdoc />
    public PluginWeb_CustomButton GetCustomButton()
    {
        return new PluginWeb_CustomButton
        {
            Name = MessageCatalog.ToolBar_CustomBtnDescription.Render(),
            Id = "showuploadtype",
            Icon = "Process_class-T.png",
            Placement = ButtonPlacement.AddNew,
            SortPriority = int.MaxValue
        };
    }

    internal IPluginHost SendUploadRequest(ButtonContext pluginConnection, IFileMappingService uploadedFile)
    {
        // The request is typed as UploadRequest, and the response returned goes straight to
        // NotifyFileUploaded.
        var request = uploadedFile.CreateUploadRequest();
        return pluginConnection.FileOperations().SendRequest<UploadRequest>(request);
    }
}
