/*
 * Holds the files queued for export on the page's view model and extends the upload view model
 * with an observable ExportList. Files enter through AddFile, which skips paths already listed, or
 * through AddFiles, which pairs each chosen path with building models from the inherited
 * BuildingModels list. Both methods recompute NextEnabled from the list count.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace App.Assets.Columns
{
    public sealed partial class ExportPage
    {
        public sealed class ExportModel : UploadPage.UploadViewModel
        {
            private TrackedCollection<ExportFile> _exportList = new TrackedCollection<ExportFile>(new List<ExportFile>());

            public TrackedCollection<ExportFile> ExportList
            {
                get { return _exportList; }
                set
                {
                    // The comparison is by reference, so assigning the same collection instance
                    // raises no change notification.
                    if (_exportList == value)
                        return;

                    _exportList = value;
                    OnPropertyChanged(nameof(ExportList));
                }
            }

            internal void AddFile(string pathName, ViewExportSettings buildingModel)
            {
                // Rows are deduplicated by FileName, so a path that is already listed keeps its
                // first BuildingModel and later calls only refresh NextEnabled.
                if (ExportList.All(row => row.FileName != pathName))
                {
                    var exportListRow = new ExportFile { FileName = pathName, ModelName = System.IO.Path.GetFileNameWithoutExtension(pathName) };
                    exportListRow.BuildingModel = buildingModel;
                    ExportList.Add(exportListRow);
                }

                NextEnabled = ExportList.Count > 0;
            }

            internal void AddFiles(string[] filenames)
            {
                if (filenames.Length < 1)
                    return;

                foreach (var fileName in filenames)
                {
                    // Each UploadItem in BuildingModels triggers an AddFile call, but
                    // deduplication keeps only the first: two paths and three items make six calls
                    // and at most two rows, and with no UploadItem nothing is added.
                    foreach (var file in BuildingModels)
                    {
                        if (file is UploadPage.UploadViewModel.UploadItem model)
                        {
                            // Paths equal to the current document's PathName are skipped. When
                            // Options is null the comparison is against null, so every path
                            // passes.
                            if (Options?.GetDocument().PathName != fileName)
                            {
                                AddFile(fileName, model.BuildingModel);
                            }
                        }
                    }
                }

                NextEnabled = ExportList.Count > 0;
            }

            /// <summary>
            /// An export row that raises its own PropertyChanged event through OnPropertyChanged.
            /// </summary>
            public sealed class ExportFile : UploadPage.UploadViewModel.UploadItem, INotifyPropertyChanged
            {
                public event PropertyChangedEventHandler PropertyChanged;

                [Command]
                protected void OnPropertyChanged(string propertyName)
                {
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }
    }
}
