/*
 * Presents an upload window. CreateWindow builds the window on the factory's owner handle and
 * watches it close. CanStart refuses to start if the base check or qqa().evl() fails.
 * CreateAppWindow then needs a saved time from lkm() before it navigates and attaches the window
 * on the UI thread. The text and save-state overrides read from the injected settings. The window
 * field is shared by all these steps and is cleared when the window is closed.
 */
using System;
using System.ComponentModel;
using TalbeZa.Core.SharedCommands.MessageBoxCommands;

public sealed class UploadDialogPresenter : PresenterBase
{
    /// <summary>
    /// Null before CreateWindow and after CloseWindow. The UI-thread callbacks check it before use.
    /// </summary>
    private UploadWindow window;
    private readonly ISettingsSource settings;

    public UploadDialogPresenter(ISettingsSource settings)
    {
        this.settings = settings;
    }

    protected override IClientSession CreateWindow()
    {
        var ownerHandle = GetFactory().GetWindowHandle();
        window = new UploadWindow(ownerHandle);
        window.Closing += OnWindowClosing;
        return window;
    }

    private void OnWindowClosing(object sender, CancelEventArgs e)
    {
        if (window != null)
        {
            // The handler unhooks itself before calling lkc(), so it runs once per subscription.
            window.Closing -= OnWindowClosing;
        }
        lkc();
    }

    protected override bool CanStart()
    {
        if (!base.CanStart())
        {
            return false;
        }

        // On failure a custom one-button message box is shown and start is refused. The button
        // action and the dialog callback do nothing, so dismissing the box only closes it.
        if (!qqa().evl())
        {
            MessageBoxButton2 okButton = new MessageBoxButton2
            {
                uni = default(ButtonType),
                unh = MessageFactory.Current2.ToLocalizedText(),
                unj = () => { }
            };
            DialogServiceProxy.ShowMessage(
                ResourceStringLoader.LookupString(1372468101),
                ResourceStringLoader.LookupString(1372468064),
                MessageBoxButtons.Custom,
                () => { },
                new MessageBoxButton2[] { okButton });
            return false;
        }

        return true;
    }

    protected override void CreateAppWindow()
    {
        AccessItem access = lkm();
        // savedTime is null when lkm() returns null. The check throws on the calling thread,
        // before any UI work is queued.
        long? savedTime = access != null ? new long?(access.uyf) : null;
        if (!savedTime.HasValue)
        {
            throw new ArgumentNullException(ResourceStringLoader.LookupString(1372467992));
        }

        UiDispatcher.Invoke(new Action(() =>
        {
            if (window != null)
            {
                string title = GetTitle() + ResourceStringLoader.LookupString(1372529356);
                window.NavigateToParts(title, ResourceStringLoader.LookupString(1372468137), savedTime.Value.ToString());
                GetFactory().Attach(window);
            }
        }), null);
    }

    protected override void CloseOnUiThread()
    {
        UiDispatcher.Invoke(new Action(CloseWindow), null);
    }

    protected override string GetDisplayName()
    {
        return settings.GetProjectUniqueId();
    }

    protected override string GetDescription()
    {
        return settings.__n23c056abad4d778288700f1a();
    }

    protected override UploadState GetSaveState()
    {
        // A missing saved path comes first, so an unsaved document with changes reports NotSaved,
        // not UnsavedChanges.
        if (!settings.HasSavedPath())
        {
            return UploadState.NotSaved;
        }

        if (settings.IsDocumentModified())
        {
            return UploadState.UnsavedChanges;
        }

        return UploadState.ReadyForUpload;
    }

    protected override string __n5351de46fedda280ab6348d4()
    {
        return settings.GetDocumentTitle();
    }

    private void CloseWindow()
    {
        // Clearing the field makes repeat calls do nothing and makes a pending CreateAppWindow
        // callback skip its work.
        window?.Close();
        window = null;
    }
}
