/*
 * Hosts the comments feature in a Revit dockable pane. Initialize runs first: it picks the pane id
 * from the add-in name, registers the pane with a shared provider and hides the pane on the first
 * activated view. Start then stores the UI application, builds the export context and
 * CustomExporter for the active document, subscribes to document, view and pane events and runs
 * the feature. CreatePageState makes the pane view, and ExecuteCore fills and shows it. Closing
 * the document or hiding the pane tears down through ReleaseElement, while switching to another
 * document's view, preparing or closing goes through Close2, which hides the pane and disposes.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

using Calbedex.Plugins.Revit.Comments;

internal sealed class CommentsApplication : CommentsFeature
{
    /// <summary>
    /// Set in Initialize and read by Start, CreatePageState, OnViewActivated and the pane helpers,
    /// so Initialize must run before any of them.
    /// </summary>
    internal static UIControlledApplication ControlledApplication = null;
    /// <summary>
    /// Set by Start and null until then; Close2 tolerates the null, while ExecuteCore turns it into
    /// an exception.
    /// </summary>
    internal static UIApplication           UiApplication         = null;
    /// <summary>
    /// Chosen in Initialize from one of two fixed GUIDs; the pane lookups, show, hide and
    /// visibility checks in this class all key on it.
    /// </summary>
    internal static DockablePaneId          DockPaneId;
    /// <summary>
    /// Created by RegisterPane only when the pane was not yet registered, and shared by all
    /// instances for ClearContent and SetContent.
    /// </summary>
    private static PaneProvider             _paneProvider;

    /// <summary>
    /// Created by CreatePageState, then given search info by ExecuteCore and OnExportRequested.
    /// </summary>
    private CommentsPaneView _commentsPane;

    private View3DNavigator _commentsModel;

    private RevitCommentsExportContext _commentsExportContext;

    private CustomExporter _customExporter;


    public View3DNavigator CommentsModel ( )
    {
        return this._commentsModel;
    } // CommentsModel


    private void SetCommentsModel ( View3DNavigator aModel )
    {
        this._commentsModel = aModel;
    } // SetCommentsModel


    public RevitCommentsExportContext ExportContext ( )
    {
        return this._commentsExportContext;
    } // ExportContext


    private void SetExportContext ( RevitCommentsExportContext aContext )
    {
        this._commentsExportContext = aContext;
    } // SetExportContext


    public CustomExporter Exporter ( )
    {
        return this._customExporter;
    } // Exporter


    private void SetExporter ( CustomExporter aExporter )
    {
        this._customExporter = aExporter;
    } // SetExporter


    public static void Initialize ( UIControlledApplication ucApplication )
    {
        ControlledApplication = ucApplication;

        // The pane GUID depends on whether the add-in name contains a resolved text, so add-ins
        // whose names differ in this way register separate panes.
        if( ucApplication.ActiveAddInId.GetAddInName( ).Contains( StringResolver.Resolve( 539579707 ) ) )
        {
            DockPaneId = new DockablePaneId( new Guid( StringResolver.Resolve( 539532745 ) ) );
        }
        else
        {
            DockPaneId = new DockablePaneId( new Guid( StringResolver.Resolve( 539532572 ) ) );
        }

        // Registration uses DockPaneId, so it must come after the branch above.
        RegisterPane( );

        // This static handler hides the pane on the first activated view and then unsubscribes
        // itself.
        ucApplication.ViewActivated += new EventHandler<ViewActivatedEventArgs>( CommentsApplication.OnViewActivated );
    } // Initialize


    /// <summary>
    /// The pane view exists only if CreatePageState created it; otherwise the field is still null
    /// here.
    /// </summary>
    public void Shutdown ( )
    {
        this._commentsPane?.Dispose( );

        DisposePane( );
    } // Shutdown


    internal void Start ( UIApplication uiapp )
    {
        UiApplication = uiapp;

        // The export context is built first because the exporter takes it; both are bound to the
        // document that is active at this call.
        this.SetExportContext( new RevitCommentsExportContext( UiApplication.ActiveUIDocument ) );

        this.SetExporter( new CustomExporter( uiapp.ActiveUIDocument.Document, this.ExportContext( ) ) );

        // Geometric objects are not passed to the context, and an error stops the export rather
        // than letting it continue.
        this.Exporter( ).IncludeGeometricObjects = false;
        this.Exporter( ).ShouldStopOnError       = true;

        // These are instance handlers, so ReleaseElement can remove them with new delegates, which
        // compare equal by target and method.
        UiApplication.ActiveUIDocument.Document.DocumentClosing += new EventHandler<DocumentClosingEventArgs>( OnClosingOfActiveUIDocument );
        UiApplication.ActiveUIDocument.Application.ViewActivating += new EventHandler<ViewActivatingEventArgs>( this.OnViewActivating );
        ControlledApplication.DockableFrameVisibilityChanged += new EventHandler<DockableFrameVisibilityChangedEventArgs>( OnDockableFrameVisibilityChanged );

        this.Execute( );
    } // Start


    /// <summary>
    /// OnDockableFrameVisibilityChanged
    /// </summary>
    /// <param name="sender">Object, </param>
    /// <param name="e">DockableFrameVisibilityChangedEventArgs</param>
    private void OnDockableFrameVisibilityChanged ( Object sender, DockableFrameVisibilityChangedEventArgs e )
    {
        // Release happens only when this feature's own pane is hidden; other panes and show events
        // are ignored.
        if( e.DockableFrameShown == false
         && e.PaneId == CommentsApplication.DockPaneId )
        {
            this.ReleaseElement( );
        }
    } // OnDockableFrameVisibilityChanged


    /// <summary>
    /// OnClosingOfActiveUIDocument
    /// </summary>
    /// <param name="sender">Object, the source of the event.</param>
    /// <param name="e">DocumentClosingEventArgs</param>
    private void OnClosingOfActiveUIDocument( object sender, DocumentClosingEventArgs e )
    {
        this.ReleaseElement();
    } // OnClosingOfActiveUIDocument


    /// <summary>
    /// ReleaseElement 
    /// </summary>
    private void ReleaseElement(  )
    {
        // The handlers are removed before disposal so that no further events reach this instance
        // while it is torn down.
        UiApplication.ActiveUIDocument.Document.DocumentClosing -= new EventHandler<DocumentClosingEventArgs>( this.OnClosingOfActiveUIDocument );
        UiApplication.ActiveUIDocument.Application.ViewActivating -= new EventHandler<ViewActivatingEventArgs>( this.OnViewActivating );

        ControlledApplication.DockableFrameVisibilityChanged -= new EventHandler<DockableFrameVisibilityChangedEventArgs>( OnDockableFrameVisibilityChanged );

        // GetContext may return null, so the context is disposed only when present.
        var pane = GetContext();
        pane?.Dispose();

        this.Close( );
    } // ReleaseElement


    protected override void OnInitialize()
    {
        base.OnInitialize();
        // An existing model survives repeated initialization; only the first call creates one.
        if (this.CommentsModel() == null)
        {
            this.SetCommentsModel(new View3DNavigator());
        }
    } // OnInitialize


    protected override IServerSession CreatePageState(ref List<PluginCommands> menuItems)
    {
        try
        {
            // An invalid host, a pane id Revit does not know (its ArgumentException) or a null
            // reference is logged as a warning and yields null, so no pane view is made.
            if (!this.CurrentHost().IsValid())
            {
                throw new ApplicationException(StringResolver.Resolve(539532655));
            }

            // The result is discarded; the call only checks that the pane id resolves, and it
            // fails with the Revit ArgumentException caught below.
            ControlledApplication.GetDockablePane( DockPaneId );
        }
        catch ( ApplicationException e )
        {
            FileLogger.Warn( e.Message, e );

            return null;
        }
        catch ( NullReferenceException e3 )
        {
            FileLogger.Warn( StringResolver.Resolve( 539532470 ), e3 );

            return null;
        }
        catch( Autodesk.Revit.Exceptions.ArgumentException e2 )
        {
            FileLogger.Warn( string.Format( StringResolver.Resolve( 539532490 ), CommentsApplication.DockPaneId ), e2 );

            return null;
        }

        // Old content is cleared before a new view is made, so the provider does not keep showing
        // the previous view.
        _paneProvider.ClearContent( );

        this._commentsPane = new CommentsPaneView( );

        return this._commentsPane;
    } // CreatePageState


    protected override ICommentCreator CreateCommentServices()
    {
        return new RevitCommentsCommands( this );
    } // CreateCommentServices


    protected override void ExecuteCore()
    {
        // Without a selected project there is nothing to search, so the pane is left untouched.
        EntityId? lProjectKey = this.CurrentHost( ).GetSelectedProject( )?.ProjectId;

        if( lProjectKey.HasValue == false )
        {
            return;
        }

        // UiApplication comes from Start, so running before Start is treated as an error.
        if( null == UiApplication )
            throw new NullReferenceException( StringResolver.Resolve( 539532403 ) );

        // The search name is the feature description plus a fixed resolved suffix, the same one
        // OnExportRequested builds.
        String lSearchName = this.GetDescription( ) + StringResolver.Resolve( 539597057 );

        this._commentsPane.SetPrimarySearchInformation( lProjectKey.Value, lSearchName, null );

        // The view gets its search info, is then placed in the provider, made the context's active
        // pane and finally shown.
        _paneProvider.SetContent( this._commentsPane );

        FileLogger.Info( StringResolver.Resolve( 539530171 ), null );

        this.GetContext( ).SetActivePane( this._commentsPane );

        this.ShowContainingPane( );
    } // ExecuteCore


    protected override void OnPrepare()
    {
        this.Close2( );
    } // OnPrepare


    protected override void OnExportRequested( ExportEventArgs e )
    {
        // Points the search at the selected button's project before the base handler runs; skipped
        // when no view exists yet.
        if( this._commentsPane != null
         && e.Button.IsSelected( ) )
        {
            String lSearchName = this.GetDescription( ) + StringResolver.Resolve( 539597057 );

            this._commentsPane.SetPrimarySearchInformation( e.Button.ProjectId.Value, lSearchName, null );
        }

        base.OnExportRequested( e );
    } // OnExportRequested


    public static void OnViewActivated ( Object sender, ViewActivatedEventArgs e )
    {
        try
        {
            // Any failure here is swallowed, and the unsubscribe below is skipped with it, so the
            // next activation tries again.
            ControlledApplication.GetDockablePane( DockPaneId ).Hide( );

            ControlledApplication.ViewActivated -= new EventHandler<ViewActivatedEventArgs>( CommentsApplication.OnViewActivated );
        }
        catch
        {
        }
    } // OnViewActivated


    private void OnViewActivating ( Object sender, ViewActivatingEventArgs e )
    {
        Autodesk.Revit.DB.Document lCurrentDoc = e.NewActiveView.Document;
        Autodesk.Revit.DB.Document lLastDoc = e.CurrentActiveView.Document;

        // Switching views within the same document keeps the pane; only a move to another document
        // closes it.
        if( object.Equals( lCurrentDoc, lLastDoc ) )
        {
            return;
        }

        this.Close2( );
    } // OnViewActivating


    private void OnIsVisibleChanged( Object sender, System.Windows.DependencyPropertyChangedEventArgs e )
    {
        if( false == e.NewValue.Equals( false ) )
        {
            return;
        }

        DataContextModel lControl = sender as DataContextModel;
        if( lControl == null )
        {
            return;
        }

        lControl.IsVisibleChanged -= OnIsVisibleChanged;

        Dispose( );
    } // OnIsVisibleChanged


    /// <summary>
    /// 
    /// </summary>
    protected override void OnAfterClose()
    {
        base.OnAfterClose();

        this.Close2( );
    } // OnAfterClose


    public void Close2()
    {
        // The null-conditionals let this run before Start, when UiApplication is still null, and
        // still reach Dispose.
        var pane = UiApplication?.GetDockablePane( DockPaneId );
        pane?.Hide();

        this.Dispose( );
    } // Close2


    private void ShowContainingPane()
    {
        FileLogger.Info( StringResolver.Resolve( 539530142 ), null );

        Autodesk.Revit.UI.DockablePane lPane = UiApplication.GetDockablePane( CommentsApplication.DockPaneId );

        // Show is called only when the pane is hidden, so repeated executes do not re-show it.
        if( lPane.IsShown() == false )
        {
            FileLogger.Info( StringResolver.Resolve( 539530120 ), null );
            lPane.Show( );
        }
    } // ShowContainingPane


    private void DisposePane ( )
    {
        try
        {
            ControlledApplication.GetDockablePane( DockPaneId ).Dispose( );
        }
        catch( Autodesk.Revit.Exceptions.ArgumentException exception )
        {
            // A pane id Revit does not recognise is logged instead of thrown, so Shutdown does not
            // fail here.
            FileLogger.Warn( string.Format( StringResolver.Resolve( 539530225 ), CommentsApplication.DockPaneId ), exception );
        }
    } // DisposePane


    private static void RegisterPane ( )
    {
        // Registering only when absent avoids a duplicate registration; the title is a resolved
        // text plus the plugin version.
        if( DockablePane.PaneExists( CommentsApplication.DockPaneId ) == false )
        {
            CommentsApplication._paneProvider = new PaneProvider();

            ControlledApplication.RegisterDockablePane( CommentsApplication.DockPaneId, StringResolver.Resolve( 539618513 ) + PluginSession.GetPluginVersionText( ), CommentsApplication._paneProvider );
        }
    } // RegisterPane


    public void ClearSelection ( )
    {
        var selection = UiApplication.ActiveUIDocument.Selection;

        // The selection is reset only when something is selected, and it is replaced by a list
        // holding the invalid element id.
        if( selection.GetElementIds( ).Count > 0 )
        {
            UiApplication.ActiveUIDocument.Selection.SetElementIds( new List<ElementId> { ElementId.InvalidElementId } );
        }
    } // ClearSelection
} // CommentsApplication
