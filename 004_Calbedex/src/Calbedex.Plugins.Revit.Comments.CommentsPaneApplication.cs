/*
 * Hosts a comments panel inside a Revit dockable pane and ties its lifetime to Revit events.
 * InitializePane must run first: it fills the static ControlledApplication and CommentsPaneId that
 * every instance shares, registers the pane and hooks a one-time hide on startup. StartExport then
 * sets the static UiApplication, builds a CustomExporter around a RevitCommentsExportContext for
 * the active document and subscribes to document closing, view activating and pane visibility
 * events. Closing the document or hiding the pane runs DisposeUploadWindowAndExporterIFCUtils,
 * which removes those handlers. The overridden PageAwarePanelBase hooks create the panel, feed it
 * the model id and URL, and show or hide the pane.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Calbedex.Plugins.Revit.Comments;
using System;
using System.Collections.Generic;
using System.Windows;

internal sealed class CommentsPaneApplication : PageAwarePanelBase
{
    /// <summary>
    /// Control application of Revit
    /// </summary>
    internal static UIControlledApplication ControlledApplication;
    /// <summary>
    /// UI application of Revit
    /// </summary>
    internal static UIApplication UiApplication;

    /// <summary>
    /// The ID of the DockablePane.
    /// </summary>
    internal static DockablePaneId CommentsPaneId;

    /// <summary>
    /// Assigned only in RegisterDockablePane, and only when the pane id was not yet registered;
    /// CreatePaneContent and HandleUploadStarted use it to clear and set the pane's content.
    /// </summary>
    private static CommentsPaneProvider _dockablePaneProvider;

    /// <summary>
    /// Created by CreatePaneContent; Cleanup disposes it directly, so Cleanup expects
    /// CreatePaneContent to have run successfully.
    /// </summary>
    private CommentsPanel _commentsPanel;

    /// <summary>
    /// Created on demand by EnsureSettings; a later call keeps the existing instance.
    /// </summary>
    private ViewRequestCommand _viewRequestCommand;
    public ViewRequestCommand GetSettings()
    {
        return _viewRequestCommand;
    }

    private void SetSettings(ViewRequestCommand value)
    {
        _viewRequestCommand = value;
    }

    private RevitCommentsExportContext _revitCommentsExportContext;

    public RevitCommentsExportContext GetExportContext()
    {
        return _revitCommentsExportContext;
    }

    private void SetExportContext(RevitCommentsExportContext value)
    {
        _revitCommentsExportContext = value;
    }

    private CustomExporter _customExporter;

    public CustomExporter GetExporter()
    {
        return _customExporter;
    }

    private void SetExporter(CustomExporter value)
    {
        _customExporter = value;
    }

    public static void InitializePane(UIControlledApplication application)
    {
        ControlledApplication = application;
        // Picks one of two fixed pane GUIDs depending on whether the add-in name contains a table
        // string; the result is stored in the static id used by every instance.
        if (application.ActiveAddInId.GetAddInName().Contains(StringTable.Get(-1170439748)))
        {
            CommentsPaneId = new DockablePaneId(new Guid(StringTable.Get(-1170433108)));
        }
        else
        {
            CommentsPaneId = new DockablePaneId(new Guid(StringTable.Get(-1170433121)));
        }
        // The pane is registered before the ViewActivated hook, so that hook can find it and hide
        // it.
        RegisterDockablePane();
        application.ViewActivated += HidePaneOnViewActivated;
    }

    public void Cleanup()
    {
        _commentsPanel.Dispose();
        DestroyDockablePaneView();
    }

    /// <summary>
    /// Each call adds the three event handlers again, so a second call without teardown in between
    /// leaves duplicate subscriptions.
    /// </summary>
    internal void StartExport(UIApplication uiApplication)
    {
        UiApplication = uiApplication;
        SetExportContext(new RevitCommentsExportContext(UiApplication.ActiveUIDocument));
        SetExporter(new CustomExporter(uiApplication.ActiveUIDocument.Document, GetExportContext()));
        // With geometric objects excluded the exporter skips geometry, and with ShouldStopOnError
        // set it stops when it hits an error.
        GetExporter().IncludeGeometricObjects = false;
        GetExporter().ShouldStopOnError = true;
        UiApplication.ActiveUIDocument.Document.DocumentClosing += OnDocumentClosing;
        UiApplication.ActiveUIDocument.Application.ViewActivating += OnViewActivating;
        ControlledApplication.DockableFrameVisibilityChanged += OnDockableFrameVisibilityChanged;

        // Export options stay hidden until DisposeUploadWindowAndExporterIFCUtils turns them back
        // on.
        SetExportOptionsVisibilityOff();
    }

    private void OnDockableFrameVisibilityChanged(object sender, DockableFrameVisibilityChangedEventArgs e)
    {
        var shown = e.DockableFrameShown;
        // Only hiding this add-in's pane triggers teardown; showing it, or any change to another
        // pane, is ignored.
        if (e.PaneId == CommentsPaneId && !shown)
        {
            DisposeUploadWindowAndExporterIFCUtils();
        }
    }

    private void OnDocumentClosing(object sender, DocumentClosingEventArgs e)
    {
        DisposeUploadWindowAndExporterIFCUtils();
    }

    /// <summary>
    /// Removes the same three handlers StartExport added, disposes the panel host if there is one,
    /// and restores export options visibility.
    /// </summary>
    private void DisposeUploadWindowAndExporterIFCUtils()
    {
        UiApplication.ActiveUIDocument.Document.DocumentClosing -= OnDocumentClosing;
        UiApplication.ActiveUIDocument.Application.ViewActivating -= OnViewActivating;
        ControlledApplication.DockableFrameVisibilityChanged -= OnDockableFrameVisibilityChanged;
        GetPanelHost()?.Dispose();
        SetExportOptionsVisibilityOn();
    }

    /// <summary>
    /// Base settings are prepared first, then the view request command is created once and reused.
    /// </summary>
    protected override void EnsureSettings()
    {
        base.EnsureSettings();

        if (GetSettings() == null)
        {
            SetSettings(new ViewRequestCommand());
        }
    }

    /// <summary>
    /// Returns null, after logging, when the service host is not registered, when a null reference
    /// occurs, or when the pane id is not registered. GetDockablePane is called only to test
    /// registration; its result is not used.
    /// </summary>
    protected override IClientSession CreatePaneContent(ref List<CommandModuleBase> customSettingObjects)
    {
        try
        {
            if (!GetServiceHost().IsRegistered())
            {
                throw new ApplicationException(StringTable.Get(-1170433038));
            }
            
            ControlledApplication.GetDockablePane(CommentsPaneId);
        }
        catch (ApplicationException e)
        {
            DiagnosticLogger.LogError(e.Message, e);
            return null;
        }
        catch (NullReferenceException nle)
        {
            DiagnosticLogger.LogError("Creation of elements properties upload window failed.", nle);
            return null;
        }
        catch (Autodesk.Revit.Exceptions.ArgumentException e)
        {
            DiagnosticLogger.LogError($"Dockable pane with given ID '{CommentsPaneId}' is not registered, failed to get.", e);
            return null;
        }

        // Old provider content is cleared before a fresh panel is made, so the pane never shows a
        // stale panel.
        _dockablePaneProvider.ClearContent();
        _commentsPanel = new CommentsPanel();
        return _commentsPanel;
    }

    protected override CommandSet CreateCommands()
    {
        return new RevitCommentsCommands(this);
    }

    /// <summary>
    /// Returns quietly when there is no viewer or model id, and throws when StartExport has not yet
    /// set UiApplication. Otherwise it passes the model id and a URL (page title plus a table
    /// suffix) to the panel, puts the panel in the pane, shows it through the panel host and then
    /// shows the pane.
    /// </summary>
    protected override void HandleUploadStarted()
    {
        var canvasSettingsModel = GetViewer()?.ModelId;
        if(canvasSettingsModel is null)
        {
            return;
        }

        if (UiApplication is null)
        {
            throw new NullReferenceException($"{nameof(UiApplication)} is not set.");
        }

        var webUrl = GetPageTitle() + StringTable.Get(-1170370032);

        _commentsPanel.SetRequests(canvasSettingsModel.Value, webUrl, null);
        _dockablePaneProvider.SetContent(_commentsPanel);

        DiagnosticLogger.LogDebug(StringTable.Get(-1170432710), null);

        GetPanelHost().ShowPanel(_commentsPanel);

        ActivateDockablePaneView();
    }

    protected override void ConcealPane()
    {
        HidePane();
    }
    
    protected override void OnSessionUpdated(SelectionChangedEventArgs e)
    {
        // Refreshes the panel's requests for the newly selected model before base handling;
        // nothing changes if no panel exists yet or the viewer has no model.
        if (_commentsPanel is not null && e.Viewer.HasModel())
        {
            string webUrl = GetPageTitle() + StringTable.Get(-1170370032);
            _commentsPanel.SetRequests(e.Viewer.ModelId.Value, webUrl, null);
        }

        base.OnSessionUpdated(e);
    }

    /// <summary>
    /// Hides the pane on the first view activation after startup and then unsubscribes itself. If
    /// getting or hiding the pane throws, the error is swallowed and the handler stays subscribed,
    /// so the next activation tries again.
    /// </summary>
    public static void HidePaneOnViewActivated(object sender, ViewActivatedEventArgs e)
    {
        try
        {
            // Hide DockablePane, as its no longer needed.
            ControlledApplication.GetDockablePane(CommentsPaneId).Hide();
            ControlledApplication.ViewActivated -= HidePaneOnViewActivated;
        }
        catch
        {
            //Ignore because we just need to prevent docking view from showing up on addin startup
        }
    }

    private void OnViewActivating(object sender, ViewActivatingEventArgs e)
    {
        // Only a switch to a view of a different document hides the pane; switching views within
        // the same document keeps it open.
        if (!Equals(e.NewActiveView.Document, e.CurrentActiveView.Document))
        {
            HidePane();
        }
    }

    private void BrowserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // Acts only when visibility becomes false and the sender is a BrowserControl; the handler
        // then detaches itself from that control before disposing.
        if (!e.NewValue.Equals(false))
        {
            return;
        }

        if (sender is not BrowserControl browserControl)
        {
            return;
        }
        browserControl.IsVisibleChanged -= new DependencyPropertyChangedEventHandler(BrowserControl_IsVisibleChanged);
        Dispose();
    }

    protected override void OnDisposing()
    {
        // Base disposal runs first, then the pane is hidden.
        base.OnDisposing();
        HidePane();
    }

    /// <summary>
    /// Hide DockablePane.
    /// </summary>
    public void HidePane()
    {
        // Before StartExport sets UiApplication this yields null and the method does nothing.
        var dockablePane = UiApplication?.GetDockablePane(CommentsPaneId);
        if (dockablePane == null)
        {
            return;
        }

        dockablePane.Hide();
        // Hiding the pane also disposes this instance.
        Dispose();
    }

    /// <summary>
    /// Method used for showing/activating Dockable Pane Window.
    /// </summary>
    private void ActivateDockablePaneView()
    {
        DiagnosticLogger.LogDebug("Showing DockablePane", null);

        DockablePane dockablePane = UiApplication.GetDockablePane(CommentsPaneId);

        // Already shown panes are left as they are, so Show is called only when needed.
        if (dockablePane.IsShown())
        {
            return;
        }

        DiagnosticLogger.LogDebug("Actioning Dockable Pane Show", null);
        dockablePane.Show();
    }

    /// <summary>
    /// Method used for destroying Dockable Pane Window.
    /// </summary>
    private void DestroyDockablePaneView()
    {
        try
        {
            // An ArgumentException (pane id not registered) is logged and swallowed so Cleanup
            // still completes.
            ControlledApplication.GetDockablePane(CommentsPaneId).Dispose();
        }
        catch (Autodesk.Revit.Exceptions.ArgumentException e)
        {
            DiagnosticLogger.LogError($"Attempted Dispose of the DockablePane ID {CommentsPaneId}", e);
        }
    }

    /// <summary>
    /// Method used for registering Dockable Pane Window.
    /// </summary>
    private static void RegisterDockablePane()
    {
        // The PaneExists check stops the same id from being registered twice; the pane title joins
        // fixed text with the Revit version.
        if (!DockablePane.PaneExists(CommentsPaneId))
        {
            _dockablePaneProvider = new CommentsPaneProvider();
            ControlledApplication.RegisterDockablePane(CommentsPaneId, @"Calbedex " + "Anchor" + AppConfig.GetRevitVersion(), _dockablePaneProvider);
        }
    }

    /// <summary>
    /// Method used for clearing the element selection.
    /// </summary>
    public void ClearSelection()
    {
        // A non-empty selection is replaced by a list holding only InvalidElementId, which clears
        // it; an empty selection is left unchanged.
        if (UiApplication.ActiveUIDocument.Selection.GetElementIds().Count > 0)
        {
            UiApplication.ActiveUIDocument.Selection.SetElementIds(new List<ElementId> { ElementId.InvalidElementId });
        }
    }
}
