/*
 * A wizard page that lets the user choose a site, a building and a model from remote document
 * services, then checks that choice against the open Revit document before advancing. The page
 * owns an UploadViewModel as its DataContext, and the session must be given through Options before
 * any refresh runs. OnLeave and the selection handlers clear the lists that depend on a choice and
 * queue the view model's Refresh methods on the thread pool, handing over the page's Dispatcher
 * where document reads or message boxes are needed. Each refresh preselects an entry using numbers
 * from the report settings the service returns. OnEnter validates the chosen model against the
 * document's views or spatial elements, copies the choice into the shared UploadSession and raises
 * Proceed.
 */
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.RPC;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace App.Assets.Columns
{
    public sealed partial class UploadPage : System.Windows.Controls.UserControl, IWizardPage
    {
        /// <summary>
        /// Public delegate field raised by NewUploadLinkClick, after the new-upload preference has
        /// been stored.
        /// </summary>
        public System.Action NewUploadRequested;

        /// <summary>
        /// The view model and the button handler are only wired outside the designer, so design
        /// mode gets no DataContext and every GetViewModel call there would return null.
        /// </summary>
        public UploadPage()
        {
            this.InitializeComponent();
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                var model = new UploadViewModel();
                this.DataContext = model;
                // NextEnabled changes on the view model reach the wizard through
                // OnNextEnabledChanged, which re-raises them as Completed.
                this.GetViewModel().AddNextEnabledChanged(this.OnNextEnabledChanged);
                this.propertiesButton.Click += this.PropertiesButtonClick;
            }
        }

        /// <summary>
        /// The session lives on the view model, so GetSession and the Options setter read and write
        /// the same object that the refresh methods use.
        /// </summary>
        public UploadSession GetSession() { var model = GetViewModel(); return model.Options; }
        public UploadSession Options { set { var model = GetViewModel(); model.Options = value; } }
        public string Title { get { return StringResolver.Resolve(539583712); } }
        public bool SkipPage { get { return false; } }
        public event VoidCallback Proceed;
        public event EventHandler Completed;
        /// <summary>
        /// Reads the view model flag, which RefreshExportSettings sets to true only while an
        /// UploadItem is selected.
        /// </summary>
        public bool NextEnabled { get { var model = GetViewModel(); return model.NextEnabled; } }
        /// <summary>
        /// Forwards the view model's notification unchanged; the view model posts it through its
        /// AsyncOperation, so it arrives on the context captured when the view model was built.
        /// </summary>
        private void OnNextEnabledChanged(object sender, EventArgs e) { if (this.Completed != null) { this.Completed(sender, e); } }

        /// <summary>
        /// Empties and disables the site list, then reloads sites on a worker thread; the
        /// Dispatcher is passed as the work item state because RefreshSites must read the Revit
        /// document through it.
        /// </summary>
        public void OnLeave()
        {
            var model = GetViewModel();
            model.Sites = new List<object>();
            model.SitesEnabled = false;
            model.NewUploadVisibility = StringResolver.Resolve(539583687);
            System.Threading.ThreadPool.QueueUserWorkItem(model.RefreshSites, this.Dispatcher);
        }

        /// <summary>
        /// Does nothing unless a Proceed handler is attached. Otherwise it reads the current site,
        /// building and model, runs a series of checks that each end with a message and an early
        /// return, and only when all pass fills the session and raises Proceed.
        /// </summary>
        public void OnEnter()
        {
            if (this.Proceed != null)
            {
                var model = GetViewModel();
                var site = (ProjectBase)model.SelectedSite;
                int siteId = site.Id;
                string projectName = site.ProjectName;
                int projectId = site.ProjectId;
                // The selected building is cast to Metadata2, whose major value serves as the
                // building id for service calls and whose minor value is the base id stored in the
                // session.
                int buildingId = ((Metadata2)model.SelectedBuilding).GetMajor();
                int buildingBaseId = ((Metadata2)model.SelectedBuilding).GetMinor();
                var item = (UploadViewModel.UploadItem)model.SelectedModelItem;
                // An UploadItem without Settings is the entry for a new model, so it gets model
                // number 0 and no host id.
                int modelNumber = item.Settings != null ? item.Settings.GetNumber() : 0;
                string hostId = item.Settings != null && item.Settings.GetLayout() != null ? item.Settings.GetLayout().GetTitle() : null;
                // A model already tied to another project's unique id is rejected; a new model
                // (null host id) always passes this check.
                if (hostId != null && hostId != model.ProjectUniqueId)
                {
                    System.Windows.MessageBox.Show(StringResolver.Resolve(539583545));
                    return;
                }

                DocumentService service = model.Options.CreateUploadRequest();
                PluginMetadataView uploadInfo = service.GetUploadInfo(siteId, buildingId, modelNumber, model.ProjectUniqueId, model.DocumentFileName);
                // A null upload info stops the step with the same resource message that OnEnter
                // also uses for unexpected failures of the CAD settings call.
                if (uploadInfo == null)
                {
                    System.Windows.MessageBox.Show(StringResolver.Resolve(539589539));
                    return;
                }
                string itemId = uploadInfo.GetItemId();
                // A blank or whitespace-only item id is treated like a missing one, so the key
                // below falls back to a fresh GUID.
                if (itemId != null && itemId.Trim() == String.Empty)
                    itemId = null;

                // The key is used twice: its UTF-8 bytes salt the hashes compared with the
                // server's view and element ids, and it is stored as session.sessionToken just
                // before Proceed.
                string key = itemId ?? Guid.NewGuid().ToString();
                bool found = false;
                byte[] salt = Encoding.UTF8.GetBytes(key);
                UploadSelection selection = service.GetUploadSelection(buildingId, modelNumber);
                string viewId = null;
                // When the project layout carries an author value, the part kept by
                // TrimAfterMarker becomes the view id to look for, and the full value is also
                // parsed as the session manifest.
                if (selection.GetProject()?.GetLayout()?.GetAuthor() != null)
                {
                    viewId = SheetSettingsView.TrimAfterMarker(selection.GetProject().GetLayout().GetAuthor());
                    GetSession().ParseManifest(selection.GetProject().GetLayout().GetAuthor());
                }

                // Because && binds tighter than ||, the warnings are only tested when they are not
                // null. If the selection holds no files, folders or warnings, nothing has to match
                // and found is set true.
                if (CollectionHelpers.HasItems(selection.GetFiles()) || CollectionHelpers.HasItems(selection.GetFolders()) || selection.GetWarnings() != null && CollectionHelpers.HasItems(selection.GetWarnings()))
                {
                    // First check: a non-template 3D view whose UniqueId, raw or salted-hashed
                    // with the key, equals the view id from the layout.
                    if (!string.IsNullOrWhiteSpace(viewId))
                    {
                        foreach (View view in RevitElementHelpers.GetNonTemplate3DViews(GetSession().GetDocument()))
                        {
                            if (RevitElementHelpers.ComputeSaltedHash(view.UniqueId, salt) == viewId || view.UniqueId == viewId)
                            {
                                found = true;
                                break;
                            }
                        }
                    }
                    // Second check, when the view id did not match: file and folder titles are
                    // compared with every view, or, when there are no files or folders, warning
                    // descriptions are compared with every SpatialElement. Either comparison
                    // accepts the raw UniqueId or its salted hash.
                    if (!found)
                    {
                        if (CollectionHelpers.HasItems(selection.GetFiles()) || CollectionHelpers.HasItems(selection.GetFolders()))
                        {
                            string[] viewNames = selection.GetFiles().Concat(selection.GetFolders()).Select(file => file.GetTitle()).ToArray();
                            foreach (View view in RevitElementHelpers.GetViews(GetSession().GetDocument(), true, true))
                            {
                                string hash = RevitElementHelpers.ComputeSaltedHash(view.UniqueId, salt);
                                if (viewNames.Contains(hash) || viewNames.Contains(view.UniqueId))
                                {
                                    found = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            IEnumerable<string> descriptions = selection.GetWarnings().Select(warning => warning.GetDescription());
                            found = new FilteredElementCollector(GetSession().GetDocument()).OfClass(typeof(SpatialElement)).Any(element =>
                                descriptions.Contains(RevitElementHelpers.ComputeSaltedHash(element.UniqueId, salt)) || descriptions.Contains(element.UniqueId));
                        }
                    }
                }
                else
                {
                    found = true;
                }

                // No match means the document does not hold the views or rooms this model was
                // exported from, so the user is told and the page does not advance.
                if (!found)
                {
                    System.Windows.MessageBox.Show(StringResolver.Resolve(539589629));
                    return;
                }
                // A No answer to the server-supplied confirmation aborts without any message.
                if (uploadInfo.RequiresConfirmation() && System.Windows.MessageBox.Show(uploadInfo.GetConfirmationMessage(), uploadInfo.Title, MessageBoxButton.YesNo) == MessageBoxResult.No)
                {
                    return;
                }

                // From here on the selection is copied into the session fields; OnEnter has
                // already returned before this point if any check failed.
                var session = GetSession();
                session.uploadedCount = siteId;
                session.modelName = projectName;
                session.totalCount = projectId;
                session.retryCount = buildingId;
                session.maxRetries = buildingBaseId;
                session.chunkIndex = modelNumber;
                session.fileName = itemId;
                session.filePath = hostId;
                session.errorMessage = item.ModelName;
                session.isCancelled = item.Surroundings;
                // When the item's Surroundings flag (now in isCancelled) is set, the session is
                // forced to auto-create folders, exclude sheets and views, and start with empty
                // pending and item change lists.
                if (session.isCancelled)
                {
                    session.autoCreateFolders = true;
                    session.includeSheets = false;
                    session.includeViews = false;
                    session.pendingChanges = new List<UploadSession.ExportItem>();
                    session.itemChanges = new List<UploadSession.ExportItem>();
                }

                // Only the non-published path validates the project against the signed-in account,
                // and any exception from that call cancels the step.
                if (CyneLinExport.UserAccount != null && !session.isPublished)
                {
                    try
                    {
                        CyneLinExport.UserAccount.ValidateProject(projectId);
                    }
                    catch (System.Exception)
                    {
                        System.Windows.MessageBox.Show(StringResolver.Resolve(539589274));
                        return;
                    }
                }

                // The published path computes the project code from the session's model URL;
                // otherwise CAD settings are fetched only when a refresh token is present, and
                // skipped silently when it is blank.
                string refreshToken = CyneLinExport.GetRefreshToken();
                if (session.isPublished)
                {
                    // These two project ids swap the model name for a fixed resource string.
                    // RefreshBuildings makes the same swap when it tests ProjectId.
                    if (projectId == 1344 || projectId == 1345)
                    {
                        session.modelName = StringResolver.Resolve(539583876);
                    }
                    session.projectCode = session.BuildModelUrl().GetProjectCode(session.totalCount);
                }
                else if (!string.IsNullOrWhiteSpace(refreshToken))
                {
                    try
                    {
                        var client = new XmlValueValidator(session.projectId, default(EntityId), refreshToken, CADProgramEnum.Revit);
                        session.boxCadSettings = client.GetCadSettings(projectId, modelNumber);
                    }
                    catch (System.Exception ex)
                    {
                        // Every failure ends the step. A value error first shows its own text, a
                        // missing-element error then shows its own resource message, and every
                        // other error shows the general message.
                        if (ex is XmlValueValidator.ElementValueException)
                        {
                            System.Windows.MessageBox.Show(ex.Message);
                        }

                        if (ex is XmlValueValidator.MissingElementException)
                        {
                            System.Windows.MessageBox.Show(StringResolver.Resolve(539611284));
                        }
                        else
                        {
                            System.Windows.MessageBox.Show(StringResolver.Resolve(539589539));
                        }
                        return;
                    }
                }

                // Proceed is raised only after the session carries the same key that salted the
                // hashes above.
                session.sessionToken = key;
                this.Proceed();
            }
        }

        /// <summary>
        /// Casts the DataContext; it is null in design mode, where the constructor assigns no view
        /// model.
        /// </summary>
        public UploadViewModel GetViewModel() { object dataContext = this.DataContext; return (UploadViewModel)dataContext; }
        public void SetViewModel(UploadViewModel model) { this.DataContext = model; }
        /// <summary>
        /// A new site invalidates everything below it, so buildings, FM buildings and models are
        /// cleared and Next is disabled before RefreshBuildings runs on a worker thread with the
        /// Dispatcher as state.
        /// </summary>
        private void SiteSelectionChanged(object sender, SelectionChangedEventArgs e) { var model = GetViewModel(); model.Buildings = new List<object>(); model.FmBuildingInfos = new List<FmBuildingInfo>(); model.BuildingsEnabled = false; model.BuildingModels = new List<object>(); model.BuildingModelsEnabled = false; model.NextEnabled = false; System.Threading.ThreadPool.QueueUserWorkItem(model.RefreshBuildings, this.Dispatcher); }
        /// <summary>
        /// A new building clears only the model list and disables Next, then reloads models on a
        /// worker thread; no dispatcher is passed because RefreshBuildingModels does not use its
        /// state.
        /// </summary>
        private void BuildingSelectionChanged(object sender, SelectionChangedEventArgs e) { var model = GetViewModel(); model.BuildingModels = new List<object>(); model.BuildingModelsEnabled = false; model.NextEnabled = false; System.Threading.ThreadPool.QueueUserWorkItem(model.RefreshBuildingModels); }
        /// <summary>
        /// An FM building without a BIM base id is first added through the model URL, and buildings
        /// are reloaded synchronously on this thread so the new building can be found. The first
        /// Metadata2 whose minor value equals the FM building's base id becomes the selected
        /// building, and its models are then reloaded.
        /// </summary>
        private void FmBuildingSelectionChanged(object sender, SelectionChangedEventArgs e) { if (GetViewModel().SelectedFmBuilding != null) { if (!GetViewModel().SelectedFmBuilding.BimBuildingBaseId.HasValue) { GetSession().BuildModelUrl().AddBuilding(GetViewModel().SelectedFmBuilding.MasterId); GetViewModel().RefreshBuildings(this.Dispatcher); } GetViewModel().SelectedBuilding = GetViewModel().Buildings.Where(building => building is Metadata2).FirstOrDefault(IsSelectedFmBuilding); BuildingSelectionChanged(null, null); } }
        /// <summary>
        /// Ignores selection events that add nothing, such as a list being cleared, so settings are
        /// only refreshed for a real choice.
        /// </summary>
        private void ModelSelectionChanged(object sender, SelectionChangedEventArgs e) { if (e.AddedItems.Count <= 0) return; System.Threading.ThreadPool.QueueUserWorkItem(GetViewModel().RefreshExportSettings); }
        /// <summary>
        /// Opens the help target given by the resource string through the shell, so the system's
        /// default handler takes it.
        /// </summary>
        private void HelpLinkClick(object sender, RoutedEventArgs e) { var ps = new ProcessStartInfo(StringResolver.Resolve(539585349)); ps.UseShellExecute = true; Process.Start(ps); }
        /// <summary>
        /// The preference is written to the user config before the delegate runs, so the handler
        /// already sees the new upload setting.
        /// </summary>
        private void NewUploadLinkClick(object sender, RoutedEventArgs e) { UserConfig.SetProperty<bool>(config => config.UseNewUpload, true); NewUploadRequested?.Invoke(); }
        /// <summary>
        /// Lets the user pick an FM building in a dialog and then mirrors that choice into both the
        /// FM building and building selections.
        /// </summary>
        private void SelectBuildingClick(object sender, RoutedEventArgs e)
        {
            var pickerWindow = new BuildingPickerWindow(GetViewModel().FmBuildingInfos);
            // The dialog is shown modally, so ChosenBuilding is read only after the user has
            // closed it.
            DialogHost.GetInstance().ShowDialog(pickerWindow, null, null);

            if (pickerWindow.ChosenBuilding != null)
            {
                // A chosen building without a BIM base id is added through the model URL, and the
                // building list is reloaded so it can be matched below.
                if (!pickerWindow.ChosenBuilding.BimBuildingBaseId.HasValue)
                {
                    GetSession().BuildModelUrl().AddBuilding(pickerWindow.ChosenBuilding.MasterId);
                    GetViewModel().RefreshBuildings(this.Dispatcher);
                }
                GetViewModel().SelectedFmBuilding = GetViewModel().FmBuildingInfos.FirstOrDefault(building => building.MasterId == pickerWindow.ChosenBuilding.MasterId);
                // The building is matched by comparing Metadata2.GetMinor with the FM building's
                // base id; with no match SelectedBuilding becomes null.
                GetViewModel().SelectedBuilding = GetViewModel().Buildings.Where(building => building is Metadata2).FirstOrDefault(building => (building as Metadata2)?.GetMinor() == GetViewModel().SelectedFmBuilding.BimBuildingBaseId);
            }
        }

        /// <summary>
        /// Opens the model properties dialog for the selected model and writes the edited name and
        /// Surroundings flag back to the item.
        /// </summary>
        private void PropertiesButtonClick(object sender, RoutedEventArgs e)
        {
            // Walks up the visual tree to the hosting Window so it can serve as the dialog owner;
            // if none is found the owner passed is null.
            DependencyObject parent = this;
            while (parent != null && !(parent is Window))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            int? buildingId = ((Metadata2)GetViewModel().SelectedBuilding).GetMajor();
            var item = GetViewModel().SelectedModelItem as UploadViewModel.UploadItem;

            // hasFiles asks the service whether this model already has files in its upload
            // selection; any failure of that call leaves it false.
            bool hasFiles = false;
            ModelPropertiesDialog dialog;
            if (item != null && buildingId.HasValue)
            {
                try
                {
                    hasFiles = GetSession().CreateUploadRequest().GetUploadSelection(buildingId.Value, item.Settings.GetNumber()).GetFiles().Count > 0;
                }
                catch
                {
                }
                dialog = new ModelPropertiesDialog(parent as Window, item.ModelName, item.Surroundings, hasFiles);
            }
            else
            {
                // Without a selected UploadItem the dialog starts with an empty name and
                // Surroundings off.
                dialog = new ModelPropertiesDialog(parent as Window, string.Empty, false, hasFiles);
            }

            DialogHost.GetInstance().ShowDialog(dialog, null, null);
            if (item != null)
            {
                // Only a confirmed dialog copies the dialog values back, and the file name
                // suffix is rebuilt from the new model name.
                if (dialog.DialogResult == true)
                {
                    item.ModelName = dialog.ModelName;
                    item.Surroundings = dialog.Surroundings;
                    UploadViewModel.UpdateFileName(item, true);
                }
            }
            else
            {
                // With no item to update, the building's model list is reloaded instead.
                BuildingSelectionChanged(this, null);
            }
        }

        /// <summary>
        /// Used as the FirstOrDefault predicate in FmBuildingSelectionChanged: it compares the
        /// building's minor value with the selected FM building's base id as nullable ints. A
        /// non-Metadata2 value gives null, so it matches only when no FM building is selected or
        /// that building has no base id.
        /// </summary>
        private bool IsSelectedFmBuilding(object building)
        {
            var buildingBaseId = (building as Metadata2)?.GetMinor();
            var selected = this.GetViewModel().SelectedFmBuilding;
            var selectedBaseId = selected == null ? (int?)null : selected.BimBuildingBaseId;
            return buildingBaseId == selectedBaseId;
        }

        /// <summary>
        /// Holds the lists, selections and enabled flags bound by the page. Every setter returns
        /// early on an unchanged value (reference equality for lists) and raises PropertyChanged
        /// with a resource-provided property name. The Refresh methods run on worker threads and
        /// replace whole lists rather than editing them.
        /// </summary>
        public class UploadViewModel : INotifyPropertyChanged
        {
            private UploadSession options;
            /// <summary>
            /// ProjectUniqueId and DocumentFileName are filled by RefreshSites through the
            /// dispatcher, and later refreshes and OnEnter pass them to the service.
            /// </summary>
            public string ProjectUniqueId;
            public string DocumentFileName;
            /// <summary>
            /// One list of sites per layout of the session credentials, in the same order, so an
            /// index into SiteGroups also selects the matching layout.
            /// </summary>
            public List<List<ProjectBase>> SiteGroups;
            private List<object> sites = new List<object>();
            private object selectedSite;
            private List<object> buildings = new List<object>();
            private object selectedBuilding;
            private List<FmBuildingInfo> fmBuildingInfos;
            private FmBuildingInfo selectedFmBuilding;
            private List<object> buildingModels = new List<object>();
            private object selectedModelItem;
            private bool sitesEnabled;
            private bool buildingsEnabled;
            private bool buildingModelsEnabled;
            private bool nextEnabled;
            private string accountRestrictions;
            private string message;
            private string newUploadVisibility;
            private EventHandler nextEnabledChanged;
            /// <summary>
            /// Public flag set once the deprecation prompt has been shown, so RefreshBuildings
            /// shows that prompt at most once per view model.
            /// </summary>
            public bool DeprecationShown;
            private ReportSettings exportSettings;
            /// <summary>
            /// Created when the view model is constructed, so it captures the synchronization
            /// context of the constructing thread, the page's UI thread when built by the page.
            /// Posts made from worker threads run there.
            /// </summary>
            private readonly AsyncOperation asyncOperation = AsyncOperationManager.CreateOperation(null);

            public event PropertyChangedEventHandler PropertyChanged;

            public UploadSession Options
            {
                get { return options; }
                set { options = value; }
            }

            /// <summary>
            /// The wizard page subscribes here instead of to an event; handlers are called by
            /// RaiseNextEnabledChanged.
            /// </summary>
            public void AddNextEnabledChanged(EventHandler handler)
            {
                nextEnabledChanged += handler;
            }

            public void RemoveNextEnabledChanged(EventHandler handler)
            {
                nextEnabledChanged -= handler;
            }

            public List<object> Sites
            {
                get { return sites; }
                set
                {
                    if (sites == value) return;
                    sites = value;
                    OnPropertyChanged(StringResolver.Resolve(539582543));
                }
            }

            public string AccountRestrictions
            {
                get { return accountRestrictions; }
                set
                {
                    if (accountRestrictions == value) return;
                    accountRestrictions = value;
                    OnPropertyChanged(StringResolver.Resolve(539582531));
                }
            }

            public List<object> Buildings
            {
                get { return buildings; }
                set
                {
                    if (buildings == value) return;
                    buildings = value;
                    OnPropertyChanged(StringResolver.Resolve(539584425));
                }
            }

            public List<FmBuildingInfo> FmBuildingInfos
            {
                get { return fmBuildingInfos; }
                set
                {
                    if (fmBuildingInfos == value) return;
                    fmBuildingInfos = value;
                    OnPropertyChanged(StringResolver.Resolve(539584409));
                }
            }

            public List<object> BuildingModels
            {
                get { return buildingModels; }
                set
                {
                    if (buildingModels == value) return;
                    buildingModels = value;
                    OnPropertyChanged(StringResolver.Resolve(539584387));
                }
            }

            public bool SitesEnabled
            {
                get { return sitesEnabled; }
                set
                {
                    if (sitesEnabled == value) return;
                    sitesEnabled = value;
                    OnPropertyChanged(StringResolver.Resolve(539584494));
                }
            }

            public bool BuildingsEnabled
            {
                get { return buildingsEnabled; }
                set
                {
                    if (buildingsEnabled == value) return;
                    buildingsEnabled = value;
                    OnPropertyChanged(StringResolver.Resolve(539584475));
                }
            }

            /// <summary>
            /// Also raises a second property name, so bindings that depend on the models being
            /// enabled are refreshed as well.
            /// </summary>
            public bool BuildingModelsEnabled
            {
                get { return buildingModelsEnabled; }
                set
                {
                    if (buildingModelsEnabled == value) return;
                    buildingModelsEnabled = value;
                    OnPropertyChanged(StringResolver.Resolve(539584452));
                    OnPropertyChanged(StringResolver.Resolve(539584296));
                }
            }

            /// <summary>
            /// Stored directly on Options.isPublished, so Options must be assigned before this
            /// property is read or set.
            /// </summary>
            public bool IsRevitFM
            {
                get { return Options.isPublished; }
                set
                {
                    if (Options.isPublished == value) return;
                    Options.isPublished = value;
                    OnPropertyChanged(StringResolver.Resolve(539584270));
                }
            }

            public ReportSettings ExportSettings
            {
                get { return exportSettings; }
                set
                {
                    if (exportSettings == value) return;
                    exportSettings = value;
                    OnPropertyChanged(StringResolver.Resolve(539584382));
                }
            }

            /// <summary>
            /// Besides the two PropertyChanged notifications, the change is posted to the captured
            /// context, so the page hears about it even when the setter runs on a worker thread.
            /// </summary>
            public bool NextEnabled
            {
                get { return nextEnabled; }
                set
                {
                    if (nextEnabled == value) return;
                    nextEnabled = value;
                    OnPropertyChanged(StringResolver.Resolve(539584361));
                    OnPropertyChanged(StringResolver.Resolve(539586394));
                    asyncOperation.Post(RaiseNextEnabledChanged, null);
                }
            }

            public object SelectedSite
            {
                get { return selectedSite; }
                set
                {
                    if (selectedSite == value) return;
                    selectedSite = value;
                    OnPropertyChanged(StringResolver.Resolve(539584349));
                }
            }

            public object SelectedBuilding
            {
                get { return selectedBuilding; }
                set
                {
                    if (selectedBuilding == value) return;
                    selectedBuilding = value;
                    OnPropertyChanged(StringResolver.Resolve(539584330));
                }
            }

            public FmBuildingInfo SelectedFmBuilding
            {
                get { return selectedFmBuilding; }
                set
                {
                    if (selectedFmBuilding == value) return;
                    selectedFmBuilding = value;
                    OnPropertyChanged(StringResolver.Resolve(539584179));
                }
            }

            /// <summary>
            /// Raises two names so that a second binding tied to the selected model refreshes with
            /// it.
            /// </summary>
            public object SelectedModelItem
            {
                get { return selectedModelItem; }
                set
                {
                    if (selectedModelItem == value) return;
                    selectedModelItem = value;
                    OnPropertyChanged(StringResolver.Resolve(539584154));
                    OnPropertyChanged(StringResolver.Resolve(539584130));
                }
            }

            public string Message
            {
                get { return message; }
                set
                {
                    if (message == value) return;
                    message = value;
                    OnPropertyChanged(StringResolver.Resolve(539584240));
                }
            }

            public string NewUploadVisibility
            {
                get { return newUploadVisibility; }
                set
                {
                    if (newUploadVisibility == value) return;
                    newUploadVisibility = value;
                    OnPropertyChanged(StringResolver.Resolve(539584226));
                }
            }

            protected void OnPropertyChanged(string propertyName)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }

            /// <summary>
            /// Runs on a worker thread with the page's Dispatcher as state. Document values are
            /// read through Dispatcher.Invoke, then each service is asked for its sites, a site is
            /// preselected and the names are prefixed before the lists are published.
            /// </summary>
            internal void RefreshSites(object dispatcher)
            {
                ((Dispatcher)dispatcher).Invoke(new System.Windows.Forms.MethodInvoker(() =>
                {
                    ProjectUniqueId = Options.GetDocument().ProjectInformation.UniqueId.ToString();
                    DocumentFileName = CyneLinExport.GetDocumentFileName(Options.GetDocument());
                }));

                var services = new List<DocumentService>();
                // One DocumentService per credential layout, each built from the session project
                // id and the layout code.
                foreach (ExportLayout layout in Options.credentials.GetLayouts())
                {
                    services.Add(new DocumentService(Options.projectId, layout.Code, default(TimeSpan?)));
                }

                SiteGroups = new List<List<ProjectBase>>();
                var items = new List<object>();
                try
                {
                    foreach (DocumentService service in services)
                    {
                        SiteGroups.Add(service.GetSites());
                    }
                    List<ProjectBase> allSites = SiteGroups.SelectMany(group => group).ToList();
                    // A leading placeholder entry is added when there is a choice to make or
                    // nothing to choose. Example: three sites give [placeholder, s1, s2, s3] with
                    // the placeholder selected by default, one site gives [s1], and no sites give
                    // a single notice.
                    if (allSites.Count > 1)
                    {
                        items.Add(new ValueHolder<string>(StringResolver.Resolve(539584200)));
                    }
                    else if (allSites.Count == 0)
                    {
                        items.Add(new ValueHolder<string>(StringResolver.Resolve(539584052)));
                    }
                    items.AddRange(allSites);
                }
                catch (Exception)
                {
                    items.Add(new ValueHolder<string>(StringResolver.Resolve(539584014)));
                }

                // items always holds at least one entry here, so items[0] is the default
                // selection.
                object selected = items[0];
                int index = 0;
                bool found = false;
                foreach (DocumentService service in services)
                {
                    // For each service that returned a group, and until a match is found, its
                    // report settings are queried for site 0. A nonzero GetMaxRows value names the
                    // site to preselect, but only if that site belongs to this service's group.
                    if (index < SiteGroups.Count && !found)
                    {
                        ReportSettings settings = null;
                        try
                        {
                            settings = service.GetReportSettings(0, ProjectUniqueId, DocumentFileName, 0);
                        }
                        catch
                        {
                        }
                        // ExportSettings is overwritten on each query, so it ends up as the
                        // settings of the last service queried.
                        ExportSettings = settings;
                        if (settings != null && settings.GetMaxRows() != 0)
                        {
                            foreach (object entry in items)
                            {
                                if (entry is ProjectBase)
                                {
                                    var site = entry as ProjectBase;
                                    if (site.Id == settings.GetMaxRows() && SiteGroups[index].Contains(site))
                                    {
                                        selected = site;
                                        found = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    index++;
                }

                // Each site's name gets a prefix made of its distinct application descriptions,
                // joined and rewritten with resource strings; a site with no applications keeps
                // its name unchanged.
                foreach (object entry in items)
                {
                    var site = entry as ProjectBase;
                    if (site != null)
                    {
                        var prefix = new StringBuilder();
                        foreach (string kind in site.Applications.Select(application => EnumExtensions.GetDescription(application)).Distinct())
                        {
                            if (prefix.Length > 0)
                            {
                                prefix.Append(StringResolver.Resolve(539609530));
                            }
                            string text = kind.ToString().Replace(StringResolver.Resolve(539584112), StringResolver.Resolve(539584098)).Replace(StringResolver.Resolve(539584080), StringResolver.Resolve(539584066)).Replace(StringResolver.Resolve(539583918), StringResolver.Resolve(539583899));
                            prefix.Append(text);
                        }
                        if (prefix.Length > 0)
                        {
                            site.Name = prefix.ToString() + StringResolver.Resolve(539601613) + site.Name;
                        }
                    }
                }

                // The selection is set before the list itself is replaced, and SitesEnabled is set
                // last.
                SelectedSite = selected;
                Sites = items;
                if (ExportSettings != null && SelectedSite is ProjectBase)
                {
                    AccountRestrictions = ExportSettings.GetHeader();
                }
                SitesEnabled = true;
            }

            /// <summary>
            /// Loads the buildings of the selected site on a worker thread with the page's
            /// Dispatcher as state. A non-ProjectBase selection, which means a placeholder, only
            /// clears the restrictions text and leaves buildings disabled.
            /// </summary>
            internal void RefreshBuildings(object dispatcher)
            {
                if (!(SelectedSite is ProjectBase))
                {
                    AccountRestrictions = string.Empty;
                    return;
                }
                var site = (ProjectBase)SelectedSite;
                // Selects, in both the credentials and the API session, the layout whose service
                // returned this site, so the upload request created below targets that layout.
                for (int i = 0; i < SiteGroups.Count; i++)
                {
                    if (SiteGroups[i].Contains(site))
                    {
                        Options.credentials.SelectIndex(i);
                        CyneLinExport.ApiSession.SelectIndex(i);
                        break;
                    }
                }

                // Sites offering the CyvaNix application switch the session to published mode and
                // set its model name, project id and project code from the site.
                if (site.Applications.Contains(ApplicationKind.CyvaNix))
                {
                    IsRevitFM = true;
                    Options.modelName = site.ProjectName;
                    if (site.ProjectId == 1344 || site.ProjectId == 1345)
                    {
                        Options.modelName = StringResolver.Resolve(539583876);
                    }
                    Options.totalCount = site.ProjectId;
                    Options.projectCode = Options.BuildModelUrl().GetProjectCode(Options.totalCount);
                }
                else
                {
                    IsRevitFM = false;
                }

                DocumentService service = Options.CreateUploadRequest();
                // The service status check runs only while the session is not dirty. An
                // unsupported status always ends the refresh, after optionally opening the
                // download URL. The deprecation notice is shown once and ends the refresh only
                // when the user chooses to download.
                if (!Options.isDirty)
                {
                    try
                    {
                        ExportServiceInfo status = ProcessLauncher.GetCurrentStatus();
                        bool isSupported = status.IsSupported();
                        bool isDeprecated = status.Status == ServiceStatus.Deprecated;
                        // cancelled is written inside the dispatcher callback; Dispatcher.Invoke
                        // waits for it, so the value is read only after the callback has finished.
                        bool cancelled = false;
                        ((Dispatcher)dispatcher).Invoke(new System.Windows.Forms.MethodInvoker(() =>
                        {
                            string text = string.Empty;
                            if (!isSupported)
                            {
                                text += StringResolver.Resolve(539582640);
                                if (MessageBox.Show(text, StringResolver.Resolve(539612933), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                                {
                                    Process.Start(new ProcessStartInfo(Options.credentials.GetDownloadUrl()) { UseShellExecute = true });
                                }
                                cancelled = true;
                            }
                            // The deprecation text is appended to any unsupported text already
                            // built, so when both apply the second box repeats the first message.
                            if (isDeprecated && !DeprecationShown)
                            {
                                text += StringResolver.Resolve(539582514);
                                MessageBoxResult result = MessageBox.Show(text, StringResolver.Resolve(539613140), MessageBoxButton.YesNo);
                                DeprecationShown = true;
                                if (result == MessageBoxResult.Yes)
                                {
                                    Process.Start(new ProcessStartInfo(Options.credentials.GetDownloadUrl()) { UseShellExecute = true });
                                    cancelled = true;
                                }
                            }
                        }));
                        if (cancelled)
                        {
                            return;
                        }
                    }
                    catch
                    {
                        MessageBox.Show(StringResolver.Resolve(539583950));
                        return;
                    }
                }

                // Settings for this site are optional: a failure leaves ExportSettings null and
                // keeps the previous restrictions text.
                ReportSettings settings = null;
                try
                {
                    settings = service.GetReportSettings(site.Id, ProjectUniqueId, DocumentFileName, 0);
                }
                catch
                {
                }
                ExportSettings = settings;
                if (ExportSettings != null)
                {
                    AccountRestrictions = ExportSettings.GetHeader();
                }

                Metadata2[] foundBuildings;
                try
                {
                    foundBuildings = service.GetBuildings(site.Id).ToArray();
                }
                catch
                {
                    foundBuildings = null;
                }

                var items = new List<object>();
                // A failed building query gives a single error notice; otherwise a placeholder is
                // added on the same rules as for sites, before the buildings themselves.
                if (foundBuildings == null)
                {
                    items.Add(new ValueHolder<string>(StringResolver.Resolve(539584014)));
                }
                else
                {
                    if (foundBuildings.Length > 1)
                    {
                        items.Add(new ValueHolder<string>(StringResolver.Resolve(539583780)));
                    }
                    else if (foundBuildings.Length == 0)
                    {
                        items.Add(new ValueHolder<string>(StringResolver.Resolve(539583756)));
                    }
                    items.AddRange(foundBuildings);
                }

                object selected = items[0];
                // A nonzero GetPageSize value is the major id of the building to preselect;
                // without a match the first entry stays selected.
                if (settings != null && settings.GetPageSize() != 0)
                {
                    foreach (object entry in items)
                    {
                        if (entry is Metadata2)
                        {
                            var building = entry as Metadata2;
                            if (building.GetMajor() == settings.GetPageSize())
                            {
                                selected = building;
                                break;
                            }
                        }
                    }
                }
                SelectedBuilding = selected;
                Buildings = items;

                // In published mode the FM building list is loaded and the entry tied to the
                // selected building is preselected; failures are only logged, so the refresh still
                // finishes.
                if (Options.isPublished)
                {
                    try
                    {
                        FmBuildingInfos = Options.BuildModelUrl().GetFmBuildingInfos();
                        List<FmBuildingInfo> infos = FmBuildingInfos;
                        SelectedFmBuilding = infos == null ? null : infos.FirstOrDefault(MatchesSelectedBuilding);
                    }
                    catch (Exception ex)
                    {
                        FileLogger.Error(StringResolver.Resolve(539583842), ex);
                    }
                }
                // Only a refresh that reached this point enables the building list.
                BuildingsEnabled = true;
            }

            /// <summary>
            /// Called on a worker thread after a model change and at the end of
            /// RefreshBuildingModels. Next is enabled exactly when the selection is an UploadItem
            /// rather than a notice entry, and settings are fetched for the current site and model.
            /// </summary>
            internal void RefreshExportSettings(object state)
            {
                DocumentService service = Options.CreateUploadRequest();
                NextEnabled = SelectedModelItem is UploadItem;
                ViewExportSettings modelSettings = NextEnabled ? ((UploadItem)SelectedModelItem).Settings : null;
                var site = SelectedSite as ProjectBase;
                ReportSettings settings = null;
                try
                {
                    // Missing parts fall back to 0: no ProjectBase site gives site id 0, and a
                    // notice entry or a new-model item gives model number 0.
                    settings = service.GetReportSettings(site != null ? site.Id : 0, ProjectUniqueId, DocumentFileName, modelSettings != null ? modelSettings.GetNumber() : 0);
                }
                catch
                {
                    // A failed query shows a resource message as the restrictions text, and
                    // ExportSettings below becomes null.
                    AccountRestrictions = StringResolver.Resolve(539583647);
                }
                ExportSettings = settings;
                if (settings != null)
                {
                    AccountRestrictions = settings.GetHeader();
                }
            }

            /// <summary>
            /// Appends the model name to the item's file name after a resource separator. With
            /// stripModelName set, any earlier suffix is removed first. Example: file "a" +
            /// separator + "old" with model name "new" becomes "a" + separator + "new". An empty
            /// model name, or one equal to a resource value, adds no suffix.
            /// </summary>
            internal static void UpdateFileName(UploadItem item, bool stripModelName)
            {
                string separator = StringResolver.Resolve(539609112);
                if (item.FileName.Contains(separator) & stripModelName)
                {
                    item.FileName = item.FileName.Substring(0, item.FileName.IndexOf(separator));
                }
                if (item.ModelName != StringResolver.Resolve(539583616) && item.ModelName != string.Empty)
                {
                    item.FileName = item.FileName + separator + item.ModelName;
                }
            }

            /// <summary>
            /// Loads the models of the selected building on a worker thread and preselects one. A
            /// non-Metadata2 selection (a placeholder) returns early, leaving the model list empty
            /// and disabled.
            /// </summary>
            internal void RefreshBuildingModels(object state)
            {
                if (!(SelectedBuilding is Metadata2))
                {
                    return;
                }
                var building = (Metadata2)SelectedBuilding;
                DocumentService service = Options.CreateUploadRequest();
                List<ViewExportSettings> models;
                try
                {
                    models = service.GetModels(building.GetMajor()).Cast<ViewExportSettings>().ToList();
                }
                catch
                {
                    models = null;
                }
                // Records whether the building is included; a failure here also discards the
                // models, so the list shows only the error notice.
                try
                {
                    Options.isIncluded = service.GetBuildingSettings(building.GetMajor(), null).IsIncluded();
                }
                catch
                {
                    models = null;
                }

                var items = new List<object>();
                object selected = null;
                // The list is built in this order: an error notice on failure, otherwise a header
                // notice when any models exist, then a new-model item when no existing item's file
                // name equals the document file name, then the existing items.
                if (models == null)
                {
                    items.Add(new NoticeItem<string>(StringResolver.Resolve(539584014)));
                }
                else
                {
                    var uploadItems = new List<UploadItem>();
                    foreach (ViewExportSettings model in models)
                    {
                        var item = new UploadItem();
                        item.Settings = model;
                        item.FileName = model.GetLayout() != null ? model.GetLayout().FileName : null;
                        item.ModelName = model.Name;
                        item.Surroundings = model.Surroundings;
                        // Models without a file name get a resource file name, and the first of
                        // them becomes the default selection ahead of items[0].
                        if (item.FileName == string.Empty || item.FileName == null)
                        {
                            item.FileName = StringResolver.Resolve(539562472);
                            if (selected == null)
                            {
                                selected = item;
                            }
                        }
                        UpdateFileName(item, false);
                        uploadItems.Add(item);
                    }
                    if (uploadItems.Count > 0)
                    {
                        items.Add(new NoticeItem<string>(StringResolver.Resolve(539583727)));
                    }
                    // The comparison uses file names after their model-name suffix was added, so a
                    // model with a suffix only matches a document name that ends with that same
                    // suffix.
                    if (!uploadItems.Any(uploadItem => uploadItem.FileName == DocumentFileName))
                    {
                        var newItem = new UploadItem();
                        newItem.FileName = StringResolver.Resolve(539565154);
                        newItem.ModelName = null;
                        newItem.Surroundings = false;
                        newItem.Settings = null;
                        items.Add(newItem);
                    }
                    items.AddRange(uploadItems);
                }

                if (selected == null)
                {
                    selected = items[0];
                }
                // A nonzero GetColumns value in the current export settings is the model number to
                // preselect, and a match overrides the earlier choice.
                if (ExportSettings != null && ExportSettings.GetColumns() != 0)
                {
                    foreach (object entry in items)
                    {
                        if (entry is UploadItem)
                        {
                            ViewExportSettings settings = (entry as UploadItem).Settings;
                            if (settings != null && settings.GetNumber() == ExportSettings.GetColumns())
                            {
                                selected = entry;
                                break;
                            }
                        }
                    }
                }
                SelectedModelItem = selected;
                BuildingModels = items;
                BuildingModelsEnabled = true;
                // Settings are refreshed directly on this worker thread, which also sets
                // NextEnabled for the new selection.
                RefreshExportSettings(null);
            }

            /// <summary>
            /// Runs on the context captured by asyncOperation and calls the page's handler with
            /// null sender and args.
            /// </summary>
            private void RaiseNextEnabledChanged(object state)
            {
                nextEnabledChanged?.Invoke(null, null);
            }

            /// <summary>
            /// FM buildings without a BIM base id never match; otherwise the base id must equal the
            /// selected building's minor value.
            /// </summary>
            private bool MatchesSelectedBuilding(FmBuildingInfo info)
            {
                if (info.BimBuildingBaseId.HasValue)
                {
                    return info.BimBuildingBaseId == (SelectedBuilding as Metadata2)?.GetMinor();
                }
                return false;
            }

            /// <summary>
            /// One selectable model entry. Settings is null only for the new-model entry, and
            /// FileName shown in the list may carry the model-name suffix added by UpdateFileName.
            /// </summary>
            public class UploadItem
            {
                public bool Surroundings;
                public ViewExportSettings Settings;

                public string FileName { get; set; }

                public string ModelName { get; set; }
            }
        }
    }
}
