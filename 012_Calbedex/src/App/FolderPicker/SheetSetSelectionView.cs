/*
 * Builds the export-selection page of a wizard from one user control and a nested view model held
 * in its DataContext. RefreshInBackground runs SheetSetViewModel.ComputeState on a pool thread,
 * which reads past publish records through Options2 and picks the default checkboxes. It then
 * marshals StateRefresher.ApplyState onto the UI dispatcher, which loads sheet sets, room phases
 * and design options from the Revit document. ApplySelection copies the view model's choices back
 * into the shared PublishOptions and raises Confirmed. StateChanged relays the three view-model
 * notifications that feed NextEnabled.
 */
using System.Linq;
using Autodesk.Revit.DB;

namespace App.FolderPicker
{
    public sealed partial class SheetSetSelectionView : System.Windows.Controls.UserControl, IFileListControl
    {
        /// <summary>
        /// Subscribers to Confirmed. ApplySelection does nothing unless at least one is attached.
        /// </summary>
        private FinishedHandler confirmedHandler;

        /// <summary>
        /// Subscribers to StateChanged, raised only from OnViewModelPropertyChanged.
        /// </summary>
        private System.EventHandler stateChangedHandler;

        /// <summary>
        /// Installs a fresh view model before subscribing to its PropertyChanged. GetViewModel
        /// casts DataContext, so anything that replaces DataContext afterwards leaves this
        /// subscription on the old model.
        /// </summary>
        public SheetSetSelectionView()
        {
            this.InitializeComponent();
            this.SetViewModel(new SheetSetSelectionView.SheetSetViewModel());
            this.GetViewModel().PropertyChanged += this.OnViewModelPropertyChanged;
        }

        /// <summary>
        /// Returns the options object held by the view model. Every caller here goes through this,
        /// so changes made in ApplySelection land on that shared instance.
        /// </summary>
        public PublishOptions GetOptions()
        {
            var exportOptions = this.GetViewModel().Options2;
            return exportOptions;
        }

        /// <summary>
        /// Write-only entry point for the options. It must be set before RefreshInBackground,
        /// ApplySelection or delete run, since each dereferences Options2 without a null check.
        /// </summary>
        public PublishOptions Options
        {
            set
            {
                this.GetViewModel().Options2 = value;
            }
        }

        public string Title
        {
            get
            {
                return StringDecoder.Decode(-1556165224);
            }
        }

        /// <summary>
        /// Plain cast of DataContext. Any other type set there makes this throw
        /// InvalidCastException.
        /// </summary>
        public SheetSetSelectionView.SheetSetViewModel GetViewModel()
        {
            return (SheetSetSelectionView.SheetSetViewModel)base.DataContext;
        }

        public void SetViewModel(SheetSetSelectionView.SheetSetViewModel a)
        {
            base.DataContext = a;
        }

        /// <summary>
        /// Delegates to the view model, which is true when at least one of basics, views or sheets
        /// is effectively checked.
        /// </summary>
        public bool NextEnabled
        {
            get
            {
                var result = this.GetViewModel().NextEnabled;
                return result;
            }
        }

        /// <summary>
        /// Read straight from the options, so the wizard's skip decision comes from the options and
        /// not from this page's state.
        /// </summary>
        public bool SkipPage
        {
            get
            {
                var result = this.GetOptions().SkipSheetSelection;
                return result;
            }
        }

        /// <summary>
        /// Forwards a change only for three property names: the ones raised by the BasicsChecked,
        /// SheetsChecked and ViewsChecked setters. Those are exactly the inputs to NextEnabled, so
        /// listeners can re-read it. Other view-model changes stay inside the control.
        /// </summary>
        private void OnViewModelPropertyChanged(object a, System.ComponentModel.PropertyChangedEventArgs b)
        {
            System.ComponentModel.PropertyChangedEventArgs e = b;
            if (e.PropertyName == StringDecoder.Decode(-1556155697) || b.PropertyName == StringDecoder.Decode(-1556165358) || b.PropertyName == StringDecoder.Decode(-1556155673))
            {
                // Copying the field to a local first means a concurrent unsubscribe between the
                // null test and the call cannot null out the delegate being invoked.
                System.EventHandler handler = this.stateChangedHandler;
                if (handler != null)
                {
                    handler(a, b);
                }
            }
        }

        /// <summary>
        /// Passes this control's Dispatcher as the work-item state. ComputeState casts it back and
        /// uses it to run ApplyState on the UI thread.
        /// </summary>
        public void RefreshInBackground()
        {
            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(this.GetViewModel().ComputeState), base.Dispatcher);
        }

        /// <summary>
        /// Custom accessors add and remove handlers without a lock. Each reads the current
        /// delegate, builds the combined or reduced one, and swaps it in with CompareExchange. The
        /// loop retries whenever another thread changed the field in between, so no subscription is
        /// lost.
        /// </summary>
        public event FinishedHandler Confirmed
        {
            add
            {
                FinishedHandler handler = this.confirmedHandler;
                FinishedHandler handler2;
                do
                {
                    handler2 = handler;
                    handler = System.Threading.Interlocked.CompareExchange<FinishedHandler>(ref this.confirmedHandler, (FinishedHandler)System.Delegate.Combine(handler2, value), handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                FinishedHandler handler = this.confirmedHandler;
                FinishedHandler handler2;
                do
                {
                    handler2 = handler;
                    handler = System.Threading.Interlocked.CompareExchange<FinishedHandler>(ref this.confirmedHandler, (FinishedHandler)System.Delegate.Remove(handler2, value), handler2);
                }
                while (handler != handler2);
            }
        }

        /// <summary>
        /// Same compare-and-swap loop as Confirmed, applied to stateChangedHandler.
        /// </summary>
        public event System.EventHandler StateChanged
        {
            add
            {
                System.EventHandler eventHandler = this.stateChangedHandler;
                System.EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    eventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.stateChangedHandler, (System.EventHandler)System.Delegate.Combine(eventHandler2, value), eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                System.EventHandler eventHandler = this.stateChangedHandler;
                System.EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    eventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.stateChangedHandler, (System.EventHandler)System.Delegate.Remove(eventHandler2, value), eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Pushes the page's choices into the options and then fires Confirmed. Previous sheet-set
        /// names and selected views and sheets are reset first, so stale picks from an earlier pass
        /// never survive.
        /// </summary>
        public void ApplySelection()
        {
            if (this.confirmedHandler != null)
            {
                this.GetOptions().ExportViews = this.GetViewModel().ViewsChecked;
                this.GetOptions().ExportBasics = this.GetViewModel().BasicsChecked;
                this.GetOptions().ExportSheets = this.GetViewModel().SheetsChecked;
                this.GetOptions().SheetSetNames = null;
                this.GetOptions().SelectedViews.Clear();
                this.GetOptions().SelectedSheets.Clear();
                // Index 0 of RoomPhases means no room export. Index 1 is the default chosen by
                // ApplyState. Indices from 2 upward are real phase names.
                if (this.GetViewModel().SelectedRoomPhaseIndex != 0)
                {
                    // The two leading entries in RoomPhases are fixed labels, so a phase exists
                    // only past index 1. Example: phases A and B give four entries; index 3 gives
                    // "B", while index 1 gives null. Design option index 0 is likewise the fixed
                    // label and yields null.
                    this.GetOptions().RoomPhase = (this.GetViewModel().RoomPhases != null && this.GetViewModel().RoomPhases.Count > 2 && this.GetViewModel().SelectedRoomPhaseIndex > 1) ? this.GetViewModel().RoomPhases[this.GetViewModel().SelectedRoomPhaseIndex] : null;
                    this.GetOptions().DesignOption = (this.GetViewModel().DesignOptionsEnabled == System.Windows.Visibility.Visible && this.GetViewModel().SelectedDesignOptionIndex > 0) ? this.GetViewModel().DesignOptions[this.GetViewModel().SelectedDesignOptionIndex] : null;
                }
                else
                {
                    // ExportRooms is only ever cleared here. The non-zero branch leaves its
                    // current value alone.
                    this.GetOptions().ExportRooms = false;
                }
                // Sheet-set names are collected only when both flags are effectively on. Otherwise
                // SheetSetNames stays null from the reset above.
                if (this.GetViewModel().SheetsChecked && this.GetViewModel().SheetsSetsChecked)
                {
                    this.GetOptions().SheetSetNames = new System.Collections.Generic.List<string>();
                    foreach (object obj in this.sheetListBox.SelectedItems)
                    {
                        this.GetOptions().SheetSetNames.Add(obj.ToString());
                    }
                }
                this.confirmedHandler();
            }
        }

        /// <summary>
        /// Deletes from the Revit document every sheet set whose name is selected in the list.
        /// ToArray takes a snapshot first, so deleting does not disturb the enumeration. The names
        /// are then reloaded so the list drops the deleted entries.
        /// </summary>
        private void OnDeleteClick(object a, System.Windows.RoutedEventArgs b)
        {
            foreach (ViewSheetSet viewSheetSet in ParameterValueReader.GetViewSheetSets(this.GetOptions().GetDocument()).ToArray())
            {
                if (this.sheetListBox.SelectedItems.Contains(viewSheetSet.Name))
                {
                    this.GetOptions().GetDocument().Delete(viewSheetSet.Id);
                }
            }
            this.GetViewModel().LoadSheetSetNames();
        }

        /// <summary>
        /// Stores whether anything is selected. The view model's DeleteEnabled getter also requires
        /// SheetsSetsChecked, so the button stays off while sheet sets are unchecked.
        /// </summary>
        private void OnSheetListSelectionChanged(object a, System.Windows.Controls.SelectionChangedEventArgs b)
        {
            SheetSetSelectionView.SheetSetViewModel viewModel = this.GetViewModel();
            System.Windows.Controls.ListBox listBox = b.Source as System.Windows.Controls.ListBox;
            viewModel.DeleteEnabled = (listBox.SelectedItems.Count > 0);
        }

        /// <summary>
        /// Bindable state for the page. Setters change a field and raise PropertyChanged only when
        /// the value actually differs, apart from DesignOptionsEnabled, which always notifies.
        /// </summary>
        public sealed class SheetSetViewModel : System.ComponentModel.INotifyPropertyChanged
        {
            /// <summary>
            /// Holds lazily created delegates for the LINQ calls below. Each static field starts
            /// null, and its first use assigns it through ??=-style code so later calls reuse the
            /// same delegate.
            /// </summary>
            [System.Serializable]
            internal sealed class DelegateCache
            {
                public static readonly SheetSetSelectionView.SheetSetViewModel.DelegateCache Instance = new SheetSetSelectionView.SheetSetViewModel.DelegateCache();

                public static System.Func<Autodesk.Revit.DB.ViewSheetSet, string> SheetSetNameSelector;

                public static System.Func<PublishRecord, System.DateTime> MaxSheetDateSelector;

                public static System.Func<PublishRecord, System.DateTime> MaxViewDateSelector;

                internal string GetSheetSetName(ViewSheetSet a)
                {
                    var name = a.Name;
                    return name;
                }

                /// <summary>
                /// Both selectors return the record's creation date and feed the Max calls in
                /// ComputeState.
                /// </summary>
                internal System.DateTime GetSheetDate(PublishRecord a)
                {
                    var creationDate = a.GetCreationDate();
                    return creationDate;
                }

                internal System.DateTime GetViewDate(PublishRecord a)
                {
                    var creationDate = a.GetCreationDate();
                    return creationDate;
                }
            }

            /// <summary>
            /// Backing delegate for PropertyChanged. It is also updated with the compare-and-swap
            /// loop, since ComputeState raises notifications from a pool thread.
            /// </summary>
            private System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler;

            /// <summary>
            /// Options shared with the hosting control. Its document, model loader and availability
            /// flags drive ComputeState and ApplyState.
            /// </summary>
            public PublishOptions Options2;

            private bool basicsChecked;

            private bool basicsEnabled;

            private bool viewsChecked;

            private bool sheetsChecked;

            private bool sheetSetsChecked;

            private bool deleteEnabled;

            private bool viewsEnabled;

            private bool sheetsEnabled;

            private System.Collections.Generic.List<string> allSheetSets;

            /// <summary>
            /// Newest known publish time. ComputeState sets it, and it is null when no model info
            /// or latest publish exists. BasicsText and BasicsEnabled depend on it.
            /// </summary>
            private System.Nullable<System.DateTime> lastPublished;

            private System.Collections.Generic.List<string> roomPhases;

            private System.Collections.Generic.List<string> designOptions;

            private int selectedRoomPhaseIndex;

            private int selectedDesignOptionIndex;

            /// <summary>
            /// Starts collapsed and becomes visible only when ApplyState finds at least one design
            /// option.
            /// </summary>
            private System.Windows.Visibility designOptionsVisibility = System.Windows.Visibility.Collapsed;

            public SheetSetViewModel()
            {
            }

            /// <summary>
            /// Reads the handler into a local before testing and invoking it, so a handler removed
            /// in between is not called as null.
            /// </summary>
            private void OnPropertyChanged(string a)
            {
                var propertyChanged = this.propertyChangedHandler;
                if (propertyChanged != null)
                {
                    var e = new System.ComponentModel.PropertyChangedEventArgs(a);
                    propertyChanged(this, e);
                }
            }

            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
            {
                add
                {
                    System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChangedHandler;
                    System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler2;
                    do
                    {
                        propertyChangedEventHandler2 = propertyChangedEventHandler;
                        propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangedEventHandler>(ref this.propertyChangedHandler, (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(propertyChangedEventHandler2, value), propertyChangedEventHandler2);
                    }
                    while (propertyChangedEventHandler != propertyChangedEventHandler2);
                }
                remove
                {
                    System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChangedHandler;
                    System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler2;
                    do
                    {
                        propertyChangedEventHandler2 = propertyChangedEventHandler;
                        propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangedEventHandler>(ref this.propertyChangedHandler, (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(propertyChangedEventHandler2, value), propertyChangedEventHandler2);
                    }
                    while (propertyChangedEventHandler != propertyChangedEventHandler2);
                }
            }

            public int SelectedRoomPhaseIndex
            {
                get
                {
                    return this.selectedRoomPhaseIndex;
                }
                set
                {
                    var selectedRoomPhaseIndex = value;
                    if (selectedRoomPhaseIndex != this.selectedRoomPhaseIndex)
                    {
                        this.selectedRoomPhaseIndex = value;
                        this.OnPropertyChanged(StringDecoder.Decode(-1556155898));
                    }
                }
            }

            /// <summary>
            /// Change detection compares references. Refilling the same list instance would raise
            /// no notification, so ApplyState always assigns a new list.
            /// </summary>
            public System.Collections.Generic.List<string> RoomPhases
            {
                get
                {
                    return this.roomPhases;
                }
                set
                {
                    var roomPhases = value;
                    if (roomPhases != this.roomPhases)
                    {
                        this.roomPhases = value;
                        this.OnPropertyChanged(StringDecoder.Decode(-1556155861));
                    }
                }
            }

            /// <summary>
            /// Raises its notification on every set, even when the value is unchanged.
            /// </summary>
            public System.Windows.Visibility DesignOptionsEnabled
            {
                get
                {
                    return this.designOptionsVisibility;
                }
                set
                {
                    this.designOptionsVisibility = value;
                    this.OnPropertyChanged(StringDecoder.Decode(-1556155816));
                }
            }

            public int SelectedDesignOptionIndex
            {
                get
                {
                    return this.selectedDesignOptionIndex;
                }
                set
                {
                    var selectedDesignOptionIndex = value;
                    if (selectedDesignOptionIndex != this.selectedDesignOptionIndex)
                    {
                        this.selectedDesignOptionIndex = value;
                        this.OnPropertyChanged(StringDecoder.Decode(-1556155898));
                    }
                }
            }

            public System.Collections.Generic.List<string> DesignOptions
            {
                get
                {
                    return this.designOptions;
                }
                set
                {
                    var designOptions = value;
                    if (designOptions != this.designOptions)
                    {
                        this.designOptions = value;
                        this.OnPropertyChanged(StringDecoder.Decode(-1556155777));
                    }
                }
            }

            /// <summary>
            /// Reads lastPublished.Value only when BasicsEnabled is true. ApplyState sets that only
            /// when lastPublished is non-null, which keeps the Value access from throwing.
            /// </summary>
            public string BasicsText
            {
                get
                {
                    var result = StringDecoder.Decode(-1556155797) + ((!this.BasicsEnabled) ? StringDecoder.Decode(-1556155753) : (StringDecoder.Decode(-1556155717) + this.lastPublished.Value.ToLocalTime().ToString(StringDecoder.Decode(-1556155740))));
                    return result;
                }
            }

            public bool BasicsChecked
            {
                get
                {
                    return this.basicsChecked;
                }
                set
                {
                    var basicsChecked = value;
                    if (basicsChecked != this.basicsChecked)
                    {
                        this.basicsChecked = value;
                        this.OnPropertyChanged(StringDecoder.Decode(-1556155697));
                    }
                }
            }

            public bool BasicsEnabled
            {
                get
                {
                    return this.basicsEnabled;
                }
                set
                {
                    var basicsEnabled = value;
                    if (basicsEnabled != this.basicsEnabled)
                    {
                        this.basicsEnabled = value;
                        this.OnPropertyChanged(StringDecoder.Decode(-1556155653));
                    }
                }
            }

            /// <summary>
            /// The getter ANDs the stored flag with ViewsEnabled, so disabling views reports
            /// unchecked while keeping the stored choice for when they are re-enabled.
            /// </summary>
            public bool ViewsChecked
            {
                get
                {
                    return (this.viewsChecked && this.ViewsEnabled);
                }
                set
                {
                    var viewsChecked = value;
                    if (viewsChecked != this.viewsChecked)
                    {
                        this.viewsChecked = value;
                        this.OnPropertyChanged(StringDecoder.Decode(-1556155673));
                    }
                }
            }

            public bool SheetsChecked
            {
                get
                {
                    return (this.sheetsChecked && this.SheetsEnabled);
                }
                // Clearing sheets also clears sheet sets through the setter, so a sheet-set
                // selection cannot stay on without sheets.
                set
                {
                    var sheetsChecked = value;
                    if (sheetsChecked != this.sheetsChecked)
                    {
                        this.sheetsChecked = value;
                        this.OnPropertyChanged(StringDecoder.Decode(-1556165358));
                        if (this.sheetsChecked == false)
                        {
                            this.SheetsSetsChecked = this.sheetsChecked;
                        }
                    }
                }
            }

            public bool SheetsSetsChecked
            {
                get
                {
                    return (this.sheetSetsChecked && this.SheetsEnabled);
                }
                // Raises a second notification under the name the DeleteEnabled setter uses,
                // because DeleteEnabled's getter depends on this flag.
                set
                {
                    var sheetsSetsChecked = value;
                    if (sheetsSetsChecked != this.sheetSetsChecked)
                    {
                        this.sheetSetsChecked = value;
                        this.OnPropertyChanged(StringDecoder.Decode(-1556165314));
                        this.OnPropertyChanged(StringDecoder.Decode(-1556165338));
                    }
                }
            }

            public bool DeleteEnabled
            {
                get
                {
                    return (this.deleteEnabled && this.SheetsSetsChecked);
                }
                set
                {
                    var deleteEnabled = value;
                    if (deleteEnabled != this.deleteEnabled)
                    {
                        this.deleteEnabled = value;
                        this.OnPropertyChanged(StringDecoder.Decode(-1556165338));
                    }
                }
            }

            public System.Collections.Generic.List<string> AllSheetSets
            {
                get
                {
                    return this.allSheetSets;
                }
                set
                {
                    var allSheetSets = value;
                    if (allSheetSets != this.allSheetSets)
                    {
                        this.allSheetSets = value;
                        this.OnPropertyChanged(StringDecoder.Decode(-1556165294));
                    }
                }
            }

            public bool ViewsEnabled
            {
                get
                {
                    return this.viewsEnabled;
                }
                set
                {
                    var viewsEnabled = value;
                    if (viewsEnabled != this.viewsEnabled)
                    {
                        this.viewsEnabled = value;
                        this.OnPropertyChanged(StringDecoder.Decode(-1556165311));
                    }
                }
            }

            public bool SheetsEnabled
            {
                get
                {
                    return this.sheetsEnabled;
                }
                set
                {
                    var sheetsEnabled = value;
                    if (sheetsEnabled != this.sheetsEnabled)
                    {
                        this.sheetsEnabled = value;
                        this.OnPropertyChanged(StringDecoder.Decode(-1556165268));
                    }
                }
            }

            /// <summary>
            /// Computed with no backing field. Listeners learn of changes through the three
            /// checkbox notifications the control forwards as StateChanged.
            /// </summary>
            public bool NextEnabled
            {
                get
                {
                    return this.ViewsChecked || this.SheetsChecked || this.BasicsChecked;
                }
            }

            /// <summary>
            /// Replaces AllSheetSets with a new list of names of the document's sheet sets, in the
            /// order the reader returns them.
            /// </summary>
            internal void LoadSheetSetNames()
            {
                this.AllSheetSets = ParameterValueReader.GetViewSheetSets(this.Options2.GetDocument()).Select(SheetSetSelectionView.SheetSetViewModel.DelegateCache.SheetSetNameSelector ?? (SheetSetSelectionView.SheetSetViewModel.DelegateCache.SheetSetNameSelector = new System.Func<ViewSheetSet, string>(SheetSetSelectionView.SheetSetViewModel.DelegateCache.Instance.GetSheetSetName))).ToList<string>();
            }

            /// <summary>
            /// Runs on a thread-pool thread, with a holding the UI dispatcher. It sets availability
            /// flags, loads publish history and preselects sheets or views, and then waits
            /// synchronously for ApplyState on the UI thread. Any exception from loading or
            /// comparing is swallowed, so ApplyState still runs with whatever state was reached.
            /// </summary>
            public void ComputeState(object a)
            {
                SheetSetSelectionView.SheetSetViewModel.StateRefresher refresher = new SheetSetSelectionView.SheetSetViewModel.StateRefresher();
                refresher.Owner = this;
                this.SheetsEnabled = this.Options2.SheetsAvailable;
                this.ViewsEnabled = this.Options2.ViewsAvailable;
                // Defaults to false, so a failed or empty history load does not force basics on in
                // ApplyState.
                refresher.NoSheetsOrViews = false;
                var dataManager = this.Options2.GetModelLoader();
                try
                {
                    var modelData = dataManager.LoadPublishInfo(this.Options2.ModelKey, new System.Nullable<int>(this.Options2.ModelVersion));
                    this.lastPublished = ((modelData.GetModelInfo() != null && modelData.GetModelInfo().GetLatestPublish() != null) ? new System.Nullable<System.DateTime>(modelData.GetModelInfo().GetLatestPublish().GetCreationDate()) : null);
                    // With no prior publish, the sheet and view checkboxes keep their current
                    // values.
                    if (this.lastPublished != null)
                    {
                        refresher.NoSheetsOrViews = (modelData.GetSheetPublishes().Count == 0 && modelData.GetViewPublishes().Count == 0);
                        var lastPublished = this.lastPublished.Value;
                        // Example: a model publish at 10:00, sheet publishes up to 11:00 and view
                        // publishes up to 09:00. lastPublished becomes 11:00, so sheets are
                        // checked and views are not. Whichever kind produced the newest publish is
                        // preselected.
                        var lastConfigPublished = (modelData.GetSheetPublishes().Count > 0) ? new System.Nullable<System.DateTime>(modelData.GetSheetPublishes().Max(SheetSetSelectionView.SheetSetViewModel.DelegateCache.MaxSheetDateSelector ?? (SheetSetSelectionView.SheetSetViewModel.DelegateCache.MaxSheetDateSelector = new System.Func<PublishRecord, System.DateTime>(SheetSetSelectionView.SheetSetViewModel.DelegateCache.Instance.GetSheetDate)))) : null;
                        var lastModelPublished = (modelData.GetViewPublishes().Count > 0) ? new System.Nullable<System.DateTime>(modelData.GetViewPublishes().Max(SheetSetSelectionView.SheetSetViewModel.DelegateCache.MaxViewDateSelector ?? (SheetSetSelectionView.SheetSetViewModel.DelegateCache.MaxViewDateSelector = new System.Func<PublishRecord, System.DateTime>(SheetSetSelectionView.SheetSetViewModel.DelegateCache.Instance.GetViewDate)))) : null;
                        if (lastConfigPublished != null && lastConfigPublished.Value > lastPublished)
                        {
                            lastPublished = lastConfigPublished.Value;
                        }
                        if (lastModelPublished != null && lastModelPublished.Value > lastPublished)
                        {
                            lastPublished = lastModelPublished.Value;
                        }
                        // The Count > 0 test short-circuits before .Value, so the nullable maximum
                        // is read only when it was computed.
                        this.SheetsChecked = (modelData.GetSheetPublishes().Count > 0 && lastConfigPublished.Value >= lastPublished && this.Options2.SheetsAvailable);
                        this.ViewsChecked = (modelData.GetViewPublishes().Count > 0 && lastModelPublished.Value >= lastPublished && this.Options2.ViewsAvailable);
                    }
                }
                catch
                {
                }
                ((System.Windows.Threading.Dispatcher)a).Invoke(new System.Windows.Forms.MethodInvoker(refresher.ApplyState), new object[0]);
            }

            /// <summary>
            /// Carries the background result to the UI thread. Owner and NoSheetsOrViews are filled
            /// in by ComputeState before ApplyState is dispatched.
            /// </summary>
            internal sealed class StateRefresher
            {
                public SheetSetSelectionView.SheetSetViewModel Owner;

                public bool NoSheetsOrViews;

                /// <summary>
                /// Touches the Revit document, so it runs on the UI thread through the dispatcher.
                /// </summary>
                internal void ApplyState()
                {
                    this.Owner.LoadSheetSetNames();
                    var modelId = this.Owner.Options2.GetDocument().ProjectInformation.UniqueId.ToString();
                    // Basics can be offered only when the options refer to the same project as the
                    // open document (matched by ProjectInformation UniqueId) and a previous
                    // publish exists.
                    this.Owner.BasicsEnabled = (this.Owner.Options2.ModelUniqueId == modelId && this.Owner.lastPublished != null);
                    // Basics is forced on when it cannot be offered or when history has neither
                    // sheets nor views. Otherwise the user's current choice is kept.
                    this.Owner.BasicsChecked = (this.Owner.BasicsChecked || !this.Owner.BasicsEnabled || this.NoSheetsOrViews);
                    // Two fixed leading entries: index 0 turns room export off in ApplySelection,
                    // and index 1 is the default chosen just below.
                    System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>
                    {
                        StringDecoder.Decode(-1556155408),
                        StringDecoder.Decode(-1556155419)
                    };
                    var roomPhases = new FilteredElementCollector(this.Owner.Options2.GetDocument()).WherePasses(new ElementClassFilter(typeof(Phase))).OfType<Phase>();
                    foreach (var phase in roomPhases)
                    {
                        list.Add(phase.Name);
                    }
                    this.Owner.RoomPhases = list;
                    // Selecting index 1 means ApplySelection sends a null RoomPhase and leaves
                    // ExportRooms unchanged unless the user picks another entry.
                    this.Owner.SelectedRoomPhaseIndex = 1;
                    // One fixed leading entry, matching ApplySelection's rule that index 0 gives
                    // no design option.
                    System.Collections.Generic.List<string> list2 = new System.Collections.Generic.List<string>
                    {
                        StringDecoder.Decode(-1556155408)
                    };
                    var designOptions = new FilteredElementCollector(this.Owner.Options2.GetDocument()).WherePasses(new ElementClassFilter(typeof(DesignOption))).OfType<DesignOption>();
                    foreach (var designOption in designOptions)
                    {
                        list2.Add(designOption.Name);
                    }
                    // Only the fixed entry means the document has no design options. The list and
                    // visibility are then left as they were.
                    bool flag = list2.Count > 1;
                    if (flag)
                    {
                        this.Owner.DesignOptions = list2;
                        this.Owner.DesignOptionsEnabled = System.Windows.Visibility.Visible;
                    }
                    // One final notification once every list and flag has been assigned.
                    this.Owner.OnPropertyChanged(StringDecoder.Decode(-1556155879));
                }
            }
        }
    }
}
