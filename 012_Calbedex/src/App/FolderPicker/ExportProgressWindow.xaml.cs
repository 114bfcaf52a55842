/*
 * Displays the progress of an export job and, once the job completes, polls for the resulting
 * model until it is ready to open. The constructor sets up an ExportViewModel and starts a
 * five-second DispatcherTimer. The caller passes each job snapshot to ShowJob, which stores it in
 * _res and rebuilds one status row per step. Every tick reads _res; after the job completes, each
 * tick queries a new ModelLoader until PreviewReady is set. OpenModel_Click then builds a shell
 * URL from ident and the _modelId found by the last lookup.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Media.Animation;

namespace App.FolderPicker
{
    /// <summary>
    /// Interaction logic for ExportProgressWindow.xaml
    /// </summary>
    public sealed partial class ExportProgressWindow : Window
    {
        /// <summary>
        /// DispatcherTimer ticks on the UI thread, so the handler can update the view model
        /// directly; it is started in the constructor and keeps firing after the preview is ready.
        /// </summary>
        DispatcherTimer timer = new DispatcherTimer();
        string baseUrl;
        /// <summary>
        /// Box id from the constructor, reused in the lookup, in every log line and in the open
        /// URL.
        /// </summary>
        int ident;
        /// <summary>
        /// Stays zero until a lookup succeeds, and is overwritten on every later lookup.
        /// </summary>
        int _modelId;
        ModelInfo _modelInfo;
        /// <summary>
        /// Last lookup status seen, so each log line is written once per change of status rather
        /// than once per tick.
        /// </summary>
        ExportStage _modelState;
        /// <summary>
        /// Null until ShowJob runs; until then every tick returns without doing anything.
        /// </summary>
        ExportJob _res;

        public ExportProgressWindow(string baseUrl, int boxId, ModelInfo modelInfo)
        {
            InitializeComponent();

            DataContext = new ExportViewModel();
            GetViewModel().CalbedexLogo = ImageLoader.LoadBitmapResourceSource(System.Reflection.Assembly.GetExecutingAssembly(), StringDecoder.huy(-1556164859));
            // Sample rows only show in the designer; at runtime the list stays empty until ShowJob
            // supplies a job.
            if (DesignerProperties.GetIsInDesignMode(this))
            {

                List = new List<StatusItem>
                            {
                                new StatusItem { IconPath = ImageLoader.LoadBitmapResourceSource(System.Reflection.Assembly.GetExecutingAssembly(), StringDecoder.huy(-1556125338)), Status = StringDecoder.huy(-1556125298) },
                                new StatusItem { IconPath = ImageLoader.LoadBitmapResourceSource(System.Reflection.Assembly.GetExecutingAssembly(), StringDecoder.huy(-1556125338)), Status = StringDecoder.huy(-1556125298), ShowDetail = true },
                                new StatusItem { IconPath = ImageLoader.LoadBitmapResourceSource(System.Reflection.Assembly.GetExecutingAssembly(), StringDecoder.huy(-1556125254)), Status = StringDecoder.huy(-1556125273) },
                                new StatusItem { IconPath = ImageLoader.LoadBitmapResourceSource(System.Reflection.Assembly.GetExecutingAssembly(), StringDecoder.huy(-1556125254)), Status = StringDecoder.huy(-1556125215) },
                                new StatusItem { IconPath = ImageLoader.LoadBitmapResourceSource(System.Reflection.Assembly.GetExecutingAssembly(), StringDecoder.huy(-1556125254)), Status = StringDecoder.huy(-1556125603) },
                            };
            }
            _modelInfo = modelInfo;
            this.baseUrl = baseUrl;
            ident = boxId;
            // Processing starts true, so the window shows work in progress until a tick sees a
            // job.
            GetViewModel().Success = false;
            timer.Interval = new TimeSpan(0, 0, 5);
            timer.Tick += new EventHandler(OnAccountTimerTimeout);
            timer.Start();
            GetViewModel().PreviewReady = false;
            GetViewModel().Processing = true;
            GetViewModel().ProcessingText = string.Empty;
        }

        private void OnAccountTimerTimeout(object? sender, EventArgs e)
        {
            if (_res != null)
            {

                // Success is recomputed on every tick, because ShowJob may have replaced _res with
                // a newer snapshot.
                bool pass = _res.iym == JobState.Completed;
                GetViewModel().Success = pass;
                GetViewModel().Processing = false;
                // Lookups start only after the job completes and stop once PreviewReady is true;
                // each pass builds a new ModelLoader and queries again.
                if (_res.iym == JobState.Completed && !GetViewModel().PreviewReady)
                {
                    GetViewModel().Processing = true;
                    try
                    {
                        LoadOptions options = AppContext.lxj.tfd;
                        var client = new ModelLoader(this.baseUrl, options.tjm, null).__n7db3dcec97e8ec2af5b32d5f(ident);
                        _modelId = client.jqj();
                        switch (client.Status)
                        {
                            case ExportStage.ProcessingModels:
                                GetViewModel().ProcessingText = StringDecoder.huy(-1556125546);
                                // For example, three ticks in a row reporting ProcessingModels
                                // write one log line, because _modelState already matches on the
                                // second and third.
                                if (_modelState != client.Status)
                                    Logger.Info($"{StringDecoder.huy(-1556126585)}{ident}", null);
                                break;
                            case ExportStage.ProcessingPreview:
                                GetViewModel().ProcessingText = StringDecoder.huy(-1556125508);
                                if (_modelState != client.Status)
                                    Logger.Info($"{StringDecoder.huy(-1556126497)}{ident}", null);
                                break;
                            // ProcessingFull sets its own text but, like Failed and any other
                            // status, falls through to the check below that ends polling.
                            case ExportStage.ProcessingFull:
                                GetViewModel().ProcessingText = StringDecoder.huy(-1556125531);
                                break;
                            case ExportStage.Failed:
                                GetViewModel().ProcessingText = StringDecoder.huy(-1556126474) + client.jqh();
                                if (_modelState != client.Status)
                                    Logger.fxa($"{StringDecoder.huy(-1556126487)}{ident}{StringDecoder.huy(-1556125942)}{client.jqh()}{StringDecoder.huy(-1556204969)}", null);
                                break;
                            default:
                                GetViewModel().ProcessingText = string.Empty;
                                break;
                        }

                        // Only ProcessingModels and ProcessingPreview keep polling; any other
                        // status sets PreviewReady, so the next tick skips the lookup and the open
                        // action becomes available.
                        if (client.Status != ExportStage.ProcessingModels && client.Status != ExportStage.ProcessingPreview)
                        {
                            GetViewModel().Processing = false;
                            GetViewModel().PreviewReady = true;
                            if (_modelState != client.Status)
                                Logger.Info($"{StringDecoder.huy(-1556125897)}{ident}", null);
                        }
                        // Recorded only after the comparisons above, so they compare against the
                        // previous tick's status.
                        _modelState = client.Status;
                    }
                    catch (Exception ex)
                    {
                        // A failed lookup also ends polling and enables Open, so a broken request
                        // is not retried every five seconds; Processing is cleared and the error shown.
                        GetViewModel().Processing = false;
                        GetViewModel().ProcessingText = StringDecoder.huy(-1556126474) + ex.Message;
                        GetViewModel().PreviewReady = true;
                    }
                }
            }
        }

        public bool NextEnabled => false;

        /// <summary>
        /// The cast relies on DataContext holding an ExportViewModel, which the constructor and
        /// SetViewModel both ensure.
        /// </summary>
        public ExportViewModel GetViewModel() => (ExportViewModel)DataContext;

        public void SetViewModel(ExportViewModel dataContext) => DataContext = dataContext;

        /// <summary>
        /// Each assignment replaces Statuses with a new ObservableCollection copy rather than
        /// editing the current one.
        /// </summary>
        public List<StatusItem> List
        {
            set => GetViewModel().Statuses = new ObservableCollection<StatusItem>(value);
        }

        /// <summary>
        /// May be called repeatedly; each call rebuilds every row from scratch, in the order of the
        /// steps in res.iyn.
        /// </summary>
        internal void ShowJob(ExportJob res)
        {
            _res = res;
            var statusList = new List<StatusItem>();
            foreach (var field in res.iyn)
            {
                statusList.Add(CreateField(field, res));
            }
            List = statusList;
        }

        /// <summary>
        /// Each property is computed separately, so GetDetails runs three times per row: directly,
        /// through GetIconPath, and through GetDetailVisibility.
        /// </summary>
        private StatusItem CreateField(ExportStep field, ExportJob res)
        {
            return new()
            {
                IconPath = GetIconPath(field, res),
                Status = GetStatus(field, res),
                ShowDetail = GetDetailVisibility(field, res),
                Detail = GetDetails(field, res)
            };
        }

        private static string GetDetails(ExportStep field, ExportJob v)
        {
            // While the job is incomplete, the last step in iyn is treated as the current one and
            // shows iyo whatever kind of step it is. For example, with iyn = [PROPERTIES,
            // EXPORTVIEWS], EXPORTVIEWS gets iyo and PROPERTIES falls to the switch, which gives
            // an empty string.
            if (v.iym != JobState.Completed && v.iyn != null && v.iyn.LastOrDefault() == field)
            {
                return v.iyo;
            }
            switch (field)
            {
                case ExportStep.PROPERTIES:
                    return string.Empty;
                case ExportStep.EXPORTVIEWS:
                    return string.Empty;
                case ExportStep.EXPORTROOMS:
                    // EXPORTROOMS is the only step with detail of its own: a prefix plus iyp, and
                    // only when iyp is not empty.
                    return v.iyp != string.Empty ? StringDecoder.huy(-1556125873) + v.iyp : string.Empty;
                case ExportStep.EXPORT3D:
                    return string.Empty;
                case ExportStep.VALIDATION_COMPLEXITY:
                    return string.Empty;
                case ExportStep.UPLOADING:
                    return string.Empty;
                case ExportStep.PACKAGING:
                    return string.Empty;
                case ExportStep.BOXUPLOADING:
                    return string.Empty;
                default:
                    return string.Empty;
            }
        }

        private string GetStatus(ExportStep field, ExportJob res)
        {
            // A step without a mapping gets a generic prefix followed by its enum name, so new
            // steps still produce a row.
            var status = field switch
            {
                ExportStep.PROPERTIES => StringDecoder.huy(-1556125803),
                ExportStep.EXPORTVIEWS => StringDecoder.huy(-1556163142),
                ExportStep.EXPORTSHEETS => StringDecoder.huy(-1556177642),
                ExportStep.EXPORTROOMS => StringDecoder.huy(-1556195713),
                ExportStep.EXPORT3D => StringDecoder.huy(-1556160614),
                ExportStep.VALIDATION_COMPLEXITY => StringDecoder.huy(-1556125766),
                ExportStep.UPLOADING => StringDecoder.huy(-1556125792),
                ExportStep.BOXUPLOADING => StringDecoder.huy(-1556125750),
                ExportStep.PACKAGING => StringDecoder.huy(-1556125707),
                ExportStep.VALIDATING => StringDecoder.huy(-1556126179),
                ExportStep.COMPLETE => StringDecoder.huy(-1556126201),
                _ => StringDecoder.huy(-1556126154) + field.ToString(),
            };
            return status;
        }

        private static ImageSource GetIconPath(ExportStep field, ExportJob v)
        {
            bool hasDetail = GetDetails(field, v) != string.Empty;
            // && binds tighter than ||, so a step counts as finished if the whole job is
            // Completed, or if it appears in iyn and is not the last entry. For an incomplete job
            // with [A, B], A is finished and B is not.
            bool isFinished = v.iym == JobState.Completed || v.iyn.Contains(field) && !(v.iyn.LastOrDefault() == field);
            // The checks run in order: finished with no detail, then current step, then has
            // detail, then the fallback. In a completed job, an EXPORTROOMS row with a non-empty
            // iyp skips the first check and gets the current-step icon if it is last, otherwise
            // the detail icon.
            if (!hasDetail && isFinished)
            {
                return ImageLoader.LoadBitmapResourceSource(
                    System.Reflection.Assembly.GetExecutingAssembly(), StringDecoder.huy(-1556125338));
            }

            if (v.iyn != null && v.iyn.LastOrDefault() == field)
            {
                return ImageLoader.LoadBitmapResourceSource(
                    System.Reflection.Assembly.GetExecutingAssembly(), StringDecoder.huy(-1556125254));
            }

            if (hasDetail)
            {
                return ImageLoader.LoadBitmapResourceSource(
                    System.Reflection.Assembly.GetExecutingAssembly(), StringDecoder.huy(-1556126115));
            }

            return ImageLoader.LoadBitmapResourceSource(
                System.Reflection.Assembly.GetExecutingAssembly(), StringDecoder.huy(-1556126139));
        }


        /// <summary>
        /// Applies the same rules as GetDetails, so a row shows its detail link exactly when its
        /// detail text is non-empty.
        /// </summary>
        private static bool GetDetailVisibility(ExportStep field, ExportJob v)
        {
            return GetDetails(field, v) != string.Empty;
        }

        private void ViewModelDetail_Click(object sender, RoutedEventArgs e)
        {
            // The dialog text comes from the link's Tag; a Tag that is not a string gives null
            // text through the as cast.
            if (sender is not Hyperlink clickedLink) return;
            var _overlay = new TextDialog();
            _overlay.Text = clickedLink.Tag as string;
            _overlay.saw(true);
            dje_zZ8L2D9Z6MCAJE4KH75T2PEQMXPPH7FL6R8369823_dortatix.szw().tad(_overlay);
        }

        private void OpenModel_Click(object sender, RoutedEventArgs e)
        {
            string address = AppContext.lxy();
            // The URL is built from AppContext.lxy(), fixed segments, ident and _modelId;
            // UseShellExecute hands it to the system's default handler. Before any successful
            // lookup, _modelId is zero.
            Process.Start(new ProcessStartInfo(address + StringDecoder.huy(-1556126097) + ident.ToString() + StringDecoder.huy(-1556126052) + _modelId.ToString()) { UseShellExecute = true });
        }


        private void OverlayClickClose(object sender, RoutedEventArgs e)
        {
            // Only closes this window; the export job itself is not touched here.
            Close();
        }
    }
}
