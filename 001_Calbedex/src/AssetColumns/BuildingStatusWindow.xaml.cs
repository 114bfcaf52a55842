/*
 * Shows a window that tracks the upload and server-side processing of building models, with one
 * row per model. The constructor sets an ExportViewModel as DataContext, adds a row for each
 * BuildingModel and starts a timer that fires every five seconds. On each tick, the row at the
 * view model's ModelIndex takes its Success flag from the model's upload state. Once that upload
 * has completed, the tick asks the building status service for the building's state and turns it
 * into row text. A row stops being queried once PreviewReady is set, either by a status that ends
 * polling or by a failed request.
 */
namespace AssetColumns
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Threading;
    using Calbedex.Plugins.Core.RPC;

    public sealed partial class BuildingStatusWindow : Window
    {
        /// <summary>
        /// Passed to BuildingStatusClient on each status request, together with the API URL from
        /// the current session.
        /// </summary>
        string accessToken = null;
        int idBuilding;
        /// <summary>
        /// Overwritten with SiteRightsID each time a status request succeeds.
        /// </summary>
        int siteRightBuilding;
        ProjectContext projectContext;

        List<BuildingModel> modelItems;
        DispatcherTimer statusTimer = new DispatcherTimer();

        public BuildingStatusWindow(List<BuildingModel> itemList, string accessToken, int idBuilding, ProjectContext context)
        {
            this.modelItems = itemList;
            // The view model must be set before this point, because GetViewModel only casts
            // DataContext: on a null DataContext it returns null and the CalbedexLogo assignment
            // would throw.
            this.SetViewModel(new ExportViewModel());
            this.GetViewModel().CalbedexLogo = ResourceLoader.GetEmbeddedImage(Assembly.GetExecutingAssembly(), "Resources/App/calbedex_logo.png");
            this.InitializeComponent();
            this.GetViewModel().ExportModels = new ObservableCollection<ExportViewModel.ExportModelItem>();

            // Sample status rows only for the XAML designer; at run time this block is skipped and
            // List is not set here.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                this.List = new List<StatusItem>
                {
                    new StatusItem
                    {
                        IconPath = ResourceLoader.GetEmbeddedImage(Assembly.GetExecutingAssembly(), "Resources/App/Views/Setting/Status.png"),
                        Status = "Validation done.",
                    },
                    new StatusItem
                    {
                        IconPath = ResourceLoader.GetEmbeddedImage(Assembly.GetExecutingAssembly(), "Resources/App/Views/Setting/Status.png"),
                        Status = "Validation done.",
                        ShowDetail = true,
                    },
                    new StatusItem
                    {
                        IconPath = ResourceLoader.GetEmbeddedImage(Assembly.GetExecutingAssembly(), "Resources/App/Views/Setting/Export-Icon.png"),
                        Status = "Preparing to export...",
                    },
                    new StatusItem
                    {
                        IconPath = ResourceLoader.GetEmbeddedImage(Assembly.GetExecutingAssembly(), "Resources/App/Views/Setting/Export-Icon.png"),
                        Status = "File 1 export completed",
                    },
                    new StatusItem
                    {
                        IconPath = ResourceLoader.GetEmbeddedImage(Assembly.GetExecutingAssembly(), "Resources/App/Views/Setting/Export-Icon.png"),
                        Status = "Compressed files ready to upload...",
                    },
                };
            }

            // Every row starts with Processing true and no text; the first tick clears Processing
            // unless that row's upload has already completed.
            foreach (BuildingModel item in itemList)
            {
                this.GetViewModel().ExportModels.Add(new ExportViewModel.ExportModelItem
                {
                    Success = false,
                    PreviewReady = false,
                    Processing = true,
                    ProcessingText = string.Empty,
                    UploadItem = item,
                });
            }

            this.projectContext = context;
            this.accessToken = accessToken;
            this.idBuilding = idBuilding;
            this.statusTimer.Interval = new TimeSpan(0, 0, 5);
            this.statusTimer.Tick += this.StatusTimer_Tick;
            this.statusTimer.Start();
        }

        public ExportViewModel GetViewModel() => (ExportViewModel)this.DataContext;

        public void SetViewModel(ExportViewModel exportViewModel) => this.DataContext = exportViewModel;

        /// <summary>
        /// Write-only: each assignment copies the list into a new ObservableCollection and replaces
        /// Statuses.
        /// </summary>
        public List<StatusItem> List { set => this.GetViewModel().Statuses = new ObservableCollection<StatusItem>(value); }

        void StatusTimer_Tick(object sender, EventArgs e)
        {
            if (this.modelItems != null && this.modelItems.Count > 0)
            {
                ExportViewModel.ExportModelItem currentItem;
                // Only the row at ModelIndex is checked per tick, so ModelIndex must be a valid
                // index into ExportModels or the indexer throws.
                int index = this.GetViewModel().ModelIndex;
                currentItem = this.GetViewModel().ExportModels[index];
                this.GetViewModel().ExportModels[index].Success = currentItem.UploadItem.Status == BuildingState.UploadCompleted;

                // Processing is cleared on every tick and set again below only while a status
                // request is due.
                currentItem.Processing = false;
                if (currentItem.UploadItem.Status == BuildingState.UploadCompleted)
                {
                    // PreviewReady gates the request: once it is set, later ticks only refresh
                    // Success for this row.
                    if (!currentItem.PreviewReady)
                    {
                        currentItem.Processing = true;
                        try
                        {
                            AuthInfo auth = AppSession.Current.Auth;
                            BuildingStatusClient statusClient = new BuildingStatusClient(this.accessToken, auth.ApiUrl);
                            // Synchronous call on the dispatcher thread, so the window waits for
                            // the response before the tick returns.
                            BuildingStatus response = statusClient.GetBuildingStatus(this.idBuilding);
                            this.siteRightBuilding = response.SiteRightsID;
                            switch (response.Status)
                            {
                                case BuildingStatusEnum.ProcessingModels:
                                    currentItem.ProcessingText = "Processing...";
                                    break;
                                case BuildingStatusEnum.ProcessingPreview:
                                    currentItem.ProcessingText = "Generating 3D Preview...";
                                    break;
                                case BuildingStatusEnum.ProcessingFull:
                                    currentItem.ProcessingText = "Generating final model...";
                                    break;
                                case BuildingStatusEnum.Failed:
                                    currentItem.ProcessingText = "No preview available. " + response.StatusDetail;
                                    break;
                                case BuildingStatusEnum.AwaitingAcceptance:
                                default:
                                    currentItem.ProcessingText = string.Empty;
                                    break;
                            }

                            // Only the two early processing states keep polling. For example,
                            // ProcessingPreview leaves Processing true and PreviewReady false, so
                            // the request repeats five seconds later. ProcessingFull shows
                            // "Generating final model..." and sets PreviewReady, so that text
                            // stays.
                            if (response.Status != BuildingStatusEnum.ProcessingModels && response.Status != BuildingStatusEnum.ProcessingPreview)
                            {
                                currentItem.Processing = false;
                                currentItem.PreviewReady = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failed request also ends polling for this row, clears Processing
                            // and shows the error text.
                            currentItem.Processing = false;
                            currentItem.ProcessingText = "No preview available. " + ex.Message;
                            currentItem.PreviewReady = true;
                        }
                    }
                }
            }
        }
    }
}
