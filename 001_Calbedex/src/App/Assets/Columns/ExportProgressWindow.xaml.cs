/*
 * Shows an export's progress as a list of step rows and, after the export completes, polls the
 * server until a web preview can be opened. LoadOutcome stores the latest CommandRequest and
 * rebuilds the rows; each row comes from CreateListViewItem, which combines LoadIcon,
 * LoadStatusMessage, LoadDetail and ShowDetail. A five-second timer started in the constructor
 * calls Tick, which does nothing until LoadOutcome has supplied a status. After completion, Tick
 * queries the export status, updates the view model's text and flags, and records the region used
 * by the preview link. All view state lives in the StatusViewModel held as DataContext.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;

namespace App.Assets.Columns
{
    /// <summary>
    /// Interaction logic for ExportProgressWindow.xaml
    /// </summary>
    public sealed partial class ExportProgressWindow
    {
        private string ProjectId;
        private int ShardProjectNumber;
        /// <summary>
        /// Started in the constructor and not stopped anywhere in this class. Tick skips the server
        /// query once PreviewReady is true.
        /// </summary>
        private DispatcherTimer dispatcher = new DispatcherTimer();

        /// <summary>
        /// Count taken from the last export status query. It is passed as the region query
        /// parameter of the preview URL and stays 0 until a query succeeds.
        /// </summary>
        private int region;
        private ApiSession client;
        /// <summary>
        /// Status from the previous query. Comparing it with the new one makes each log line appear
        /// only when the status changes.
        /// </summary>
        private ExportStatus processingStatus;
        /// <summary>
        /// Latest outcome from LoadOutcome. It is null until then, which keeps Tick idle.
        /// </summary>
        private CommandRequest status;

        /// <summary>
        /// Dialog of Export Progress.
        /// </summary>
        public ExportProgressWindow(string projectId, int shardProjectNumber, ApiSession uploaderApiClient)
        {
            InitializeComponent();

            // The view model must be set before any GetViewModel call. GetViewModel casts
            // DataContext, so it would return null and the following property sets would throw.
            this.SetViewModel(new StatusViewModel());
            this.GetViewModel().CalbedexLogo = EmbeddedResourceLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), "logo.png");

            // In the designer, fills the list with sample rows so the layout can be viewed without
            // a real export.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                var list = new List<StatusModel>();
                list.Add(new StatusModel { IconPath = EmbeddedResourceLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), "ic_3d_rotation_black_24dp_2x.png"), Status = "Processing Data..." });
                list.Add(new StatusModel { IconPath = EmbeddedResourceLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), "ic_3d_rotation_black_24dp_2x.png"), Status = "Processing Data...", ShowDetail = true });
                list.Add(new StatusModel { IconPath = EmbeddedResourceLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), "ic_done_black_18dp_1x.png"), Status = "Models pending" });
                list.Add(new StatusModel { IconPath = EmbeddedResourceLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), "ic_done_black_18dp_1x.png"), Status = "Failed" });
                list.Add(new StatusModel { IconPath = EmbeddedResourceLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), "ic_done_black_18dp_1x.png"), Status = "Skipped" });

                List = list;
            }

            this.client = uploaderApiClient;
            this.ProjectId = projectId;
            this.ShardProjectNumber = shardProjectNumber;
            this.GetViewModel().Success = false;

            dispatcher.Interval = new TimeSpan(0, 0, 5);
            dispatcher.Tick += new EventHandler(Tick);
            dispatcher.Start();

            this.GetViewModel().PreviewReady = false;

            this.GetViewModel().Processing = true;
            this.GetViewModel().ProcessingText = string.Empty;
        }

        private void Tick(object sender, EventArgs e)
        {
            // Until LoadOutcome supplies a status, each tick does nothing.
            if (this.status != null)
            {
                this.GetViewModel().Success = (this.status.Kind == ExportState.Completed);

                // Processing is cleared on every tick and set again below only while a preview
                // query is still pending.
                this.GetViewModel().Processing = false;

                // The server is queried only after completion and only until PreviewReady is set,
                // so at most one query runs per tick.
                if (this.status.Kind == ExportState.Completed && !this.GetViewModel().PreviewReady)
                {
                    this.GetViewModel().Processing = true;

                    try
                    {
                        ExportLayout layout = CyneLinExport.ApiSession.Layout;
                        var model = new DocumentService(this.ProjectId, layout.Code, null);

                        var m = model.GetIRItemExportStatus(this.ShardProjectNumber);
                        // The count from this result becomes the region used by
                        // PreviewButton_Click.
                        this.region = m.GetCount();
                        switch (m.Status)
                        {

                            case ExportStatus.ProcessingModels:
                                {
                                    this.GetViewModel().ProcessingText = "Processing models on Calbedex.";
                                    if (this.processingStatus != m.Status)
                                        Logger.Info(string.Format("ShardWEB: ProcessingModels {0}", this.ShardProjectNumber), null);
                                    break;
                                }
                            case ExportStatus.ProcessingPreview:
                                {
                                    this.GetViewModel().ProcessingText = "Processing preview...";
                                    if (this.processingStatus != m.Status)
                                        Logger.Info(string.Format("ShardWEB: ProcessingPreview {0}", this.ShardProjectNumber), null);
                                    break;
                                }
                            // Unlike the other in-progress states, ProcessingFull writes no log
                            // entry.
                            case ExportStatus.ProcessingFull:
                                {
                                    this.GetViewModel().ProcessingText = "Processing geometry";
                                    break;
                                }
                            case ExportStatus.Failed:
                                {
                                    this.GetViewModel().ProcessingText = "Processing failed: " + m.GetLabel();
                                    if (this.processingStatus != m.Status)
                                        Logger.Error(string.Format("ShardWEB: Failed {0} : {1}", this.ShardProjectNumber, m.GetLabel()), null);
                                    break;
                                }
                            case ExportStatus.AwaitingAcceptance:
                            default:

                                this.GetViewModel().ProcessingText = string.Empty;
                                break;
                        }
                        // Any status other than the two early processing states ends the wait,
                        // including Failed and ProcessingFull; after that the query branch is
                        // skipped. Example: ProcessingPreview on one tick keeps polling, and
                        // ProcessingFull on the next sets PreviewReady and stops further queries.
                        if (m.Status != ExportStatus.ProcessingModels && m.Status != ExportStatus.ProcessingPreview)
                        {
                            this.GetViewModel().Processing = false;
                            this.GetViewModel().PreviewReady = true;
                            if (this.processingStatus != m.Status)
                                Logger.Info(string.Format("ShardWEB: VALIDATION ZONE 2 {0}", this.ShardProjectNumber), null);
                        }

                        // Stored after logging, so the next tick logs only when the status
                        // differs.
                        this.processingStatus = m.Status;
                        return;
                    }
                    catch (Exception ex)
                    {
                        // Any failure in the server call enables Preview, ends polling, clears
                        // Processing and shows the error text.
                        this.GetViewModel().Processing = false;
                        this.GetViewModel().ProcessingText = "Processing failed: " + ex.Message;
                        this.GetViewModel().PreviewReady = true;
                    }
                }

            }
        }

        /// <summary>
        /// Always false for this window.
        /// </summary>
        public bool NextEnabled
        {
            get
            {
                return false;
            }
        }

        public StatusViewModel GetViewModel()
        {
            return ((StatusViewModel)this.DataContext);
        }

        public void SetViewModel(StatusViewModel value)
        {
            this.DataContext = value;
        }


        /// <summary>
        /// Each set replaces Statuses with a new ObservableCollection copied from the given list.
        /// </summary>
        public List<StatusModel> List
        {
            set
            {
                this.GetViewModel().Statuses = new System.Collections.ObjectModel.ObservableCollection<StatusModel>(value);
            }
        }



        /// <summary>
        /// Stores the outcome for Tick and rebuilds a row for every entry, in Entries order. Each
        /// call replaces the whole list rather than updating existing rows.
        /// </summary>
        internal void LoadOutcome(CommandRequest value)
        {
            status = value;

            var lstatuses = new List<StatusModel>();
            foreach (var step in value.Entries)
            {
                lstatuses.Add(CreateListViewItem(step, value));
            }
            this.List = lstatuses;
        }

        /// <summary>
        /// The icon, the detail flag and the detail text all derive from LoadDetail, so a step's
        /// icon and whether its detail shows depend on the same text.
        /// </summary>
        private StatusModel CreateListViewItem(ExportStep step, CommandRequest status)
        {
            StatusModel item = new StatusModel();
            item.IconPath = LoadIcon(step, status);
            item.Status = LoadStatusMessage(step, status);
            item.ShowDetail = ShowDetail(step, status);
            item.Detail = LoadDetail(step, status);
            return item;
        }

        /// <summary>
        /// While the export is not completed, the current step is the last entry, and it shows the
        /// status label. Otherwise only EXPORTROOMS can have detail: a resolved prefix followed by
        /// the rooms summary, when that summary is not empty. Every other step returns an empty
        /// string.
        /// </summary>
        private static string LoadDetail(ExportStep step, CommandRequest status)
        {
            bool isCurrentStep = status.Kind != ExportState.Completed &&
                status.Entries != null &&
                status.Entries.LastOrDefault() == step;
            if (isCurrentStep)
            {
                return status.Label;
            }
            switch (step)
            {
                case ExportStep.EXPORTROOMS:
                    {
                        if (status.ExportRoomsResultSummary != string.Empty)
                            return StringResolver.Resolve(539541815) + status.ExportRoomsResultSummary;
                        return string.Empty;
                    }
                default:
                    {
                        return string.Empty;
                    }
            }
        }

        /// <summary>
        /// Maps each known step to fixed display text. An unknown step shows its enum name after an
        /// error prefix.
        /// </summary>
        private string LoadStatusMessage(ExportStep step, CommandRequest status)
        {
            string statusMessage;
            switch (step)
            {
                case ExportStep.PROPERTIES:
                    {
                        statusMessage = "Collecting properties";
                        break;
                    }
                case ExportStep.EXPORTVIEWS:
                    {
                        statusMessage = "Exporting IFC Views";
                        break;
                    }
                case ExportStep.EXPORTSHEETS:
                    {
                        statusMessage = "Exporting IFC Sheets";
                        break;
                    }
                case ExportStep.EXPORTROOMS:
                    {
                        statusMessage = "Exporting Rooms";
                        break;
                    }
                case ExportStep.EXPORT3D:
                    {
                        statusMessage = "Exporting 3D Model";
                        break;
                    }
                case ExportStep.VALIDATION_COMPLEXITY:
                    {
                        statusMessage = "Validating complexity";
                        break;
                    }
                case ExportStep.UPLOADING:
                    {
                        statusMessage = "Uploading";
                        break;
                    }
                case ExportStep.BOXUPLOADING:
                    {
                        statusMessage = "Uploading to Box";
                        break;
                    }
                case ExportStep.PACKAGING:
                    {
                        statusMessage = "Zipping for upload";
                        break;
                    }
                case ExportStep.VALIDATING:
                    {
                        statusMessage = "Validating";
                        break;
                    }
                case ExportStep.COMPLETE:
                    {
                        statusMessage = "Complete";
                        break;
                    }
                default:
                    {
                        statusMessage = "Error loading state displays: " + step.ToString();
                        break;
                    }
            }

            return statusMessage;
        }

        /// <summary>
        /// Checks run in order and the first match wins. Example with entries [PROPERTIES,
        /// EXPORT3D] and an unfinished export: PROPERTIES has no detail and is passed, so it gets
        /// ic_3d_rotation_black_24dp_2x.png. EXPORT3D is the last entry, so it gets
        /// ic_done_black_18dp_1x.png. A step not in the entries, with no detail and an unfinished
        /// export, falls through to ic_done_black_18dp.png.
        /// </summary>
        private static System.Windows.Media.ImageSource LoadIcon(ExportStep step, CommandRequest status)
        {
            var success = LoadDetail(step, status) != string.Empty;
            // A step counts as done when the whole export is completed, or when the step appears
            // in the entries but is not the last one.
            var isComplete = (status.Kind == ExportState.Completed || (status.Entries.Contains(step) && !(status.Entries.LastOrDefault() == step)));
            if (!success && isComplete)
                return EmbeddedResourceLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), "ic_3d_rotation_black_24dp_2x.png");
            if (status.Entries != null && status.Entries.LastOrDefault() == step)
                return EmbeddedResourceLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), "ic_done_black_18dp_1x.png");
            // Reached by a step that has detail text but is not the last entry, such as
            // EXPORTROOMS with a rooms summary after completion.
            if (success)
                return EmbeddedResourceLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), "ic_done_black_18dp_2x.png");
            return EmbeddedResourceLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), "ic_done_black_18dp.png");
        }

        private static bool ShowDetail(ExportStep step, CommandRequest status)
        {
            return (LoadDetail(step, status) != string.Empty);
        }

        /// <summary>
        /// The link's Tag string becomes the mail window text. Clicks from anything other than a
        /// Hyperlink are ignored.
        /// </summary>
        void HyperlinkClick(object sender, RoutedEventArgs e)
        {
            var hlink = sender as Hyperlink;
            if (hlink == null) return;
            var win = new MailWindow();
            win.Text = hlink.Tag as string;
            win.UpdateMailToVisibility(true);
            DialogHost.GetInstance().ShowWindow(win, null, null);
        }

        void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void PreviewButton_Click(object sender, RoutedEventArgs e)
        {
            string clientHost = CyneLinExport.GetAuthToken();

            // The string from CyneLinExport.GetAuthToken is used as the URL prefix. With
            // ShardProjectNumber 12 and region 3, the path becomes /browser/uploads/12?region=3.
            // UseShellExecute lets the operating system open the URL with its default handler.
            Process.Start(new ProcessStartInfo(clientHost + "/browser/uploads/" + ShardProjectNumber.ToString() + "?region=" + region.ToString()) { UseShellExecute = true });
        }
    }
}
