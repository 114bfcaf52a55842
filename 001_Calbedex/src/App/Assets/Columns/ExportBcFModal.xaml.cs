/*
 * Lets the user choose what to export from the open Revit document (views, sheets, optionally
 * narrowed to chosen sheet sets, and basic data), plus a phase and a design option, and writes
 * those choices into a shared UploadSession. The host sets Options and then calls
 * LoadSheetSetsAsync, which runs ViewModel.LoadInBackground on a thread pool thread to ask the
 * upload service what was sent before. It then fills sheet set names, phases and design options on
 * the UI thread through the page's Dispatcher. Checkbox changes are relayed as Changed so the host
 * can re-read NextEnabled, and CommitSelection copies the state into the session before raising
 * ApplyRequested.
 */
using Autodesk.Revit.DB;
using System;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Threading;

namespace App.Assets.Columns
{
    /// <summary>
    /// Interaction logic for the sheet set picker page
    /// </summary>
    public sealed partial class SheetSetPickerView : System.Windows.Controls.UserControl, IExportView
    {
        /// <summary>
        /// Fires when the selection is committed
        /// </summary>
        public event ApplyRequestedHandler ApplyRequested;

        /// <summary>
        /// Fires when one of the checked states changes
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Exposed data model for export
        /// </summary>
        public UploadSession Options
        {
            // The session lives on the view model, so the page and the background load read the
            // same object; it must be set before LoadSheetSetsAsync, because LoadInBackground
            // dereferences options at once.
            set => GetViewModel().options = value;
        }

        public string Title => LabelsBcfExport.CommandExport;

        public bool NextEnabled => GetViewModel().NextEnabled;

        /// <summary>
        /// A cancelled session makes the page report itself as skippable.
        /// </summary>
        public bool SkipPage => GetOptions().isCancelled;

        public SheetSetPickerView()
        {
            InitializeComponent();
            // GetViewModel casts DataContext back to ViewModel, so the DataContext must stay a
            // ViewModel. The handler below is attached only to this first instance; a later
            // SetViewModel call does not move it to the new one.
            SetViewModel(new ViewModel());
            GetViewModel().PropertyChanged += ModelPropertyChanged;
        }

        public UploadSession GetOptions()
        {
            return GetViewModel().options;
        }

        public ViewModel GetViewModel()
        {
            return (ViewModel)DataContext;
        }

        public void SetViewModel(ViewModel viewModel)
        {
            DataContext = viewModel;
        }

        /// <summary>
        /// Raises Changed if any of the checked states changes
        /// </summary>
        private void ModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only these three properties feed NextEnabled, so only they are relayed;
            // SheetsSetsChecked and the selection indexes are not.
            if (e.PropertyName == nameof(ViewModel.ViewsChecked) ||
                e.PropertyName == nameof(ViewModel.SheetsChecked) ||
                e.PropertyName == nameof(ViewModel.BasicsChecked))
            {
                Changed?.Invoke(sender, e);
            }
        }

        public void LoadSheetSetsAsync()
        {
            // The Dispatcher is passed as the work item's state so LoadInBackground can hand its
            // document and list updates back to the thread that owns this control.
            ThreadPool.QueueUserWorkItem(GetViewModel().LoadInBackground, Dispatcher);
        }

        //Copy export data
        public void CommitSelection()
        {
            // With no subscriber, nothing is written into the session.
            if (ApplyRequested != null)
            {

                ViewModel vm = GetViewModel();
                UploadSession options = GetOptions();
                options.includeSheets = vm.SheetsChecked;
                options.autoCreateFolders = vm.BasicsChecked;
                options.includeViews = vm.ViewsChecked;
                // warnings is reset to null and refilled below only in sheet set mode, so null
                // means no sheet set filter.
                options.warnings = null;

                options.pendingChanges.Clear();
                options.itemChanges.Clear();

                // Index 0 is the "none" entry that LoadInBackground puts first in RoomPhases. Any
                // other index leaves includeLinks as it was.
                if (vm.SelectedRoomPhaseIndex == 0)
                {
                    options.includeLinks = false;
                }
                else
                {
                    // Index 1 is the no-phase label, so only indexes above 1 name a real phase;
                    // with [none, no phase, A, B], index 3 gives "B" and index 1 gives null.
                    options.reviewer = vm.RoomPhases != null && vm.RoomPhases.Count > 2 && vm.SelectedRoomPhaseIndex > 1 ? vm.RoomPhases[vm.SelectedRoomPhaseIndex] : null;
                    // Index 0 of DesignOptions is the "none" entry, and the list only counts while
                    // it is shown.
                    options.description = vm.DesignOptionsEnabled == Visibility.Visible && vm.SelectedDesignOptionIndex > 0 ? vm.DesignOptions[vm.SelectedDesignOptionIndex] : null;
                }

                if (vm.SheetsChecked && vm.SheetsSetsChecked)
                {
                    options.warnings = new System.Collections.Generic.List<string>();
                    // The selected names are read from the list box itself, not from the view
                    // model; its items are the sheet set name strings from AllSheetSets.
                    foreach (object item in sheetSetList.SelectedItems)
                    {
                        options.warnings.Add(item.ToString());
                    }
                }
                // Raised only after every session field above has been written.
                ApplyRequested();
            }
        }

        private void RemoveSheetSetClick(object sender, RoutedEventArgs e)
        {

            // The sets are copied into an array before any deletion, and are matched by name, so
            // every set whose name is selected is deleted.
            foreach (ViewSheetSet setEntry in ViewQueries.GetViewSheetSets(GetOptions().GetDocument()).ToArray())
            {
                if (sheetSetList.SelectedItems.Contains(setEntry.Name))
                {
                    GetOptions().GetDocument().Delete(setEntry.Id);
                }
            }
            // Reloading rebinds AllSheetSets so the list shows only the sets that remain.
            GetViewModel().LoadAllSheetSets();
        }

        private void SheetSetsListSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The DeleteEnabled getter also requires SheetsSetsChecked, so a selection alone does
            // not enable the button outside sheet set mode.
            GetViewModel().DeleteEnabled = (e.Source as System.Windows.Controls.ListBox).SelectedItems.Count > 0;
        }

        /// <summary>
        /// Exposes items easily databoundable via code
        /// </summary>
        public sealed class ViewModel : System.ComponentModel.INotifyPropertyChanged
        {
            /// <summary>
            /// Raised when a bound property changes
            /// </summary>
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Current Export Settings
            /// </summary>
            public UploadSession options;

            /// <summary>
            /// Creation time of the uploaded project, if known
            /// </summary>
            private System.Nullable<System.DateTime> DateLastSuccess;

            public ViewModel()
            {
            }

            #region Property backings

            private bool _BasicsChecked;
            private bool _BasicsEnabled;
            private bool _ViewsChecked;
            private bool _SheetsChecked;
            private bool _SheetsSetsChecked;
            private bool _DeleteEnabled;
            private bool _ViewsEnabled;
            private bool _SheetsEnabled;

            private List<string> _AllSheetSets;

            /// <summary>
            /// Collapsed until LoadInBackground finds at least one design option in the document.
            /// </summary>
            private System.Windows.Visibility designOptionsEnabled = System.Windows.Visibility.Collapsed;

            private List<string> phases;

            private List<string> designOptions;

            private int _SelectedRoomPhaseIndex;

            private int _SelectedDesignOptionIndex;

            #endregion

            private void NotifyPropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                }
            }

            #region Property objects

            public int SelectedRoomPhaseIndex
            {
                get => _SelectedRoomPhaseIndex;
                set
                {
                    if (value != _SelectedRoomPhaseIndex)
                    {
                        _SelectedRoomPhaseIndex = value;
                        NotifyPropertyChanged(nameof(SelectedRoomPhaseIndex));
                    }
                }
            }

            public List<string> RoomPhases
            {
                get => phases;
                set
                {
                    if (value != phases)
                    {
                        phases = value;
                        NotifyPropertyChanged(nameof(RoomPhases));
                    }
                }
            }

            public System.Windows.Visibility DesignOptionsEnabled
            {
                get => designOptionsEnabled;
                set
                {
                    // Unlike the other setters, this one notifies on every assignment, even when
                    // the value is unchanged.
                    designOptionsEnabled = value;
                    NotifyPropertyChanged(nameof(DesignOptionsEnabled));
                }
            }

            public int SelectedDesignOptionIndex
            {
                get => _SelectedDesignOptionIndex;
                set
                {
                    if (value != _SelectedDesignOptionIndex)
                    {
                        _SelectedDesignOptionIndex = value;
                        NotifyPropertyChanged(nameof(SelectedRoomPhaseIndex));
                    }
                }
            }

            public List<string> DesignOptions
            {
                get => designOptions;
                set
                {
                    if (value != designOptions)
                    {
                        designOptions = value;
                        NotifyPropertyChanged(nameof(DesignOptions));
                    }
                }
            }
            /// <summary>
            /// DateLastSuccess.Value is read only when BasicsEnabled is true, and LoadInBackground
            /// sets BasicsEnabled only when DateLastSuccess has a value. The text is computed, so
            /// nothing raises its change notice except the explicit call at the end of
            /// LoadInBackground.
            /// </summary>
            public string BasicsText => LabelsBcfExport.BasicsText + (!BasicsEnabled ? LabelsBcfExport.BasicsBadMsg : LabelsBcfExport.BasicsGoodMsg + DateLastSuccess.Value.ToLocalTime().ToString(LabelsBcfExport.BasicsBadSince));

            public bool BasicsChecked
            {
                get => _BasicsChecked;
                set
                {
                    if (value != _BasicsChecked)
                    {
                        _BasicsChecked = value;
                        NotifyPropertyChanged(nameof(BasicsChecked));
                    }
                }
            }

            public bool BasicsEnabled
            {
                get => _BasicsEnabled;
                set
                {
                    if (value != _BasicsEnabled)
                    {
                        _BasicsEnabled = value;
                        NotifyPropertyChanged(nameof(BasicsEnabled));
                    }
                }
            }

            public bool ViewsChecked
            {
                // The backing field keeps the user's choice, and the getter hides it while views
                // are disabled, so enabling views again restores it. The setter compares against
                // the backing field, not the value the getter returns.
                get => _ViewsChecked && ViewsEnabled;
                set
                {
                    if (value != _ViewsChecked)
                    {
                        _ViewsChecked = value;
                        NotifyPropertyChanged(nameof(ViewsChecked));
                    }
                }
            }

            public bool SheetsChecked
            {
                get => _SheetsChecked && SheetsEnabled;
                set
                {
                    if (value != _SheetsChecked)
                    {
                        _SheetsChecked = value;
                        NotifyPropertyChanged(nameof(SheetsChecked));
                        // Turning sheets off also turns off sheet set mode, which in turn notifies
                        // DeleteEnabled.
                        if (!_SheetsChecked)
                        {
                            SheetsSetsChecked = _SheetsChecked;
                        }
                    }
                }
            }

            public bool SheetsSetsChecked
            {
                get => _SheetsSetsChecked && SheetsEnabled;
                set
                {
                    if (value != _SheetsSetsChecked)
                    {
                        _SheetsSetsChecked = value;
                        NotifyPropertyChanged(nameof(SheetsSetsChecked));
                        // DeleteEnabled's getter depends on this flag, so its binding is refreshed
                        // too.
                        NotifyPropertyChanged(nameof(DeleteEnabled));
                    }
                }
            }

            public bool DeleteEnabled
            {
                get => _DeleteEnabled && SheetsSetsChecked;
                set
                {
                    if (value != _DeleteEnabled)
                    {
                        _DeleteEnabled = value;
                        NotifyPropertyChanged(nameof(DeleteEnabled));
                    }
                }
            }

            public List<string> AllSheetSets
            {
                get => _AllSheetSets;
                set
                {
                    if (value != _AllSheetSets)
                    {
                        _AllSheetSets = value;
                        NotifyPropertyChanged(nameof(AllSheetSets));
                    }
                }
            }

            public bool ViewsEnabled
            {
                get => _ViewsEnabled;
                set
                {
                    if (value != _ViewsEnabled)
                    {
                        _ViewsEnabled = value;
                        NotifyPropertyChanged(nameof(ViewsEnabled));
                    }
                }
            }

            public bool SheetsEnabled
            {
                get => _SheetsEnabled;
                set
                {

                    if (value != _SheetsEnabled)
                    {
                        _SheetsEnabled = value;
                        NotifyPropertyChanged(nameof(SheetsEnabled));
                    }
                }
            }

            /// <summary>
            /// Computed with no notice of its own; the page relays Changed for these three flags so
            /// the host can query it again.
            /// </summary>
            public bool NextEnabled => ViewsChecked || SheetsChecked || BasicsChecked;

            #endregion

            #region UI View Model manipulation

            /// <summary>
            /// Reloads the names of the document's sheet sets
            /// </summary>
            internal void LoadAllSheetSets()
            {
                // Needs options to be set and its document reachable, so it is called only after
                // Options is assigned.
                List<ViewSheetSet> sets = ViewQueries.GetViewSheetSets(options.GetDocument());
                AllSheetSets = sets.Select(entry => entry.Name).ToList();
            }

            /// <summary>
            /// Handle the Data for the UI View, a fire and forget task, therefore method signature
            /// </summary>
            /// <param name="o">My Dispatcher to perform work on</param>
            public void LoadInBackground(object o)
            {
                //Pull factors for the UI
                SheetsEnabled = options.isLocalModel;
                // These two run on the thread pool thread, before the hop to the Dispatcher below.
                ViewsEnabled = options.isCentralModel;

                // Set to true only when a previous project exists but neither files nor folders
                // were uploaded.
                bool justBasics = false;
                DocumentService service = options.CreateUploadRequest();
                try
                {
                    UploadSelection transactionStatus = service.GetUploadSelection(options.retryCount, options.chunkIndex);
                    // A missing project or missing project info leaves DateLastSuccess null, which
                    // skips the date logic and later keeps basics disabled. If the service call
                    // throws, the empty catch keeps the values set so far, and the UI part below
                    // still runs.
                    DateLastSuccess = transactionStatus.GetProject() == null || transactionStatus.GetProject().GetInfo() == null
                        ? null
                        : new DateTime?(transactionStatus.GetProject().GetInfo().GetCreatedAt());
                    if (DateLastSuccess.HasValue)
                    {
                        justBasics = transactionStatus.GetFiles().Count == 0 && transactionStatus.GetFolders().Count == 0;
                        // Finds the latest of three times: project creation, newest file and
                        // newest folder. Example: project at 10, newest file at 50, newest folder
                        // at 30 gives 50.
                        DateTime buildingCoderTime = DateLastSuccess.Value;
                        DateTime? toEntryMax = transactionStatus.GetFiles().Count > 0 ? new DateTime?(transactionStatus.GetFiles().Max((transactionEntry) => transactionEntry.GetCreatedAt())) : null;
                        DateTime? specAndImageMax = transactionStatus.GetFolders().Count > 0 ? new DateTime?(transactionStatus.GetFolders().Max((transactionEntry) => transactionEntry.GetCreatedAt())) : null;

                        //Checked logic on dates
                        if (toEntryMax.HasValue && toEntryMax.Value > buildingCoderTime)
                        {
                            buildingCoderTime = toEntryMax.Value;
                        }
                        if (specAndImageMax.HasValue && specAndImageMax.Value > buildingCoderTime)
                        {
                            buildingCoderTime = specAndImageMax.Value;
                        }

                        // The count check short-circuits before .Value is read, so an empty list
                        // never touches a null max. In the example, sheets are pre-ticked (50 >=
                        // 50) and views are not (30 < 50); when the two times are equal, both are
                        // ticked.
                        SheetsChecked = transactionStatus.GetFiles().Count > 0 && toEntryMax.Value >= buildingCoderTime && options.isLocalModel;
                        ViewsChecked = transactionStatus.GetFolders().Count > 0 && specAndImageMax.Value >= buildingCoderTime && options.isCentralModel;
                    }
                }
                catch
                {
                }

                (o as Dispatcher).Invoke(new MethodInvoker(() =>
                {
                    // Everything below reads the Revit document and replaces bound lists, so it
                    // runs through Dispatcher.Invoke on the UI thread while the pool thread waits
                    // for it to finish.
                    LoadAllSheetSets();

                    string uniqueIdOfProject = options
                        .GetDocument()
                        .ProjectInformation
                        .UniqueId
                        .ToString();
                    // Basics become selectable only when the session's filePath equals the
                    // document's ProjectInformation UniqueId and a previous project date was
                    // found.
                    BasicsEnabled = options.filePath == uniqueIdOfProject && DateLastSuccess.HasValue;

                    // The |= never unticks a user's choice; it forces a tick when basics are
                    // disabled or when nothing but basics was uploaded before.
                    BasicsChecked |= !BasicsEnabled || justBasics;
                    // The two fixed leading entries are what CommitSelection's index rules rely
                    // on: 0 means none and 1 means no phase.
                    List<string> phases = new List<string>
                    {
                        LabelsBcfExport.InternalOptionNone,
                        ExportLabels.ViewsLabelNoPhase
                    };

                    new FilteredElementCollector(options.GetDocument())
                        .WherePasses(new ElementClassFilter(typeof(Phase)))
                        .OfType<Phase>()
                        .ToList()
                        .ForEach(phase =>
                        {
                            phases.Add(phase.Name);
                        });
                    RoomPhases = phases;
                    // Defaults to the no-phase entry, so CommitSelection leaves reviewer null
                    // unless the user picks a real phase.
                    SelectedRoomPhaseIndex = 1;

                    // The "none" placeholder keeps index 0 free, matching CommitSelection's check
                    // for an index above 0.
                    List<string> designOptionOptions = new List<string>
                    {
                        LabelsBcfExport.InternalOptionNone
                    };

                    new FilteredElementCollector(options.GetDocument())
                        .WherePasses(new ElementClassFilter(typeof(DesignOption)))
                        .OfType<DesignOption>()
                        .ToList()
                        .ForEach(option =>
                        {
                            designOptionOptions.Add(option.Name);
                        });
                    // A count of 1 means only the placeholder, so with no design options the list
                    // and its visibility stay as they were.
                    if (designOptionOptions.Count > 1)
                    {
                        DesignOptions = designOptionOptions;
                        DesignOptionsEnabled = System.Windows.Visibility.Visible;
                    }

                    // BasicsText is computed, so its binding is refreshed by hand once
                    // BasicsEnabled and DateLastSuccess are settled.
                    NotifyPropertyChanged(nameof(BasicsText));
                }));
            }

            #endregion
        }
    }

}
