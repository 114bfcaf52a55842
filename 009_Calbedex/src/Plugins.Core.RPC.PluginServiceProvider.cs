/*
 * Hosts the Revit side of the comments feature: a dockable pane registered at startup and a
 * comments panel shown inside it. OnStartup stores the controlled application, picks the pane ID
 * and registers the pane. Initialize later stores the UI application, builds a custom exporter
 * over the active document and subscribes to document, view and pane events. CreateCommands checks
 * the session and the pane, then creates the panel; OpenWindow navigates it, attaches it to the
 * pane provider and shows the pane. Closing the document or hiding the pane detaches the handlers.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class RevitCommentsApplication : CommentsFeature
{
    /// <summary>
    /// These static fields are shared by all instances: ControlledApplication and PaneId are set in
    /// OnStartup and UiApplication in Initialize, so pane calls depend on both having run.
    /// </summary>
    internal static Autodesk.Revit.UI.UIControlledApplication ControlledApplication;

    internal static Autodesk.Revit.UI.UIApplication UiApplication;

    internal static Autodesk.Revit.UI.DockablePaneId PaneId;

    /// <summary>
    /// Created only when RegisterPane finds no pane already registered under PaneId.
    /// </summary>
    private static DockPaneProvider _paneProvider;

    private CommentsPanel _providerExtension;

    private ViewRestorer _viewRestorer;

    private Calbedex.Plugins.Revit.Comments.RevitCommentsExportContext _exportContext;

    private Autodesk.Revit.DB.CustomExporter _exporter;

    public ViewRestorer GetModel()
    {
        RevitCommentsApplication application = this;
        return application._viewRestorer;
    }

    private void SetModel(ViewRestorer value)
    {
        _viewRestorer = value;
    }

    public Calbedex.Plugins.Revit.Comments.RevitCommentsExportContext GetExportContext()
    {
        RevitCommentsApplication application = this;
        return application._exportContext;
    }

    private void SetExportContext(Calbedex.Plugins.Revit.Comments.RevitCommentsExportContext value)
    {
        _exportContext = value;
    }

    public Autodesk.Revit.DB.CustomExporter GetExporter()
    {
        RevitCommentsApplication application = this;
        return application._exporter;
    }

    private void SetExporter(Autodesk.Revit.DB.CustomExporter value)
    {
        _exporter = value;
    }

    /// <summary>
    /// Add-ins whose name contains CalbedexCommentsPlugin get a different pane GUID from all
    /// others.
    /// </summary>
    public static void OnStartup(Autodesk.Revit.UI.UIControlledApplication uicApplication)
    {
        ControlledApplication = uicApplication;
        if (uicApplication.ActiveAddInId.GetAddInName().Contains("CalbedexCommentsPlugin"))
        {
            PaneId = new Autodesk.Revit.UI.DockablePaneId(new System.Guid("9C77E2B8-3D1F-4B40-B50F-2C8E1C2E4F01"));
        }
        else
        {
            PaneId = new Autodesk.Revit.UI.DockablePaneId(new System.Guid("9C77E2B8-3D1F-4B40-B50F-2C8E1C2E4F00"));
        }

        RegisterPane();
        // OnViewActivated hides the pane on a view activation and then unsubscribes itself.
        uicApplication.ViewActivated += OnViewActivated;
    }

    public void Shutdown()
    {
        _providerExtension?.Dispose();
        DisposePane();
    }

    /// <summary>
    /// Needs an active UI document. The export context is created before the exporter because the
    /// exporter takes it, and the exporter skips geometric objects and stops on the first error.
    /// </summary>
    internal void Initialize(Autodesk.Revit.UI.UIApplication app)
    {
        UiApplication = app;
        SetExportContext(new Calbedex.Plugins.Revit.Comments.RevitCommentsExportContext(UiApplication.ActiveUIDocument));
        SetExporter(new Autodesk.Revit.DB.CustomExporter(app.ActiveUIDocument.Document, GetExportContext()));
        GetExporter().IncludeGeometricObjects = false;
        GetExporter().ShouldStopOnError = true;
        UiApplication.ActiveUIDocument.Document.DocumentClosing += OnDocumentClosing;
        UiApplication.ActiveUIDocument.Application.ViewActivating += OnViewActivating;
        ControlledApplication.DockableFrameVisibilityChanged += OnDockablePaneVisibilityChanged;
        TryLoad();
    }

    private void OnDockablePaneVisibilityChanged(object? sender, Autodesk.Revit.UI.Events.DockableFrameVisibilityChangedEventArgs e)
    {
        bool isShown = e.DockableFrameShown;
        // Only this add-in's pane matters, and only its hiding triggers detaching; showing it does
        // nothing.
        if (e.PaneId != PaneId)
        {
            return;
        }

        if (!isShown)
        {
            DetachHandlers();
        }
    }

    private void OnDocumentClosing(object? sender, Autodesk.Revit.DB.Events.DocumentClosingEventArgs e)
    {
        DetachHandlers();
    }

    /// <summary>
    /// Undoes the three subscriptions made in Initialize, then disposes the command registry if one
    /// exists and closes the tool.
    /// </summary>
    private void DetachHandlers()
    {
        UiApplication.ActiveUIDocument.Document.DocumentClosing -= OnDocumentClosing;
        UiApplication.ActiveUIDocument.Application.ViewActivating -= OnViewActivating;
        ControlledApplication.DockableFrameVisibilityChanged -= OnDockablePaneVisibilityChanged;
        GetCommandRegistry()?.Dispose();
        CloseTool();
    }

    protected override void OnCreated()
    {
        base.OnCreated();
        if (GetModel() == null)
        {
            SetModel(new ViewRestorer());
        }
    }

    /// <summary>
    /// Returns null, after logging, when the session cannot write, when a null reference occurs, or
    /// when GetDockablePane throws because PaneId is not registered. Here that call serves only as
    /// an existence check.
    /// </summary>
    protected override IPluginContext? CreateCommands(ref System.Collections.Generic.List<PluginCommands> plugins)
    {
        try
        {
            if (!GetSession().CanWrite())
            {
                // Caught just below, so a non-writable session becomes a logged null result rather
                // than an escaping exception.
                throw new System.ApplicationException("EnabledPluginConfig not loaded. Comments Server might be unavailable");
            }

            ControlledApplication.GetDockablePane(PaneId);
        }
        catch (System.ApplicationException e)
        {
            FileLogger.Error(e.Message, e);
            return null;
        }
        catch (System.NullReferenceException nullEx)
        {
            FileLogger.Error("There was a problem starting your Calbedex plug-in. If this persists, " + "please close Revit and restart it.", nullEx);
            return null;
        }
        catch (Autodesk.Revit.Exceptions.ArgumentException ex)
        {
            FileLogger.Error("Dockable Pane with ID " + $"{PaneId} doesn't exists! Please close" + "Revit, reinstall the plugin and start Revit again", ex);
            return null;
        }

        // On success the pane provider is emptied and a fresh panel is created, which OpenWindow
        // later navigates and attaches.
        _paneProvider.ClearChildren();
        _providerExtension = new CommentsPanel();
        return _providerExtension;
    }

    protected override ILocationPicker CreateCommentService()
    {
        return new Calbedex.Plugins.Revit.Comments.RevitCommentsCommands(this);
    }

    protected override void OpenWindow()
    {
        // Without a selected item key, nothing is opened.
        Identifier2? enabledPluginConfig = GetItemState()?.Key;
        if (!enabledPluginConfig.HasValue)
        {
            return;
        }

        if (UiApplication == null)
        {
            throw new System.NullReferenceException("OnStartUp did not call");
        }

        // Example: a session id of abc gives the path abc/performRuleValidationOnClose.
        string bodyRoomPath = GetSessionId() + "/performRuleValidationOnClose";

        _providerExtension.NavigateWithParts(enabledPluginConfig.Value, bodyRoomPath, null);
        // The order matters: navigate the panel, attach it to the pane provider, register its
        // context, and only then show the pane.
        _paneProvider.AddChild(_providerExtension);

        FileLogger.Debug("Dockable panel registered", null);
        GetCommandRegistry()
            .RegisterContext(_providerExtension);

        ShowPane();
    }

    protected override void OnSessionEnding()
    {
        HidePane();
    }

    protected override void OnNavigating(ActivationArgs requestMessage)
    {
        // Re-navigates the existing panel only for items that can upload; the base handler runs in
        // every case.
        if (_providerExtension != null && requestMessage.Item.CanUpload())
        {
            string bodyRoomPath = GetSessionId() + "/performRuleValidationOnClose";
            _providerExtension.NavigateWithParts(requestMessage.Item.Key.Value, bodyRoomPath, null);
        }

        base.OnNavigating(requestMessage);
    }

    public static void OnViewActivated(object? sender, Autodesk.Revit.UI.Events.ViewActivatedEventArgs e)
    {
        // Any exception skips the unsubscribe below, so the handler stays attached and tries again
        // on the next activation.
        try
        {
            RevitCommentsApplication.ControlledApplication.GetDockablePane(PaneId).Hide();
            RevitCommentsApplication.ControlledApplication.ViewActivated -= OnViewActivated;
        }
        catch
        {
            return;
        } 
    }

    private void OnViewActivating(object? sender, Autodesk.Revit.UI.Events.ViewActivatingEventArgs e)
    {
        // Switching between views of the same document keeps the pane, while moving to another
        // document's view hides it.
        if (!Equals(e.NewActiveView.Document, e.CurrentActiveView.Document))
        {
            HidePane();
        }
    }

    private void OnDockablePaneIsVisibleChanged(object? sender, System.Windows.DependencyPropertyChangedEventArgs e)
    {
        // Acts only when the pane becomes invisible; it then unsubscribes from the sender and
        // disposes.
        if (!((bool)e.NewValue).Equals(false))
        {
            return;
        }

        BridgeWebView? dockablePane = sender as BridgeWebView;
        if (dockablePane == null)
        {
            return;
        }

        dockablePane.IsVisibleChanged -= OnDockablePaneIsVisibleChanged;

        Dispose();
    }

    protected override void OnSessionEnded()
    {
        base.OnSessionEnded();
        HidePane();
    }

    public void HidePane()
    {
        // With no UiApplication nothing is hidden, but Dispose still runs.
        Autodesk.Revit.UI.DockablePane? dockablePane = UiApplication?.GetDockablePane(PaneId);
        dockablePane?.Hide();
        Dispose();
    }

    private void ShowPane()
    {
        FileLogger.Debug("Pane -> Open", null);
        Autodesk.Revit.UI.DockablePane dockablePane = UiApplication.GetDockablePane(PaneId);
        // Show is called only when the pane is not already shown.
        if (!dockablePane.IsShown())
        {
            FileLogger.Debug("Pane -> Show", null);
            dockablePane.Show();
        }
    }

    private void DisposePane()
    {
        try
        {
            RevitCommentsApplication.ControlledApplication.GetDockablePane(PaneId).Dispose();
        }
        catch (Autodesk.Revit.Exceptions.ArgumentException ex)
        {
            FileLogger.Error($"Dockable Pane with ID {PaneId} doesn't exists!", ex);
        }
    }

    private static void RegisterPane()
    {
        // Registers at most once per pane ID; the title has the plugin version string appended.
        if (!Autodesk.Revit.UI.DockablePane.PaneExists(PaneId))
        {
            _paneProvider = new DockPaneProvider();
            RevitCommentsApplication.ControlledApplication.RegisterDockablePane
                (PaneId, "Comments" + CadSession.GetPluginVersionString(), _paneProvider);
        }
    }

    public void ClearSelection()
    {
        List<Autodesk.Revit.DB.ElementId> selectedIds = UiApplication.ActiveUIDocument.Selection.GetElementIds().ToList();

        // Deselect any previously selected element IDs
        if (selectedIds.Count > 0)
        {
            // A non-empty selection is replaced by a list holding only InvalidElementId, and an
            // empty selection is left untouched.
            UiApplication.ActiveUIDocument.Selection.SetElementIds(
                new List<Autodesk.Revit.DB.ElementId>
                {
                    Autodesk.Revit.DB.ElementId.InvalidElementId
                }
            );
        }
    }
}
