/*
 * Shows the progress of exported models and polls an upload service for the preview of the row
 * chosen by ModelIndex. The constructor wraps each ExportOutcome from the caller in an ExportModel
 * row that starts in the processing state, then starts a five-second DispatcherTimer. On each
 * tick, OnTimerTick copies the row payload's success state. For a successful row whose preview is
 * not yet ready, it asks a new ModelExporter for the upload status and turns the returned state
 * into the row's ProcessingText. DispatcherTimer ticks run on the dispatcher thread that created
 * the timer, which here is the window's thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

namespace App.Cad.Api
{
    /// <summary>
    /// Interaction logic for ExportConfigDialog.xaml
    /// </summary>
    public sealed partial class ExportConfigDialog : System.Windows.Window
    {
        private DispatcherTimer _timer = new DispatcherTimer();
        private string _revitModelName;
        private int _exportDelayInS;
        private int _previewFileId;
        /// <summary>
        /// This is the caller's list itself; OnTimerTick only checks that it is non-null and
        /// non-empty, and reads row data from ExportModels.
        /// </summary>
        private System.Collections.Generic.List<ExportOutcome> _exportedModels;
        private ExportContext _export;
        public ExportConfigDialog(System.Collections.Generic.List<ExportOutcome> previews, string revitModelName,  int exportDelayInS, ExportContext export)
        {
            _exportedModels = previews;
            // SetViewModel runs before InitializeComponent, so GetViewModel already works for the
            // logo assignment that follows.
            SetViewModel(new ExportViewModel());
            GetViewModel().CalbedexLogo = ImageLoader.LoadBitmapResourceSource(System.Reflection.Assembly.GetExecutingAssembly(),
                    StringResolver.ResolveString(-1736878705));

            InitializeComponent();
            // A fresh collection replaces whatever the view model held, and rows are added below
            // in the order of previews, so ExportModels[i] wraps previews[i].
            GetViewModel().ExportModels = new ObservableCollection<ExportViewModel.ExportModel>();

            // Sample rows are used only at design time; at run time Statuses is not filled here.
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                //If used in the designer add some dummy values for live preview.
                List = new System.Collections.Generic.List<ExportStatus2>()
                {
                    new ExportStatus2()
                    {
                        IconPath = ImageLoader.LoadBitmapResourceSource(System.Reflection.Assembly.GetExecutingAssembly(), StringResolver.ResolveString(-1736903971)), 
                        Status = StringResolver.ResolveString(-1736904155)
                    },
                    new ExportStatus2()
                    {
                        IconPath = ImageLoader.LoadBitmapResourceSource(System.Reflection.Assembly.GetExecutingAssembly(), StringResolver.ResolveString(-1736903971)),
                        Status = StringResolver.ResolveString(-1736904155), ShowDetail = true
                    },
                    new ExportStatus2()
                    {
                        IconPath = ImageLoader.LoadBitmapResourceSource(System.Reflection.Assembly.GetExecutingAssembly(), StringResolver.ResolveString(-1736904143)),
                        Status = StringResolver.ResolveString(-1736904162)
                    },
                    new ExportStatus2()
                    {
                        IconPath = ImageLoader.LoadBitmapResourceSource(System.Reflection.Assembly.GetExecutingAssembly(), StringResolver.ResolveString(-1736904143)),
                        Status = StringResolver.ResolveString(-1736904108)
                    },
                    new ExportStatus2()
                    {
                        IconPath = ImageLoader.LoadBitmapResourceSource(System.Reflection.Assembly.GetExecutingAssembly(), StringResolver.ResolveString(-1736904143)),
                        Status = StringResolver.ResolveString(-1736904304)
                    },
                };

            }

            foreach (var model in previews)
            {
                // Every row starts as processing with empty text, no success and no preview; the
                // first tick settles Success and Processing.
                GetViewModel().ExportModels.Add(new ExportViewModel.ExportModel()
                {
                    Success = false,
                    PreviewReady = false,
                    Processing = true,
                    ProcessingText = "",
                 Payload = model
                });
            }
            _export = export;
            this._revitModelName = revitModelName;
            this._exportDelayInS = exportDelayInS;
            // Polls are five seconds apart, and the first tick comes five seconds after Start
            // rather than at once.
            _timer.Interval = new TimeSpan(0, 0, 5);
            _timer.Tick += OnTimerTick;
            _timer.Start();
        }

        public ExportViewModel GetViewModel()
    {
        return (ExportViewModel) this.DataContext;
    }

    public void SetViewModel(ExportViewModel viewModel)
    {
        this.DataContext = viewModel;
    }

    public System.Collections.Generic.List<ExportStatus2> List
    {
        set
        {
                // Write-only property: it wraps the given list in a new ObservableCollection
                // assigned to Statuses, and a null list makes that constructor throw
                // ArgumentNullException.
                ExportViewModel owner = this.GetViewModel();
                System.Collections.Generic.List<ExportStatus2> list = value;
            owner.Statuses = new ObservableCollection<ExportStatus2>(list);
        }
    }

    private void OnTimerTick(object sender, EventArgs e)
    {
        // With no previews there are no rows, so indexing ExportModels would throw; the guard
        // skips the whole tick.
        if (this._exportedModels != null && this._exportedModels.Count > 0)
        {
            int index = GetViewModel().ModelIndex;
            // Only the row at ModelIndex is handled on each tick; an index outside 0 to Count-1
            // throws ArgumentOutOfRangeException here.
            ExportViewModel.ExportModel previewArgs = GetViewModel().ExportModels[index];
            GetViewModel().ExportModels[index].Success = previewArgs.Payload.Status == ModelStatus.Success;
            // Processing is cleared on every tick and set again below only while a poll is under
            // way, so a failed or finished row shows as idle.
            previewArgs.Processing = false;
            if (previewArgs.Payload.Status == ModelStatus.Success)
            {
                if (!previewArgs.PreviewReady)
                {
                    previewArgs.Processing = true;
                    try
                    {
                        ExportOptions options = SheetExporter.ApiClient.Options;
                        // A new exporter is built on every poll from the model name and the
                        // current API client session; GetUploadStatus is the only place the stored
                        // delay is used.
                        var exporter = new ModelExporter(_revitModelName, options.Session, null);
                        ExportResult2 result = exporter.GetUploadStatus(_exportDelayInS);
                        _previewFileId = result.GetFileId();
                        switch (result.Status)
                        {
                            case ExportState.ProcessingModels:
                                previewArgs.ProcessingText = StringResolver.ResolveString(-1736904403);
                                break;
                            case ExportState.ProcessingPreview:
                                previewArgs.ProcessingText = StringResolver.ResolveString(-1736904393);
                                break;
                            case ExportState.ProcessingFull:
                                previewArgs.ProcessingText = StringResolver.ResolveString(-1736904424);
                                break;
                            case ExportState.Failed:
                                previewArgs.ProcessingText = StringResolver.ResolveString(-1736904346) + result.GetError();
                                break;
                            case ExportState.AwaitingAcceptance:
                                previewArgs.ProcessingText = string.Empty;
                                break;
                            default:
                                previewArgs.ProcessingText = string.Empty;
                                break;
                        }

                        // Example: a tick that returns ProcessingPreview sets the text and leaves
                        // Processing true and PreviewReady false, so the next tick polls again. A
                        // later AwaitingAcceptance clears the text and sets PreviewReady, and
                        // ticks after that skip the poll. Failed and ProcessingFull also end
                        // polling.
                        if (result.Status != ExportState.ProcessingModels && result.Status != ExportState.ProcessingPreview)
                        {
                            previewArgs.Processing = false;
                            previewArgs.PreviewReady = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception ends polling for this row, clears Processing and shows
                        // the error text.
                        previewArgs.Processing = false;
                        previewArgs.ProcessingText = StringResolver.ResolveString(-1736904346) + ex.Message;
                        previewArgs.PreviewReady = true;
                    }
                }
            }
        }
    }
}
}
