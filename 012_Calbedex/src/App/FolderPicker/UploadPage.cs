/*
 * Drives the site, building and model selection page of an upload wizard and, on Next, checks the
 * choice and copies it into the shared UploadOptions before raising UploadRequested. The nested
 * UploadViewModel holds the lists, selections and enable flags the page binds to. Selection-change
 * handlers clear the lists further down the chain and queue the view model's loaders on
 * thread-pool threads: sites, then buildings, then building models, then export settings for the
 * chosen model. Loaders that must touch the UI thread get the page's Dispatcher as their state
 * argument. Options must be assigned before LoadSitesAsync, since each loader reads it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.RPC;
using View = Autodesk.Revit.DB.View;

namespace App.FolderPicker
{
    public sealed partial class UploadPage : UserControl, IFileListControl
    {
        /// <summary>
        /// Called by OnNewUploadClick after the new-upload preference is stored; a null value means
        /// nobody is listening and the call is skipped.
        /// </summary>
        public Action closeRequested;
        /// <summary>
        /// Backing delegate for UploadRequested; Next does nothing at all while this is null, so
        /// with no subscriber no checks or dialogs run.
        /// </summary>
        private FinishedHandler uploadRequested;
        /// <summary>
        /// Backing delegate for ModelChanged, raised through the view model's refreshed handler
        /// added in the constructor.
        /// </summary>
        private EventHandler modelChanged;

        #region Constructors

        /// <summary>
        /// The view model is created only outside design mode, so the designer never builds one; in
        /// design mode no refreshed forwarding is registered either.
        /// </summary>
        public UploadPage()
        {
            InitializeComponent();

            // Setup DataContext & Event handlers
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                UploadViewModel dataContext = new UploadViewModel();
                DataContext = dataContext;

                // The lambda reads modelChanged each time it fires, so handlers added to
                // ModelChanged after construction are still reached; refreshed is posted whenever
                // the view model's NextEnabled value changes.
                GetViewModel().AddRefreshedHandler((a, b) => modelChanged?.Invoke(a, b));
            }
        }

        #endregion
        /// <summary>
        /// Returns the same instance the view model holds, so every setter Next calls on it changes
        /// the options any other holder of that instance sees.
        /// </summary>
        public UploadOptions GetUploadOptions()
        {
            UploadOptions options = GetViewModel().Options;
            return options;
        }

        /// <summary>
        /// Write-only; it replaces the view model's options object, which LoadSites and the later
        /// loaders read, so it has to be set before LoadSitesAsync.
        /// </summary>
        public UploadOptions Options
        {
            set => GetViewModel().Options = value;
        }

        public string Title => "Calbedex Information Model Upload";

        /// <summary>
        /// This page is never skipped in the wizard.
        /// </summary>
        public bool SkipPage { get { return false; } }

        /// <summary>
        /// Lock-free subscription: read the current delegate, build the combined one and swap it in
        /// only if the field still holds what was read; if another thread changed it meanwhile,
        /// CompareExchange returns the newer value and the loop retries from it, so no concurrent
        /// subscription is lost.
        /// </summary>
        public event FinishedHandler UploadRequested
        {
            add
            {
                FinishedHandler current = uploadRequested;
                FinishedHandler original;
                do
                {
                    original = current;
                    FinishedHandler combined = (original + value);
                    current = System.Threading.Interlocked.CompareExchange(ref uploadRequested, combined, original);
                } while (current != original);
            }
            // Same compare-and-swap retry as add, using delegate removal; removing a handler that
            // was never added leaves the list unchanged and the swap still succeeds.
            remove
            {
                FinishedHandler current = uploadRequested;
                FinishedHandler original;
                do
                {
                    original = current;
                    FinishedHandler reduced = (original - value);
                    current = System.Threading.Interlocked.CompareExchange(ref uploadRequested, reduced, original);
                } while (current != original);
            }
        }

        /// <summary>
        /// Same compare-and-swap retry as UploadRequested, applied to the ModelChanged delegate.
        /// </summary>
        public event EventHandler ModelChanged
        {
            add
            {
                EventHandler current = modelChanged;
                EventHandler original;
                do
                {
                    original = current;
                    EventHandler combined = (original + value);
                    current = System.Threading.Interlocked.CompareExchange(ref modelChanged, combined, original);
                } while (current != original);
            }
            remove
            {
                EventHandler current = modelChanged;
                EventHandler original;
                do
                {
                    original = current;
                    EventHandler reduced = (original - value);
                    current = System.Threading.Interlocked.CompareExchange(ref modelChanged, reduced, original);
                } while (current != original);
            }
        }

        /// <summary>
        /// True only after LoadModelItems finds a ModelItem selected, which includes the
        /// placeholder entry with no model.
        /// </summary>
        public bool NextEnabled => GetViewModel().NextEnabled;

        #region Implementing PageBase

        /// <summary>
        /// The list is emptied and disabled and the new-upload link hidden before the load is
        /// queued, so the user cannot act on stale sites. The Dispatcher is passed as the work
        /// item's state so LoadSites can read the project ids on the UI thread.
        /// </summary>
        public void LoadSitesAsync()
        {
            GetViewModel().Sites = new List<object>();
            GetViewModel().SitesEnabled = false;
            GetViewModel().NewUploadVisibility = "Hidden";

            ThreadPool.QueueUserWorkItem(GetViewModel().LoadSites, Dispatcher);
        }

        /// <summary>
        /// Runs the checks in a fixed order and returns after showing a message at the first
        /// failing one: cloud model, saved export settings, link verification, optional
        /// confirmation, file service, export state. The options are written only after the
        /// confirmation, and RequestId last, just before the event is raised.
        /// </summary>
        public void Next()
        {
            if (uploadRequested != null)
            {
                // Project id, name and Revit site id all come from the selected SiteInfo.
                int projectID = ((SiteInfo)GetViewModel().SelectedSite).Id;
                string projectName = ((SiteInfo)GetViewModel().SelectedSite).SiteName;
                int revitSiteID = ((SiteInfo)GetViewModel().SelectedSite).RevitId;

                int buildingID = ((BuildingInfo)GetViewModel().SelectedBuilding).GetId();
                int bimBuildingBaseId = ((BuildingInfo)GetViewModel().SelectedBuilding).GetBimBuildingBaseId();
                // The selected item may be the "Link not shared" placeholder, whose Model is null.
                UploadViewModel.ModelItem selectedItem = (UploadViewModel.ModelItem)GetViewModel().SelectedModelItem;
                // A placeholder with no model gives folder id 0, which is what the export-settings
                // and linked-model lookups below then receive.
                int folderId = selectedItem.Model != null ? selectedItem.Model.GetId() : 0;
                string cloudModelId = selectedItem.Model != null && selectedItem.Model.GetFile() != null ? selectedItem.Model.GetFile().GetUniqueId() : null;
                // A model file whose unique id differs from the open project's unique id stops the
                // upload; a model with no file, or no model, yields null and passes.
                if (cloudModelId != null && cloudModelId != GetViewModel().ProjectUniqueId)
                {
                    System.Windows.MessageBox.Show("Revit Cloud Worksharing has been detected in the model. Please link the model individually without Revit Cloud Worksharing to proceed.");
                    return;
                }

                ModelLoader dataAccess = GetViewModel().Options.GetModelLoader();

                // The lookup is keyed by project, building, folder and the two project identifiers
                // read by ReadProjectIds; a null result means no saved settings and ends Next.
                IfcSetting ifcSetting = dataAccess.GetIfcSetting(projectID, buildingID, (int?)folderId, GetViewModel().ProjectUniqueId, GetViewModel().ProjectKey);
                if (ifcSetting == null)
                {
                    System.Windows.MessageBox.Show("Did not find a saved set of export settings for this project or model. Please export changes through FM Explorer for this project.");
                    return;
                }

                // A setup name of only whitespace counts as none, e.g. "  " becomes null, so the
                // request id below falls back to a new GUID.
                string setupName = ifcSetting.GetSetupName();
                if (setupName != null && setupName.Trim() == String.Empty)
                {
                    setupName = null;
                }

                // The request id is also the key for hashing view and element ids, so the same
                // setup name always gives the same hashes, while a GUID gives fresh ones each
                // time.
                var _requestId = setupName ?? Guid.NewGuid().ToString();
                bool containGuids = false;

                // UTF-8 bytes of the request id, passed to every HashId call below.
                var requestIdBytes = Encoding.UTF8.GetBytes(_requestId);


                // This step will answer if we have selected a linked/central model, correct one and to the same base as the ifcsetting
                LinkedModels linkedModels = dataAccess.GetLinkedModels(buildingID, (int?)folderId);
                // The relative form of the transformer link's path is what view ids are compared
                // with; the full path is stored in the options.
                string transformerPath = null;
                // The null-conditional chain makes a missing link, file or path all skip this
                // step, leaving transformerPath null.
                if (linkedModels.GetTransformerLink()?.GetFile()?.GetPath() != null)
                {
                    transformerPath = TransformerPaths.ToRelativePath(linkedModels.GetTransformerLink().GetFile().GetPath());
                    GetUploadOptions().SetTransformerPath(linkedModels.GetTransformerLink().GetFile().GetPath());
                }
                // && binds tighter than ||, so the null check guards only the IFC part; any DWG,
                // SKP or non-empty IFC link list means the document must be shown to be linked.
                if (linkedModels.GetDwgLinks().Any() || linkedModels.GetSkpLinks().Any() || linkedModels.GetIfcLinks() != null && linkedModels.GetIfcLinks().Any())
                {
                    // First test: a view whose unique id, hashed with the request bytes or raw,
                    // equals the transformer's relative path.
                    if (!string.IsNullOrWhiteSpace(transformerPath))
                    {
                        foreach (View dwg in ParameterValueReader.GetViews(GetUploadOptions().GetDocument()))
                        {
                            if (ParameterValueReader.HashId(dwg.UniqueId, requestIdBytes) == transformerPath || dwg.UniqueId == transformerPath)
                            {
                                containGuids = true;
                                break;
                            }
                        }
                    }

                    // Without a transformer match, the document is searched for ids matching the
                    // links themselves: DWG and SKP links are checked against views, IFC links
                    // against spatial elements.
                    if (!containGuids)
                    {
                        // check if there are revconnect to a dwg file
                        if (linkedModels.GetDwgLinks().Any() || linkedModels.GetSkpLinks().Any())
                        {
                            // One array holds the DWG and SKP link ids so each view needs one
                            // lookup per form of its id.
                            string[] linkedIds = linkedModels.GetDwgLinks().Concat(linkedModels.GetSkpLinks()).Select(a => a.GetUniqueId()).ToArray();

                            foreach (View vx in ParameterValueReader.GetPrintableViews(GetUploadOptions().GetDocument(), true, true))
                            {
                                // Each view id is accepted in either form, hashed with the request
                                // bytes or as is.
                                string fileName = ParameterValueReader.HashId(vx.UniqueId, requestIdBytes);
                                if (linkedIds.Contains(fileName) || linkedIds.Contains(vx.UniqueId))
                                {
                                    containGuids = true;
                                    break;
                                }
                            }
                        }
                        else // check if there are revconnect to an ifc file
                        {
                            // Reached only when there are no DWG or SKP links, so the IFC list is
                            // the one that made the outer test true.
                            IEnumerable<string> ifcIds = linkedModels.GetIfcLinks().Select(a => a.GetUniqueId());
                            // Any stops at the first spatial element whose hashed or raw unique id
                            // is among the IFC link ids.
                            containGuids = new Autodesk.Revit.DB.FilteredElementCollector(GetUploadOptions().GetDocument())
                            .OfClass(typeof(Autodesk.Revit.DB.SpatialElement))
                            .Any(a => ifcIds.Contains(ParameterValueReader.HashId(a.UniqueId, requestIdBytes)) || ifcIds.Contains(a.UniqueId));
                        }
                    }
                }
                else
                {
                    // With no DWG, SKP or IFC links there is nothing to verify, so the model is
                    // accepted.
                    containGuids = true;
                }


                if (!containGuids)
                {
                    System.Windows.MessageBox.Show("Did not find a model that is linked with Calbedex IFC Transformer model");
                    return;
                }

                // When the settings ask for confirmation, answering No cancels; the only other
                // answer of a Yes/No box continues.
                if (ifcSetting.HasConfirmation() && System.Windows.MessageBox.Show(ifcSetting.GetConfirmationText(), ifcSetting.Title, System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.No) return;

                // Everything below writes into the options only after all checks above passed; the
                // transformer path set earlier is the one value already stored when Next stops at
                // a check.
                GetUploadOptions().ProjectId = projectID;
                GetUploadOptions().SiteName = projectName;
                GetUploadOptions().RevitSiteId = revitSiteID;
                GetUploadOptions().BuildingId = buildingID;
                GetUploadOptions().BimBuildingBaseId = bimBuildingBaseId;
                GetUploadOptions().FolderId = folderId;
                GetUploadOptions().SetupName = setupName;
                GetUploadOptions().CloudModelId = cloudModelId;
                GetUploadOptions().ModelName = selectedItem.ModelName;
                GetUploadOptions().HasSurroundings = selectedItem.HasSurroundings;
                // A model with surroundings is uploaded as surroundings only: spaces and
                // parameters are switched off and both mapped parameter lists are replaced by
                // empty ones.
                if (GetUploadOptions().HasSurroundings)
                {
                    GetUploadOptions().SurroundingsOnly = true;
                    GetUploadOptions().ExportSpaces = false;
                    GetUploadOptions().ExportParameters = false;
                    GetUploadOptions().SpaceParameters = new List<UploadOptions.MappedParameter>();
                    GetUploadOptions().ElementParameters = new List<UploadOptions.MappedParameter>();
                }

                // Outside FM mode the file service, when present, loads the site's model files
                // first; any exception ends Next with a connection message.
                if (AppContext.FileService != null && !GetUploadOptions().IsRevitFM)
                {
                    try
                    {
                        AppContext.FileService.LoadModelFiles(revitSiteID);
                    }
                    catch (Exception)
                    {
                        System.Windows.MessageBox.Show("Could not connect to Calbedex Filemanager. Please try again.");
                        return;
                    }
                }
                string selectedIfc = AppContext.GetIfcKey();
                // FM mode repeats what LoadBuildings does for such sites: site ids 1344 and 1345
                // get the site name "original", and the FM site id is looked up from the Revit
                // site id.
                if (GetUploadOptions().IsRevitFM)
                {
                    if (revitSiteID == 1344 || revitSiteID == 1345)
                    {
                        GetUploadOptions().SiteName = "original";
                    }
                    GetUploadOptions().FmSiteId = GetUploadOptions().GetFmClient().GetSiteId(GetUploadOptions().RevitSiteId);
                }
                else if (!string.IsNullOrWhiteSpace(selectedIfc))
                {
                    // check last transformed IFC
                    try
                    {
                        // The client is built with the API token, a folder key of 0, the selected
                        // IFC key and the Revit program value.
                        ColumnSettings apiClient = new ColumnSettings(
                            GetUploadOptions().ApiToken,
                            (FolderKey)0L,
                            selectedIfc,
                            Calbedex.Plugins.Core.RPC.CADProgramEnum.Revit
                        );
                        GetUploadOptions().ExportState = apiClient.GetExportState(revitSiteID, folderId);
                    }
                    catch (Exception ex)
                    {
                        // Each failure ends Next: a Revit error shows its own message, a missing
                        // sales option shows the account message, and any other exception shows
                        // the missing-settings message.
                        if (ex is ColumnSettings.RevitErrorException)
                        {
                            System.Windows.MessageBox.Show(ex.Message);
                        }
                        else if (ex is ColumnSettings.ExceptionSalesOptionDoesntExist)
                        {
                            System.Windows.MessageBox.Show("The current FM account is not able to receive uploads through the Revit Plugin.\n\nPlease contact Calbedex support if this account is supposed to be able to do that.");
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("Did not find a saved set of export settings for this project or model. Please export changes through FM Explorer for this project.");
                        }
                        return;
                    }
                }

                // RequestId is the last value written, so a subscriber sees it together with every
                // other option set above.
                GetUploadOptions().RequestId = _requestId;
                // Called directly; the null check at the top of Next covers it.
                uploadRequested();
            }
        }
        #endregion

        #region Event handlers

        private void OnVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            System.Windows.Visibility visibility = Visibility;
        }

        /// <summary>
        /// Casts the current DataContext, which the constructor or SetViewModel assigned.
        /// </summary>
        public UploadViewModel GetViewModel()
        {
            return (UploadViewModel)DataContext;
        }

        public void SetViewModel(UploadViewModel viewModel)
        {
            DataContext = viewModel;
        }

        /// <summary>
        /// Changing the site clears buildings, FM buildings and models and disables them along with
        /// Next, then queues LoadBuildings with the Dispatcher, which its compatibility prompts
        /// need.
        /// </summary>
        private void OnSiteSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            GetViewModel().Buildings = new List<object>();
            GetViewModel().FmBuildingInfos = new List<FmBuildingInfo>();
            GetViewModel().BuildingsEnabled = false;
            GetViewModel().BuildingModels = new List<object>();
            GetViewModel().BuildingModelsEnabled = false;
            GetViewModel().NextEnabled = false;

            ThreadPool.QueueUserWorkItem(GetViewModel().LoadBuildings, Dispatcher);
        }

        /// <summary>
        /// Clears models and disables Next before queueing; LoadBuildingModels does not use its
        /// state argument, so no Dispatcher is passed. OnFmBuildingSelectionChanged and
        /// OnUploadButtonClick also call this with null arguments.
        /// </summary>
        private void OnBuildingSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            GetViewModel().BuildingModels = new List<object>();
            GetViewModel().BuildingModelsEnabled = false;
            GetViewModel().NextEnabled = false;

            ThreadPool.QueueUserWorkItem(GetViewModel().LoadBuildingModels);
        }

        /// <summary>
        /// For an FM building without a BIM building id, one is created and the building list
        /// reloaded on this thread before the matching BuildingInfo is chosen, so the new building
        /// can be found. The building handler is then run by hand to load its models.
        /// </summary>
        private void OnFmBuildingSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (GetViewModel().SelectedFmBuilding != null)
            {
                if (!GetViewModel().SelectedFmBuilding.BimBuildingBaseId.HasValue)
                {
                    GetUploadOptions().GetFmClient().CreateBimBuilding(GetViewModel().SelectedFmBuilding.MasterId);
                    GetViewModel().LoadBuildings(Dispatcher);
                }

                // Picks the first BuildingInfo whose BIM building base id equals the FM
                // building's; with no match SelectedBuilding becomes null.
                GetViewModel().SelectedBuilding = GetViewModel().Buildings
                    .Where(id => id is BuildingInfo).FirstOrDefault(MatchesSelectedFmBuilding);
                
                OnBuildingSelectionChanged(null, null);
            }
        }

        /// <summary>
        /// Only a selection that adds items reloads the export settings; clearing the selection
        /// does not.
        /// </summary>
        private void OnModelSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
                ThreadPool.QueueUserWorkItem(GetViewModel().LoadModelItems);
        }

        /// <summary>
        /// Opens the help page in the default browser through the shell.
        /// </summary>
        private void OnHelpClick(object sender, RoutedEventArgs e)
        {
            var ps = Process.Start(new ProcessStartInfo("https://support.calbedex.com/hc/en-gb/articles/360016476419-The-Calbedex-IMU-A-plugin-for-pushing-models-from-Revit")
            { UseShellExecute = true });
        }

        /// <summary>
        /// The new-upload preference is stored before the close request, so it is already set when
        /// the close handler runs.
        /// </summary>
        private void OnNewUploadClick(object sender, RoutedEventArgs e)
        {
            // The link for new upload has been clicked
            UserConfig.SetProperty(x => x.UseNewUpload, true);
            if (this.closeRequested != null)
                this.closeRequested();
        }

        /// <summary>
        /// Walks up the visual tree to the hosting Window so the dialog can be owned by it; with
        /// none found the owner is null.
        /// </summary>
        private void OnUploadButtonClick(object sender, RoutedEventArgs e)
        {
            // Open dialog to edit the selected model
            DependencyObject dpObject = this;
            while (dpObject != null && !(dpObject is Window))
                dpObject = VisualTreeHelper.GetParent(dpObject);
            // The building id comes from the selected BuildingInfo and is passed on to the
            // linked-model lookup below.
            int? buildingID = ((BuildingInfo)GetViewModel().SelectedBuilding).GetId();
            UploadViewModel.ModelItem selectedItem = GetViewModel().SelectedModelItem as UploadViewModel.ModelItem;
            bool hasExistingModels = false;
            BoxUploadWindow d;
            if (selectedItem != null && buildingID.HasValue)
            {
                try
                {
                    // Existing models means at least one DWG link on the selected model's folder;
                    // any exception, including a null Model on the placeholder item, is caught and
                    // leaves the flag false.
                    hasExistingModels = GetUploadOptions().GetModelLoader()
                        .GetLinkedModels(buildingID.Value, selectedItem.Model.GetId()).GetDwgLinks()
                        .Count > 0;
                }
                catch { }
                d = new BoxUploadWindow(dpObject as Window, selectedItem.ModelName, selectedItem.HasSurroundings, hasExistingModels);
            }
            else
            {
                // With no model item selected, the dialog opens with an empty name and no
                // surroundings.
                d = new BoxUploadWindow(dpObject as Window, String.Empty, false, hasExistingModels);
            }

            // ShowDialog blocks until the dialog is closed, so DialogResult and the edited values
            // can be read right after.
            WindowManager.GetInstance().ShowDialog(d);

            // With a model selected, its name and surroundings flag are updated only if the dialog
            // was confirmed; with none selected the model list is reloaded instead.
            if (selectedItem != null)
            {
                if (d.DialogResult == true)
                {
                    // FileName is rebuilt with the replace flag, so an earlier " - name" suffix is
                    // swapped for the new model name, e.g. "Plan - Old" becomes "Plan - New".
                    selectedItem.ModelName = d.ModelName;
                    selectedItem.HasSurroundings = d.Surroundings;
                    UploadViewModel.SetFileNameWithModel(selectedItem, true);
                }
            }
            else
                OnBuildingSelectionChanged(this, null);
        }

        /// <summary>
        /// After a building is picked, a missing BIM building is created and the buildings reloaded
        /// before the selections are matched, as in OnFmBuildingSelectionChanged.
        /// </summary>
        private void OnChooseFmBuildingClick(object sender, RoutedEventArgs e)
        {
            // Open dialog to choose an FM building
            FmBuildingPickerWindow picker = new FmBuildingPickerWindow(GetViewModel().FmBuildingInfos);

            WindowManager.GetInstance().ShowDialog(picker);

            if (picker.SelectedBuilding != null)
            {
                if (!picker.SelectedBuilding.BimBuildingBaseId.HasValue)
                {
                    GetUploadOptions().GetFmClient().CreateBimBuilding(picker.SelectedBuilding.MasterId);
                    GetViewModel().LoadBuildings(Dispatcher);
                }

                // The FM selection is taken from the view model's own list by MasterId, so it is
                // an entry of the bound list and not the picker's object.
                GetViewModel().SelectedFmBuilding = GetViewModel().FmBuildingInfos.FirstOrDefault(s => s.MasterId == picker.SelectedBuilding.MasterId);
                // The building is matched by BIM building base id against the FM entry just
                // chosen; with no FM entry of that MasterId in the list, SelectedFmBuilding is
                // null and its property read throws.
                GetViewModel().SelectedBuilding = GetViewModel().Buildings.Where(building => building is BuildingInfo).FirstOrDefault(building =>
                    (building as BuildingInfo)?.GetBimBuildingBaseId() == GetViewModel().SelectedFmBuilding.BimBuildingBaseId);
            }
        }
        #endregion

        #region Private functions

        /// <summary>
        /// Lifted nullable equality: a building that is not a BuildingInfo, or a missing FM
        /// building or id, makes its side null; two nulls compare equal, one null gives false.
        /// </summary>
        private bool MatchesSelectedFmBuilding(object building)
        {
            return (building as BuildingInfo)?.GetBimBuildingBaseId() == GetViewModel().SelectedFmBuilding?.BimBuildingBaseId;
        }
        #endregion

        /// <summary>
        /// Bound view model for the page. It holds the site, building and model lists with their
        /// selections and enable flags, plus the export settings of the current choice. Its Load
        /// methods are run on thread-pool threads and chain into one another.
        /// </summary>
        public class UploadViewModel : INotifyPropertyChanged
        {
            /// <summary>
            /// Captures the synchronization context current at construction, which is the UI thread
            /// when the page builds it; NextEnabled posts OnRefreshed through it.
            /// </summary>
            private AsyncOperation asyncOperation = AsyncOperationManager.CreateOperation(null);

            #region Private variables

            private UploadOptions options;
            /// <summary>
            /// Filled by ReadProjectIds at the start of LoadSites and used as keys in every
            /// export-settings lookup.
            /// </summary>
            public string ProjectUniqueId;
            public string ProjectKey;
            /// <summary>
            /// One list of sites per server, in the same order as the account's servers;
            /// LoadBuildings uses the index of the group holding the chosen site to select that
            /// server.
            /// </summary>
            public List<List<SiteInfo>> SiteGroups;
            private List<object> sites = new List<object>();
            private object selectedSite;
            private List<object> buildings = new List<object>();
            private object selectedModelItem;
            private List<FmBuildingInfo> fmBuildingInfos;
            private FmBuildingInfo selectedFmBuilding;
            private List<object> buildingModels = new List<object>();
            private object selectedBuilding;
            private bool sitesEnabled;
            private bool buildingsEnabled;
            private bool buildingModelsEnabled;
            private bool nextEnabled;
            private string accountRestrictions;
            private string message;
            private string newUploadVisibility;
            private EventHandler refreshed;
            /// <summary>
            /// Set once the deprecation warning has been shown, so later building loads of this
            /// view model do not repeat it.
            /// </summary>
            public bool exportWarningShown;
            private ExportSetup exportSettings;
            private PropertyChangedEventHandler propertyChanged;

            #endregion

            #region Public variables/properties

            public UploadOptions Options
            {
                get => options;
                set => options = value;
            }

            /// <summary>
            /// Same compare-and-swap retry loop as the page's event accessors, using
            /// Delegate.Combine.
            /// </summary>
            public void AddRefreshedHandler(EventHandler eh)
            {
                EventHandler tmp = refreshed;
                EventHandler newDelegate;
                do
                {
                    newDelegate = tmp;
                    EventHandler addFunc = (EventHandler)System.Delegate.Combine(newDelegate, eh);
                    tmp = System.Threading.Interlocked.CompareExchange(ref refreshed, addFunc, newDelegate);
                } while (tmp != newDelegate);
            }

            /// <summary>
            /// Mirror of AddRefreshedHandler using Delegate.Remove.
            /// </summary>
            public void RemoveRefreshedHandler(EventHandler eh)
            {
                EventHandler tmp = refreshed;
                EventHandler newDelegate;
                do
                {
                    newDelegate = tmp;
                    EventHandler removeFunc = (EventHandler)System.Delegate.Remove(newDelegate, eh);
                    tmp = System.Threading.Interlocked.CompareExchange(ref refreshed, removeFunc, newDelegate);
                } while (tmp != newDelegate);
            }

            /// <summary>
            /// Lists are compared by reference, so only assigning a new list raises the notice;
            /// changing the current list in place is not reported, which is why loaders build a new
            /// list and assign it.
            /// </summary>
            public List<object> Sites
            {
                get { return sites; }
                set
                {
                    if (sites == value)
                        return;

                    sites = value;
                    RaisePropertyChanged(nameof(Sites));
                }
            }

            public string AccountRestrictions
            {
                get { return accountRestrictions; }
                set
                {
                    if (accountRestrictions == value)
                        return;

                    accountRestrictions = value;
                    RaisePropertyChanged(nameof(AccountRestrictions));
                }
            }

            public List<object> Buildings
            {
                get { return buildings; }
                set
                {
                    if (buildings == value)
                        return;

                    buildings = value;
                    RaisePropertyChanged(nameof(Buildings));
                }
            }

            public List<FmBuildingInfo> FmBuildingInfos
            {
                get { return fmBuildingInfos; }
                set
                {
                    if (fmBuildingInfos == value)
                        return;

                    fmBuildingInfos = value;
                    RaisePropertyChanged(nameof(FmBuildingInfos));
                }
            }

            public List<object> BuildingModels
            {
                get { return buildingModels; }
                set
                {
                    if (buildingModels == value)
                        return;

                    buildingModels = value;
                    RaisePropertyChanged(nameof(BuildingModels));
                }
            }

            public bool SitesEnabled
            {
                get { return sitesEnabled; }
                set
                {
                    if (sitesEnabled == value)
                        return;

                    sitesEnabled = value;
                    RaisePropertyChanged(nameof(SitesEnabled));
                }
            }

            public bool BuildingsEnabled
            {
                get { return buildingsEnabled; }
                set
                {
                    if (buildingsEnabled == value)
                        return;

                    buildingsEnabled = value;
                    RaisePropertyChanged(nameof(BuildingsEnabled));
                }
            }

            /// <summary>
            /// Besides its own name, also raises a notice named "AreaEnabled".
            /// </summary>
            public bool BuildingModelsEnabled
            {
                get { return buildingModelsEnabled; }
                set
                {
                    if (buildingModelsEnabled == value)
                        return;

                    buildingModelsEnabled = value;
                    RaisePropertyChanged(nameof(BuildingModelsEnabled));
                    RaisePropertyChanged("AreaEnabled");
                }
            }

            /// <summary>
            /// Stored on Options and not in this class, so it reads whatever the current options
            /// hold; it is null-unsafe until Options is set.
            /// </summary>
            public bool IsRevitFM
            {
                get { return Options.IsRevitFM; }
                set
                {
                    if (Options.IsRevitFM == value)
                        return;

                    Options.IsRevitFM = value;
                    RaisePropertyChanged(nameof(IsRevitFM));
                }
            }

            public ExportSetup ExportSettings
            {
                get { return exportSettings; }
                set
                {
                    if (exportSettings == value)
                        return;

                    exportSettings = value;
                    RaisePropertyChanged(nameof(ExportSettings));
                }
            }

            /// <summary>
            /// On a real change it raises its own notice and one named "Area", then posts
            /// OnRefreshed, which reaches the page's ModelChanged subscribers on the captured
            /// context.
            /// </summary>
            public bool NextEnabled
            {
                get { return nextEnabled; }
                set
                {
                    if (nextEnabled == value)
                        return;

                    nextEnabled = value;
                    RaisePropertyChanged(nameof(NextEnabled));
                    RaisePropertyChanged("Area");
                    asyncOperation.Post(OnRefreshed, null);
                }
            }

            /// <summary>
            /// Sites
            /// </summary>
            public object SelectedSite
            {
                get { return selectedSite; }
                set
                {
                    if (selectedSite == value)
                        return;

                    selectedSite = value;
                    RaisePropertyChanged(nameof(SelectedSite));
                }
            }

            /// <summary>
            /// Buildings
            /// </summary>
            public object SelectedBuilding
            {
                get { return selectedBuilding; }
                set
                {
                    if (selectedBuilding == value)
                        return;

                    selectedBuilding = value;
                    RaisePropertyChanged(nameof(SelectedBuilding));
                }
            }

            /// <summary>
            /// FM Buildings
            /// </summary>
            public FmBuildingInfo SelectedFmBuilding
            {
                get { return selectedFmBuilding; }
                set
                {
                    if (selectedFmBuilding == value)
                        return;

                    selectedFmBuilding = value;
                    RaisePropertyChanged(nameof(SelectedFmBuilding));
                }
            }

            /// <summary>
            /// Model selected
            /// </summary>
            public object SelectedModelItem
            {
                get { return selectedModelItem; }
                set
                {
                    if (selectedModelItem == value)
                        return;

                    selectedModelItem = value;
                    // A notice named "Area" is raised as well, as in NextEnabled.
                    RaisePropertyChanged(nameof(SelectedModelItem));
                    RaisePropertyChanged("Area");
                }
            }

            public string Message
            {
                get { return message; }
                set
                {
                    if (message == value)
                        return;

                    message = value;
                    RaisePropertyChanged(nameof(Message));
                }
            }

            public string NewUploadVisibility
            {
                get { return newUploadVisibility; }
                set
                {
                    if (newUploadVisibility == value)
                        return;

                    newUploadVisibility = value;
                    RaisePropertyChanged(nameof(NewUploadVisibility));
                }
            }
            #endregion

            #region Implementing INotifyPropertyChanged

            /// <summary>
            /// Reads the field once; there is no handler copy, so the call uses the delegate
            /// current at that moment.
            /// </summary>
            protected void RaisePropertyChanged(string propertyName)
            {
                if (propertyChanged != null)
                    propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

            /// <summary>
            /// Synchronized accessors lock on this instance while the handler list changes.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged
            {
                [MethodImpl(MethodImplOptions.Synchronized)]
                add { propertyChanged += value; }
                [MethodImpl(MethodImplOptions.Synchronized)]
                remove { propertyChanged -= value; }
            }

            #endregion

            #region Delegates for background loading

            /// <summary>
            /// Runs on a pool thread. It reads the project ids on the UI thread through the
            /// Dispatcher, loads the sites of every server, selects a default from the saved export
            /// settings, prefixes site names with their categories, and enables the list. The state
            /// argument must be the Dispatcher.
            /// </summary>
            internal void LoadSites(object sender)
            {
                ((Dispatcher)sender).Invoke(new System.Windows.Forms.MethodInvoker(ReadProjectIds));

                // One loader per account server, in server order, so group index i below matches
                // loader i.
                List<ModelLoader> dataAccesses = new List<ModelLoader>();
                foreach (LoadOptions server in Options.Account.GetServers())
                {
                    dataAccesses.Add(new ModelLoader(Options.ApiToken, server.Url, null));
                }

                SiteGroups = new List<List<SiteInfo>>();
                List<object> list = new List<object>();
                try
                {
                    // A failing server stops the loop: the list gets only the connection message,
                    // and SiteGroups keeps the groups loaded before the failure.
                    foreach (ModelLoader dataAccess in dataAccesses)
                    {
                        SiteGroups.Add(dataAccess.GetSites());
                    }

                    // Several sites add a prompt before them and none adds a not-found message,
                    // while exactly one adds nothing; e.g. three sites give [prompt, s1, s2, s3],
                    // one site gives [s1].
                    List<SiteInfo> allSites = SiteGroups.SelectMany(sites => sites).ToList();
                    if (allSites.Count > 1)
                        list.Add(new MessageItem<string>("You have more than one site in this account - please choose which one to export"));
                    else if (allSites.Count == 0)
                        list.Add(new MessageItem<string>("Not found any sites in your account, please contact support."));

                    list.AddRange(allSites);
                }
                catch (Exception)
                {
                    list.Add(new MessageItem<string>("There is a problem connecting to your $product account, please contact Calbedex Support."));
                }

                // The list is never empty here, since each path above adds a message or at least
                // one site, so list[0] is the default selection.
                object siteSelection = list[0];
                int i = 0;
                bool foundSite = false;
                // Each server is asked for export settings with site and folder 0 until one names
                // a project; the site is matched by id and must belong to that server's group, so
                // the same id on another server is not taken. The i bound skips servers whose
                // groups were not loaded.
                foreach (ModelLoader dataAccess in dataAccesses)
                {
                    if (i < SiteGroups.Count && !foundSite)
                    {
                        ExportSetup exportSetup = null;
                        try
                        {
                            exportSetup = dataAccess.GetExportSettings(0, ProjectUniqueId, ProjectKey, 0);
                        }
                        catch
                        {
                        }
                        // ExportSettings is overwritten on each pass, so it ends as the result of
                        // the last server asked, possibly null.
                        ExportSettings = exportSetup;
                        if (exportSetup != null && exportSetup.GetProjectId() != 0)
                        {
                            foreach (object item in list)
                            {
                                if (item is SiteInfo)
                                {
                                    var site = item as SiteInfo;
                                    if (site.Id == exportSetup.GetProjectId() && SiteGroups[i].Contains(site))
                                    {
                                        siteSelection = site;
                                        foundSite = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    i++;
                }
                foreach (object item in list)
                {
                    SiteInfo currentSite = item as SiteInfo;
                    if (currentSite != null)
                    {
                        StringBuilder str = new StringBuilder();
                        // Descriptions are made distinct before joining, so categories sharing a
                        // description appear once.
                        foreach (string category in currentSite.Categories.Select(a => EnumHelper.GetDescription(a)).Distinct())
                        {
                            if (str.Length > 0)
                            {
                                str.Append(",");
                            }

                            // Category descriptions are relabelled for display and prefixed to the
                            // site name, e.g. categories Site and CyvaNix give "Space,Digital Twin
                            // | name".
                            string categoryName = category.ToString()
                                .Replace(ProjectType.Site.ToString(), "Space")
                                .Replace(ProjectType.CyvaNix.ToString(), "Digital Twin")
                                .Replace(ProjectType.Oas.ToString(), "OAS");

                            str.Append(categoryName);
                        }

                        // A site without categories keeps its name unchanged.
                        if (str.Length > 0)
                        {
                            currentSite.Name = str.ToString() + " | " + currentSite.Name;
                        }
                    }
                }

                // The selection is assigned before the list it belongs to; AccountRestrictions is
                // taken from the settings only when a real site, not a message item, is selected.
                SelectedSite = siteSelection;
                Sites = list;

                if (ExportSettings != null && SelectedSite is SiteInfo)
                {
                    AccountRestrictions = ExportSettings.GetRestrictions();
                }
                SitesEnabled = true;
            }

            /// <summary>
            /// Runs on a pool thread and also directly from the page's FM building handlers. It
            /// selects the site's server, sets FM mode, runs the compatibility check, loads export
            /// settings and buildings, picks a default building and, in FM mode, the FM buildings.
            /// A selected message item clears the restrictions and stops.
            /// </summary>
            internal void LoadBuildings(object sender)
            {
                if (!(SelectedSite is SiteInfo))
                {
                    AccountRestrictions = string.Empty;
                    return;
                }

                SiteInfo currentSite = (SiteInfo)SelectedSite;
                int category;
                // The index of the group holding the site is passed to SelectServer on both
                // Options.Account and AppContext.Account; if no group holds it, neither is called.
                for (category = 0; category < SiteGroups.Count; category++)
                {
                    if (SiteGroups[category].Contains(currentSite))
                    {
                        // set dataAccess as first again
                        Options.Account.SelectServer(category);
                        AppContext.Account.SelectServer(category);
                        break;
                    }
                }

                // Sites with the ProjectType.CyvaNix category switch the options to FM mode,
                // setting the site name, with ids 1344 and 1345 replaced by "original", and the FM
                // site id.
                if (currentSite.Categories.Contains(ProjectType.CyvaNix))
                {
                    IsRevitFM = true;
                    Options.SiteName = currentSite.SiteName;
                    if (currentSite.RevitId == 1344 || currentSite.RevitId == 1345)
                    {
                        Options.SiteName = "original";
                    }
                    Options.RevitSiteId = currentSite.RevitId;
                    Options.FmSiteId = Options.GetFmClient().GetSiteId(Options.RevitSiteId);
                }
                else
                {
                    IsRevitFM = false;
                }

                ModelLoader dataAccess = Options.GetModelLoader();

                // The prompts run on the UI thread through the Dispatcher. Loading stops when the
                // project is incompatible, whatever the answer, or when the deprecation warning
                // was answered Yes; buildings then stay disabled.
                if (!Options.SkipCompatibilityCheck)
                {
                    try
                    {
                        CompatibilityResult context = CompatibilityChecker.Check();
                        bool compatible = context.IsCompatible();
                        bool deprecated = context.Status == CompatibilityStatus.Deprecated;
                        bool alreadyShowed = false;

                        ((Dispatcher)sender).Invoke(new System.Windows.Forms.MethodInvoker(() =>
                        {
                            string messageBoxText = string.Empty;

                            if (!compatible)
                            {
                                messageBoxText += "Check that there is a site ID paired to this Revit Project.\nAlso check that the Revit version being used is supported.";

                                if (System.Windows.MessageBox.Show(messageBoxText, "Revit compatibility & sites", MessageBoxButton.YesNo).Equals(MessageBoxResult.Yes))
                                {
                                    Process.Start(new ProcessStartInfo(Options.Account.GetSalesUrl()) { UseShellExecute = true });
                                }

                                alreadyShowed = true;
                            }

                            // The text is appended, so when both cases apply the deprecation box
                            // also repeats the compatibility text.
                            if (deprecated && !exportWarningShown)
                            {
                                messageBoxText += "Required functionality in one of the sites in account is depreciated. If there are no sites to export to please contact product owner or support.";
                                var result = System.Windows.MessageBox.Show(messageBoxText, "Account update needed", MessageBoxButton.YesNo);
                                exportWarningShown = true;

                                if (result.Equals(MessageBoxResult.Yes))
                                {
                                    Process.Start(new ProcessStartInfo(Options.Account.GetSalesUrl()) { UseShellExecute = true });
                                    alreadyShowed = true;
                                }
                            }
                        }));

                        if (alreadyShowed)
                            return;
                    }
                    catch
                    {
                        // Any exception from the check, including a failed Dispatcher call, shows
                        // this message and stops loading.
                        System.Windows.MessageBox.Show("Revit compatibility is not verified, might cause errors upload or structure of class folders.");
                        return;
                    }
                }


                // The site-level settings, with folder 0; a failure leaves them null.
                ExportSetup ifcsetting = null;
                try
                {
                    ifcsetting = dataAccess.GetExportSettings(currentSite.Id, ProjectUniqueId, ProjectKey, 0);
                }
                catch
                {
                }
                ExportSettings = ifcsetting;
                if (ExportSettings != null)
                    AccountRestrictions = ExportSettings.GetRestrictions();

                BuildingInfo[] buildings;
                try
                {
                    // Any exception sets buildings to null, which selects the connection message
                    // below.
                    buildings = dataAccess.GetBuildings(currentSite.Id).ToArray();
                }
                catch
                {
                    buildings = null;
                }
                List<object> bList = new List<object>();
                if (buildings == null)
                {
                    bList.Add(new MessageItem<string>("There is a problem connecting to your $product account, please contact Calbedex Support."));
                }
                else
                {
                    // Same message rules as for sites: several buildings get a prompt first, none
                    // gets a not-found message, one gets nothing.
                    if (buildings.Length > 1)
                        bList.Add(new MessageItem<string>("More than 1 building found - please select the relevant building for the model:"));
                    else if (buildings.Length == 0)
                        bList.Add(new MessageItem<string>("Did not find any buildings in this account. Please contact support."));

                    bList.AddRange(buildings);
                }

                // bList is never empty, so its first entry is the default, replaced by the
                // building whose id the saved settings name, if listed.
                object buildingSelection = bList[0];
                if (ifcsetting != null && ifcsetting.GetBuildingId() != 0)
                {
                    foreach (object item in bList)
                    {
                        if (item is BuildingInfo)
                        {
                            var building = item as BuildingInfo;
                            if (building.GetId() == ifcsetting.GetBuildingId())
                            {
                                buildingSelection = building;
                                break;
                            }
                        }
                    }
                }

                // The selection is assigned before the list it belongs to, as in LoadSites.
                SelectedBuilding = buildingSelection;
                Buildings = bList;

                // FM buildings are loaded only in FM mode; a failure is logged and leaves the
                // previous FM list and selection in place.
                if (Options.IsRevitFM)
                {
                    try
                    {
                        FmBuildingInfos = Options.GetFmClient().GetBuildings();
                        // Uses MatchesSelectedBuilding, so an FM building without a BIM building
                        // id is never chosen.
                        SelectedFmBuilding = FmBuildingInfos?.FirstOrDefault(MatchesSelectedBuilding);
                    }
                    catch (Exception e)
                    {
                        Logger.Error("While trying to get FM buildings from the server an error has occured.", e);
                    }
                }

                // Enabled last, after every list and selection is in place.
                BuildingsEnabled = true;
            }

            /// <summary>
            /// Next is enabled when the selection is any ModelItem, including the placeholder,
            /// whose null model gives folder 0 in the lookup. A failed lookup sets a restriction
            /// message and clears ExportSettings to null; a successful one replaces the
            /// restrictions with the settings' own.
            /// </summary>
            internal void LoadModelItems(object sender)
            {
                ModelLoader dataAccess = Options.GetModelLoader();
                NextEnabled = SelectedModelItem is ModelItem;
                ExportSource model = NextEnabled ? ((ModelItem)SelectedModelItem).Model : null;
                SiteInfo site = SelectedSite as SiteInfo;
                ExportSetup exportSetup = null;
                try
                {
                    exportSetup = dataAccess.GetExportSettings(site != null ? site.Id : 0, ProjectUniqueId, ProjectKey, model != null ? model.GetId() : 0);
                }
                catch
                {
                    AccountRestrictions = "Could not load export restrictions.";
                }
                ExportSettings = exportSetup;
                if (exportSetup != null)
                    AccountRestrictions = exportSetup.GetRestrictions();
            }

            /// <summary>
            /// Appends the model name after " - " unless it is "None" or empty; e.g. "Plan" with
            /// "Level 1" gives "Plan - Level 1". With replaceExisting, everything from the first "
            /// - " is cut first, so "Plan - Old" with "New" gives "Plan - New".
            /// </summary>
            internal static void SetFileNameWithModel(ModelItem item, bool replaceExisting)
            {
                string separator = " - ";
                if (item.FileName.Contains(separator) & replaceExisting)
                {
                    item.FileName = item.FileName.Substring(0, item.FileName.IndexOf(separator));
                }
                if (item.ModelName != "None" && item.ModelName != string.Empty)
                {
                    item.FileName = item.FileName + separator + item.ModelName;
                }
            }

            /// <summary>
            /// Runs on a pool thread, and stops when a message item rather than a BuildingInfo is
            /// selected. It builds one ModelItem per folder, adds a caption and a placeholder as
            /// needed, picks a default and loads export settings for it.
            /// </summary>
            internal void LoadBuildingModels(object sender)
            {
                if (!(SelectedBuilding is BuildingInfo))
                    return;
                BuildingInfo selectedBuilding = (BuildingInfo)SelectedBuilding;
                ModelLoader dataAccess = Options.GetModelLoader();

                List<ExportSource> folders;
                try
                {
                    folders = dataAccess.GetFolders(selectedBuilding.GetId()).Cast<ExportSource>().ToList();
                }
                catch
                {
                    folders = null;
                }
                // A failure to load the model files also nulls the folder list, so the connection
                // caption is shown even when folders loaded.
                try
                {
                    Options.ModelFiles = dataAccess.GetModelFiles(selectedBuilding.GetId())
                        .ToFileList();
                }
                catch
                {
                    folders = null;
                }

                List<object> lst = new List<object>();

                object selection = null;

                if (folders == null)
                {
                    lst.Add(new CaptionItem<string>("There is a problem connecting to your $product account, please contact Calbedex Support."));
                }
                else
                {
                    // Each folder becomes a ModelItem; a folder without a file name gets "Shared
                    // location not found", and the first such item becomes the default selection.
                    List<ModelItem> folderNames = new List<ModelItem>();

                    foreach (var folder in folders)
                    {
                        ModelItem nameStructure = new ModelItem();
                        nameStructure.Model = folder;
                        nameStructure.FileName = folder.GetFile()?.FileName;
                        nameStructure.ModelName = folder.Name;
                        nameStructure.HasSurroundings = folder.Surroundings;
                        ModelItem item = nameStructure;
                        if (item.FileName == string.Empty || item.FileName == null)
                        {
                            item.FileName = "Shared location not found";
                            if (selection == null)
                                selection = item;
                        }

                        // No replacement here, since the file name has no suffix yet.
                        SetFileNameWithModel(item, false);
                        folderNames.Add(item);
                    }

                    if (folderNames.Count > 0)
                        lst.Add(new CaptionItem<string>("Select the model you want to export:"));

                    // When no folder's stored file name equals the project key, including when
                    // there are no folders, a "Link not shared" placeholder with no model is put
                    // before the folders.
                    if (!folderNames.Any(IsSharedWithProject))
                    {
                        ModelItem dummy = new ModelItem();
                        dummy.FileName = "Link not shared";
                        dummy.ModelName = null;
                        dummy.HasSurroundings = false;
                        dummy.Model = null;
                        lst.Add(dummy);
                    }

                    lst.AddRange(folderNames);
                }

                // lst always has a first entry here: the error caption, the select caption or the
                // placeholder.
                if (selection == null)
                    selection = lst[0];

                // A folder id in the current export settings overrides the default when a listed
                // model has that id.
                if (ExportSettings != null && ExportSettings.GetFolderId() != 0)
                {
                    foreach (object item in lst)
                    {
                        if (item is ModelItem)
                        {
                            ExportSource model = (item as ModelItem).Model;
                            if (model != null && model.GetId() == ExportSettings.GetFolderId())
                            {
                                selection = item;
                                break;
                            }
                        }
                    }
                }

                // The selection is assigned before the list, then export settings are reloaded for
                // it on this same thread.
                SelectedModelItem = selection;
                BuildingModels = lst;
                BuildingModelsEnabled = true;
                LoadModelItems(null);
            }

            /// <summary>
            /// Runs on the context captured by asyncOperation and passes null for sender and
            /// arguments.
            /// </summary>
            private void OnRefreshed(object state)
            {
                if (refreshed != null)
                    refreshed(null, null);
            }

            #endregion

            #region Functionality

            /// <summary>
            /// Reads the open document, so LoadSites runs it on the UI thread through the
            /// Dispatcher before any lookups use the two ids.
            /// </summary>
            private void ReadProjectIds()
            {
                ProjectUniqueId = Options.GetDocument().ProjectInformation.UniqueId.ToString();
                ProjectKey = AppContext.GetProjectKey(Options.GetDocument());
            }

            /// <summary>
            /// Requires an id on the FM building, so unlike the page's matcher two missing ids
            /// never match.
            /// </summary>
            private bool MatchesSelectedBuilding(FmBuildingInfo building)
            {
                return building.BimBuildingBaseId.HasValue && building.BimBuildingBaseId ==
                    (SelectedBuilding as BuildingInfo)?.GetBimBuildingBaseId();
            }

            /// <summary>
            /// A folder counts as shared with this project when its file name equals the project
            /// key; the stored file name is used, as FileName carries the model-name suffix.
            /// </summary>
            private bool IsSharedWithProject(ModelItem item)
            {
                return item.Model?.GetFile()?.FileName == ProjectKey;
            }

            /// <summary>
            /// One entry of the model list: FileName is the display text with any model-name
            /// suffix, and Model is null for the "Link not shared" placeholder.
            /// </summary>
            public class ModelItem
            {
                private string fileName;
                public bool HasSurroundings;
                private string modelName;
                public ExportSource Model;

                public string FileName
                {
                    get { return fileName; }
                    set { fileName = value; }
                }

                public string ModelName
                {
                    get { return modelName; }
                    set { modelName = value; }
                }
            }

            #endregion
        }

    }

}
