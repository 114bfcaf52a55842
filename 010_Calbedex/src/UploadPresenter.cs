/*
 * Presents the project view in an AppsView window and reports title, subtitle, description and
 * upload state from the IPluginSettings it is given. CreateHostWindow must run first, because
 * InitializeSession and Teardown act on m_appsView only while it is set. Work on the view is
 * queued through UiDispatcher, so each queued callback checks the field again.
 */
using System;

public sealed class UploadPresenter : AppdataBase
{
    AppsView? m_appsView;
    private readonly IPluginSettings appCore;

    public UploadPresenter(IPluginSettings e)
    {
        appCore = e;
    }
    protected override IPluginHost CreateHostWindow()
    {
        var h_parent = this.ownerWindow().getHandlePointer();
        m_appsView = new AppsView(h_parent);
        m_appsView.Closing += this._appOnClose;
        return m_appsView;
    }

    /// <summary>
    /// Detaches itself before calling onViewClosed, so each subscription triggers the callback at
    /// most once.
    /// </summary>
    private void _appOnClose(object? sender, System.ComponentModel.CancelEventArgs e)
    {
        if (m_appsView != null)
        {
            m_appsView.Closing -= this._appOnClose;
        }
        this.onViewClosed();
    }
    protected override bool ConfirmProceed()
    {
        if (!base.ConfirmProceed())
            return false;

        // If the token check fails, an error box with a single OK button that does nothing is
        // shown, and proceeding is refused.
        if (!liveTokens().isValid())
        {
            TalbeZa.Core.SharedCommands.MessageBoxCommands.DialogOption ok = new TalbeZa.Core.SharedCommands.MessageBoxCommands.DialogOption();
            {
                ok.Type = TalbeZa.Core.SharedCommands.MessageBoxCommands.DialogAction.Ok;
                ok.Name = MessageCatalog.Generic.OkayDescription();
                ok.Method = () =>
                {
                };
            }
            MessageBoxService.ShowLargeMessageBox("Send panel Error", "Please sign in first", TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageIcon.Error, (() => { }), ok);
            return false;
        }
        return true;
    }

    protected override void InitializeSession()
    {
        // The project id is taken before anything is queued, and a missing project throws; this is
        // why projectSingle.Value below is never null.
        long? projectSingle = null;
        var activeProject = Selectedproject();
        if (activeProject != null)
            projectSingle = (long?)activeProject.Project_id;
        else
            throw new ArgumentNullException("Project is not selected");


        // The callback runs later on the UI thread, and Teardown may have cleared m_appsView by
        // then, so the null check is repeated inside it.
        UiDispatcher.BeginInvoke(delegate
        {
            if (m_appsView != null)
            {

                var ViewProjectLink = this.GetBaseUrl() + "/Secure/project/projectview.aspx?ProjectID=";
                m_appsView.OpenProjectView(ViewProjectLink, "DeselectCSS", projectSingle.Value.ToString());

                // The view is passed to finishCriticalWork only after OpenProjectView has been
                // called on it.
                this.ownerWindow().finishCriticalWork(m_appsView);
            }
        }, null);
    }

    protected override void Teardown()
    {
        // Queued like InitializeSession. Clearing the field makes any callback that runs later
        // skip the view.
        UiDispatcher.BeginInvoke(new Action(() =>
        {
            if (m_appsView != null)
            {
                m_appsView.Close();
                m_appsView = null;
            }
        }), null);
    }

    protected override string GetTitle()
    {
        var result = this.appCore.GetVersion();
        return result;
    }
    protected override string GetSubtitle()
    {
        var result = this.appCore.GetSubtitle();

        return result;
    }
    /// <summary>
    /// The checks run in order. A disabled setting gives NotSaved even when IsVisible is true;
    /// enabled and visible gives UnsavedChanges; any other case gives ReadyForUpload.
    /// </summary>
    protected override UploadStatus GetSaveState()
    {
        if (!this.appCore.IsEnabled())
            return UploadStatus.NotSaved;

        if (this.appCore.IsVisible())
            return UploadStatus.UnsavedChanges;

        return UploadStatus.ReadyForUpload;
    }

    protected override string GetDescription()
    {
        var result = this.appCore.GetDescription();
        return result;
    }

}
