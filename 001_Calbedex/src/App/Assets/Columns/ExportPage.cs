/*
 * Hosts the export step of a wizard: the user picks a site and then a building, and the files to
 * export accumulate in the ExportModel held as DataContext. Selection handlers clear the dependent
 * lists and queue background loads on the thread pool, passing the Dispatcher as state. Entering
 * the page runs CommitExport, which copies the selected site and building into the shared
 * UploadSession and builds one pending session per listed file. It raises NextRequested only if at
 * least one file was queued. Leaving the page resets the list and reloads sites.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace App.Assets.Columns
{
    public sealed partial class ExportPage : UserControl, IWizardPage
    {
        public ExportPage()
        {
            InitializeComponent();
            // The view model and the Completed forwarding are created only outside the designer.
            // SetModel later replaces DataContext without registering OnCompleted on the new
            // model.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                var viewModel = new ExportModel();
                DataContext = viewModel;

                GetModel().AddCompletedHandler(OnCompleted);
            }
        }

        public UploadSession GetOptions()
        {
            return GetModel().Options;
        }

        public UploadSession Options
        {
            set { GetModel().Options = value; }
        }

        public string Title => "Select model(s):";

        public event VoidCallback NextRequested;

        public event EventHandler Completed;

        public bool NextEnabled => GetModel().NextEnabled;

        public bool SkipPage => false;

        internal ExportModel GetModel()
        {
            return (ExportModel)DataContext;
        }

        internal void SetModel(ExportModel viewModel)
        {
            DataContext = viewModel;
        }

        private void OnCompleted(object sender, EventArgs e)
        {
            Completed?.Invoke(sender, e);
        }

        private void OnDeploy(object sender, RoutedEventArgs e)
        {
            // Deploy runs on a thread-pool thread, so the click returns immediately, and the bool
            // result of queuing is discarded.
            bool _ = ThreadPool.QueueUserWorkItem(GetModel().Deploy);
        }

        private void OnSelectedOptionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changing the site makes both building lists stale, so they are emptied and disabled
            // before LoadModels refills them in the background.
            GetModel().Buildings = new List<object>();
            GetModel().BuildingsEnabled = false;
            GetModel().BuildingModels = new List<object>();
            GetModel().BuildingModelsEnabled = false;
            GetModel().NextEnabled = false;
            _ = ThreadPool.QueueUserWorkItem(GetModel().LoadModels, Dispatcher);
        }

        private void OnSelectedBuildingChanged(object sender, SelectionChangedEventArgs e)
        {
            GetModel().BuildingModels = new List<object>();
            GetModel().BuildingModelsEnabled = false;
            // The refresh runs synchronously here, so the Count check below sees its result.
            GetModel().RefreshBuildingModels(null);
            GetModel().NextEnabled = GetModel().ExportList.Count > 0;
            if (GetModel().BuildingModels.Count > 0)
            {
                // Picks the first building model whose note matches the document's project
                // UniqueId. If none matches, the current document is still added, with a null
                // BuildingModel.
                var buildingModel = GetModel().BuildingModels
                    .OfType<UploadPage.UploadViewModel.UploadItem>()
                    .Where(MatchesDocument)
                    .Select(item => item.BuildingModel)
                    .FirstOrDefault();
                GetModel().AddFile(GetOptions().GetDocument().PathName, buildingModel);
            }
        }

        private bool MatchesDocument(UploadPage.UploadViewModel.UploadItem item)
        {
            string note = item.BuildingModel?.GetNote();
            string uniqueId = GetOptions()?.GetDocument().ProjectInformation.UniqueId;
            // When Options is null and the item has no BuildingModel, both sides are null and the
            // item counts as a match.
            return note == uniqueId;
        }

        private void OnSelectedRevitModelChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only selections that add items start a deploy; a pure deselection does nothing.
            if (e.AddedItems.Count > 0)
            {
                _ = ThreadPool.QueueUserWorkItem(GetModel().Deploy);
            }
        }

        private void OnClickHelp(object sender, RoutedEventArgs e)
        {
            _ = Process.Start(new ProcessStartInfo(StringResolver.Resolve(539585349)) { UseShellExecute = true });
        }

        private void OnBrowseRevit(object sender, RoutedEventArgs e)
        {
            SetFileOpenDialogFilter();
            if (_openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                GetModel().AddFiles(_openFileDialog.FileNames);
            }
        }

        private void SetFileOpenDialogFilter()
        {
            try
            {
                // The dialog is rebuilt on each browse. If construction throws, the exception is
                // swallowed and any earlier dialog instance stays in use.
                _openFileDialog = new System.Windows.Forms.OpenFileDialog();
                _openFileDialog.Filter = "Revit files | *.rvt; *.rfa";
                _openFileDialog.Multiselect = true;
                _openFileDialog.Title = "Select a file to upload Open";
            }
            catch (Exception)
            {
            }
        }

        public void LoadExportList()
        {
            GetModel().ExportList = new TrackedCollection<ExportModel.ExportFile>(new List<ExportModel.ExportFile>());
            GetModel().SitesEnabled = false;
            _ = ThreadPool.QueueUserWorkItem(GetModel().LoadSites, Dispatcher);
        }

        public void CommitExport()
        {
            if (NextRequested == null)
                return;

            // The selected site and building are cast to ProjectBase and Metadata2, and their
            // values are copied into the shared options under the field names used below.
            var site = (ProjectBase)GetModel().SelectedSite;
            int siteId = site.Id;
            string siteName = site.Name;
            int projectId = site.ProjectId;
            var building = (Metadata2)GetModel().SelectedBuilding;
            int major = building.GetMajor();
            int minor = building.GetMinor();

            // Earlier pending sessions are discarded, so repeated commits do not accumulate.
            GetOptions().pendingSessions.Clear();
            GetOptions().revisionNumber = 0;
            GetOptions().uploadedCount = siteId;
            GetOptions().modelName = siteName;
            GetOptions().totalCount = projectId;
            GetOptions().retryCount = major;
            GetOptions().maxRetries = minor;

            foreach (var file in GetModel().ExportList)
            {
                // revisionNumber is incremented once per queued file and serves as the
                // "anything selected" test below.
                GetOptions().revisionNumber++;
                // Each file becomes a session that carries its path in modelKind along with the
                // same site and building values. For three files, the loop leaves revisionNumber
                // at 3 with three pending sessions.
                GetOptions().pendingSessions.Add(new UploadSession
                {
                    modelKind = file.FileName,
                    modelName = CyneLinExport.GetTokenOrDefault(siteName),
                    uploadedCount = siteId,
                    totalCount = projectId,
                    retryCount = major,
                    maxRetries = minor
                });
            }

            // An empty ExportList leaves the counter at zero, so a message box is shown and the
            // wizard does not advance.
            if (GetOptions().revisionNumber == 0)
            {
                MessageBox.Show(StringResolver.Resolve(539585230), StringResolver.Resolve(539585027), MessageBoxButton.OK);
                return;
            }

            NextRequested();
        }

        /// <summary>
        /// Leaving the page clears the export list and queues a reload of the sites.
        /// </summary>
        void IWizardPage.OnLeave()
        {
            LoadExportList();
        }

        /// <summary>
        /// Entering the page runs CommitExport, which advances only when NextRequested has
        /// subscribers and at least one file is listed.
        /// </summary>
        void IWizardPage.OnEnter()
        {
            CommitExport();
        }

        System.Windows.Forms.OpenFileDialog _openFileDialog;
    }
}
