/*
 * Runs a ten-step export setup wizard inside a UserControl. The control keeps the steps in a fixed
 * array, and a nested view model holds the current index and turns on one visibility flag per
 * step. Moving forward or back skips pages whose SkipPage is set. Each real index change in the
 * view model raises SelectedIndexChanged, and the control passes it on to the ModelChanged
 * subscribers registered through AddFinished. Button states and the title come from the current
 * page, and all pages are handed the same options object.
 */
namespace App.Assets.Columns
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for Export_Setup_Wizard.xaml
    /// </summary>
    public sealed partial class Export_Setup_Wizard : UserControl
    {
        /// <summary>
        /// The CLR SelectedIndex property below never calls GetValue or SetValue on this property;
        /// it reads and writes the view model, so this dependency property's value (default 0 for
        /// int) is separate from SelectedIndex.
        /// </summary>
        private static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register(
                nameof(SelectedIndex),
                typeof(int),
                typeof(Export_Setup_Wizard),
                new PropertyMetadata());

        /// <summary>
        /// Raised only by SelectNextPage; MovePrevious and StepBack change the index without
        /// raising it.
        /// </summary>
        private event System.EventHandler WizardPageChanged;

        /// <summary>
        /// Raised through Update whenever the view model reports an index change, so backward moves
        /// raise it as well as forward ones.
        /// </summary>
        private event System.EventHandler ModelChanged;

        /// <summary>
        /// The position of each page here must match the case numbers in
        /// WizardViewModel.ChangePageIndex, because index 6 in both places means the level mapping
        /// step, index 9 the confirm step, and so on.
        /// </summary>
        internal IWizardPage[] pages;

        /// <summary>
        /// UploadSession must be a reference type, since SetContentFilter assigns a field on the
        /// value returned by GetOptions, so every page is given this same instance.
        /// </summary>
        private UploadSession options = new UploadSession();

        public Export_Setup_Wizard()
        {
            InitializeComponent();
            pages = new IWizardPage[]
            {
                BuildingSelectionPage,
                AgendaPage,
                GeometrySelectionPage,
                ViewSelectionPage,
                SheetSelectionPage,
                SheetConfigurationPage,
                LevelMappingPage,
                RoomPropertiesPage,
                BoxUploadPage,
                ConfirmStartPage,
            };
            // In the designer the constructor stops here, so no view model is set and the pages
            // get no options; SelectedIndex and the other members that use it need a
            // WizardViewModel as DataContext.
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            this.DataContext = new WizardViewModel();
            ModelChanged?.Invoke(null, null);

            // The view model's constructor has already run ChangePageIndex before this handler is
            // attached, so the initial selection of page 0 is not relayed to ModelChanged.
            GetViewModel().AddChanged(this.NotifyModel);

            foreach (IWizardPage page in pages)
            {
                page.Options = options;
            }
        }

        public void AddSelectionChanged(System.EventHandler handler)
        {
            this.WizardPageChanged += handler;
        }

        public void RemoveSelectionChanged(System.EventHandler handler)
        {
            this.WizardPageChanged -= handler;
        }

        /// <summary>
        /// The handler joins ModelChanged, which fires on every index change and not only when the
        /// wizard ends.
        /// </summary>
        public void AddFinished(System.EventHandler handler)
        {
            this.ModelChanged += handler;
        }

        public void RemoveFinished(System.EventHandler handler)
        {
            this.ModelChanged -= handler;
        }

        /// <summary>
        /// Adapts the view model's SelectedIndexChanged signature to Update; sender and argument
        /// are ignored.
        /// </summary>
        private void NotifyModel(object sender, object memberName)
        {
            Update(null, null);
        }

        public void ActivateCurrentPage()
        {
            // Guards only against a negative index; an index of 10 or more would throw.
            if (SelectedIndex >= 0)
            {
                pages[SelectedIndex].OnEnter();
            }
        }

        public void StepBack()
        {
            // Unlike MovePrevious, this ignores SkipPage and does not stop at 0.
            this.SelectedIndex--;
        }

        public bool PrevEnabled => this.SelectedIndex > 0;

        public bool NextEnabled
        {
            get
            {
                // A negative index means no page is current, so Next is disabled instead of
                // indexing the array.
                if (this.SelectedIndex < 0)
                {
                    return false;
                }

                return this.pages[this.SelectedIndex].NextEnabled;
            }
        }

        public string Title
        {
            get
            {
                if (this.SelectedIndex < 0)
                {
                    return string.Empty;
                }

                return this.pages[this.SelectedIndex].Title;
            }
        }

        public UploadSession GetOptions() => this.options;

        /// <summary>
        /// A direct cast: a DataContext of another type throws InvalidCastException, and a null
        /// DataContext returns null.
        /// </summary>
        public WizardViewModel GetViewModel() => (WizardViewModel)this.DataContext;

        /// <summary>
        /// The NotifyModel handler is moved from the previous model to the new one, so
        /// ModelChanged keeps following page changes.
        /// </summary>
        public void SetViewModel(WizardViewModel model)
        {
            (this.DataContext as WizardViewModel)?.RemoveChanged(this.NotifyModel);
            this.DataContext = model;
            // Passing null leaves no DataContext, after which SelectedIndex cannot be read.
            model?.AddChanged(this.NotifyModel);
        }

        public int SelectedIndex
        {
            // The index lives only in the view model, so swapping the model through SetViewModel
            // also swaps the current page.
            get => this.GetViewModel().SelectedIndex;
            set => this.GetViewModel().SelectedIndex = value;
        }

        public void SetContentFilter(ApiSession session)
        {
            // The pages hold this same options object, so they see the new session.
            this.GetOptions().credentials = session;
        }

        public void MovePrevious()
        {
            // Example: from index 4 with pages 3 and 2 skipped, the loop goes 3, 2, 1 and stops at
            // 1. Page 0 is never tested, so it is reached even if it is marked to skip.
            int curIdx = System.Math.Max(0, SelectedIndex - 1);
            while (curIdx > 0 && pages[curIdx].SkipPage)
            {
                curIdx--;
            }

            SelectedIndex = curIdx;
        }

        private void SelectNextPage()
        {
            // Example: from index 2 with page 3 skipped, curIdx becomes 4. The loop has no upper
            // bound, so the pages after the current one must include one that is not skipped.
            var curIdx = SelectedIndex + 1;
            while (pages[curIdx].SkipPage)
            {
                curIdx++;
            }

            SelectedIndex = curIdx;
            // Listeners run after the view model has already switched visibility and raised
            // ModelChanged for the new index.
            this.WizardPageChanged?.Invoke(null, null);
            if (SelectedIndex >= 0)
            {
                // SelectedIndex already holds the new value here, so OnLeave is called on the page
                // just selected.
                pages[SelectedIndex].OnLeave();
            }
        }

        private void Update(object obj, System.EventArgs e)
        {
            if (this.ModelChanged != null)
            {
                this.ModelChanged(null, null);
            }
        }

        /// <summary>
        /// Checks the runtime type of the current page; unlike NextEnabled and Title, it has no
        /// guard, so SelectedIndex must be a valid array index.
        /// </summary>
        public bool ExportEnabled => this.pages[SelectedIndex] is ChangeSummaryPage;

        public bool CancelEnabled => true;

        /// <summary>
        /// Holds the current step index and one notifying flag per step. ChangePageIndex keeps
        /// exactly one flag true for indexes 0 to 9 and all of them false for any other value.
        /// </summary>
        public sealed class WizardViewModel : System.ComponentModel.INotifyPropertyChanged
        {
            private event System.EventHandler SelectedIndexChanged;

            private bool _nextReady;

            private bool _buildingSelectionVisible;
            private bool _agendaVisisble;
            private bool _geometrySelectionVisible;
            private bool _viewSelectionVisible;
            private bool _sheetSelectionVisible;
            private bool _sheetConfigurationVisible;
            private bool _confirmStartVisible;
            private bool _levelMappingVisible;
            private bool _roomPropertiesVisible;
            private bool _boxUploadVisible;

            private int _selectedIndex;

            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

            public WizardViewModel()
            {
                // _selectedIndex starts at 0, so a new model shows the first step. The
                // SelectedIndexChanged raised here has no subscribers yet.
                ChangePageIndex();
            }

            public void AddChanged(System.EventHandler handler)
            {
                this.SelectedIndexChanged += handler;
            }

            public void RemoveChanged(System.EventHandler handler)
            {
                this.SelectedIndexChanged -= handler;
            }

            private void Notify(string prop)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(prop));
                }
            }

            public bool NextReady
            {
                get => this._nextReady; set
                {
                    // Equal values return early, so PropertyChanged is raised only for real
                    // changes. The other flag setters below follow the same pattern.
                    if (this._nextReady == value)
                        return;
                    this._nextReady = value;
                    this.Notify(nameof(NextReady));
                }
            }

            public bool BuildingSelectionVisible
            {
                get => this._buildingSelectionVisible; set
                {
                    if (this._buildingSelectionVisible == value)
                        return;
                    this._buildingSelectionVisible = value;
                    this.Notify(nameof(BuildingSelectionVisible));
                }
            }

            public bool AgendaVisible
            {
                get => this._agendaVisisble; set
                {
                    if (this._agendaVisisble == value)
                        return;
                    this._agendaVisisble = value;
                    this.Notify(nameof(AgendaVisible));
                }
            }

            public bool GeometrySelectionVisible
            {
                get => this._geometrySelectionVisible; set
                {
                    if (this._geometrySelectionVisible == value)
                        return;
                    this._geometrySelectionVisible = value;
                    this.Notify(nameof(GeometrySelectionVisible));
                }
            }

            public bool ViewSelectionVisible
            {
                get => this._viewSelectionVisible; set
                {
                    if (this._viewSelectionVisible == value)
                        return;
                    this._viewSelectionVisible = value;
                    this.Notify(nameof(ViewSelectionVisible));
                }
            }

            public bool SheetSelectionVisible
            {
                get => this._sheetSelectionVisible; set
                {
                    if (this._sheetSelectionVisible == value)
                        return;
                    this._sheetSelectionVisible = value;
                    this.Notify(nameof(SheetSelectionVisible));
                }
            }

            public bool SheetConfigurationVisible
            {
                get => this._sheetConfigurationVisible; set
                {
                    if (this._sheetConfigurationVisible == value)
                        return;
                    this._sheetConfigurationVisible = value;
                    this.Notify(nameof(SheetConfigurationVisible));
                }
            }

            public bool LevelMappingVisible
            {
                get => this._levelMappingVisible; set
                {
                    if (this._levelMappingVisible == value)
                        return;
                    this._levelMappingVisible = value;
                    this.Notify(nameof(LevelMappingVisible));
                }
            }

            public bool RoomPropertiesVisible
            {
                get => this._roomPropertiesVisible; set
                {
                    if (this._roomPropertiesVisible == value)
                        return;
                    this._roomPropertiesVisible = value;
                    this.Notify(nameof(RoomPropertiesVisible));
                }
            }

            public bool BoxUploadVisible
            {
                get => this._boxUploadVisible; set
                {
                    if (this._boxUploadVisible == value)
                        return;
                    this._boxUploadVisible = value;
                    this.Notify(nameof(BoxUploadVisible));
                }
            }

            public bool ConfirmStartVisible
            {
                get => this._confirmStartVisible; set
                {
                    if (this._confirmStartVisible == value)
                        return;
                    this._confirmStartVisible = value;
                    this.Notify(nameof(ConfirmStartVisible));
                }
            }

            public int SelectedIndex
            {
                get => this._selectedIndex;
                set
                {
                    // Setting the same index again raises nothing, so neither SelectedIndexChanged
                    // nor the control's ModelChanged fires.
                    if (this._selectedIndex == value)
                        return;
                    this._selectedIndex = value;
                    // PropertyChanged for SelectedIndex fires before the flags are updated, so a
                    // listener reading the flags at that moment still sees the old page's flags.
                    this.Notify(nameof(SelectedIndex));
                    this.ChangePageIndex();
                }
            }

            private void ChangePageIndex()
            {
                // Every flag is cleared before one is set, so two flags are never true at once.
                // Because of the setters' guards, moving from 2 to 3 raises notifications only for
                // the geometry and view selection flags.
                this.BuildingSelectionVisible = false;
                this.AgendaVisible = false;
                this.GeometrySelectionVisible = false;
                this.ViewSelectionVisible = false;
                this.SheetSelectionVisible = false;
                this.SheetConfigurationVisible = false;
                this.ConfirmStartVisible = false;
                this.LevelMappingVisible = false;
                this.RoomPropertiesVisible = false;
                this.BoxUploadVisible = false;

                switch (this.SelectedIndex)
                {
                    case 0:
                        this.BuildingSelectionVisible = true;
                        break;
                    case 1:
                        this.AgendaVisible = true;
                        break;
                    case 2:
                        this.GeometrySelectionVisible = true;
                        break;
                    case 3:
                        this.ViewSelectionVisible = true;
                        break;
                    case 4:
                        this.SheetSelectionVisible = true;
                        break;
                    case 5:
                        this.SheetConfigurationVisible = true;
                        break;
                    case 6:
                        this.LevelMappingVisible = true;
                        break;
                    case 7:
                        this.RoomPropertiesVisible = true;
                        break;
                    case 8:
                        this.BoxUploadVisible = true;
                        break;
                    case 9:
                        this.ConfirmStartVisible = true;
                        break;
                }

                // The sender is the view model and the event args are null; the control's
                // NotifyModel ignores both.
                this.SelectedIndexChanged?.Invoke(this, null);
            }
        }
    }
}
