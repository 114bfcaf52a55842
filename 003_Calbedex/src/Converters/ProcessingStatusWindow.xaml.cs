/*
 * Shows the progress of a building upload. ShowReport turns a BuildingReport's processing steps
 * into status rows with an icon, a text and a detail, and stores the report for a five-second
 * DispatcherTimer that the constructor starts. Once a report is present, each tick copies its
 * state into the view model. While the report is OK and the preview is not ready, each tick also
 * asks PreviewBuilder for the building status of siteId, updates the progress text and notifies
 * only when the status changes. All window state lives in a StatusViewModel held as the
 * DataContext, so SetViewModel must run before anything calls GetViewModel. Buttons open a help
 * dialog, launch the preview path built from siteId and the site rights id, or close the window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Calbedex.Plugins.Core.RPC;

namespace Converters
{
    public sealed partial class ProcessingStatusWindow
    {
        /// <summary>
        /// Server handed to PreviewBuilder on each status poll.
        /// </summary>
        private string serverAddress;

        private int siteId;

        /// <summary>
        /// Taken from the last successful status poll and used in the preview path; stays 0 until a
        /// poll succeeds.
        /// </summary>
        private int siteRightsId;

        private UploadSession uploadSession;

        /// <summary>
        /// Status seen on the previous poll; each notification fires only when the new status
        /// differs, and since it starts at the enum's default value a first status equal to that
        /// default raises none.
        /// </summary>
        private BuildingStatusEnum lastStatus;

        /// <summary>
        /// Set by ShowReport; until then every timer tick does nothing.
        /// </summary>
        private BuildingReport report;

        /// <summary>
        /// A DispatcherTimer ticks on the UI thread, so the tick handler can update the view model
        /// directly.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();

        public ProcessingStatusWindow(string serverAddress, int siteId, UploadSession uploadSession)
        {
            // InitializeComponent and SetViewModel must come before any GetViewModel call, which
            // casts DataContext.
            this.InitializeComponent();
            this.SetViewModel(new StatusViewModel());
            this.GetViewModel().CalbedexLogo = ImageLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), global::Resources.fpy(733541361));
            // Sample rows exist only on the designer surface; at run time the rows come from
            // ShowReport.
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                System.Collections.Generic.List<StatusItem> list = new System.Collections.Generic.List<StatusItem>();
                list.Add(new StatusItem
                {
                    IconPath = ImageLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), global::Resources.fpy(733565671)),
                    Status = global::Resources.fpy(733565599)
                });
                list.Add(new StatusItem
                {
                    IconPath = ImageLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), global::Resources.fpy(733565671)),
                    Status = global::Resources.fpy(733565599),
                    ShowDetail = true
                });
                list.Add(new StatusItem
                {
                    IconPath = ImageLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), global::Resources.fpy(733565579)),
                    Status = global::Resources.fpy(733565604)
                });
                list.Add(new StatusItem
                {
                    IconPath = ImageLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), global::Resources.fpy(733565579)),
                    Status = global::Resources.fpy(733565294)
                });
                list.Add(new StatusItem
                {
                    IconPath = ImageLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), global::Resources.fpy(733565579)),
                    Status = global::Resources.fpy(733565226)
                });
                this.List = list;
            }
            this.uploadSession = uploadSession;
            this.serverAddress = serverAddress;
            this.siteId = siteId;
            this.GetViewModel().Success = false;
            // Five-second poll interval; ticks are ignored until a report arrives.
            this.timer.Interval = new System.TimeSpan(0, 0, 5);
            this.timer.Tick += this.OnTimerTick;
            this.timer.Start();
            this.GetViewModel().PreviewReady = false;
            // Processing starts true so the window shows activity before any report exists.
            this.GetViewModel().Processing = true;
            this.GetViewModel().ProcessingText = string.Empty;
        }

        private void OnTimerTick(object sender, System.EventArgs e)
        {
            // Success and Processing are reset from the report on every tick, even after the
            // preview is ready; the status call itself happens only while the report is OK and
            // PreviewReady is false.
            if (this.report != null)
            {
                this.GetViewModel().Success = (this.report.muv == ReportState.OK);
                this.GetViewModel().Processing = false;
                if ((this.report.muv == ReportState.OK) && (!this.GetViewModel().PreviewReady))
                {
                    // Processing stays true while the status call runs and while the build is
                    // still in the models or preview phase.
                    this.GetViewModel().Processing = true;
                    try
                    {
                        // Synchronous call on the UI thread; any exception from it lands in the
                        // catch below.
                        BuildingStatus buildingStatus = new PreviewBuilder(this.serverAddress, AppPaths.igm.qgn.qfb).GetBuildingStatus(this.siteId);
                        this.siteRightsId = buildingStatus.SiteRightsID;
                        switch (buildingStatus.Status)
                        {
                            case BuildingStatusEnum.ProcessingModels:
                                this.GetViewModel().ProcessingText = global::Resources.fpy(733565335);
                                if (this.lastStatus != buildingStatus.Status)
                                {
                                    Notifier.mhw().mib(string.Format(global::Resources.fpy(733566039), siteId), null, false, true);
                                }
                                break;
                            case BuildingStatusEnum.ProcessingPreview:
                                this.GetViewModel().ProcessingText = global::Resources.fpy(733565325);
                                if (this.lastStatus != buildingStatus.Status)
                                {
                                    Notifier.mhw().mib(string.Format(global::Resources.fpy(733566074), siteId), null, false, true);
                                }
                                break;
                            // ProcessingFull gets its own text but no notification here; it falls
                            // into the ready branch below like Failed and every other status.
                            case BuildingStatusEnum.ProcessingFull:
                                this.GetViewModel().ProcessingText = global::Resources.fpy(733565346);
                                break;
                            case BuildingStatusEnum.Failed:
                                // Failed shows the prefix text followed by the server's
                                // StatusDetail.
                                this.GetViewModel().ProcessingText = global::Resources.fpy(733565952) + buildingStatus.StatusDetail;
                                if (this.lastStatus != buildingStatus.Status)
                                {
                                    Notifier.mhw().mib(string.Format(global::Resources.fpy(733566003), siteId, buildingStatus.StatusDetail), null, false, true);
                                }
                                break;
                            default:
                                this.GetViewModel().ProcessingText = string.Empty;
                                break;
                        }
                        // Only ProcessingModels and ProcessingPreview keep the status calls going;
                        // any other status marks the preview ready. Example: polls returning
                        // ProcessingModels, ProcessingPreview, ProcessingFull notify once each and
                        // the third ends the calls, while a Failed poll notifies twice on the same
                        // tick, here and in its case above.
                        if ((buildingStatus.Status != BuildingStatusEnum.ProcessingModels) && (buildingStatus.Status != BuildingStatusEnum.ProcessingPreview))
                        {
                            this.GetViewModel().Processing = false;
                            this.GetViewModel().PreviewReady = true;
                            if (this.lastStatus != buildingStatus.Status)
                            {
                                Notifier.mhw().mib(string.Format(global::Resources.fpy(733566145), siteId), null, false, true);
                            }
                        }
                        // Updated after the notifications so each of them compares against the
                        // previous poll.
                        this.lastStatus = buildingStatus.Status;
                    }
                    catch (System.Exception ex)
                    {
                        // Any failure of the status call marks the preview ready, which also ends
                        // polling, clears Processing and shows the error text.
                        this.GetViewModel().Processing = false;
                        this.GetViewModel().ProcessingText = global::Resources.fpy(733565952) + ex.Message;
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
            // Throws InvalidCastException if DataContext holds another type, and returns null
            // before SetViewModel runs.
            return (StatusViewModel)this.DataContext;
        }

        public void SetViewModel(StatusViewModel viewModel)
        {
            this.DataContext = viewModel;
        }

        /// <summary>
        /// Write-only; each assignment replaces Statuses with a new ObservableCollection copied
        /// from the list, so later changes to the passed list do not show.
        /// </summary>
        public System.Collections.Generic.List<StatusItem> List
        {
            set
            {
                this.GetViewModel().Statuses = new System.Collections.ObjectModel.ObservableCollection<StatusItem>(value);
            }
        }

        internal void ShowReport(BuildingReport buildingReport)
        {
            // Storing the report is what lets the next timer tick start reading its state.
            this.report = buildingReport;
            System.Collections.Generic.List<StatusItem> list = new System.Collections.Generic.List<StatusItem>();
            // One row per step in report order; the foreach requires muw to be non-null.
            foreach (ProcessingStep step in buildingReport.muw)
            {
                list.Add(this.CreateStatusItem(step, buildingReport));
            }
            this.List = list;
        }

        private StatusItem CreateStatusItem(ProcessingStep step, BuildingReport buildingReport)
        {
            return new StatusItem
            {
                IconPath = GetIcon(step, buildingReport),
                Status = this.GetStatusText(step, buildingReport),
                ShowDetail = HasDetail(step, buildingReport),
                Detail = GetDetail(step, buildingReport)
            };
        }

        private static string GetDetail(ProcessingStep step, BuildingReport buildingReport)
        {
            // On an OK report, or for the last step reached, the detail is the report-wide mux
            // text, so every row of an OK report shares it. Example: a failed report with muw
            // [PROPERTIES, EXPORTROOMS] gives EXPORTROOMS mux and PROPERTIES an empty string.
            if ((buildingReport.muv == ReportState.OK) || ((buildingReport.muw != null) && (System.Linq.Enumerable.LastOrDefault<ProcessingStep>(buildingReport.muw) == step)))
            {
                return buildingReport.mux;
            }
            switch (step)
            {
                case ProcessingStep.PROPERTIES:
                    return string.Empty;
                case ProcessingStep.EXPORTVIEWS:
                    return string.Empty;
                case ProcessingStep.EXPORTROOMS:
                    // Only EXPORTROOMS adds a detail of its own, a prefix plus muy, when it is not
                    // covered by the rule above and muy is non-empty.
                    if (buildingReport.muy != string.Empty)
                    {
                        return global::Resources.fpy(733566100) + buildingReport.muy;
                    }
                    return string.Empty;
                case ProcessingStep.EXPORT3D:
                    return string.Empty;
                case ProcessingStep.VALIDATION_COMPLEXITY:
                    return string.Empty;
                case ProcessingStep.UPLOADING:
                    return string.Empty;
                case ProcessingStep.PACKAGING:
                    return string.Empty;
                case ProcessingStep.BOXUPLOADING:
                    return string.Empty;
                default:
                    return string.Empty;
            }
        }

        private string GetStatusText(ProcessingStep step, BuildingReport buildingReport)
        {
            string str;
            switch (step)
            {
                case ProcessingStep.PROPERTIES:
                    str = global::Resources.fpy(733566122);
                    break;
                case ProcessingStep.EXPORTVIEWS:
                    str = global::Resources.fpy(733512795);
                    break;
                case ProcessingStep.EXPORTSHEETS:
                    str = global::Resources.fpy(733528064);
                    break;
                case ProcessingStep.EXPORTROOMS:
                    str = global::Resources.fpy(733484799);
                    break;
                case ProcessingStep.EXPORT3D:
                    str = global::Resources.fpy(733512635);
                    break;
                case ProcessingStep.VALIDATION_COMPLEXITY:
                    str = global::Resources.fpy(733571907);
                    break;
                case ProcessingStep.UPLOADING:
                    str = global::Resources.fpy(733571961);
                    break;
                case ProcessingStep.BOXUPLOADING:
                    str = global::Resources.fpy(733571859);
                    break;
                case ProcessingStep.PACKAGING:
                    str = global::Resources.fpy(733571850);
                    break;
                case ProcessingStep.VALIDATING:
                    str = global::Resources.fpy(733571874);
                    break;
                case ProcessingStep.COMPLETE:
                    str = global::Resources.fpy(733572060);
                    break;
                default:
                    // Unlisted steps show a prefix plus the enum name, so a new step still gets a
                    // readable row.
                    str = global::Resources.fpy(733572047) + step.ToString();
                    break;
            }
            return str;
        }

        private static ImageSource GetIcon(ProcessingStep step, BuildingReport buildingReport)
        {
            // flag means the row has detail; flag2 means the step counts as finished, either
            // because the report is OK or because it was reached but is not the last step.
            bool flag = GetDetail(step, buildingReport) != string.Empty;
            bool flag2 = (buildingReport.muv == ReportState.OK) || (buildingReport.muw.Contains(step) && (System.Linq.Enumerable.LastOrDefault<ProcessingStep>(buildingReport.muw) != step));
            // Trace for a failed report with muw [PROPERTIES, EXPORTVIEWS]: PROPERTIES has no
            // detail and is finished, so it gets the first icon; EXPORTVIEWS is last and gets the
            // second; a step absent from muw with no detail gets the final icon.
            if (!flag && flag2)
            {
                return ImageLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), global::Resources.fpy(733565671));
            }
            if ((buildingReport.muw != null) && (System.Linq.Enumerable.LastOrDefault<ProcessingStep>(buildingReport.muw) == step))
            {
                return ImageLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), global::Resources.fpy(733565579));
            }
            // Reached by a non-last row that has detail, such as every non-last row of an OK
            // report whose mux is non-empty, or a non-last EXPORTROOMS with muy text.
            if (flag)
            {
                return ImageLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), global::Resources.fpy(733572066));
            }
            return ImageLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), global::Resources.fpy(733571994));
        }

        private static bool HasDetail(ProcessingStep step, BuildingReport buildingReport)
        {
            // Same test as the icon uses, so the detail area shows exactly when Detail is
            // non-empty.
            return GetDetail(step, buildingReport) != string.Empty;
        }

        private void OnHyperlinkClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // The Tag carries the help text; a sender that is not a Hyperlink is ignored.
            Hyperlink hyperlink = sender as Hyperlink;
            if (hyperlink == null)
            {
                return;
            }
            HelpDialog helpDialog = new HelpDialog
            {
                Text = (hyperlink.Tag as string)
            };
            helpDialog.UpdateMailToVisibility(true);
            WindowManager.GetInstance().Show(helpDialog, null, null);
        }

        private void OnOpenPreviewClick(object sender, System.Windows.RoutedEventArgs e)
        {
            string appDataPath = AppPaths.ihc();
            // Path built from AppPaths.ihc(), two resource strings, siteId and siteRightsId, then
            // handed to Process.Start; before any status poll succeeds, siteRightsId is 0.
            Process.Start(appDataPath + global::Resources.fpy(733572020) + this.siteId.ToString() + global::Resources.fpy(733572005) + this.siteRightsId.ToString());
        }

        private void OnCloseClick(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
