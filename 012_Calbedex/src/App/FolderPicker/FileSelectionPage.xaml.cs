/*
 * A wizard page where the user picks a site and a building, queues model files for export, and on
 * completion writes the chosen site and building identifiers into the shared options, with one
 * nested options entry per queued file. The constructor creates a PageViewModel as DataContext
 * outside design mode, and every other member reaches it through GetViewModel, so it depends on
 * that step or on SetViewModel. Site and building lists load on thread-pool work items that
 * receive the control's Dispatcher as state. The view model's refreshed notification is passed on
 * as NextRequested, and Complete raises Finished only when at least one file is queued.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.IO;

namespace App.FolderPicker
{
    /// <summary>
    /// Interaction logic for FileSelectionPage.xaml
    /// </summary>
    public sealed partial class FileSelectionPage : System.Windows.Controls.UserControl, IFileListControl
    {
        /// <summary>
        /// Replaced with a new dialog on every add-models click, so no filter or selection carries
        /// over between clicks.
        /// </summary>
        private OpenFileDialog dialog;
        private FinishedHandler _finished;
        private EventHandler _nextRequested;
        public FileSelectionPage()
        {
            InitializeComponent();
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                var viewModel = new PageViewModel();
                
                DataContext = viewModel;
                // The lambda reads _nextRequested when it runs, so handlers subscribed after
                // construction still receive the forwarded notification.
                GetViewModel().AddRefreshedHandler((sender, args) => _nextRequested?.Invoke(sender, args));
            }
        }

        public OptionsClass GetOptions()
        {
            return GetViewModel().Options;
        }

        public OptionsClass Options
        {
            set => GetViewModel().Options = value;
        }

        public string Title => "Export";

        public bool NextEnabled => GetViewModel().NextEnabled;

        public bool SkipPage => false;

        /// <summary>
        /// The direct cast throws if DataContext holds any other type.
        /// </summary>
        internal PageViewModel GetViewModel()
        {
            return (PageViewModel)DataContext;
        }

        internal void SetViewModel(PageViewModel viewModel)
        {
            DataContext = viewModel;
        }

        public event FinishedHandler Finished
        {
            
            // Lock-free subscribe: combine with a snapshot, then publish only if the field still
            // equals that snapshot; otherwise retry with the newer value, so concurrent
            // subscribers are not lost.
            add
            {
                FinishedHandler initialHandler = _finished, computedHandler;
                do
                {
                    computedHandler = initialHandler;
                    FinishedHandler newHandler =
                        (FinishedHandler)Delegate.Combine(computedHandler, value);
                    initialHandler =
                        Interlocked.CompareExchange(ref _finished, newHandler, computedHandler);
                }
                while (initialHandler != computedHandler);
            }
            // Same retry loop for unsubscribing; Delegate.Remove yields null once the last handler
            // is gone, which Complete treats as having no subscribers.
            remove
            {
                FinishedHandler initialHandler = _finished, computedHandler;
                do
                {
                    computedHandler = initialHandler;
                    FinishedHandler newHandler =
                        (FinishedHandler)Delegate.Remove(computedHandler, value);
                    initialHandler = Interlocked.CompareExchange(ref _finished, newHandler,
                        computedHandler);
                }
                while (initialHandler != computedHandler);
            }
        }

        /// <summary>
        /// Uses the same compare-and-retry pattern as Finished, applied to _nextRequested.
        /// </summary>
        public event EventHandler NextRequested
        {
            
            add
            {
                EventHandler initialHandler = _nextRequested, computedHandler;
                do
                {
                    computedHandler = initialHandler;
                    EventHandler newHandler =
                        (EventHandler)Delegate.Combine(computedHandler, value);
                    initialHandler =
                        Interlocked.CompareExchange(ref _nextRequested, newHandler, computedHandler);
                }
                while (initialHandler != computedHandler);
            }
            remove
            {
                EventHandler initialHandler = _nextRequested, computedHandler;
                do
                {
                    computedHandler = initialHandler;
                    EventHandler newHandler =
                        (EventHandler)Delegate.Remove(computedHandler, value);
                    initialHandler = Interlocked.CompareExchange(ref _nextRequested, newHandler,
                        computedHandler);
                }
                while (initialHandler != computedHandler);
            }
        }

        /// <summary>
        /// A change here invalidates everything below it: buildings, models and Next are cleared
        /// and disabled before buildings reload in the background.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            GetViewModel().Buildings = new List<dynamic>();
            GetViewModel().BuildingsEnabled = false;
            GetViewModel().BuildingModels = new List<dynamic>();
            GetViewModel().BuildingModelsEnabled = false;
            GetViewModel().NextEnabled = false;
            ThreadPool.QueueUserWorkItem(GetViewModel().LoadBuildings, Dispatcher);
        }

        /// <summary>
        /// A building change reloads the building models for the new building, so the open
        /// document can be matched and queued. Next stays enabled only while the export list
        /// still has entries.
        /// </summary>
        private void ComboBox_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            GetViewModel().BuildingModels = new List<dynamic>();
            GetViewModel().BuildingModelsEnabled = false;
            // Runs synchronously on the UI thread with null state, unlike LoadBuildings, so the
            // count check below sees whatever it set.
            GetViewModel().LoadBuildingModels(null);
            GetViewModel().NextEnabled = GetViewModel().ExportList.Count>0;
            if(GetViewModel().BuildingModels.Count>0)
            {
                // Matches the open document by its project unique id; FirstOrDefault gives null
                // when no model matches, and the path is still queued with a null model.
                var model = GetViewModel().BuildingModels.OfType<UploadPage.UploadViewModel.ModelItem>()
                    .Where(x => x.Model?.GetUniqueId() == GetOptions()?.GetDocument().ProjectInformation.UniqueId)
                    .Select(x => x.Model).FirstOrDefault();
                GetViewModel().AddExport(GetOptions().GetDocument().PathName, model);
            }
            
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            var d = Process.Start(new ProcessStartInfo("https://support.example/support") { UseShellExecute = true });
        }
        private void BtnAddModels_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                dialog = new OpenFileDialog();
                // Limits the dialog to .rvt and .rfa files, and Multiselect lets FileNames return
                // several paths at once.
                dialog.Filter = "Revit Models Files (*.rvt; *.rfa) | *.rvt; *.rfa";
                dialog.Multiselect = true;
                dialog.Title = "Select models to add to export list";
            }
            catch (Exception)
            {

            }
            // Only an OK result adds files; cancelling leaves the export list untouched.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                GetViewModel().AddFiles(dialog.FileNames);
            }
        }

        /// <summary>
        /// Assigning a new empty list goes through the setter, so bindings are notified; sites are
        /// then disabled and reloaded in the background.
        /// </summary>
        public void ResetSites()
        {
            GetViewModel().ExportList = new ObservableList<PageViewModel.ExportItem>(new List<PageViewModel.ExportItem>());
            GetViewModel().SitesEnabled = false;
            ThreadPool.QueueUserWorkItem(GetViewModel().LoadSites, Dispatcher);
        }

        public void Complete()
        {
            // With no Finished subscriber, Complete does nothing at all, and the options keep
            // their previous values.
            if (_finished != null)
            {
                // Requires a selected site and building of the cast types.
                var siteId = ((SiteInfo)GetViewModel().SelectedSite).Id;
                var url = ((SiteInfo)GetViewModel().SelectedSite).Url;
                var rootFolderId = ((SiteInfo)GetViewModel().SelectedSite).RootFolderId;

                var buildingId = ((BuildingInfo)GetViewModel().SelectedBuilding).GetId();
                var buildingFolderId = ((BuildingInfo)GetViewModel().SelectedBuilding).GetFolderId();
                // Clearing first lets Complete run repeatedly without piling up entries from
                // earlier calls.
                GetOptions().Exports.Clear();
                GetOptions().FileCount = 0;

                GetOptions().SiteId = siteId;
                GetOptions().SiteURL = url;
                GetOptions().RootFolderId = rootFolderId;
                GetOptions().BuildingId = buildingId;
                GetOptions().BuildingFolderId = buildingFolderId;

                foreach (var model in GetViewModel().ExportList)
                {
                    GetOptions().FileCount++;
                    // Each entry carries its file path as modelName and the decoded site URL,
                    // while the top-level options keep the URL as selected; three queued files
                    // give FileCount 3 and three entries.
                    GetOptions().Exports.Add(new OptionsClass()
                    {
                        modelName = model.FileName,
                        SiteURL = AppContext.DecodeSiteUrl(url),
                        SiteId = siteId,
                        RootFolderId = rootFolderId,
                        BuildingId = buildingId,
                        BuildingFolderId = buildingFolderId,
                    });
                }

                // With an empty list a message is shown and Finished is not raised, although the
                // top-level identifiers have already been written.
                if (GetOptions().FileCount == 0)
                {
                    System.Windows.MessageBox.Show(StringDecoder.Decode(-1556165513), StringDecoder.Decode(-1556165462), MessageBoxButton.OK);
                    return;
                }

                _finished();
            }
        }

        public sealed class PageViewModel : UploadPage.UploadViewModel
        {
            private ObservableList<ExportItem> _exportList;

            public ObservableList<ExportItem> ExportList
            {
                get { return _exportList; }
                set
                {
                    // Assigning the same instance again raises no change notification.
                    if (_exportList == value)
                    {
                        return;
                    }
                    _exportList = value;
                    RaisePropertyChanged(StringDecoder.Decode(-1556165166));
                }
            }

            /// <summary>
            /// Duplicates are detected by exact, case-sensitive path comparison; for
            /// "C:\m\Tower.rvt" the ModelName becomes "Tower".
            /// </summary>
            internal void AddExport(string path, ExportSource model)
            {
                if (ExportList.All(x => x.FileName != path))
                {
                    ExportList.Add(new ExportItem
                    {
                        FileName = path,
                        ModelName = Path.GetFileNameWithoutExtension(path),
                        Model = model
                    });
                }
                NextEnabled = ExportList.Count > 0;
            }

            /// <summary>
            /// Each file is paired with every ModelItem in BuildingModels, but AddExport ignores
            /// repeated paths, so a file keeps the first item's model; if BuildingModels holds no
            /// ModelItem, nothing is added.
            /// </summary>
            internal void AddFiles(string[] fileNames)
            {
                // An empty selection returns before NextEnabled is recalculated.
                if (fileNames.Length < 1)
                {
                    return;
                }
                foreach (var fileName in fileNames)
                {
                    foreach (object item in BuildingModels)
                    {
                        var modelItem = item as UploadPage.UploadViewModel.ModelItem;
                        if (modelItem != null)
                        {
                            // Skips the open document's own path; when Options is null the
                            // comparison is false, so every file passes.
                            if (!(Options?.GetDocument().PathName == fileName))
                            {
                                AddExport(fileName, modelItem.Model);
                            }
                        }
                    }
                }
                NextEnabled = ExportList.Count > 0;
            }

            /// <summary>
            /// Model item with change notification so list bindings can react to its property
            /// changes.
            /// </summary>
            public sealed class ExportItem : UploadPage.UploadViewModel.ModelItem, INotifyPropertyChanged
            {
                public event PropertyChangedEventHandler PropertyChanged;

                [NotifyProperty]
                protected void OnPropertyChanged(string propertyName)
                {
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }
    }
}
