/*
 * Connects an upload controller to a web view for choosing an IFC configuration. GetValueSource
 * builds the view options, including a command module bound back to this object. A chosen
 * configuration then goes through SetIfcConfiguration: it is stored on the session's first IFC
 * file, applied through the controller, and on success announced, preset and refreshed.
 * UploadLogRecord is a file result that also carries an upload log id.
 */
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class UploadLogRecord : FileOperationResult
{
    private long uploadLogId;

    public long UploadLogID
    {
        get
        {
            return uploadLogId;
        }
        set
        {
            uploadLogId = value;
        }
    }
}

internal sealed class IfcConfigurationUploader : IValueSourceProvider
{
    private readonly UploadControllerBase controller;

    public IfcConfigurationUploader(UploadControllerBase controller)
    {
        this.controller = controller;
    }

    public WebViewOptions GetValueSource()
    {
        WebViewOptions item = new WebViewOptions();
        item.SetHeight(500);
        item.SetWidth(400);
        item.SetTitle(ResourceStringLoader.LookupString(1372554188));
        string text = controller.GetTitle() + ResourceStringLoader.LookupString(1372529356);
        // The Uri constructor throws UriFormatException unless the joined string is an absolute
        // URI, so the controller title has to begin one.
        item.SetUrl(new global::System.Uri(string.Join(ResourceStringLoader.LookupString(1372536304), new string[2] { text, ResourceStringLoader.LookupString(1372554148) })).ToString());
        global::System.Collections.Generic.List<CommandModule> commands = new global::System.Collections.Generic.List<CommandModule>
        {
            new global::Calbedex.Plugins.Core.Upload.RPC.Commands.IFCConfigurationServiceCommands(this)
        };
        // The list is passed by ref, so the controller may add to it or replace it; the options
        // receive whatever list comes back.
        controller.AddCommands(ref commands);
        item.SetCommands(commands);
        return item;
    }

    public void SetIfcConfiguration(string configuration)
    {
        UploadController session = controller.GetSession2();
        PluginWeb_File obj = session.FindFirstFile(file => file.FileAssetType == ViewFileType.IFC);
        if (obj != null)
        {
            // This is set before the action runs, so the file keeps the new configuration even
            // when the action fails.
            obj.IFCConfiguration = configuration;

            bool flag = controller.ApplyFileAction(obj.NativeFileGuid, (EntityId)(-998L), configuration, false);
            if (flag)
            {
                // This runs only after success: the change is announced for this one file, then
                // the preset is applied to the session, then the factory is refreshed, in that
                // order.
                controller.NotifyFilesChanged(new global::System.Collections.Generic.List<PluginWeb_File> { obj });
                controller.GetSession2().ApplyPreset(configuration);
                controller.GetFactory().Refresh();
                return;
            }
        }
        // Reached when there is no IFC file or the action fails; with no file, obj?.FileName adds
        // nothing to the logged text.
        Logger.LogError(ResourceStringLoader.LookupString(1372554125) + obj?.FileName + ResourceStringLoader.LookupString(1372554085) + configuration, null);
    }

    public bool HasValue(string value)
    {
        return !string.IsNullOrEmpty(value);
    }

    public List<string> GetFileNames()
    {
        // Despite the method name, these are the names of the upload model's rooms, in their
        // order.
        return controller.GetUploadModel().GetRooms().Select(room => room.Name)
            .ToList();
    }

    public string GetProjectName()
    {
        return controller.GetSession2().Selection.GetName();
    }
}
