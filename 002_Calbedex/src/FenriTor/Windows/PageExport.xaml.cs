/*
 * Drives the export wizard page where the user picks a site, a building (plus an FM building for
 * FM sites) and a building model, then checks that choice and writes it into the shared
 * ExportOptions before raising NextPage. UpdatePage queues ExportItem.LoadSites on the thread
 * pool. Changing the site queues LoadBuildings. Changing the building queues LoadModels, which
 * ends by calling LoadBuildingModels. Each step first clears the lists below it and disables Next.
 * ExportItem is the DataContext view model: it holds the lists, selections and enabled flags, and
 * posts NextEnabled changes back to the thread that created it. Options must be assigned before
 * UpdatePage runs, because LoadSites reads the Revit document and the accounts through it.
 */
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
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.RPC;

namespace FenriTor.Windows
{
    public partial class PageExport : UserControl, ICallUpdatePage
    {
        /// <summary>
        /// Called by NewUploadLink_Click after the new-upload flag has been saved; when it is null,
        /// the click only saves the flag.
        /// </summary>
        public Action SwitchToNewUpload;

        /// <summary>
        /// Raised only as the last step of GoNext, after every check has passed; with no
        /// subscriber, GoNext returns before doing any work.
        /// </summary>
        public event NextPageEventHandler NextPage;

        /// <summary>
        /// Relays the model's NextEnabled notifications to the host; the model raises them with a
        /// null sender and null arguments.
        /// </summary>
        public event EventHandler NextEnabledChanged;

        /// <summary>
        /// Outside the designer a fresh ExportItem becomes the DataContext and its NextEnabled
        /// changes are routed to OnNextEnabledChanged. Options is still unset at this point and
        /// must be supplied through the Options setter before UpdatePage.
        /// </summary>
        public PageExport()
        {
            InitializeComponent();

            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                var model = new ExportItem();
                DataContext = model;
                GetModel().AddNextEnabledChanged(OnNextEnabledChanged);
            }
        }

        /// <summary>
        /// Returns the model's options object; GoNext and the FM handlers write their results into
        /// this same instance.
        /// </summary>
        public ExportOptions GetOptions()
        {
            return GetModel().Options;
        }

        /// <summary>
        /// Write-only; it replaces the options object the model reads from in all of its load
        /// methods.
        /// </summary>
        public ExportOptions Options
        {
            set { GetModel().Options = value; }
        }

        public string Title
        {
            get { return Properties.Resources.PAGE_EXPORT_TITLE; }
        }

        /// <summary>
        /// This page is never skipped by the wizard.
        /// </summary>
        public bool SkipPage
        {
            get { return false; }
        }

        /// <summary>
        /// The model sets this true only when the selected model-list entry is a KnownUploadState,
        /// and the selection handlers reset it to false whenever an upper level changes.
        /// </summary>
        public bool NextEnabled
        {
            get { return GetModel().NextEnabled; }
        }

        private void OnNextEnabledChanged(object sender, EventArgs e)
        {
            if (NextEnabledChanged != null)
            {
                NextEnabledChanged(sender, e);
            }
        }

        /// <summary>
        /// Empties and disables the site list before the reload so that stale sites cannot be
        /// picked while LoadSites runs. The Dispatcher is passed as the work item's state so that
        /// LoadSites can read the Revit document on the UI thread.
        /// </summary>
        public void UpdatePage()
        {
            GetModel().Sites = new List<object>();
            GetModel().SitesEnabled = false;
            // Picks one of two resource strings depending on the UseNewUpload plugin setting; the
            // view binds to this text.
            GetModel().NewUploadVisibility = PluginSettings.IsEnabled(PluginConfigKey.UseNewUpload)
                ? Properties.Resources.NEW_UPLOAD_VISIBILITY_ENABLED
                : Properties.Resources.NEW_UPLOAD_VISIBILITY_DISABLED;
            ThreadPool.QueueUserWorkItem(new WaitCallback(GetModel().LoadSites), Dispatcher);
        }

        /// <summary>
        /// Runs the final checks in order: project match, server model selection, visibility
        /// control, optional confirmation, admin rights or upload settings. Each failure shows a
        /// message and returns before NextPage is raised.
        /// </summary>
        public void GoNext()
        {
            if (NextPage == null)
            {
                return;
            }

            // The direct casts require a real site, building and model entry to be selected rather
            // than a label placeholder.
            var selectedSite = (ViewSite)GetModel().SelectedSite;
            int siteId = selectedSite.ID;
            string proxyUrl = selectedSite.ProxyUrl;
            int adminSiteRightsId = selectedSite.AdminSiteRightsID;

            var selectedBuilding = (ViewBuilding)GetModel().SelectedBuilding;
            int buildingId = selectedBuilding.BuildingID;
            int buildingBaseId = selectedBuilding.BaseID;

            var selectedBuildingItem = (ExportItem.KnownUploadState)GetModel().SelectedModelItem;
            // The "new model" entry has a null BuildingModel, so it yields model ID 0 here and a
            // null existing external ID below.
            int selectedModelID = selectedBuildingItem.BuildingModel != null ? selectedBuildingItem.BuildingModel.ID : 0;
            // This is the external ID of the model's current main upload; it is null for a new
            // model or for a model whose main upload is missing.
            string existingModelExternalId = selectedBuildingItem.BuildingModel != null && selectedBuildingItem.BuildingModel.MainUpload != null
                ? selectedBuildingItem.BuildingModel.MainUpload.ExternalID
                : null;

            // ProjectId is the Revit project's unique ID, set by LoadSites. For example, if a
            // model was uploaded with external ID "A" and the open project's ID is "B", the user
            // is told to choose another model and nothing is stored.
            if (existingModelExternalId != null && existingModelExternalId != GetModel().ProjectId)
            {
                MessageBox.Show(Properties.Resources.STR_SELECT_ANOTHER_MODEL);
                return;
            }

            var login = GetModel().Options.GetLogin();
            // Asks the server how this project maps onto the chosen model; a null reply is treated
            // as an error.
            BuildingModelSelection modelSelection = login.RequestModelSelection(siteId, buildingId, selectedModelID, GetModel().ProjectId, GetModel().ProjectPath);

            if (modelSelection == null)
            {
                MessageBox.Show(Properties.Resources.STR_SELECT_MODEL_ERR);
                return;
            }

            string modelExternalId = modelSelection.BuildingModelExternalId;

            // A blank or whitespace-only external ID is normalised to null, so that a new GUID is
            // generated below instead of an empty version string.
            if (modelExternalId != null && modelExternalId.Trim() == string.Empty)
            {
                modelExternalId = null;
            }

            // The version reuses the server's external ID when there is one, and otherwise is a
            // new GUID. Its UTF-8 bytes are the second input to every ToIfcGuid comparison in the
            // visibility check below.
            string uploadVersion = modelExternalId;
            if (modelExternalId == null)
            {
                uploadVersion = Guid.NewGuid().ToString();
            }

            bool visibilityControlAvailable = false;
            byte[] uploadVersionBuffer = Encoding.UTF8.GetBytes(uploadVersion);

            // Reads the building's export settings for the chosen model, which is 0 for a new
            // model. The Sheets, Views and optional Rooms lists it returns drive the visibility
            // check.
            DrawingExportSettings exportSettings = login.GetExportSettings(buildingId, selectedModelID);

            string geometrySelectionElementUniqueId = null;
            // A stored geometry selection is both parsed into an element unique ID for the check
            // below and copied into the options. This copy happens even if a later check aborts.
            if (exportSettings.BuildingModel?.MainUpload?.GeometrySelection != null)
            {
                geometrySelectionElementUniqueId = GeometrySelection.ParseUniqueId(exportSettings.BuildingModel.MainUpload.GeometrySelection);
                GetOptions().SetGeometrySelection(exportSettings.BuildingModel.MainUpload.GeometrySelection);
            }

            // The check passes outright when the settings list no sheets, views or rooms.
            // Otherwise at least one listed item must exist in the open document. Rooms may be
            // null here, while Sheets and Views are used directly.
            if (exportSettings.Sheets.Any() || exportSettings.Views.Any() || (exportSettings.Rooms != null && exportSettings.Rooms.Any()))
            {
                // The first chance is when the stored geometry selection names a view that is
                // among the document's exportable views.
                if (!string.IsNullOrWhiteSpace(geometrySelectionElementUniqueId))
                {
                    foreach (View view in RevitUtilities.GetExportableViews(GetOptions().GetDocument()))
                    {
                        // Each view is compared both in the IFC GUID form derived from its
                        // UniqueId and the version bytes, and by its raw UniqueId, so either
                        // stored form matches.
                        if (RevitUtilities.ToIfcGuid(view.UniqueId, uploadVersionBuffer) == geometrySelectionElementUniqueId || view.UniqueId == geometrySelectionElementUniqueId)
                        {
                            visibilityControlAvailable = true;
                            break;
                        }
                    }
                }

                if (!visibilityControlAvailable)
                {
                    // If the settings list sheets or views, the external IDs of both lists are
                    // gathered and any document view matching one of them in either form is
                    // enough.
                    if (exportSettings.Sheets.Any() || exportSettings.Views.Any())
                    {
                        string[] matchingViews = exportSettings.Sheets.Concat(exportSettings.Views).Select(sheet => sheet.ExternalID).ToArray();

                        foreach (View v in RevitUtilities.GetViews(GetOptions().GetDocument(), true, true))
                        {
                            string ifcViewId = RevitUtilities.ToIfcGuid(v.UniqueId, uploadVersionBuffer);

                            if (matchingViews.Contains(ifcViewId) || matchingViews.Contains(v.UniqueId))
                            {
                                visibilityControlAvailable = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Only rooms are listed at this point. roomIds is a deferred query, so it
                        // is re-enumerated for every SpatialElement tested below.
                        var roomIds = exportSettings.Rooms.Select(room => room.UniqueID);

                        visibilityControlAvailable = new FilteredElementCollector(GetOptions().GetDocument()).OfClass(typeof(SpatialElement))
                                                          .Any(element => roomIds.Contains(RevitUtilities.ToIfcGuid(element.UniqueId, uploadVersionBuffer)) || roomIds.Contains(element.UniqueId));
                    }
                }
            }
            else
            {
                visibilityControlAvailable = true;
            }

            // With no matching view, sheet or room, the user is told that visibility control is
            // unavailable and the wizard stays on this page.
            if (!visibilityControlAvailable)
            {
                MessageBox.Show(Properties.Resources.STR_EXPORT_VISIBILITY_NOT_ENABLED);
                return;
            }

            // The server can ask for a Yes/No confirmation; answering No leaves the options as
            // they were, apart from any geometry selection already copied above.
            if (modelSelection.ShowMsgBox && MessageBox.Show(modelSelection.DisplayMessage, modelSelection.Title, MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                return;
            }

            // From here on the selection is copied into the shared options object, so a later
            // return leaves these values set.
            GetOptions().SelectedSiteID = siteId;
            GetOptions().ProxyUrl = proxyUrl;
            GetOptions().AdminSiteRightsID = adminSiteRightsId;
            GetOptions().SelectedBuildingID = buildingId;
            GetOptions().SelectedBuildingBaseID = buildingBaseId;
            GetOptions().SelectedModelID = selectedModelID;
            GetOptions().ModelExternalId = modelExternalId;
            // Keeps the external ID of the upload being replaced; it is null when the model had
            // none.
            GetOptions().ModelPreviousExternalId = existingModelExternalId;
            GetOptions().ModelName = selectedBuildingItem.ModelName;
            GetOptions().ModelSurroundings = selectedBuildingItem.Surroundings;
            // When surroundings are enabled, the surroundings flags are reset to allowed with no
            // scale and no colour, and both index lists start empty.
            if (GetOptions().ModelSurroundings)
            {
                GetOptions().ModelSurroundingsAllowed = true;
                GetOptions().ModelSurroundingsScale = false;
                GetOptions().ModelSurroundingsColor = false;

                GetOptions().CalbedexSurroundingsMaxIndex = new List<ExportOptions.SurroundingsType>();
                GetOptions().CalbedexSurroundingsMinIndex = new List<ExportOptions.SurroundingsType>();
            }

            // The admin-rights check runs only for non-FM exports and only when a validator is
            // present; any exception from it aborts with the admin-rights message.
            if (Exporter.RightsValidator != null && !GetOptions().IsRevitFM)
            {
                try
                {
                    Exporter.RightsValidator.ValidateAdminRights(adminSiteRightsId);
                }
                catch (Exception)
                {
                    MessageBox.Show(Properties.Resources.STR_ADMINRIGHTS_NOT_FOUND);
                    return;
                }
            }

            string uploadToken = Exporter.GetUploadToken();

            if (GetOptions().IsRevitFM)
            {
                // These admin site rights ids get a fixed proxy URL, overriding the one copied from
                // the site above; LoadBuildings applies the same override keyed on AdminSiteRightsID.
                if (adminSiteRightsId == 1344 || adminSiteRightsId == 1345)
                {
                    GetOptions().ProxyUrl = "https://fm-proxy.example";
                }

                // The space-ID limit is fetched again with the final AdminSiteRightsID;
                // LoadBuildings fetched it once already when the FM site was selected.
                GetOptions().FmSpaceLimit = GetOptions().GetFmService().GetSpaceIdLimit(GetOptions().AdminSiteRightsID);
            }
            else if (!string.IsNullOrWhiteSpace(uploadToken))
            {
                // For non-FM exports with a token, the upload settings for this site's rights and
                // model are loaded from the upload service before continuing; without a token this
                // step is skipped.
                try
                {
                    var uploadClient = new UploadClient(GetOptions().WebsiteUrl, UploadServer.Default, uploadToken, CADProgramEnum.Revit);
                    GetOptions().UploadSettings = uploadClient.GetUploadSettings(adminSiteRightsId, selectedModelID);
                }
                catch (Exception ex)
                {
                    // An UploadException first shows its own text. Every failure then also gets
                    // one of the two resource messages below before GoNext returns without
                    // advancing.
                    if (ex is UploadClient.UploadException)
                    {
                        MessageBox.Show(ex.Message);
                    }

                    if (ex is UploadClient.ServiceUnavailableException)
                    {
                        MessageBox.Show(Properties.Resources.STR_UPLOAD_SERVICE_ERROR);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.STR_SELECT_MODEL_ERR);
                    }

                    return;
                }
            }

            // The upload version is the last value written, immediately before the next page is
            // requested.
            GetOptions().UploadVersion = uploadVersion;
            NextPage();
        }

        /// <summary>
        /// This cast assumes the DataContext is still an ExportItem.
        /// </summary>
        public ExportItem GetModel()
        {
            return (ExportItem)DataContext;
        }

        /// <summary>
        /// Unlike the constructor, this does not subscribe OnNextEnabledChanged to the new model.
        /// </summary>
        public void SetModel(ExportItem model)
        {
            DataContext = model;
        }

        /// <summary>
        /// Opens the info address stored in the resources through the shell.
        /// </summary>
        private void InfoLink_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(Properties.Resources.URL_NEW_UPLOAD_INFO);
        }

        /// <summary>
        /// Persists UseNewUpload as true in the user configuration before asking the host to switch
        /// pages.
        /// </summary>
        private void NewUploadLink_Click(object sender, RoutedEventArgs e)
        {
            UserConfig.SetProperty<bool>(c => c.UseNewUpload, true);

            if (SwitchToNewUpload != null)
            {
                SwitchToNewUpload();
            }
        }

        /// <summary>
        /// Clears everything that depends on the site, including the FM buildings, and disables
        /// Next, then queues LoadBuildings. The Dispatcher is passed so that LoadBuildings can show
        /// the version prompt on the UI thread.
        /// </summary>
        private void SiteSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            GetModel().Buildings = new List<object>();
            GetModel().FmBuildingInfos = new List<FmBuildingInfo>();
            GetModel().BuildingsEnabled = false;
            GetModel().BuildingModels = new List<object>();
            GetModel().BuildingModelsEnabled = false;
            GetModel().NextEnabled = false;
            ThreadPool.QueueUserWorkItem(new WaitCallback(GetModel().LoadBuildings), Dispatcher);
        }

        /// <summary>
        /// Clears only the model list, which depends on the building. LoadModels is queued without
        /// state because it does not use its argument.
        /// </summary>
        private void BuildingSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            GetModel().BuildingModels = new List<object>();
            GetModel().BuildingModelsEnabled = false;
            GetModel().NextEnabled = false;
            ThreadPool.QueueUserWorkItem(new WaitCallback(GetModel().LoadModels));
        }

        /// <summary>
        /// For an FM building not yet linked to a BIM building, the link is created and
        /// LoadBuildings runs synchronously on this thread, so the new building is in Buildings
        /// before the lookup below. The reload may replace SelectedFmBuilding, which is why the
        /// lookup uses a null-conditional. The matching building, or null, is selected and its
        /// models are reloaded.
        /// </summary>
        private void FmBuildingSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (GetModel().SelectedFmBuilding != null)
            {
                if (!GetModel().SelectedFmBuilding.BimBuildingBaseId.HasValue)
                {
                    GetOptions().GetFmService().LinkBuilding(GetModel().SelectedFmBuilding.MasterId);
                    GetModel().LoadBuildings(Dispatcher);
                }

                GetModel().SelectedBuilding = GetModel().Buildings
                    .Where(i => i is ViewBuilding)
                    .FirstOrDefault(i => (i as ViewBuilding).BaseID == GetModel().SelectedFmBuilding?.BimBuildingBaseId);

                BuildingSelectionChanged(null, null);
            }
        }

        /// <summary>
        /// The picker is modal. After linking and reloading, the FM building is looked up again by
        /// MasterId in the refreshed FmBuildingInfos, so that the selection refers to an object in
        /// the current list and not to the picker's instance.
        /// </summary>
        private void ChooseFmBuilding_Click(object sender, RoutedEventArgs e)
        {
            var picker = new FmBuildingPickerWindow(GetModel().FmBuildingInfos);
            WindowManager.GetInstance().ShowDialog(picker, null, null);

            if (picker.SelectedBuilding != null)
            {
                if (!picker.SelectedBuilding.BimBuildingBaseId.HasValue)
                {
                    GetOptions().GetFmService().LinkBuilding(picker.SelectedBuilding.MasterId);
                    GetModel().LoadBuildings(Dispatcher);
                }

                GetModel().SelectedFmBuilding = GetModel().FmBuildingInfos.FirstOrDefault(c => c.MasterId == picker.SelectedBuilding.MasterId);
                GetModel().SelectedBuilding = GetModel().Buildings
                    .Where(i => i is ViewBuilding)
                    .FirstOrDefault(i => (i as ViewBuilding).BaseID == GetModel().SelectedFmBuilding.BimBuildingBaseId);
            }
        }

        /// <summary>
        /// Export settings are refreshed off the UI thread only when an item was added, not when
        /// the list is merely cleared.
        /// </summary>
        private void ModelSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(GetModel().LoadBuildingModels));
            }
        }

        /// <summary>
        /// Walks up the visual tree to find the hosting Window to own the dialog; parent stays null
        /// when the page is not inside a Window.
        /// </summary>
        private void ModelSettings_Click(object sender, RoutedEventArgs e)
        {
            DependencyObject parent = this;
            while (parent != null && !(parent is Window))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            // Converting an int to int? always yields a value, so the branch below depends only on
            // whether a KnownUploadState is selected.
            int? buildingId = ((ViewBuilding)GetModel().SelectedBuilding).BuildingID;
            var item = GetModel().SelectedModelItem as ExportItem.KnownUploadState;
            bool hasSheets = false;
            ModelSettingsWindow dialog;

            if (item != null && buildingId.HasValue)
            {
                try
                {
                    // For the new-model entry BuildingModel is null; that exception, like any
                    // server failure, is swallowed and hasSheets stays false.
                    hasSheets = GetOptions().GetLogin().GetExportSettings(buildingId.Value, item.BuildingModel.ID).Sheets.Count > 0;
                }
                catch
                {
                }

                dialog = new ModelSettingsWindow(parent as Window, item.ModelName, item.Surroundings, hasSheets);
            }
            else
            {
                // Without a model entry the dialog opens with an empty name, no surroundings and
                // no sheets.
                dialog = new ModelSettingsWindow(parent as Window, string.Empty, false, hasSheets);
            }

            WindowManager.GetInstance().ShowDialog(dialog, null, null);

            // On OK the new name and surroundings are written back to the entry, and SetModelName
            // strips any earlier " #model#" suffix before appending the new one. Without an entry,
            // the model list is reloaded whatever the dialog result was.
            if (item != null)
            {
                if (dialog.DialogResult == true)
                {
                    item.ModelName = dialog.ModelName;
                    item.Surroundings = dialog.Surroundings;
                    ExportItem.SetModelName(item, true);
                }
            }
            else
            {
                BuildingSelectionChanged(this, null);
            }
        }

        /// <summary>
        /// View model for the page. Load methods run on pool threads and publish results by
        /// assigning new lists and selections, which raise PropertyChanged for the bindings.
        /// </summary>
        public class ExportItem : INotifyPropertyChanged
        {
            private List<object> _Sites;
            private object _SelectedSite;
            private List<object> _Buildings;
            private object _SelectedBuilding;
            private List<FmBuildingInfo> _fmBuildingInfos;
            private FmBuildingInfo _selectedFmBuilding;
            private List<object> _SiteModels;
            private object _SelectedModelItem;
            private bool _SitesEnabled = false;
            private bool _BuildingsEnabled = false;
            private bool _BuildingModelsEnabled = false;
            private bool _NextEnabled = false;
            private string _AccountRestrictions;
            private string _Message;
            private string _NewUploadVisibility;
            /// <summary>
            /// Holds the NextEnabled subscribers; it is changed only through the compare-and-swap
            /// loops below.
            /// </summary>
            private EventHandler _nextEnabledChanged;
            private ExportSettings _ExportSettings;
            /// <summary>
            /// Captures the synchronization context of the thread that creates this model, the UI
            /// thread when it is built in the page constructor, so NextEnabled notifications run
            /// there even when the value is set on a pool thread.
            /// </summary>
            private readonly AsyncOperation _asyncOperation = AsyncOperationManager.CreateOperation(null);
            public ExportOptions Options { get; set; }
            /// <summary>
            /// ProjectId and ProjectPath are filled by LoadSites and sent with each export-settings
            /// request; ProjectId is also compared with upload external IDs in GoNext.
            /// </summary>
            public string ProjectId;
            public string ProjectPath;
            /// <summary>
            /// Holds one site list per account login, in account order. The index of the list
            /// containing a site is used as the session key in LoadBuildings.
            /// </summary>
            public List<List<ViewSite>> LoginSites;
            /// <summary>
            /// Ensures the new-version prompt appears at most once per ExportItem.
            /// </summary>
            public bool NewVersionPrompted;

            public ExportItem()
            {
                _Sites = new List<object>();
                _Buildings = new List<object>();
                _SiteModels = new List<object>();
            }

            /// <summary>
            /// Lock-free add: the combined delegate is stored only if the field still holds the
            /// value it was built from; otherwise the loop retries with the newer value, so
            /// concurrent adds are not lost.
            /// </summary>
            public void AddNextEnabledChanged(EventHandler handler)
            {
                var handle = _nextEnabledChanged;
                while (true)
                {
                    var dec = (EventHandler)Delegate.Combine(handle, handler);
                    var comp = Interlocked.CompareExchange(ref _nextEnabledChanged, dec, handle);
                    if (comp == handle)
                    {
                        return;
                    }
                    handle = comp;
                }
            }

            /// <summary>
            /// Same compare-and-swap loop as AddNextEnabledChanged, using Delegate.Remove instead
            /// of Delegate.Combine.
            /// </summary>
            public void RemoveNextEnabledChanged(EventHandler handler)
            {
                var handle = _nextEnabledChanged;
                while (true)
                {
                    var dec = (EventHandler)Delegate.Remove(handle, handler);
                    var comp = Interlocked.CompareExchange(ref _nextEnabledChanged, dec, handle);
                    if (comp == handle)
                    {
                        return;
                    }
                    handle = comp;
                }
            }

            /// <summary>
            /// Like the other properties, the setter ignores an assignment of the same reference or
            /// value. Callers therefore assign new lists rather than mutating existing ones, so
            /// that a change is raised.
            /// </summary>
            public List<object> Sites
            {
                get { return _Sites; }
                set
                {
                    if (_Sites == value) return;
                    _Sites = value;
                    OnPropertyChanged("Sites");
                }
            }

            public string AccountRestrictions
            {
                get { return _AccountRestrictions; }
                set
                {
                    if (_AccountRestrictions == value) return;
                    _AccountRestrictions = value;
                    OnPropertyChanged("AccountRestrictions");
                }
            }

            public List<object> Buildings
            {
                get { return _Buildings; }
                set
                {
                    if (_Buildings == value) return;
                    _Buildings = value;
                    OnPropertyChanged("Buildings");
                }
            }

            public List<FmBuildingInfo> FmBuildingInfos
            {
                get { return _fmBuildingInfos; }
                set
                {
                    if (_fmBuildingInfos == value) return;
                    _fmBuildingInfos = value;
                    OnPropertyChanged("FmBuildingInfos");
                }
            }

            /// <summary>
            /// Backed by _SiteModels; the "new model" entry and the server models both live here.
            /// </summary>
            public List<object> BuildingModels
            {
                get { return _SiteModels; }
                set
                {
                    if (_SiteModels == value) return;
                    _SiteModels = value;
                    OnPropertyChanged("BuildingModels");
                }
            }

            public bool SitesEnabled
            {
                get { return _SitesEnabled; }
                set
                {
                    if (_SitesEnabled == value) return;
                    _SitesEnabled = value;
                    OnPropertyChanged("SitesEnabled");
                }
            }

            public bool BuildingsEnabled
            {
                get { return _BuildingsEnabled; }
                set
                {
                    if (_BuildingsEnabled == value) return;
                    _BuildingsEnabled = value;
                    OnPropertyChanged("BuildingsEnabled");
                }
            }

            /// <summary>
            /// Raises change notifications under two names, "BuildingModelsEnabled" and
            /// "BuildingModelEnabled".
            /// </summary>
            public bool BuildingModelsEnabled
            {
                get { return _BuildingModelsEnabled; }
                set
                {
                    if (_BuildingModelsEnabled == value) return;
                    _BuildingModelsEnabled = value;
                    OnPropertyChanged("BuildingModelsEnabled");
                    OnPropertyChanged("BuildingModelEnabled");
                }
            }

            /// <summary>
            /// Stored on Options rather than in this object, so Options must be set before this
            /// property is read or written.
            /// </summary>
            public bool IsRevitFM
            {
                get { return Options.IsRevitFM; }
                set
                {
                    if (Options.IsRevitFM == value) return;
                    Options.IsRevitFM = value;
                    OnPropertyChanged("IsRevitFM");
                }
            }

            public ExportSettings ExportSettings
            {
                get { return _ExportSettings; }
                set
                {
                    if (_ExportSettings == value) return;
                    _ExportSettings = value;
                    OnPropertyChanged("ExportSettings");
                }
            }

            /// <summary>
            /// After the property notifications, the handler list is posted through _asyncOperation
            /// and invoked on the captured thread with null sender and arguments.
            /// </summary>
            public bool NextEnabled
            {
                get { return _NextEnabled; }
                set
                {
                    if (_NextEnabled == value) return;
                    _NextEnabled = value;
                    OnPropertyChanged("NextEnabled");
                    OnPropertyChanged("NextEnabled");
                    _asyncOperation.Post(delegate { if (_nextEnabledChanged != null) { _nextEnabledChanged(null, null); } }, null);
                }
            }

            public object SelectedSite
            {
                get { return _SelectedSite; }
                set
                {
                    if (_SelectedSite == value) return;
                    _SelectedSite = value;
                    OnPropertyChanged("SelectedSite");
                }
            }

            public object SelectedBuilding
            {
                get { return _SelectedBuilding; }
                set
                {
                    if (_SelectedBuilding == value) return;
                    _SelectedBuilding = value;
                    OnPropertyChanged("SelectedBuilding");
                }
            }

            public FmBuildingInfo SelectedFmBuilding
            {
                get { return _selectedFmBuilding; }
                set
                {
                    if (_selectedFmBuilding == value) return;
                    _selectedFmBuilding = value;
                    OnPropertyChanged("SelectedFmBuilding");
                }
            }

            /// <summary>
            /// Also raises "ModelChanged" for bindings that listen under that name.
            /// </summary>
            public object SelectedModelItem
            {
                get { return _SelectedModelItem; }
                set
                {
                    if (_SelectedModelItem == value) return;
                    _SelectedModelItem = value;
                    OnPropertyChanged("SelectedModelItem");
                    OnPropertyChanged("ModelChanged");
                }
            }

            public string Message
            {
                get { return _Message; }
                set
                {
                    if (_Message == value) return;
                    _Message = value;
                    OnPropertyChanged("Message");
                }
            }

            public string NewUploadVisibility
            {
                get { return _NewUploadVisibility; }
                set
                {
                    if (_NewUploadVisibility == value) return;
                    _NewUploadVisibility = value;
                    OnPropertyChanged("NewUploadVisibility");
                }
            }

            protected void OnPropertyChanged(string name)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(name));
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Runs on a pool thread with the Dispatcher as its state. The Revit document is read
            /// synchronously through the Dispatcher before any server call, because Revit API
            /// objects are used on the UI thread.
            /// </summary>
            internal void LoadSites(object data)
            {
                ((System.Windows.Threading.Dispatcher)data).Invoke((System.Windows.Forms.MethodInvoker)delegate ()
                {
                    ProjectId = Options.GetDocument().ProjectInformation.UniqueId.ToString();
                    ProjectPath = Exporter.GetProjectPath(Options.GetDocument());
                });

                // Creates one WebLogin per account, keyed by the account's BaseID, in the same
                // order as LoginSites will be filled.
                var logins = new List<WebLogin>();
                foreach (var site in Options.Website.GetAccounts())
                {
                    logins.Add(new WebLogin(Options.WebsiteUrl, site.BaseID));
                }

                LoginSites = new List<List<ViewSite>>();

                {
                    var authSites = new List<object>();

                    try
                    {
                        // If any login's GetSites throws, the whole list becomes a single error
                        // label, while LoginSites keeps the lists already fetched.
                        foreach (var login in logins)
                        {
                            LoginSites.Add(login.GetSites());
                        }

                        var list = LoginSites.SelectMany(sites => sites).ToList();

                        // The list shape controls the default choice. More than one site puts a
                        // blank label first so nothing real is preselected, no sites gives only
                        // the "no sites" label, and a single site stands alone and becomes the
                        // default. For example, 3 sites give [blank, s1, s2, s3].
                        if (list.Count > 1)
                        {
                            authSites.Add(new LabelItem<string>(Properties.Resources.STR_BLANK));
                        }
                        else if (list.Count == 0)
                        {
                            authSites.Add(new LabelItem<string>(Properties.Resources.STR_NOSITES));
                        }

                        authSites.AddRange(list);
                    }
                    catch (Exception)
                    {
                        authSites.Add(new LabelItem<string>(Properties.Resources.STR_LOGINERROR));
                    }

                    // The first entry is the default unless a last-used site is found below.
                    object selectedSite = authSites[0];
                    var loginIndex = 0;
                    var found = false;

                    // For each login whose site list was fetched, the last-used settings for this
                    // project are requested with site 0 and model 0. The first login whose
                    // SelectedSiteID names a site in its own list wins. ExportSettings ends as the
                    // settings of that login, or of the last login queried.
                    foreach (var login in logins)
                    {
                        if (loginIndex < LoginSites.Count && !found)
                        {
                            ExportSettings exportOptions = null;

                            try
                            {
                                // A failed request leaves the settings null for this login; the
                                // loop then moves on.
                                exportOptions = login.GetExportSettingsAndUpdateLastUsedDate(0, ProjectId, ProjectPath, 0);
                            }
                            catch
                            {
                            }

                            ExportSettings = exportOptions;

                            if (exportOptions != null && exportOptions.SelectedSiteID != 0)
                            {
                                foreach (var item in authSites)
                                {
                                    if (item is ViewSite)
                                    {
                                        var site = item as ViewSite;

                                        // Requiring the site to be in the same login's list stops
                                        // a site ID remembered by one account from selecting an
                                        // entry that belongs to another.
                                        if (site.ID == exportOptions.SelectedSiteID && LoginSites[loginIndex].Contains(site))
                                        {
                                            selectedSite = site;
                                            found = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        loginIndex++;
                    }

                    // Each real site's name is prefixed with the short labels of its distinct
                    // applications. For example, two applications give "<short1><split><short2>:
                    // Name". The ViewSite objects are changed in place; they are the same objects
                    // held in LoginSites.
                    foreach (var item in authSites)
                    {
                        var bli = item as ViewSite;

                        if (bli != null)
                        {
                            var sb = new StringBuilder();

                            foreach (var app in bli.Applications.Distinct())
                            {
                                if (sb.Length > 0)
                                {
                                    sb.Append(Properties.Resources.STR_LIST_SPLIT);
                                }

                                // Only the three known long application names are shortened
                                // through resource strings; any other application name is kept as
                                // it is.
                                var label = app.ToString()
                                    .Replace(Properties.Resources.OPTION_SITE_PM, Properties.Resources.OPTION_SITE_PM_SHORT)
                                    .Replace(Properties.Resources.OPTION_SITE_FM, Properties.Resources.OPTION_SITE_FM_SHORT)
                                    .Replace(Properties.Resources.OPTION_SITE_RP, Properties.Resources.OPTION_SITE_RP_SHORT);

                                sb.Append(label);
                            }

                            if (sb.Length > 0)
                            {
                                bli.Name = sb + @": " + bli.Name;
                            }
                        }
                    }

                    SelectedSite = selectedSite;
                    Sites = authSites;

                    // Account restrictions are shown only when a real site ended up selected and
                    // settings were obtained.
                    if (ExportSettings != null && SelectedSite is ViewSite)
                    {
                        AccountRestrictions = ExportSettings.ModelConflictMessage;
                    }

                    SitesEnabled = true;
                }
            }

            /// <summary>
            /// Called on a pool thread from SiteSelectionChanged, or synchronously from the FM
            /// handlers; data must be the UI Dispatcher for the version prompt.
            /// </summary>
            internal void LoadBuildings(object data)
            {
                object selectedBuilding;

                // A label entry clears the restrictions and stops, leaving the building list as
                // the caller emptied it.
                if (!(SelectedSite is ViewSite))
                {
                    AccountRestrictions = string.Empty;
                    return;
                }

                var site = (ViewSite)SelectedSite;

                // The session key index is the position of the login whose site list contains this
                // site. Both the options' website and the exporter's website are switched, so
                // later calls go through that account.
                for (int i = 0; i < LoginSites.Count; i++)
                {
                    if (LoginSites[i].Contains(site))
                    {
                        Options.Website.SetSessionKey(i);
                        Exporter.Website.SetSessionKey(i);
                        break;
                    }
                }

                // Sites with this application are treated as FM. The FM flag, proxy, admin rights
                // ID and space-ID limit are set here, before the version check.
                if (site.Applications.Contains(ViewSiteApplicationTypeEnum.CyvaNix))
                {
                    IsRevitFM = true;
                    Options.ProxyUrl = site.ProxyUrl;

                    if (site.AdminSiteRightsID == 1344 || site.AdminSiteRightsID == 1345)
                    {
                        Options.ProxyUrl = "https://fm-proxy.example";
                    }

                    Options.AdminSiteRightsID = site.AdminSiteRightsID;
                    Options.FmSpaceLimit = Options.GetFmService().GetSpaceIdLimit(Options.AdminSiteRightsID);
                }
                else
                {
                    IsRevitFM = false;
                }

                var login = Options.GetLogin();

                // The version check is skipped when the options report IsHijacked. Otherwise the
                // prompt runs on the UI thread, and a cancel stops loading with buildings still
                // disabled. Any exception in the check, including from the prompt, shows the
                // communication error.
                if (!Options.IsHijacked)
                {
                    try
                    {
                        var versionInfo = login.GetVersionInfo(Properties.Resources.PLUGIN_VERSION);
                        var cancel = false;
                        ((System.Windows.Threading.Dispatcher)data).Invoke((System.Windows.Forms.MethodInvoker)delegate ()
                        {
                            cancel = ShowVersionInfo(versionInfo);
                        });
                        if (cancel) { return; }
                    }
                    catch
                    {
                        MessageBox.Show(Properties.Resources.STR_COMM_ERROR);
                        return;
                    }
                }

                ExportSettings exportOptions = null;

                try
                {
                    // Requests settings for the chosen site with model 0; a failure leaves them
                    // null and clears nothing else.
                    exportOptions = login.GetExportSettingsAndUpdateLastUsedDate(site.ID, ProjectId, ProjectPath, 0);
                }
                catch
                {
                }

                ExportSettings = exportOptions;

                if (ExportSettings != null)
                {
                    AccountRestrictions = ExportSettings.ModelConflictMessage;
                }

                ViewBuilding[] buildings;

                try
                {
                    buildings = login.GetBuildings(site.ID).ToArray();
                }
                catch
                {
                    buildings = null;
                }

                var buildingList = new List<object>();

                if (buildings == null)
                {
                    buildingList.Add(new LabelItem<string>(Properties.Resources.STR_LOGINERROR));
                }
                else
                {
                    // Uses the same list shape as the sites. Several buildings get a "multiple"
                    // label first, none gives the "no buildings" label, and a single building
                    // stands alone and is selected.
                    if (buildings.Length > 1)
                    {
                        buildingList.Add(new LabelItem<string>(Properties.Resources.STR_MULTIPLE));
                    }
                    else if (buildings.Length == 0)
                    {
                        buildingList.Add(new LabelItem<string>(Properties.Resources.STR_NOBUILDINGS));
                    }

                    buildingList.AddRange(buildings);
                }

                selectedBuilding = buildingList[0];

                // The last-used building is restored by BuildingID when the settings name one;
                // otherwise the first entry stays selected.
                if (exportOptions != null && exportOptions.SelectedBuildingID != 0)
                {
                    foreach (var item in buildingList)
                    {
                        if (item is ViewBuilding)
                        {
                            var building = item as ViewBuilding;
                            if (building.BuildingID == exportOptions.SelectedBuildingID)
                            {
                                selectedBuilding = building;
                                break;
                            }
                        }
                    }
                }

                SelectedBuilding = selectedBuilding;
                Buildings = buildingList;

                // For FM sites, the FM buildings are loaded and the one whose BimBuildingBaseId
                // equals the selected building's BaseID is preselected. FM buildings with no base
                // ID never match. Errors are only logged, so the building list stays usable.
                if (Options.IsRevitFM)
                {
                    try
                    {
                        FmBuildingInfos = Options.GetFmService().GetFmBuildings();
                        SelectedFmBuilding = FmBuildingInfos?.FirstOrDefault(a =>
                        {
                            if (a.BimBuildingBaseId == null)
                                return false;
                            return a.BimBuildingBaseId == (SelectedBuilding as ViewBuilding)?.BaseID;
                        });
                    }
                    catch (Exception ex)
                    {
                        Logger.Log("Error fetching FM buildings", ex);
                    }
                }

                BuildingsEnabled = true;
            }

            /// <summary>
            /// Returns true to abort loading. An invalid version always cancels, opening the
            /// download address on Yes. The new-version prompt appears once per model and cancels
            /// only when the user chooses the download. When both apply, the second box repeats the
            /// invalid-version text because the message accumulates.
            /// </summary>
            private bool ShowVersionInfo(ResponseVersionInfo versionInfo)
            {
                var cancel = false;
                var message = string.Empty;
                message += !string.IsNullOrEmpty(versionInfo.ExtraInformation) ? versionInfo.ExtraInformation + Environment.NewLine : string.Empty;

                if (!versionInfo.VersionValid)
                {
                    message += Properties.Resources.STR_VERSION_INVALID;
                    if (MessageBox.Show(message, Properties.Resources.STR_VERSION_CAPTION, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        Process.Start(Options.Website.GetDownloadUrl());
                    }
                    cancel = true;
                }

                if (versionInfo.NewVersionAvailable && !NewVersionPrompted)
                {
                    message += Properties.Resources.STR_NEW_VERSION;
                    var result = MessageBox.Show(message, Properties.Resources.STR_NEW_VERSION_CAPTION, MessageBoxButton.YesNo);
                    NewVersionPrompted = true;
                    if (result == MessageBoxResult.Yes)
                    {
                        Process.Start(Options.Website.GetDownloadUrl());
                        cancel = true;
                    }
                }

                return cancel;
            }

            /// <summary>
            /// Next becomes enabled exactly when the selected entry is a KnownUploadState. This
            /// includes the new-model entry, which sends model ID 0 to the server. A failed request
            /// sets the unavailable message and leaves ExportSettings null.
            /// </summary>
            internal void LoadBuildingModels(object data)
            {
                var login = Options.GetLogin();

                NextEnabled = SelectedModelItem is KnownUploadState;
                var model = NextEnabled ? ((KnownUploadState)SelectedModelItem).BuildingModel : null;
                var site = SelectedSite as ViewSite;

                ExportSettings exportOptions = null;

                try
                {
                    exportOptions = login.GetExportSettingsAndUpdateLastUsedDate(site != null ? site.ID : 0, ProjectId, ProjectPath, model != null ? model.ID : 0);
                }
                catch
                {
                    AccountRestrictions = Properties.Resources.STR_NEWUPLOAD_UNAVAILABLE;
                }

                ExportSettings = exportOptions;

                if (exportOptions != null)
                {
                    AccountRestrictions = exportOptions.ModelConflictMessage;
                }
            }

            /// <summary>
            /// Appends " #model#" and the model name unless the name is the main-model resource or
            /// empty. For example, FileName "Tower.rvt" with ModelName "Facade" becomes "Tower.rvt
            /// #model#Facade". With removeExtension true, a rename to "Roof" first cuts the old
            /// suffix and gives "Tower.rvt #model#Roof". FileName must be non-null; LoadModels
            /// defaults it before calling this method.
            /// </summary>
            internal static void SetModelName(KnownUploadState knownUploadState, bool removeExtension)
            {
                var modelNamePostfix = " #model#";

                if (knownUploadState.FileName.Contains(modelNamePostfix) && removeExtension)
                {
                    knownUploadState.FileName = knownUploadState.FileName.Substring(0, knownUploadState.FileName.IndexOf(modelNamePostfix));
                }

                if (knownUploadState.ModelName != Properties.Resources.STR_MainModel && knownUploadState.ModelName != String.Empty)
                {
                    knownUploadState.FileName += modelNamePostfix + knownUploadState.ModelName;
                }
            }

            /// <summary>
            /// Runs on a pool thread after a building change and returns at once for a label entry.
            /// It builds the model list and selects a default, then refreshes export settings and
            /// Next through LoadBuildingModels.
            /// </summary>
            internal void LoadModels(object data)
            {
                List<ViewBuildingModel> buildingModels;

                if (!(SelectedBuilding is ViewBuilding))
                {
                    return;
                }

                var building = (ViewBuilding)SelectedBuilding;

                var login = Options.GetLogin();

                try
                {
                    buildingModels = login.GetBuildingModels(building.BuildingID);
                }
                catch
                {
                    buildingModels = null;
                }

                // Guarded like the other server calls; on failure MaxFloors keeps its previous value.
                try
                {
                    Options.MaxFloors = login.GetBuilding(building.BuildingID, null).LevelsAllowed;
                }
                catch (Exception ex)
                {
                    Logger.Log("Error fetching building", ex);
                }

                var items = new List<object>();

                object exportItem = null;

                // A failed model request yields only an error label, which becomes the selection,
                // so Next stays disabled.
                if (buildingModels == null)
                {
                    items.Add(new GroupLabelItem<string>(Properties.Resources.STR_LOGINERROR));
                }
                else
                {
                    var tempItems = new List<KnownUploadState>();

                    foreach (var item in buildingModels)
                    {
                        var newItem = new KnownUploadState()
                        {
                            BuildingModel = item,
                            FileName = item.MainUpload != null ? item.MainUpload.FileName : null,
                            ModelName = item.Name,
                            Surroundings = item.Surroundings
                        };

                        // Models with no upload file name get the default name, and the first such
                        // model becomes the default selection.
                        if (newItem.FileName == String.Empty || newItem.FileName == null)
                        {
                            newItem.FileName = "Export.rvzx";
                            if (exportItem == null)
                            {
                                exportItem = newItem;
                            }
                        }

                        SetModelName(newItem, false);

                        tempItems.Add(newItem);
                    }

                    // The list order is: group header when server models exist, then the new-model
                    // entry, then the server models. With no models, items holds only the
                    // new-model entry.
                    if (tempItems.Count > 0)
                    {
                        items.Add(new GroupLabelItem<string>(Properties.Resources.STR_NEW_MODELS));
                    }

                    // The new-model entry is left out when a model's FileName, after
                    // SetModelName's suffix, equals ProjectPath exactly.
                    if (!tempItems.Any(a => a.FileName == ProjectPath))
                    {
                        items.Add(new KnownUploadState { FileName = Properties.Resources.STR_NEW_MODEL_FILE, ModelName = null, Surroundings = false, BuildingModel = null });
                    }

                    items.AddRange(tempItems);
                }

                // When models exist and none lacked a file name, items[0] is the group header,
                // which is not a KnownUploadState, so Next stays disabled until the user picks an
                // entry.
                if (exportItem == null)
                {
                    exportItem = items[0];
                }

                // A model remembered in the current ExportSettings overrides the default choice
                // when its ID is in the list.
                if (ExportSettings != null && ExportSettings.SelectedModelID != 0)
                {
                    foreach (var item in items)
                    {
                        if (item is KnownUploadState)
                        {
                            var itemModel = (item as KnownUploadState).BuildingModel;

                            if (itemModel != null && itemModel.ID == ExportSettings.SelectedModelID)
                            {
                                exportItem = item;
                                break;
                            }
                        }
                    }
                }

                // The selection is set before the list, and LoadBuildingModels then runs on this
                // thread to load settings for the chosen entry and set NextEnabled.
                SelectedModelItem = exportItem;
                BuildingModels = items;
                BuildingModelsEnabled = true;

                LoadBuildingModels(null);
            }

            /// <summary>
            /// One entry of the model list. A null BuildingModel marks the new-model entry.
            /// FileName is the display name and may carry the " #model#" suffix.
            /// </summary>
            public class KnownUploadState
            {
                public bool Surroundings;
                public ViewBuildingModel BuildingModel;

                public string FileName { get; set; }

                public string ModelName { get; set; }
            }
        }
    }
}
