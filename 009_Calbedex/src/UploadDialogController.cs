/*
 * Drives an upload dialog for a delivery plugin: loading is refused, with a warning, when the
 * current item cannot be uploaded. CreateSessionState must run before OpenWindow, since the window
 * it stores in _dialog is what OpenWindow navigates and registers and what OnSessionEnding closes.
 * Paths, description and save status all come from the injected IPathResolver.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Calbedex.Plugins.Core.Collab.Delivery.Frontend;
using MessageBoxCommands = TalbeZa.Core.SharedCommands.MessageBoxCommands;

public sealed class UploadDialogController : DeliveryPluginBase
{
    private HostWindow2 _dialog;

    private readonly IPathResolver _pathResolver;

    public UploadDialogController(IPathResolver pathResolver)
    {
        _pathResolver = pathResolver;
    }

    /// <summary>
    /// Builds the dialog from the command registry's owner handle and keeps it in _dialog for the
    /// later open and close steps.
    /// </summary>
    protected override IPluginContext CreateSessionState()
    {
        IntPtr handle = GetCommandRegistry().GetOwnerHandle();
        _dialog = new HostWindow2(handle);
        // The handler detaches itself on close, so a window closed twice never runs CloseTool through
        // a stale subscription.
        _dialog.Closing += this.Dialog_OnClosing;
        return _dialog;
    }

    /// <summary>
    /// Once OnSessionEnding has cleared _dialog, the null check skips unsubscribing, but CloseTool
    /// still runs either way.
    /// </summary>
    private void Dialog_OnClosing(object sender, CancelEventArgs eventArgs)
    {
        if (_dialog != null)
        {
            _dialog.Closing -= this.Dialog_OnClosing;
        }
        CloseTool();
    }

    protected override bool ShouldLoad()
    {
        // The base class's checks run first, so the warning below appears only for an item that
        // passes them.
        if (!base.ShouldLoad())
        {
            return false;
        }

        if (!GetItemState().CanUpload())
        {
            MessageBoxCommands.MessageBoxCommandData messageBoxCommandData = new MessageBoxCommands.MessageBoxCommandData
            {
                ButtonType = MessageBoxCommands.MessageBoxButtonType.Ok,
                Text = MessageCatalog.MessageTemplate001.Render(),
                Callback = delegate
                {
                }
            };
            MessageBoxCommands.MessageBoxCommandData arg = messageBoxCommandData;
            // The warning carries one OK button whose callback does nothing, and loading is
            // refused by returning false whatever the user clicks.
            MessageBoxService.ShowMessage(StringTable.Get(1874183604), StringTable.Get(1874183511), MessageBoxCommands.MessageBoxIconType2.Warning, delegate
            {
            }, new[] { arg });
            return false;
        }
        return true;
    }

    protected override void OpenWindow()
    {
        UploadItem item = GetItemState();
        // The item's FileSize becomes the path value given to the page; a null item leaves this
        // empty, which throws below before anything is dispatched.
        long? fileId = item != null ? new long?(item.FileSize) : null;
        if (!fileId.HasValue)
        {
            throw new ArgumentNullException(StringTable.Get(1874183487));
        }
        ThreadHelper.Send((Action)delegate
        {
            // _dialog is checked again inside the delegate because OnSessionEnding may have closed
            // and cleared it, in which case nothing is opened or registered.
            if (_dialog != null)
            {
                string text = GetSessionId() + StringTable.Get(1874121952);
                // The page address is the session id followed by a fixed suffix, and the item id
                // is passed as its path.
                _dialog.NavigateWithPath(text, StringTable.Get(1874183568), fileId.Value.ToString());
                GetCommandRegistry().RegisterContext(_dialog);
            }
        }, null);
    }

    protected override void OnSessionEnding()
    {
        ThreadHelper.Send((Action)delegate
        {
            // The dialog is closed and then dropped, so a later OpenWindow call finds no window.
            _dialog?.Close();
            _dialog = null;
        }, null);
    }

    /// <summary>
    /// The delivery page's start data: the model as the host knows it, and the project's
    /// disciplines and the user's (by name) as the session's project-query service answers them;
    /// they stay empty where it cannot.
    /// </summary>
    public override PluginWeb_DeliveryInitData CreateInitData()
    {
        IProjectQueryService? service = GetSession()?.GetViewModel()?.GetProjectQueryService();
        Result2<UserGroupInfo>? groups = service?.GetProjects();
        Result2<FilterSet>? user = service?.GetFilterSets();
        return new PluginWeb_DeliveryInitData
        {
            ModelName = GetDescription(),
            ModelPath = _CancelChanges(),
            Disciplines = groups != null && groups.CheckValid() ? (groups.RequireValue().UserGroups ?? new List<ModelRef>()).Select(x => x.Name).ToList() : new List<string>(),
            UserDiscipline = user != null && user.CheckValid() ? user.RequireValue().UserDiscipline?.Name : null
        };
    }

    protected override string GetDeliveryId()
    {
        return _pathResolver.GetOutputPath();
    }

    protected override string _CancelChanges()
    {
        return _pathResolver.GetTempPath();
    }

    protected override SaveStatus GetSaveState()
    {
        // The rooted test comes first, so an unrooted path reports NotSaved whatever IsValid
        // returns; a rooted path reports UnsavedChanges when IsValid is true and ReadyForUpload
        // otherwise.
        if (!_pathResolver.IsRooted())
        {
            return SaveStatus.NotSaved;
        }

        if (_pathResolver.IsValid())
        {
            return SaveStatus.UnsavedChanges;
        }
        return SaveStatus.ReadyForUpload;
    }

    protected override string GetDescription()
    {
        return _pathResolver.GetBasePath();
    }
}
