/*
 * Runs the data exchange window for an upload session. At session start it builds the share client
 * and a window owned by the command registry's handle, and it closes the tool when that window
 * closes. Before loading, it stops and shows an error message box if the upload view model is
 * invalid. After an upload succeeds it shows the upload id and the status box through
 * ThreadHelper.Send, and at session end it closes and clears the window the same way. Description,
 * display name, correlation id and save state all come from the path resolver.
 */
using System;
using static TalbeZa.Core.SharedCommands.MessageBoxCommands;

internal sealed class WindowPresenter2 : CollabSharePlugin
{
    private Window dataExchangeWindow;
    private readonly Func<IPathResolver, IViewHost, IProjectDataService> prepareCadFileAction;
    private readonly IPathResolver aggregationForm;

    public WindowPresenter2(IPathResolver form, Func<IPathResolver, IViewHost, IProjectDataService> prepareCad)
    {
        prepareCadFileAction = prepareCad;
        aggregationForm = form;
    }

    protected override IPluginContext CreateSessionState()
    {
        shareClient = prepareCadFileAction(aggregationForm, GetSession());

        var handle = GetCommandRegistry().GetOwnerHandle();
        var window = new Window(handle);

        dataExchangeWindow = window;
        window.Closing += OnDataExchangeWindowClosing;

        return window;
    }
    private void OnDataExchangeWindowClosing(object? sender, System.ComponentModel.CancelEventArgs e)
    {
        if (dataExchangeWindow != null)
        {
            // Removes the handler so a later close of the same window does not call CloseTool
            // again.
            dataExchangeWindow.Closing -= OnDataExchangeWindowClosing;
        }

        CloseTool();
    }

    protected override bool ShouldLoad()
    {
        if (!base.ShouldLoad())
            return false;

        if (!GetUploadViewModel().IsValid())
        {
            var info = new MessageBoxCommandData()
            {
                ButtonType = MessageBoxButtonType.Ok,
                Text = MessageCatalog.MessageTemplate001.Render(),
                Callback = () => { }
            };

            MessageBoxService.ShowMessage(Res.Upload_InfoMessageBox_NoFilesWereSelected, Res.Upload_InfoMessageBox_Header, MessageBoxIconType2.Error, () => { }, new[] { info });
            return false;
        }

        return true;
    }

    protected override void OnUploadSuccessfulBeforeClosingForm()
    {
        long? uploadId = GetItemState()?.Id;
        // A successful upload without an id counts as an error, because the message box needs the
        // id.
        if (!uploadId.HasValue)
            throw new ArgumentNullException("uploadId");

        Action action = () =>
        {
            if (dataExchangeWindow != null)
            {
                string msg = GetSessionId() + "\n\n";
                string caption = Res.Upload_InfoMessageBox_Header;
                dataExchangeWindow.ShowInformationMessageBox(msg, caption, uploadId.Value.ToString());

                GetCommandRegistry().ShowStatusBox(dataExchangeWindow);
            }
        };

        ThreadHelper.Send(action, null);
    }

    protected override void OnSessionEnding()
    {
        ThreadHelper.Send(() =>
        {
            dataExchangeWindow?.Close();
            // Clearing the field makes the success handler's null check skip its messages once the
            // session has ended.
            dataExchangeWindow = null;
        }, null);
    }

    protected override string GetDescription()
    {
        return aggregationForm.GetOutputPath();
    }

    protected override string CurrentCorrelationId()
    {
        return aggregationForm.GetTempPath();
    }

    protected override string GetDisplayName()
    {
        return aggregationForm.GetBasePath();
    }

    protected override SaveStatus GetSaveState()
    {
        // A rooted, valid resolver gives UnsavedChanges; rooted but invalid gives ReadyForUpload;
        // unrooted gives NotSaved.
        return aggregationForm.IsRooted() ?
            (aggregationForm.IsValid() ? SaveStatus.UnsavedChanges : SaveStatus.ReadyForUpload) :
            SaveStatus.NotSaved;
    }
}
