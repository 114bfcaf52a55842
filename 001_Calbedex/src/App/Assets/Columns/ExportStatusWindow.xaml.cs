/*
 * Shows one status row per export request and polls a document service every five seconds to
 * report when a published model's preview is ready. The constructor builds the view model, adds a
 * row per request marked as processing, stores the host and version-history id, and starts a
 * dispatcher timer. Each tick reads the row at the view model's ModelIndex and sets its success
 * flag from the request's state. While a published row's preview is not ready, the tick asks the
 * service for preview data and turns its status into processing text. In design mode, sample
 * statuses are filled in for the designer.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace App.Assets.Columns
{
    /// <summary>
    /// Interaction logic for ExportStatusWindow.xaml
    /// </summary>
    public sealed partial class ExportStatusWindow : Window
    {
        private string _host;
        private int _versionHistoryId;
        private int _previewCount;
        private ApiSession _client;
        private List<CommandRequest> exportModels_;
        /// <summary>
        /// The timer raises Tick on the dispatcher thread it belongs to, so the handler can update
        /// bound view-model rows directly.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
        public ExportStatusWindow(List<CommandRequest> exportModels, string HostUrl, int VersionHistoryId, ApiSession client)
        {
            exportModels_ = exportModels;
            // DataContext is set before InitializeComponent so the logo and bindings already have
            // a view model when the XAML loads.
            DataContext = new ExportViewModel();
            GetViewModel().CalbedexLogo = EmbeddedResourceLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), "calbedex_icon@2x.png");

            InitializeComponent();

            GetViewModel().ExportModels = new System.Collections.ObjectModel.ObservableCollection<ExportViewModel.ExportModel>();

            // Sample statuses are built only when the designer hosts the window, so it shows rows
            // without a live export.
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                var statuses = new List<StatusModel>();
                statuses.Add(new StatusModel { IconPath = EmbeddedResourceLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), "statusicon_new.png")
                , Status = "Published"});
                statuses.Add(new StatusModel
                {
                    IconPath = EmbeddedResourceLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), "statusicon_new.png"),
                    Status = "Published",
                    ShowDetail = true
                });
                statuses.Add(new StatusModel
                {
                    IconPath = EmbeddedResourceLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), "status_icon_generic.png"),
                    Status = "Changed",

                });
                statuses.Add(new StatusModel
                {
                    IconPath = EmbeddedResourceLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), "status_icon_generic.png"),
                    Status = "Exported"

                });
                statuses.Add(new StatusModel
                {
                    IconPath = EmbeddedResourceLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), "status_icon_generic.png"),
                    Status = "Not exported"
                });
                List = statuses;
            }

            // Each request gets one row, starting as processing with no success and no preview, so
            // the tick handler can find it by index.
            foreach (var exportModel in exportModels)
                GetViewModel().ExportModels.Add(new ExportViewModel.ExportModel
                {
                    Success = false,
                    PreviewReady = false,
                    Processing = true,
                    ProcessingText = string.Empty,
                    Model = exportModel
                });

            _client = client;
            _host = HostUrl;
            _versionHistoryId = VersionHistoryId;

            //timer for updating preview status every 5 seconds
            timer.Interval = new TimeSpan(0, 0, seconds: 5);
            timer.Tick += Timer_Tick;
            timer.Start();
        }

        public ExportViewModel GetViewModel() => (ExportViewModel)DataContext;
        public void SetViewModel(ExportViewModel viewModel) => DataContext = viewModel;
        /// <summary>
        /// Write-only: each set replaces Statuses with a new observable collection built from the
        /// given list.
        /// </summary>
        public System.Collections.Generic.List<StatusModel> List { set => GetViewModel().Statuses = new System.Collections.ObjectModel.ObservableCollection<StatusModel>(value); }

        /// <summary>
        /// Every tick first clears Processing. It sets Processing again only while a published row
        /// still waits for its preview; a row that is not published just shows as not processing
        /// and unsuccessful.
        /// </summary>
        private void Timer_Tick(Object sender, EventArgs e)
        {
            if (exportModels_ != null && exportModels_.Count > 0)
            {
                var viewModel = GetViewModel();
                var index = viewModel.ModelIndex;
                var exportModel = viewModel.ExportModels[index];
                viewModel.ExportModels[index].Success = exportModel.Model.Kind == ExportState.Published;
                exportModel.Processing = false;
                if (exportModel.Model.Kind == ExportState.Published)
                {
                    if (!exportModel.PreviewReady)
                    {
                        exportModel.Processing = true;
                        try
                        {
                            // The layout comes from static session state. Its code and the stored
                            // host are passed to the document service, which returns preview data
                            // for the stored version-history id.
                            ExportLayout layout = CyneLinExport.ApiSession.Layout;
                            DocumentService documentService = new DocumentService(_host, layout.Code, null);
                            SyncItem model = documentService.GetPreviewData(_versionHistoryId);
                            _previewCount = model.GetCount();

                            // Example: ProcessingPreview gives " (processing preview)" and leaves
                            // Processing true and PreviewReady false, so the next tick five
                            // seconds later polls again.
                            switch (model.Status)
                            {
                                case ExportStatus.ProcessingModels:
                                    exportModel.ProcessingText = " (processing models)";
                                    break;
                                case ExportStatus.ProcessingPreview:
                                    exportModel.ProcessingText = " (processing preview)";
                                    break;
                                case ExportStatus.ProcessingFull:
                                    exportModel.ProcessingText = " (processing 3D scene)";
                                    break;
                                case ExportStatus.Failed:
                                    exportModel.ProcessingText = " Failed: " + model.GetLabel();
                                    break;
                                default:
                                    exportModel.ProcessingText = string.Empty;
                                    break;
                            }

                            // Only the two earlier stages keep polling. ProcessingFull, Failed and
                            // any other status mark the preview ready and end polling for this
                            // row, though ProcessingFull still shows its processing text.
                            if (model.Status != ExportStatus.ProcessingModels &&
                            model.Status != ExportStatus.ProcessingPreview)
                            {
                                exportModel.Processing = false;
                                exportModel.PreviewReady = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failed request also marks the preview ready, so one error stops
                            // polling for this model without retries; Processing is cleared and
                            // the error shown.
                            exportModel.Processing = false;
                            exportModel.ProcessingText = " Failed: " + ex.Message;
                            exportModel.PreviewReady = true;
                        }
                    }
                }
            }
        }
    }
}
