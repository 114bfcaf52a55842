/*
 * Provides a WPF wizard page where the user picks a site, a building and a building model from a
 * remote service, then prepares export options for the open Revit document. The nested
 * ExportViewModel is the data context. StartLoading and the selection-changed handlers clear the
 * dependent lists, then queue LoadSites, LoadBuildings, LoadBuildingModels or LoadModelSettings on
 * the thread pool. Each loader fills the next list and restores the selection stored in the
 * service's export settings. The lists mix ViewSite, ViewBuilding or ModelEntry objects with
 * message wrappers, so code type-tests or casts before use. ExportModel checks the chosen model
 * against the document and the service, copies the ids into ExportOptions fields and raises
 * ExportRequested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.ComponentModel;
using System.Threading;
using System.Security;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core;
using Autodesk.Revit.DB;

namespace AssetColumns
{
    /// <summary>
    /// Interaction logic for RevitExportPage.xaml
    /// </summary>
    public sealed partial class RevitExportPage : System.Windows.Controls.UserControl, IUploadSession {
		
        /// <summary>
        /// Raised as the last step of ExportModel, after every check has passed and the options are
        /// filled. ExportModel returns at once, doing nothing, when no handler is attached.
        /// </summary>
        public event ExportHandler ExportRequested;
        
        /// <summary>
        /// A plain delegate field, not an event. OnNewUploadLinkClick invokes it, when set, after
        /// the UseNewUpload preference has been saved.
        /// </summary>
        public System.Action UploadSettingChanged;
        
        /// <summary>
        /// Raised whenever the view model's changed handler fires. In the shown code that happens
        /// when NextEnabled changes value, through RaiseChanged, which passes a null sender and
        /// null args.
        /// </summary>
        public event EventHandler CloseRequested;

        public RevitExportPage()
        {
            InitializeComponent();

            // In the designer no view model is created, so DataContext stays unset and
            // GetViewModel returns null there.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // The view model holds all list and selection state for the page. Its loaders read
                // Options, so Options has to be assigned before StartLoading.
                ExportViewModel viewModel = new ExportViewModel();
                DataContext = viewModel;
                // Adds the handler to the view model's lock-free changed list. RaiseChanged later
                // invokes it with null arguments, and those nulls are forwarded unchanged to
                // CloseRequested.
                viewModel.AddChangedHandler
                    (
                    delegate(object sender, EventArgs e)
                    {
                        if (CloseRequested != null)
                        {
                            CloseRequested(sender, e);
                        }
                    }
                    );
               
            }
        }

        /// <summary>
        /// Returns the instance held by the view model, so the fields ExportModel writes into it
        /// are visible to whoever reads the options after ExportRequested.
        /// </summary>
        public ExportOptions GetOptions()
        {
            return GetViewModel().Options;
        }

        /// <summary>
        /// Write-only. It replaces the options object that the loaders and ExportModel read later.
        /// </summary>
        public ExportOptions Options
        {
            set
            {
                ExportViewModel viewModel = GetViewModel();
                viewModel.Options = value;
            }
        }

        public string Title
        {
            get { return Localizer.iib(-1995025419); }
        }

        /// <summary>
        /// This page is never skipped.
        /// </summary>
        public bool SkipPage
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Mirrors the view model flag. LoadModelSettings sets that flag to true only when the
        /// selected model item is a ModelEntry.
        /// </summary>
        public bool NextEnabled
        {
            get
            {
                return GetViewModel().NextEnabled;
            }
        }

        /// <summary>
        /// Clears and disables the site list before the background load. LoadSites re-enables the
        /// list when it finishes.
        /// </summary>
        public void StartLoading()
        {
            GetViewModel().Sites = new List<object>();
            GetViewModel().SitesEnabled = false;
            ExportViewModel viewModel = GetViewModel();
            // The value is one of two localized strings, chosen by whether the UseNewUpload
            // preference is enabled.
            viewModel.NewUploadVisibility = Preferences.IsEnabled(Calbedex.Plugins.Core.Config.PluginConfigKey.UseNewUpload)
                ? Localizer.iib(-1995025460)
                : Localizer.iib(-1995025444);
            // The page's Dispatcher is passed as the work-item state. LoadSites uses it to run
            // ReadProjectInfo on the UI thread before it queries the service.
            ThreadPool.QueueUserWorkItem(new WaitCallback(GetViewModel().LoadSites), this.Dispatcher);
        }

        /// <summary>
        /// Runs on the UI thread. It reads the selected site, building and model, then checks them
        /// against the service and the open document. Each failed check shows a message box and
        /// returns before the site and model fields are copied into the options. If every check
        /// passes, it fills ExportOptions and raises ExportRequested.
        /// </summary>
        public void ExportModel()
        {
            if (ExportRequested == null)
            {
                return;
            }

            ExportViewModel viewModel = GetViewModel();
            // The site, building and model selections are cast directly to their service types.
            Calbedex.Plugins.Core.RPC.ViewSite site = (Calbedex.Plugins.Core.RPC.ViewSite)viewModel.SelectedSite;
            int siteId = site.ID;
            string proxyUrl = site.ProxyUrl;
            int adminSiteRightsId = site.AdminSiteRightsID;
            Calbedex.Plugins.Core.RPC.ViewBuilding building = (Calbedex.Plugins.Core.RPC.ViewBuilding)viewModel.SelectedBuilding;
            int buildingId = building.BuildingID;
            int baseId = building.BaseID;
            ExportViewModel.ModelEntry entry = (ExportViewModel.ModelEntry)viewModel.SelectedModelItem;
            // A ModelEntry without a BuildingModel gives model id 0 and a null upload external id.
            // This is the placeholder entry that LoadBuildingModels adds.
            int modelId = entry.BuildingModel != null ? entry.BuildingModel.ID : 0;
            string uploadExternalId = entry.BuildingModel != null && entry.BuildingModel.MainUpload != null ? entry.BuildingModel.MainUpload.ExternalID : null;
            // An existing upload recorded under a different project unique id stops the export. A
            // null upload id always passes. Example: an upload ExternalID "A" with ProjectId "B"
            // ends here with a message.
            if (uploadExternalId != null && uploadExternalId != viewModel.ProjectId)
            {
                MessageBox.Show(Localizer.iib(-1995025478));
                return;
            }

            BuildingStatusClient client = viewModel.Options.GetLogin();
            // Asks the service to accept this site, building, model and project combination. A
            // null result is treated as a refusal.
            BuildingModelSelection selection = client.RequestModelSelection(siteId, buildingId, modelId, viewModel.ProjectId, viewModel.ProjectKey);
            if (selection == null)
            {
                MessageBox.Show(Localizer.iib(-1995025632));
                return;
            }

            string modelExternalId = selection.BuildingModelExternalId;
            // A blank or whitespace-only external id becomes null. That makes the next line
            // generate a fresh GUID, and null is what is later stored in oxi.
            if (modelExternalId != null && modelExternalId.Trim() == string.Empty)
            {
                modelExternalId = null;
            }
            // exportId is either the model's stored external id or a new random GUID string. Its
            // UTF-8 bytes are the second argument to every ToIfcGuid call below. The id itself is
            // stored in oxy just before ExportRequested.
            string exportId = modelExternalId ?? Guid.NewGuid().ToString();
            bool found = false;
            byte[] uniqueIdBytes = Encoding.UTF8.GetBytes(exportId);

            // The returned settings carry the stored geometry selection and the sheet, view and
            // room lists checked below.
            DrawingExportSettings drawingSettings = client.GetExportSettings(buildingId, modelId);
            string selectedViewId = null;
            // When a geometry selection is stored, its parsed id drives the first match below, and
            // the raw selection is pushed into the options. This happens even if a later check
            // cancels the export.
            if (drawingSettings.BuildingModel?.MainUpload?.GeometrySelection != null)
            {
                selectedViewId = GeometryIdentity.ParseUniqueId(drawingSettings.BuildingModel.MainUpload.GeometrySelection);
                GetOptions().SetGeometrySelection(drawingSettings.BuildingModel.MainUpload.GeometrySelection);
            }

            // found records whether the document holds anything the stored settings refer to. When
            // no sheets, views or rooms are stored, the check is skipped and found is set to true.
            bool hasSheetsOrViews = ListUtil.lhi<ViewFragment>(drawingSettings.Sheets) || ListUtil.lhi<ViewFragment>(drawingSettings.Views);
            if (hasSheetsOrViews || drawingSettings.Rooms != null && ListUtil.lhi<ViewRoom>(drawingSettings.Rooms))
            {
                if (!string.IsNullOrWhiteSpace(selectedViewId))
                {
                    // First pass: looks for the stored selected view among the exportable views,
                    // comparing both the ToIfcGuid form and the raw UniqueId.
                    foreach (Autodesk.Revit.DB.View view in ViewCollector.GetExportableViews(GetOptions().GetDocument()))
                    {
                        if (ViewCollector.ToIfcGuid(view.UniqueId, uniqueIdBytes) == selectedViewId || view.UniqueId == selectedViewId)
                        {
                            found = true;
                            break;
                        }
                    }
                }

                // Second pass, run only when the first pass found nothing. A document element
                // matching any stored sheet or view id is enough. When only rooms are stored, a
                // match on any stored room id is enough.
                if (!found)
                {
                    if (hasSheetsOrViews)
                    {
                        // Either list may be null even though hasSheetsOrViews was true, so a null
                        // list is treated as empty.
                        string[] externalIds = ((IEnumerable<ViewFragment>)drawingSettings.Sheets ?? Enumerable.Empty<ViewFragment>())
                            .Concat<ViewFragment>((IEnumerable<ViewFragment>)drawingSettings.Views ?? Enumerable.Empty<ViewFragment>())
                            .Select(fragment => fragment.ExternalID)
                            .ToArray();
                        // Each view is compared in both forms: its ToIfcGuid result and its raw
                        // UniqueId.
                        foreach (Autodesk.Revit.DB.View view in ViewCollector.GetViews(GetOptions().GetDocument(), true, true))
                        {
                            string hashedId = ViewCollector.ToIfcGuid(view.UniqueId, uniqueIdBytes);
                            if (externalIds.Contains(hashedId) || externalIds.Contains(view.UniqueId))
                            {
                                found = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // This branch is reached only when no sheets or views are stored. The
                        // condition above then guarantees that Rooms is non-null.
                        IEnumerable<string> roomIds = drawingSettings.Rooms.Select(room => room.UniqueID);
                        // Scans every SpatialElement in the document. Any stops at the first
                        // element whose id, in either form, is among the stored room ids.
                        found = new FilteredElementCollector(GetOptions().GetDocument())
                            .OfClass(typeof(SpatialElement))
                            .Any(element => roomIds.Contains(ViewCollector.ToIfcGuid(element.UniqueId, uniqueIdBytes)) || roomIds.Contains(element.UniqueId));
                    }
                }
            }
            else
            {
                found = true;
            }

            // found is false here only when sheets, views or rooms are stored and none of them
            // exists in this document.
            if (!found)
            {
                MessageBox.Show(Localizer.iib(-1995025658));
                return;
            }

            // The service can ask for a yes/no confirmation. Answering No cancels before the
            // collected ids are written to the options.
            if (selection.ShowMsgBox && MessageBox.Show(selection.DisplayMessage, selection.Title, MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                return;
            }

            // From here the collected values go into the shared options object. oxn, oxo, oxq, oxr
            // and oxs receive the site, rights, building, base and model ids. oxi and oxj receive
            // the model and upload external ids, oyi the proxy url, and oya and oxz the entry's
            // name and surroundings flag.
            ExportOptions options = GetOptions();
            options.oxn = siteId;
            options.oyi = proxyUrl;
            options.oxo = adminSiteRightsId;
            options.oxq = buildingId;
            options.oxr = baseId;
            options.oxs = modelId;
            options.oxi = modelExternalId;
            options.oxj = uploadExternalId;
            options.oya = entry.ModelName;
            options.oxz = entry.Surroundings;
            // For a surroundings model, oyb is forced to true and oyd and oye to false. Both
            // ModelOption lists are replaced with empty ones, overriding whatever values they held
            // before.
            if (options.oxz)
            {
                options.oyb = true;
                options.oyd = false;
                options.oye = false;
                options.oyv = new List<ExportOptions.ModelOption>();
                options.oyu = new List<ExportOptions.ModelOption>();
            }

            // Only when oym is not set and the jnk session object exists, jnk is called with the
            // admin rights id. Any exception from that call shows a message and aborts the export.
            if (AppSession.jnk != null && !options.oym)
            {
                try
                {
                    AppSession.jnk.__nab8a213e0c98dacfd9f54919(adminSiteRightsId);
                }
                catch (Exception)
                {
                    MessageBox.Show(Localizer.iib(-1995025893));
                    return;
                }
            }

            // The token is read before the branch, but it is used only on the path where oym is
            // not set.
            string token = AppSession.GetUploadToken();
            if (options.oym)
            {
                // Applies the same rights-id rule as LoadBuildings: for ids 1344 and 1345, the
                // proxy url in oyi is replaced by a localized string. oyl then receives the FM
                // service's space id limit for the rights id already copied into oxo.
                if (adminSiteRightsId == 1344 || adminSiteRightsId == 1345)
                {
                    options.oyi = Localizer.iib(-1995023125);
                }
                options.oyl = options.GetFmService().GetSpaceIdLimit(options.oxo);
            }
            else if (!string.IsNullOrWhiteSpace(token))
            {
                // Runs only when oym is not set and a token exists. It fetches upload settings for
                // the rights id and model into oxp. Without a token this step is skipped, and oxp
                // keeps its earlier value.
                try
                {
                    CadExporter exporter = new CadExporter(options.oxm, default(StatusCode), token, CADProgramEnum.Revit);
                    options.oxp = exporter.GetUploadSettings(adminSiteRightsId, modelId);
                }
                catch (Exception exception)
                {
                    // Every exception here ends the export, after the message boxes chosen by its
                    // type.
                    if (exception is CadExporter.axt)
                    {
                        MessageBox.Show(exception.Message);
                    }
                    if (exception is CadExporter.axs)
                    {
                        MessageBox.Show(Localizer.iib(-1994990357));
                    }
                    else
                    {
                        MessageBox.Show(Localizer.iib(-1995025632));
                    }
                    return;
                }
            }
            // exportId is stored last, immediately before ExportRequested, so the handlers see
            // every field filled in.
            options.oxy = exportId;
            ExportRequested();
        }

        /// <summary>
        /// Casts DataContext to the view model. The result is null in design mode; otherwise it is
        /// whatever the constructor or SetViewModel last stored.
        /// </summary>
        public ExportViewModel GetViewModel()
        {
            return (ExportViewModel)this.DataContext;
        }

        /// <summary>
        /// The changed handler registered in the constructor stays on the original view model. A
        /// view model set here therefore does not raise CloseRequested.
        /// </summary>
        public void SetViewModel(ExportViewModel viewModel)
        {
            this.DataContext = viewModel;
        }

        /// <summary>
        /// A site change invalidates everything below it. The building and model lists, the FM
        /// building infos and the Next flag are cleared and disabled, then LoadBuildings is queued
        /// with the UI dispatcher.
        /// </summary>
        private void OnSiteSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            GetViewModel().Buildings = new List<object>();
            GetViewModel().FmBuildingInfos = new List<FmBuildingInfo>();
            GetViewModel().BuildingsEnabled = false;
            GetViewModel().BuildingModels = new List<object>();
            GetViewModel().BuildingModelsEnabled = false;
            GetViewModel().NextEnabled = false;
            ThreadPool.QueueUserWorkItem(new WaitCallback(GetViewModel().LoadBuildings), this.Dispatcher);
        }

        /// <summary>
        /// A building change clears only the model list and the Next flag, then queues
        /// LoadBuildingModels. LoadBuildingModels does not read its state argument.
        /// </summary>
        private void OnBuildingSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            GetViewModel().BuildingModels = new List<object>();
            GetViewModel().BuildingModelsEnabled = false;
            GetViewModel().NextEnabled = false;
            ThreadPool.QueueUserWorkItem(new WaitCallback(GetViewModel().LoadBuildingModels));
        }

        /// <summary>
        /// Only a selection change that adds an item reloads model settings. A selection that was
        /// merely cleared does nothing.
        /// </summary>
        private void OnModelSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(GetViewModel().LoadModelSettings));
            }
        }

        /// <summary>
        /// Starts a process with a localized string as its target.
        /// </summary>
        private void OnHelpLinkClick(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(Localizer.iib(-1995030071));
        }

        /// <summary>
        /// Saves UseNewUpload as true in the user config, then invokes UploadSettingChanged if it
        /// is set.
        /// </summary>
        private void OnNewUploadLinkClick(object sender, RoutedEventArgs e)
        {
            Calbedex.Plugins.Core.Config.UserConfig.SetProperty<bool>(config => config.UseNewUpload, true);
            if (UploadSettingChanged != null)
            {
                UploadSettingChanged();
            }
        }

        /// <summary>
        /// Walks up the visual tree to the owning Window, which becomes the dialog's owner. If no
        /// Window is found, parent ends as null and the dialog receives null.
        /// </summary>
        private void OnEditClick(object sender, RoutedEventArgs e)
        {
            DependencyObject parent = this;
            while (parent != null && !(parent is Window))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            // The selected building is cast directly. The model item uses a soft cast, so any
            // non-ModelEntry item opens a blank dialog instead.
            int buildingId = ((Calbedex.Plugins.Core.RPC.ViewBuilding)GetViewModel().SelectedBuilding).BuildingID;
            ExportViewModel.ModelEntry entry = GetViewModel().SelectedModelItem as ExportViewModel.ModelEntry;
            bool hasSheets = false;
            ModelDialog dialog;
            if (entry != null)
            {
                // hasSheets reports whether the stored export settings list any sheet. Any failure
                // leaves it false, including a placeholder entry with a null BuildingModel or a
                // null Sheets list.
                try
                {
                    hasSheets = GetOptions().GetLogin().GetExportSettings(buildingId, entry.BuildingModel.ID).Sheets.Count > 0;
                }
                catch
                {
                }
                // The dialog starts from the entry's current name and surroundings flag.
                dialog = new ModelDialog(parent as Window, entry.ModelName, entry.Surroundings, hasSheets);
            }
            else
            {
                dialog = new ModelDialog(parent as Window, string.Empty, false, hasSheets);
            }

            ApplicationHost.GetInstance().ShowDialog(dialog, null, null);

            // An existing entry is edited in place. ApplyModelName with stripOldName set to true
            // cuts the old suffix before it appends the new name. Without an entry, the building's
            // models are reloaded whatever the dialog result.
            if (entry != null)
            {
                // Only a confirmed dialog applies the dialog values.
                if (dialog.DialogResult == true)
                {
                    entry.ModelName = dialog.ModelName;
                    entry.Surroundings = dialog.Surroundings;
                    ExportViewModel.ApplyModelName(entry, true);
                }
            }
            else
            {
                // OnBuildingSelectionChanged does not read its arguments, so null event args are
                // accepted.
                OnBuildingSelectionChanged(this, null);
            }
        }

        /// <summary>
        /// When the chosen FM building has no BIM base id, it is linked through the FM service, and
        /// LoadBuildings runs synchronously on this thread. That reload also replaces
        /// FmBuildingInfos and SelectedFmBuilding, so the match below uses the reloaded values. The
        /// matching ViewBuilding is then selected and its models are reloaded.
        /// </summary>
        private void OnFmBuildingSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ExportViewModel viewModel = GetViewModel();
            if (viewModel.SelectedFmBuilding == null)
            {
                return;
            }
            if (!viewModel.SelectedFmBuilding.BimBuildingBaseId.HasValue)
            {
                GetOptions().GetFmService().LinkBuilding(viewModel.SelectedFmBuilding.MasterId);
                viewModel.LoadBuildings(this.Dispatcher);
            }
            // FirstOrDefault gives null when no building carries the FM building's base id.
            viewModel.SelectedBuilding = viewModel.Buildings
                .Where(item => item is Calbedex.Plugins.Core.RPC.ViewBuilding)
                .FirstOrDefault(MatchesSelectedFmBuilding);
            OnBuildingSelectionChanged(null, null);
        }

        /// <summary>
        /// Follows the same linking steps as OnFmBuildingSelectionChanged, but the choice comes
        /// from a dialog. ojl holds the chosen FmBuildingInfo, and a null ojl ends the method.
        /// </summary>
        private void OnSelectFmBuildingClick(object sender, RoutedEventArgs e)
        {
            FmBuildingSelection selectionDialog = new FmBuildingSelection(GetViewModel().FmBuildingInfos);
            ApplicationHost.GetInstance().ShowDialog(selectionDialog, null, null);
            if (selectionDialog.ojl == null)
            {
                return;
            }
            if (!selectionDialog.ojl.BimBuildingBaseId.HasValue)
            {
                GetOptions().GetFmService().LinkBuilding(selectionDialog.ojl.MasterId);
                GetViewModel().LoadBuildings(this.Dispatcher);
            }
            // The chosen info is looked up again by MasterId in the possibly reloaded list. This
            // keeps SelectedFmBuilding pointing at an object that is in FmBuildingInfos.
            GetViewModel().SelectedFmBuilding = GetViewModel().FmBuildingInfos
                .FirstOrDefault(info => info.MasterId == selectionDialog.ojl.MasterId);
            // Selects the ViewBuilding whose BaseID equals the FM building's BIM base id.
            GetViewModel().SelectedBuilding = GetViewModel().Buildings
                .Where(item => item is Calbedex.Plugins.Core.RPC.ViewBuilding)
                .FirstOrDefault(item => (item as Calbedex.Plugins.Core.RPC.ViewBuilding).BaseID == GetViewModel().SelectedFmBuilding.BimBuildingBaseId);
        }

        /// <summary>
        /// Predicate for FirstOrDefault. Items are already filtered to ViewBuilding, so the as-cast
        /// is non-null. An int compared with an int? never matches a null base id.
        /// </summary>
        private bool MatchesSelectedFmBuilding(object item)
        {
            int baseId = (item as Calbedex.Plugins.Core.RPC.ViewBuilding).BaseID;
            int? fmBaseId = GetViewModel().SelectedFmBuilding?.BimBuildingBaseId;
            return baseId == fmBaseId;
        }

       /// <summary>
       /// Holds the three cascading lists, their enabled flags and their selections. It raises
       /// PropertyChanged for the bindings and provides the background loaders that the page
       /// queues.
       /// </summary>
       public class ExportViewModel : INotifyPropertyChanged 
       {
            /// <summary>
            /// All three lists start as empty lists, not null.
            /// </summary>
            public ExportViewModel(  )
            {
                List<Object> emptyList;
                emptyList = new List<Object>(); 
                this.sites = emptyList;
                emptyList = new List<Object>(); 
                this.buildings = emptyList;
                emptyList = new List<Object>(); 
                this.buildingModels = emptyList;
            }  
            /// <summary>
            /// Runs on whichever thread sets the property. The loaders set properties from pool
            /// threads, so notifications can arrive off the UI thread.
            /// </summary>
            protected void RaisePropertyChanged( String  propertyName  )
            {
            
             if (  this.propertyChanged != null  )
                      this.propertyChanged(  this, new PropertyChangedEventArgs(  propertyName )  );
            
            }  
            public ExportOptions Options
            {
            
             get{ return  this.options;  }  
             set{ this.options = value;  }
            }  
            private ExportOptions options;   
            private EventHandler changed;
            /// <summary>
            /// Set once the new-version prompt has been shown, so LoadBuildings shows that prompt
            /// at most once per view model.
            /// </summary>
            public bool versionWarningShown;
            /// <summary>
            /// Lock-free add: Delegate.Combine is retried with CompareExchange until no other
            /// thread changed the field in between. The PropertyChanged accessors below use the
            /// same pattern.
            /// </summary>
            public  void AddChangedHandler( EventHandler handler ) 
            {
            
                EventHandler  current = this.changed;
                EventHandler  expected; 
               do{
                expected = current;
                EventHandler  combined = (EventHandler) Delegate.Combine( expected, handler );
                current = Interlocked.CompareExchange<EventHandler>( ref this.changed, combined, expected );
               }while( current != expected );
            
            }         
            /// <summary>
            /// Lock-free removal, the mirror of AddChangedHandler, using Delegate.Remove.
            /// </summary>
            public  void RemoveChangedHandler( EventHandler handler ) 
            {
            
                EventHandler  current = this.changed;
                EventHandler  expected; 
               do{
                expected = current;
                EventHandler  remaining = (EventHandler) Delegate.Remove( expected, handler );
                current = Interlocked.CompareExchange<EventHandler>( ref this.changed, remaining, expected );
               }while( current != expected );
            
            }  
            private  List<Object> sites;
            /// <summary>
            /// List setters compare references. Assigning the same list instance again, even after
            /// mutating it, raises nothing.
            /// </summary>
            public List<Object> Sites
            {
               get{ return  this.sites;  }  
               set 
               {
                if( ( object )   this.sites != value )
                {
                    this.sites = value; 
                    this.RaisePropertyChanged( "Sites"  );
                }
               }
            }
            /// <summary>
            /// ReadProjectInfo fills ProjectId and ProjectKey at the start of LoadSites. The
            /// service calls and the project check in ExportModel all use them.
            /// </summary>
            public  String ProjectId;
            public  String ProjectKey;
            private  String accountRestrictions;
            /// <summary>
            /// Holds one site list per account, in the order of the LoadSites client list. The
            /// index of the group that contains a site becomes the session key in LoadBuildings.
            /// </summary>
            public List<List<Calbedex.Plugins.Core.RPC.ViewSite>> SiteGroups;
            /// <summary>
            /// Holds the ModelConflictMessage from the current export settings. When
            /// LoadModelSettings fails, it holds a localized error instead, and LoadBuildings
            /// clears it for a non-site selection.
            /// </summary>
            public String AccountRestrictions
            {
               get{ return  this.accountRestrictions;  }  
               set 
               {
                if(  this.accountRestrictions !=  value )
                {
                    this.accountRestrictions = value; 
                    this.RaisePropertyChanged( "AccountRestrictions"  );
                }
               }
            }
            private  List<Object> buildings;
            public List<Object> Buildings
            {
               get{ return  this.buildings;  }  
               set 
               {
                if( ( object )   this.buildings != value )
                {
                    this.buildings = value; 
                    this.RaisePropertyChanged( "Buildings"  );
                }
               }
            }
            private  List<Calbedex.Plugins.Core.RPC.FmBuildingInfo> fmBuildingInfos;
            public List<Calbedex.Plugins.Core.RPC.FmBuildingInfo> FmBuildingInfos
            {
               get{ return  this.fmBuildingInfos;  }  
               set 
               {
                if( ( object )   this.fmBuildingInfos != value )
                {
                    this.fmBuildingInfos = value; 
                    this.RaisePropertyChanged( "FmBuildingInfos"  );
                }
               }
            }
            private  List<Object> buildingModels;
            public List<Object> BuildingModels
            {
               get{ return  this.buildingModels;  }  
               set 
               {
                if( ( object )   this.buildingModels != value )
                {
                    this.buildingModels = value; 
                    this.RaisePropertyChanged( "BuildingModels"  );
                }
               }
            }
            private  Boolean sitesEnabled;
            public Boolean SitesEnabled
            {
               get{ return  this.sitesEnabled;  }  
               set 
               {
                if(  this.sitesEnabled !=  value )
                {
                    this.sitesEnabled = value; 
                    this.RaisePropertyChanged( "SitesEnabled"  );
                }
               }
            }
            private  Boolean buildingsEnabled;
            public Boolean BuildingsEnabled
            {
               get{ return  this.buildingsEnabled;  }  
               set 
               {
                if(  this.buildingsEnabled !=  value )
                {
                    this.buildingsEnabled = value; 
                    this.RaisePropertyChanged( "BuildingsEnabled"  );
                }
               }
            }
            private  Boolean buildingModelsEnabled;
            public Boolean BuildingModelsEnabled
            {
               get{ return  this.buildingModelsEnabled;  }  
               set 
               {
                if(  this.buildingModelsEnabled !=  value )
                {
                    this.buildingModelsEnabled = value; 
                    this.RaisePropertyChanged( "BuildingModelsEnabled"  );
                    // Also notifies IsRevitFM, whose value lives in Options.oym and is set in
                    // LoadBuildings.
                    this.RaisePropertyChanged( "IsRevitFM"  );
                }
               }
            }
            /// <summary>
            /// Backed by Options.oym, so it needs Options set. ExportModel branches on the same
            /// flag.
            /// </summary>
            public Boolean IsRevitFM
            {
               get{ return  this.Options.oym;  }  
               set 
               {
                if(  this.Options.oym !=  value )
                {
                    this.Options.oym = value; 
                    this.RaisePropertyChanged( "IsRevitFM"  );
                }
               }
            }   
            private ExportSettings exportSettings;
            public ExportSettings ExportSettings
            {
                get{return exportSettings;}
                set {if((object)exportSettings!=value){exportSettings=value;this.RaisePropertyChanged("ExportSettings");}}
            }  
            private  Boolean nextEnabled;
            /// <summary>
            /// Besides the two notifications, a change posts RaiseChanged through the
            /// AsyncOperation captured at construction. The changed handlers therefore run on that
            /// captured context, not on the loader thread.
            /// </summary>
            public Boolean NextEnabled
            {
               get{ return  this.nextEnabled;  }  
               set 
               {
                if(  this.nextEnabled !=  value )
                {
                    this.nextEnabled = value; 
                    this.RaisePropertyChanged( "NextEnabled"  );
                    this.RaisePropertyChanged("Message"  );
                    this.asyncOperation.Post(RaiseChanged, null);
                }
               }
            } 
            /// <summary>
            /// Selection setters compare references, so selecting the same object again raises
            /// nothing.
            /// </summary>
            private  Object selectedSite;
            public Object SelectedSite
            {
               get{ return  this.selectedSite;  }  
               set 
               {
                if(  this.selectedSite !=  value )
                {
                    this.selectedSite = value; 
                    this.RaisePropertyChanged( "SelectedSite"  );
                }
               }
            }
            private  Object selectedBuilding;
            public Object SelectedBuilding
            {
               get{ return  this.selectedBuilding;  }  
               set 
               {
                if(  this.selectedBuilding !=  value )
                {
                    this.selectedBuilding = value; 
                    this.RaisePropertyChanged( "SelectedBuilding"  );
                }
               }
            }
            private  Calbedex.Plugins.Core.RPC.FmBuildingInfo selectedFmBuilding;
            public Calbedex.Plugins.Core.RPC.FmBuildingInfo SelectedFmBuilding
            {
               get{ return  this.selectedFmBuilding;  }  
               set 
               {
                if(  (object)this.selectedFmBuilding !=  value )
                {
                    this.selectedFmBuilding = value; 
                    this.RaisePropertyChanged( "SelectedFmBuilding"  );
                }
               }
            }
            private  Object selectedModelItem;
            public Object SelectedModelItem
            {
               get{ return  this.selectedModelItem;  }  
               set 
               {
                if(  this.selectedModelItem !=  value )
                {
                    this.selectedModelItem = value; 
                    this.RaisePropertyChanged( "SelectedModelItem"  );
                    this.RaisePropertyChanged("Message"  );
                }
               }
            }               
            private  String message;
            public String Message
            {
                get{ return  this.message;  }
                set 
                {
                    if( this.message != value )
                    {
                        this.message = value; 
                        this.RaisePropertyChanged( "Message"  );
                    }
                }
            } 
            private  String newUploadVisibility;
            public String NewUploadVisibility
            {
                get{ return  this.newUploadVisibility;  }
                set 
                {
                    if( this.newUploadVisibility != value )
                    {
                        this.newUploadVisibility = value; 
                        this.RaisePropertyChanged( "NewUploadVisibility"  );
                    }
                }
            }
            public event PropertyChangedEventHandler PropertyChanged
            {
                add
                {
                    PropertyChangedEventHandler  current = this.propertyChanged;
                    PropertyChangedEventHandler  expected; 
                   do{
                    expected = current;
                    PropertyChangedEventHandler  combined = (PropertyChangedEventHandler) Delegate.Combine( expected, value );
                    current = Interlocked.CompareExchange<PropertyChangedEventHandler>( ref this.propertyChanged, combined, expected );
                   }while( current != expected );
                }
                remove
                {
                    PropertyChangedEventHandler  current = this.propertyChanged;
                    PropertyChangedEventHandler  expected; 
                   do{
                    expected = current;
                    PropertyChangedEventHandler  remaining = (PropertyChangedEventHandler) Delegate.Remove( expected, value );
                    current = Interlocked.CompareExchange<PropertyChangedEventHandler>( ref this.propertyChanged, remaining, expected );
                   }while( current != expected );
                }
            } 
            /// <summary>
            /// Captures the SynchronizationContext current at construction. The page creates the
            /// view model in its own constructor.
            /// </summary>
            private AsyncOperation asyncOperation = AsyncOperationManager.CreateOperation ( null );
            private PropertyChangedEventHandler propertyChanged;
            /// <summary>
            /// Runs on a pool thread, with the UI Dispatcher as state. It reads project info on the
            /// UI thread and creates one client per stored account. It then gathers each account's
            /// sites, restores the stored site selection, prefixes site names with their
            /// application groups, and finally publishes the list and enables it.
            /// </summary>
            internal void LoadSites(Object state)
            {
                ((System.Windows.Threading.Dispatcher)state).Invoke(new System.Windows.Forms.MethodInvoker(ReadProjectInfo));
                // Clients are created in GetAccounts order. When every GetSites call succeeds,
                // clients[i] lines up with SiteGroups[i].
                List<BuildingStatusClient> clients = new List<BuildingStatusClient>();
                foreach (AuthInfo authInfo in this.Options.oxf.GetAccounts())
                { 
                  clients.Add(new BuildingStatusClient(this.Options.oxm,authInfo.qvi));
                }
                this.SiteGroups = new List<List<Calbedex.Plugins.Core.RPC.ViewSite>>();
                    List<Object> siteItems = new List<Object>();                
                    try{                        
                        List<Calbedex.Plugins.Core.RPC.ViewSite> sites = new List<Calbedex.Plugins.Core.RPC.ViewSite>();
                        foreach (BuildingStatusClient client in clients)
                            {
                            this.SiteGroups.Add(client.GetSites());
                            }
                        sites = this.SiteGroups.SelectMany(sitesList => sitesList).ToList();
                        // Header rules: more than one site gets a "Multiple sites found" entry
                        // first, and no sites gets "No sites found". A single site gets no header,
                        // so it sits at index 0 and becomes the default.
                        if (sites.Count > 1)
                            {
                                siteItems.Add (new MessageWrapper<String>("Multiple sites found"));
                            }
                        else if (sites.Count == 0)
                            {
                                siteItems.Add(new MessageWrapper<String>("No sites found"));
                            }
                        siteItems.AddRange(sites);
                    }
                    catch (Exception)
                    {
                        // A failure in any GetSites call leaves siteItems holding only the error
                        // entry. SiteGroups keeps the groups read before the failure.
                        siteItems.Add (new MessageWrapper<String>("Error when connecting"));
                    }

                // The default selection is the first entry: the header, the single site, or the
                // error entry.
                Object selSite = siteItems[0];
                int siteNr = 0;
                bool siteSel = false;
                
                // Each account in turn is asked for its stored settings, using site id 0 and model
                // id 0. The first account whose stored site id appears in its own group wins, and
                // later accounts are not queried. ExportSettings ends as the settings of the last
                // account queried.
                foreach (BuildingStatusClient site in clients)
                {
                    if (siteNr < this.SiteGroups.Count() && !siteSel)
                    {
                        ExportSettings exSets = null;
                        try
                        {
                            exSets = site.GetExportSettingsAndUpdateLastUsedDate(0, this.ProjectId, this.ProjectKey,0); 
                        }
                        catch{ }
                        ExportSettings=exSets;
                        if (exSets != null && exSets.SelectedSiteID != 0)
                        {
                            foreach (Object item in siteItems)
                            {
                                if (item is Calbedex.Plugins.Core.RPC.ViewSite)
                                {
                                        Calbedex.Plugins.Core.RPC.ViewSite iSite = item as Calbedex.Plugins.Core.RPC.ViewSite;
                                    // The group check stops a site id stored by one account from
                                    // selecting an equal id in another account's group.
                                    if (iSite.ID == exSets.SelectedSiteID && this.SiteGroups[siteNr].Contains(iSite))
                                    {
                                        selSite = iSite;
                                        siteSel = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                        siteNr++;
                }

                foreach (Object item in siteItems)
                    {
                     if (item is Calbedex.Plugins.Core.RPC.ViewSite)
                       {
                        Calbedex.Plugins.Core.RPC.ViewSite viewSite = item as Calbedex.Plugins.Core.RPC.ViewSite;
                        if(viewSite != null)
                        {
                            StringBuilder m_SiteName = new StringBuilder();
                            // The distinct application types are joined with " __ " and put in
                            // front of the site name, with three enum names shortened by Replace.
                            // Example: two types that map to X and Y turn "Main" into "X __ Y __
                            // Main".
                            foreach (Calbedex.Plugins.Core.RPC.ViewSiteApplicationTypeEnum m_Application in viewSite.Applications.Distinct())
                            {
                                if (m_SiteName.Length > 0)
                                {
                                    m_SiteName.Append(" __ ");
                                }
                                String m_Group = m_Application.ToString().Replace("CyvaNix", "FM");
                                m_Group = m_Group.Replace("CalbedexPM", "BPM");
                                m_Group = m_Group.Replace("CalbedexFacilityPlanning", "FPM");
                                m_SiteName.Append(m_Group);

                            }
                             if (m_SiteName.Length > 0)
                                {
                                    viewSite.Name = m_SiteName.ToString() + " __ " + viewSite.Name;
                                }
                        }
                       }
                    }
                    // SelectedSite is set before Sites, and both are set from the pool thread.
                    this.SelectedSite =selSite;
                    this.Sites = siteItems;

                    // The restriction message is copied only when a real ViewSite is selected.
                    if (ExportSettings != null && SelectedSite is Calbedex.Plugins.Core.RPC.ViewSite)
                    {
                        AccountRestrictions = ExportSettings.ModelConflictMessage;
                    }

                    // Enabling the list last keeps it disabled until the selection and the items
                    // are both in place.
                    SitesEnabled = true;
            }   
            /// <summary>
            /// Runs on a pool thread, or synchronously from the FM handlers. It sets the session
            /// key for the selected site's account and switches FM mode by the site's applications.
            /// It runs the version check unless ozk is set, then loads the buildings and restores
            /// the stored building. In FM mode it also loads the FM buildings.
            /// </summary>
            internal void LoadBuildings (Object state)
            {
                Calbedex.Plugins.Core.RPC.ViewSite oscSite;
                // A message entry as the selection clears the restrictions and leaves the
                // buildings empty and disabled.
                if (!(this.SelectedSite is Calbedex.Plugins.Core.RPC.ViewSite))
                {
                    AccountRestrictions = string.Empty;
                    return;
                }
                oscSite = (Calbedex.Plugins.Core.RPC.ViewSite)SelectedSite;
                int groupIndex = 0;
                // The index of the group containing the site becomes the session key on both oxf
                // and AppSession.jnj, before GetLogin is called below.
                while (groupIndex < SiteGroups.Count())
                {
                    if(this.SiteGroups[groupIndex].Contains(oscSite))
                    {
                        this.Options.oxf.SetSessionKey(groupIndex);
                        AppSession.jnj.SetSessionKey(groupIndex);
                        break;
                    }
                   groupIndex++;
                }
                // Sites with the CyvaNix application turn on IsRevitFM and fill oyi, oxo and oyl.
                // They use the same 1344/1345 proxy rule as ExportModel.
                if (oscSite.Applications.Contains(Calbedex.Plugins.Core.RPC.ViewSiteApplicationTypeEnum.CyvaNix))
                {
                    IsRevitFM = true;
                    this.Options.oyi = oscSite.ProxyUrl;
                    if (oscSite.AdminSiteRightsID == 1344 || oscSite.AdminSiteRightsID == 1345)
                    {
                        this.Options.oyi = Localizer.iib(-1995023125);
                    }
                    this.Options.oxo = oscSite.AdminSiteRightsID;
                    this.Options.oyl = Options.GetFmService().GetSpaceIdLimit(Options.oxo);
                }
                else
                {
                    IsRevitFM = false;
                }
                BuildingStatusClient aasRequest = Options.GetLogin();
                // The version check is skipped when ozk is set. On this path state must be a
                // Dispatcher, because the prompts run through Invoke.
                if (!Options.ozk)
                {
                    try
                    {
                        ResponseVersionInfo m_VersionInfoResponse = aasRequest.GetVersionInfo(Localizer.iib(-1995026717));
                        // The UI-thread delegate sets this flag. Invoke waits for the delegate to
                        // finish, so the flag is read only after the dialogs have closed.
                        bool m_VersionDialoguesClosed = false;
                        ((System.Windows.Threading.Dispatcher)state).Invoke(
                            new System.Windows.Forms.MethodInvoker(
                                delegate(){                                 
                                    string m_Message = string.Empty;
                                    m_Message +=  !string.IsNullOrEmpty(m_VersionInfoResponse.ExtraInformation) ? m_VersionInfoResponse.ExtraInformation + Environment.NewLine : string.Empty;
                                    // An invalid version always prompts and stops the load,
                                    // whatever the answer. A new version prompts once per view
                                    // model and stops the load only when the user chooses Yes. If
                                    // both apply, the invalid-version text is carried into the
                                    // new-version message.
                                    if (!m_VersionInfoResponse.VersionValid)
                                    {
                                        m_Message += Localizer.iib(-1995022416);

                                        if (System.Windows.MessageBox.Show(m_Message, Localizer.iib(-1995001195), System.Windows.MessageBoxButton.YesNo).Equals (System.Windows.MessageBoxResult.Yes)) 
                                        {
                                            System.Diagnostics.Process.Start(this.Options.oxf.GetDownloadUrl()); 
                                        }
                                        m_VersionDialoguesClosed = true;
                                    }
                                    if (m_VersionInfoResponse.NewVersionAvailable && !versionWarningShown)
                                    {
                                        m_Message += Localizer.iib(-1995001272);
                                        MessageBoxResult m_Box = System.Windows.MessageBox.Show(m_Message, Localizer.iib(-1995001363), System.Windows.MessageBoxButton.YesNo);
                                        versionWarningShown = true;
                                        if (m_Box.Equals(System.Windows.MessageBoxResult.Yes))
                                        {
                                            System.Diagnostics.Process.Start(this.Options.oxf.GetDownloadUrl()); 
                                            m_VersionDialoguesClosed = true;
                                        }
                                    }
                                }
                            )
                        );
                        if (m_VersionDialoguesClosed)
                        {
                            return;
                        }
                    }
                    catch
                    {   
                        // Any failure of the version request or the prompts shows an error and
                        // stops the load, with the buildings still disabled.
                        MessageBox.Show(Localizer.iib(-1995001420));
                        return;
                    }
                }                
                ExportSettings exSets = null;
                try
                {
                    // Requests the stored settings for this site with model id 0. A failure leaves
                    // exSets null, and the restrictions are then not updated.
                    exSets = aasRequest.GetExportSettingsAndUpdateLastUsedDate(oscSite.ID,this.ProjectId,this.ProjectKey,0);
                }
                catch{ }
                ExportSettings= exSets;
                if (ExportSettings != null)
                {
                    AccountRestrictions = ExportSettings.ModelConflictMessage;
                }

                Calbedex.Plugins.Core.RPC.ViewBuilding[] buildings;
                try
                {
                    buildings = aasRequest.GetBuildings( oscSite.ID ).ToArray(); 
                }
                catch
                {
                    buildings = null;
                }
                List<Object> m_Buildings = new List<Object>();
                // Uses the same header rules as the sites: an error entry when the request failed,
                // a "Multiple buildings found" header above several buildings, and "No buildings
                // found" for none.
                if (buildings == null)
                {
                    m_Buildings.Add(new MessageWrapper<String>("Error when connecting"));
                }
                else
                {
                    if (buildings.Length > 1)
                    {
                        m_Buildings.Add(new MessageWrapper<String>("Multiple buildings found"));
                    }
                    else if (buildings.Length == 0)
                    {
                        m_Buildings.Add(new MessageWrapper<String>("No buildings found"));
                    }
                    m_Buildings.AddRange(buildings);
                }

                // The default is the first entry, unless the stored settings name a building id
                // that is present in the list.
                Object selBuilding = m_Buildings[0];
                
                if (exSets != null && exSets.SelectedBuildingID != 0)
                {
                    foreach (Object item in m_Buildings)
                    {
                        if (item is Calbedex.Plugins.Core.RPC.ViewBuilding)
                        {
                           Calbedex.Plugins.Core.RPC.ViewBuilding building = item as Calbedex.Plugins.Core.RPC.ViewBuilding;
                            if (building.BuildingID == exSets.SelectedBuildingID)
                            {
                                selBuilding = building;
                                break;
                            }
                        }
                    }
                }                
                this.SelectedBuilding = selBuilding;
                this.Buildings = m_Buildings;
                // In FM mode, the FM buildings are loaded and the one whose BIM base id equals the
                // selected building's BaseID is preselected. Failures are only logged.
                if (Options.oym)
                {
                    try
                    {
                        FmBuildingInfos = Options.GetFmService().GetFmBuildings();
                        SelectedFmBuilding = FmBuildingInfos?.FirstOrDefault(info => info.BimBuildingBaseId.HasValue && info.BimBuildingBaseId == (SelectedBuilding as Calbedex.Plugins.Core.RPC.ViewBuilding)?.BaseID);
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(Localizer.iib(-1995023245), ex);
                    }
                }
                // Buildings are enabled even when the list holds only an error entry.
                BuildingsEnabled = true;
            }
            /// <summary>
            /// Runs on a pool thread and at the end of LoadBuildingModels. It enables Next only for
            /// a real ModelEntry, then fetches settings for the site, project and model, using 0
            /// for a missing site or model.
            /// </summary>
            internal void LoadModelSettings (Object state)
            {
                BuildingStatusClient aasRequest = Options.GetLogin();
                // Setting NextEnabled from here posts RaiseChanged, which reaches the page's
                // CloseRequested.
                this.NextEnabled = this.SelectedModelItem is ModelEntry;
                Calbedex.Plugins.Core.RPC.ViewBuildingModel m_Model = NextEnabled ? ((ModelEntry)SelectedModelItem).BuildingModel : null;
                Calbedex.Plugins.Core.RPC.ViewSite oldSite =  this.SelectedSite as Calbedex.Plugins.Core.RPC.ViewSite;
                ExportSettings exSets = null;
                try
                {
                    exSets = aasRequest.GetExportSettingsAndUpdateLastUsedDate(oldSite != null ? oldSite.ID : 0, this.ProjectId, this.ProjectKey, m_Model !=null? m_Model.ID:0);
                }
                catch
                {
                    // A failed request shows a localized error in the restrictions, and
                    // ExportSettings becomes null.
                    AccountRestrictions = Localizer.iib(-1995023308);
                }
                ExportSettings =exSets;
                if (exSets != null)
                {
                    AccountRestrictions = exSets.ModelConflictMessage;
                }
            }
            /// <summary>
            /// Builds the display name as FileName + "_" + ModelName. Example: "plan.rvt" with
            /// ModelName "North" gives "plan.rvt_North". With stripOldName true and the name
            /// changed to "South", the text is cut at the first underscore, leaving "plan.rvt",
            /// then becomes "plan.rvt_South". An empty ModelName or a localized default value adds
            /// no suffix.
            /// </summary>
            internal static void ApplyModelName (ModelEntry entry, Boolean stripOldName)
            {
                String m_Description = "_";
                if (entry.FileName.Contains(m_Description) & stripOldName)
                { 
                    entry.FileName = entry.FileName.Substring(0,entry.FileName.IndexOf(m_Description)); 
                }
                if(entry.ModelName != Localizer.iib(-1995023339) && entry.ModelName != String.Empty)
                {
                 entry.FileName = entry.FileName + m_Description + entry.ModelName;
                }
            }
            /// <summary>
            /// Runs on a pool thread. It loads the building's models and its allowed levels, wraps
            /// each model in a ModelEntry, and adds a placeholder entry when no file name equals
            /// ProjectKey. It then restores the stored model selection and reloads the model
            /// settings.
            /// </summary>
            internal void LoadBuildingModels (Object state)
            {
                if (!(this.SelectedBuilding is Calbedex.Plugins.Core.RPC.ViewBuilding))
                    {
                        return;
                    }
                Calbedex.Plugins.Core.RPC.ViewBuilding sBuild =  (Calbedex.Plugins.Core.RPC.ViewBuilding) SelectedBuilding;
                BuildingStatusClient aasRequest =Options.GetLogin(); 
                List<Calbedex.Plugins.Core.RPC.ViewBuildingModel> arr;
                try
                {
                    arr = aasRequest.GetBuildingModels(sBuild.BuildingID);
                }
                catch
                {
                    arr = null;
                }
                // The levels allowed for the selected building are stored in the options.
                try
                {
                    // If this request fails, ozd keeps its earlier value.
                    Options.ozd = aasRequest.GetBuilding(sBuild.BuildingID, null).LevelsAllowed;
                }
                catch{ }
                List<Object> m_Models = new List<Object>();
                
                
                Object newSel =  null;
                if (arr == null)
                {
                    m_Models.Add( new NoticeWrapper<String>("Error when connecting"));
                }
                else
                {
                    List<ModelEntry> m_ArrToProcess = new List<ModelEntry>();
                    foreach (Calbedex.Plugins.Core.RPC.ViewBuildingModel m_Building in arr)
                    { 
                        ModelEntry m_BuildingData = 
                                        new ModelEntry()
                                        { 
                                         BuildingModel = m_Building,
                                         FileName = (m_Building.MainUpload != null ? m_Building.MainUpload.FileName : null),
                                         ModelName = m_Building.Name,
                                         Surroundings = m_Building.Surroundings
                                        };
                        // A model with no uploaded file gets a localized file name. The first such
                        // model becomes the default selection.
                        if (m_BuildingData.FileName == string.Empty || m_BuildingData.FileName == null)
                        {
                            m_BuildingData.FileName = Localizer.iib(-1995046054);
                            if (newSel == null)
                            {
                                newSel= m_BuildingData;
                            }
                        }
                        // With stripOldName false, the model name is appended to the file name as
                        // loaded.
                        ApplyModelName(m_BuildingData, false);
                        m_ArrToProcess.Add(m_BuildingData);
                    }
                    if (m_ArrToProcess.Count > 0)
                    { 
                    m_Models.Add( new NoticeWrapper<String>("Available Models"));
                    }
                    // The comparison uses FileName after ApplyModelName has appended any suffix.
                    bool m_SourceAvailable = m_ArrToProcess.Any(entry => entry.FileName == this.ProjectKey);
                    if (!m_SourceAvailable)
                    {
                        // The placeholder entry has no BuildingModel, so ExportModel treats it as
                        // model id 0 with no upload id.
                        m_Models.Add(new ModelEntry()
                        { 
                        FileName =  Localizer.iib(-1995043376), 
                        ModelName = null, 
                        Surroundings = false, 
                        BuildingModel = null
                        });
                    }
                    m_Models.AddRange(m_ArrToProcess);
                }

                // Default order: the first model without a file, otherwise the first list entry,
                // which may be the header, the placeholder or the error entry. A stored
                // SelectedModelID overrides both.
                if (newSel == null)
                {
                    newSel = m_Models[0];
                }
               
                if (this.ExportSettings != null && this.ExportSettings.SelectedModelID != 0)
                {
                    foreach (Object item in m_Models)
                    {
                        if (item is ModelEntry)
                        {
                            Calbedex.Plugins.Core.RPC.ViewBuildingModel vbm = (item as ModelEntry).BuildingModel;
                            if (vbm != null && vbm.ID == this.ExportSettings.SelectedModelID)
                            {
                                newSel = item;
                                break;
                            }
                        }
                    }
                }                
                // The selection is set before the list. The models are then enabled, and the
                // settings are reloaded synchronously on this thread.
                this.SelectedModelItem = newSel;
                this.BuildingModels = m_Models;
                this.BuildingModelsEnabled = true;
                this.LoadModelSettings(null);
            }
            /// <summary>
            /// Posted from the NextEnabled setter. It invokes the handlers with a null sender and
            /// null args.
            /// </summary>
            private void RaiseChanged(Object state)
            {
                if (this.changed != null)
                {
                     this.changed(null, null);
                }
            }
            /// <summary>
            /// LoadSites runs this on the UI thread through the Dispatcher. ProjectId is the
            /// document's project-information unique id, and ProjectKey comes from
            /// AppSession.GetProjectPath.
            /// </summary>
            private void ReadProjectInfo() 
            {
                Document _document = Options.GetDocument();
                this.ProjectId = _document.ProjectInformation.UniqueId.ToString();
                this.ProjectKey = AppSession.GetProjectPath(_document);
            }

            /// <summary>
            /// One row of the model list: the service model (null for the placeholder), the file
            /// name with its model-name suffix, the editable model name, and the surroundings flag.
            /// </summary>
            public class ModelEntry
            {
                private string fileName;
                public Boolean Surroundings;
                private string modelName;
                public Calbedex.Plugins.Core.RPC.ViewBuildingModel BuildingModel;
                public string FileName
                {
                    get{return fileName;}
                    set{fileName=value;}
                }
                public string ModelName
                {
                    get{return modelName;}
                    set{modelName=value;}
                }
            }
        }
    }
}
