/*
 * Hosts a comments panel in a Revit dockable pane and ties its life to Revit events. Initialize
 * runs first with the controlled application: it stores it statically, picks the pane id by add-in
 * name, registers the pane once and hooks ViewActivated. Start then takes the UI application,
 * builds a custom exporter over the active document and subscribes to document closing, view
 * activating and pane visibility changes, the same three handlers Detach removes. The overrides
 * create the panel, load it with the project id and show or hide the pane, all through the shared
 * static PaneId.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Calbedex.Plugins.Revit.Comments;

internal sealed class RevitCommentsApp : CommentsPluginBase
{
    internal static UIControlledApplication ControlledApplication;
    internal static UIApplication UiApplication;
    internal static DockablePaneId PaneId;
    /// <summary>
    /// Assigned only when RegisterPane registers a new pane, yet CreateRequestRoot and ShowPanel
    /// rely on it being set.
    /// </summary>
    private static DockablePaneHost _paneHost;
    private CommentsPanel _panel;
    private ViewClipCommand _settings;
    private RevitCommentsExportContext _exportContext;
    private CustomExporter _exporter;

    public ViewClipCommand GetSettings()
    {
        return _settings;
    }

    private void SetSettings(ViewClipCommand settings)
    {
        _settings = settings;
    }

    public RevitCommentsExportContext GetExportContext()
    {
        return _exportContext;
    }

    private void SetExportContext(RevitCommentsExportContext exportContext)
    {
        _exportContext = exportContext;
    }

    public CustomExporter GetExporter()
    {
        return _exporter;
    }

    private void SetExporter(CustomExporter exporter)
    {
        _exporter = exporter;
    }

    public static void Initialize(UIControlledApplication application)
    {
        ControlledApplication = application;
        // The add-in name chooses between two fixed GUIDs, and every later pane call uses the
        // chosen PaneId.
        if (application.ActiveAddInId.GetAddInName().Contains(ResourceStringLoader.LookupString(1372467565)))
        {
            PaneId = new DockablePaneId(new Guid(ResourceStringLoader.LookupString(1372466018)));
        }
        else
        {
            PaneId = new DockablePaneId(new Guid(ResourceStringLoader.LookupString(1372465997)));
        }
        RegisterPane();
        // OnViewActivated hides the pane and then unsubscribes itself, so normally only the first
        // activated view triggers it.
        application.ViewActivated += OnViewActivated;
    }

    public void Shutdown()
    {
        _panel?.Dispose();
        DisposePane();
    }

    internal void Start(UIApplication application)
    {
        UiApplication = application;
        // The export context and exporter are bound to the document active at this call.
        SetExportContext(new RevitCommentsExportContext(UiApplication.ActiveUIDocument));
        SetExporter(new CustomExporter(application.ActiveUIDocument.Document, GetExportContext()));
        // Geometric objects are left out of the export, and the export stops at the first error.
        GetExporter().IncludeGeometricObjects = false;
        GetExporter().ShouldStopOnError = true;
        // Detach removes these through the document active at its own call, so that must be the
        // same document for the removal to take effect.
        UiApplication.ActiveUIDocument.Document.DocumentClosing += OnDocumentClosing;
        UiApplication.ActiveUIDocument.Application.ViewActivating += OnViewActivating;
        ControlledApplication.DockableFrameVisibilityChanged += OnDockableFrameVisibilityChanged;
        Start();
    }

    private void OnDockableFrameVisibilityChanged(object sender, DockableFrameVisibilityChangedEventArgs e)
    {
        bool shown = e.DockableFrameShown;
        // Only the hiding of this add-in's own pane triggers Detach; showing it and other panes
        // are ignored.
        if (e.PaneId == PaneId)
        {
            if (!shown)
            {
                Detach();
            }
        }
    }

    private void OnDocumentClosing(object sender, DocumentClosingEventArgs e)
    {
        Detach();
    }

    private void Detach()
    {
        UiApplication.ActiveUIDocument.Document.DocumentClosing -= OnDocumentClosing;
        UiApplication.ActiveUIDocument.Application.ViewActivating -= OnViewActivating;
        ControlledApplication.DockableFrameVisibilityChanged -= OnDockableFrameVisibilityChanged;
        GetFactory()?.Dispose();
        Close2();
    }

    protected override void OnInitialized()
    {
        base.OnInitialized();
        // Settings are created once per instance and kept across later initializations.
        if (GetSettings() == null)
        {
            SetSettings(new ViewClipCommand());
        }
    }

    protected override IClientSession CreateRequestRoot(ref List<CommandModule> modules)
    {
        try
        {
            // A lost connection becomes an ApplicationException so it shares the
            // log-and-return-null path.
            if (!GetSession().IsConnected())
            {
                throw new ApplicationException(ResourceStringLoader.LookupString(1372465944));
            }
            // The return value is unused; the call lets the catch blocks report a pane that cannot
            // be obtained.
            ControlledApplication.GetDockablePane(PaneId);
        }
        catch (ApplicationException ex)
        {
            Logger.LogError(ex.Message, ex);
            return null;
        }
        catch (NullReferenceException ex)
        {
            Logger.LogError(ResourceStringLoader.LookupString(1372465879), ex);
            return null;
        }
        catch (Autodesk.Revit.Exceptions.ArgumentException ex)
        {
            Logger.LogError(string.Format(ResourceStringLoader.LookupString(1372465763), PaneId), ex);
            return null;
        }
        // Reached only when the checks above pass; each success builds a new CommentsPanel for the
        // base class to use.
        _paneHost.Reset();
        _panel = new CommentsPanel();
        return _panel;
    }

    protected override IBoxCommentComposer CreateComposer()
    {
        return new RevitCommentsCommands(this);
    }

    protected override void ShowPanel()
    {
        // Without a project id it returns quietly, before UiApplication is even checked.
        EntityId? entityId = GetProjectContext()?.ProjectId;
        if (!entityId.HasValue)
        {
            return;
        }
        if (UiApplication == null)
        {
            throw new NullReferenceException(ResourceStringLoader.LookupString(1372465684));
        }
        string title = GetTitle() + ResourceStringLoader.LookupString(1372529356);
        // The panel is loaded before it is placed in the host and registered, and the pane is
        // shown last.
        _panel.Load(entityId.Value, title, null);
        _paneHost.SetContent(_panel);
        Logger.LogDebug(ResourceStringLoader.LookupString(1372466668), null);
        GetFactory().Register(_panel);
        ShowPane();
    }

    protected override void OnBeforeClose()
    {
        HidePane();
    }

    protected override void OnSessionEvent(OperationEventArgs e)
    {
        // Reloads only when a panel exists and the result is valid; the base handler runs in every
        // case.
        if (_panel != null && e.Result.IsValid())
        {
            string title = GetTitle() + ResourceStringLoader.LookupString(1372529356);
            EntityId? entityId = e.Result.ProjectId;
            _panel.Load(entityId.Value, title, null);
        }
        base.OnSessionEvent(e);
    }

    public static void OnViewActivated(object sender, ViewActivatedEventArgs e)
    {
        try
        {
            // If either call throws, the exception is swallowed and the handler stays subscribed
            // for the next activated view.
            ControlledApplication.GetDockablePane(PaneId).Hide();
            ControlledApplication.ViewActivated -= OnViewActivated;
        }
        catch
        {
        }
    }

    private void OnViewActivating(object sender, ViewActivatingEventArgs e)
    {
        // Only a switch to a view of another document hides the pane.
        if (!object.Equals(e.NewActiveView.Document, e.CurrentActiveView.Document))
        {
            HidePane();
        }
    }

    private void OnPaneVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (!e.NewValue.Equals(false))
        {
            return;
        }
        PluginHost host = sender as PluginHost;
        if (host == null)
        {
            return;
        }
        host.IsVisibleChanged -= OnPaneVisibilityChanged;
        Dispose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        HidePane();
    }

    public void HidePane()
    {
        DockablePane pane = UiApplication?.GetDockablePane(PaneId);
        pane?.Hide();
        // Dispose runs even when UiApplication is null and no pane was found.
        Dispose();
    }

    private void ShowPane()
    {
        Logger.LogDebug(ResourceStringLoader.LookupString(1372466639), null);
        DockablePane pane = UiApplication.GetDockablePane(PaneId);
        // Show is called only when the pane is hidden, so repeated calls just log.
        if (!pane.IsShown())
        {
            Logger.LogDebug(ResourceStringLoader.LookupString(1372466593), null);
            pane.Show();
        }
    }

    private void DisposePane()
    {
        try
        {
            ControlledApplication.GetDockablePane(PaneId).Dispose();
        }
        catch (Autodesk.Revit.Exceptions.ArgumentException ex)
        {
            Logger.LogError(string.Format(ResourceStringLoader.LookupString(1372466586), PaneId), ex);
        }
    }

    private static void RegisterPane()
    {
        // Registration happens at most once per pane id, and this is the only place _paneHost is
        // assigned.
        if (!DockablePane.PaneExists(PaneId))
        {
            _paneHost = new DockablePaneHost();
            ControlledApplication.RegisterDockablePane(PaneId, ResourceStringLoader.LookupString(1372568066) + CadSessionState.GetPluginVersionText(), _paneHost);
        }
    }

    public void ClearSelection()
    {
        // The selection is replaced by a list holding only InvalidElementId, and only when
        // something is selected.
        if (UiApplication.ActiveUIDocument.Selection.GetElementIds().Count > 0)
        {
            UiApplication.ActiveUIDocument.Selection.SetElementIds(new List<ElementId> { ElementId.InvalidElementId });
        }
    }
}
