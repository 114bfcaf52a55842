/*
 * Lets the user pick a Revit 3D view for an upload session and writes that choice back into the
 * session options. The page uses a SelectionViewModel as its DataContext. LoadViewsAsync hands the
 * view model's LoadViews to the thread pool, and LoadViews marshals all Revit document reads onto
 * the page's Dispatcher, where it rebuilds the list and the selected index. A change of selected
 * index recomputes NextEnabled, and that change is posted back to the captured synchronization
 * context, where it surfaces as the page's SelectionChanged event. Entering the page runs
 * ApplySelectedView, which copies the chosen view's id and name into the options and raises
 * OptionsChanged.
 */
namespace App.Assets.Columns
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using Autodesk.Revit.DB;

    public sealed partial class View3DSelectionPage : UserControl, IWizardPage
    {
        private RoutedEventHandler _nextButtonClickedHandlerImpl;

        public View3DSelectionPage()
        {
            this.InitializeComponent();
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                this.SetViewModel(new SelectionViewModel());
                this.GetViewModel().AddCurrentViewChanged(this.ViewModel_CurrentViewChanged);
                // NextEnabled already defaults to false, so this assignment changes nothing and
                // posts no notification. CurrentViewEnabled goes from false to true, so that
                // assignment does raise PropertyChanged.
                this.GetViewModel().NextEnabled = false;
                this.GetViewModel().CurrentViewEnabled = true;
            }
        }

        /// <summary>
        /// Must be assigned before SkipPage, LoadViewsAsync or ApplySelectedView are used, because
        /// they read the session through the view model.
        /// </summary>
        public UploadSession Options
        {
            set
            {
                this.GetViewModel().options = value;
            }
        }

        public string Title => "3D view";

        /// <summary>
        /// The page is skipped whenever the session's autoCreateFolders flag is off.
        /// </summary>
        public bool SkipPage => !this.GetViewModel().options.autoCreateFolders;

        public void LoadViewsAsync()
        {
            // SelectedIndex is not reset here. If the reloaded index equals the old one, the
            // SelectedIndex setter does nothing and NextEnabled is not recomputed.
            this.GetViewModel().SelectionObjects = null;
            // The Dispatcher is passed as the work-item state so that LoadViews, running on a pool
            // thread, can marshal its Revit API calls back onto this control's thread.
            ThreadPool.QueueUserWorkItem(this.GetViewModel().LoadViews, this.Dispatcher);
        }

        void IWizardPage.OnLeave()
        {
            // Returns at once; the view list is rebuilt asynchronously.
            this.LoadViewsAsync();
        }

        void IWizardPage.OnEnter()
        {
            this.ApplySelectedView();
        }

        public SelectionViewModel GetViewModel()
        {
            return (SelectionViewModel)this.DataContext;
        }

        public void SetViewModel(SelectionViewModel a)
        {
            this.DataContext = a;
        }

        public event EventHandler SelectionChanged;

        public void AddNavigateHandler(RoutedEventHandler handler)
        {
            this._nextButtonClickedHandlerImpl += handler;
        }

        public void RemoveNavigateHandler(RoutedEventHandler handler)
        {
            this._nextButtonClickedHandlerImpl -= handler;
        }

        public event VoidCallback OptionsChanged;

        private void ViewModel_CurrentViewChanged(object sender, EventArgs args)
        {
            if (this.SelectionChanged != null)
            {
                this.SelectionChanged(sender, args);
            }
        }

        public bool NextEnabled => this.GetViewModel().NextEnabled;

        /// <summary>
        /// Does nothing unless OptionsChanged has a subscriber. Index 0 is the '.Other Options'
        /// placeholder and -1 means no choice, so both set lastModifiedId and lastModifiedBy to
        /// null. Otherwise the stored name keeps any '[Current] ' prefix. For example,
        /// SelectedIndex 2 copies item 2's elementId and Name.
        /// </summary>
        public void ApplySelectedView()
        {
            if (this.OptionsChanged != null)
            {
                var selectedObject = this.GetViewModel().SelectedIndex > 0 ? this.GetViewModel().SelectionObjects[this.GetViewModel().SelectedIndex] : null;
                this.GetViewModel().options.lastModifiedId = selectedObject?.elementId;
                this.GetViewModel().options.lastModifiedBy = selectedObject?.Name;

                this.OptionsChanged();
            }
        }

        public sealed class SelectionViewModel : INotifyPropertyChanged
        {
            public UploadSession options;

            public object Tag;

            #region Properties changed code

            public event PropertyChangedEventHandler PropertyChanged;

            private void NotifyPropertyChanged(string propertyName)
            {
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }

            /// <summary>
            /// CreateOperation captures the SynchronizationContext that is current when the view
            /// model is built, here the page constructor's thread. Posts from NextEnabled therefore
            /// run there later rather than inline.
            /// </summary>
            private readonly AsyncOperation _asyncOperation = AsyncOperationManager.CreateOperation(null);

            private EventHandler _currentViewChangedHandlerImpl;

            public void AddCurrentViewChanged(EventHandler handler)
            {
                this._currentViewChangedHandlerImpl += handler;
            }

            public void RemoveCurrentViewChanged(EventHandler handler)
            {
                this._currentViewChangedHandlerImpl -= handler;
            }
            #endregion Properties changed code

            #region Properties population code

            /// <summary>
            /// The state argument o is the page's Dispatcher. Every Revit document access and every
            /// property set happens inside dispatcher.Invoke, which blocks the pool thread until
            /// the UI thread finishes. The list always starts with the '.Other Options'
            /// placeholder, which has no element id.
            /// </summary>
            internal void LoadViews(object o)
            {
                List<ViewItem> items = new List<ViewItem>();
                items.Add(new ViewItem() { Name = ".Other Options", elementId = null });
                int selectedItemIndex = -1;
                // The session token is UTF-8 encoded once and reused as the salt for every view's
                // hash below.
                byte[] uniqueIdBytes = Encoding.UTF8.GetBytes(this.options.sessionToken);
                long activeViewId = 0L;

                Dispatcher dispatcher = (Dispatcher)o;
                dispatcher.Invoke(() =>
                {
                    activeViewId = ElementIdExtensions.ToLong(this.options.GetDocument().ActiveView.Id);

                    foreach (View3D v in RevitElementHelpers.GetNonTemplate3DViews(this.options.GetDocument()))
                    {
                        // isCoarse holds whether the view's detail level is Fine;
                        // FineWarningVisible shows when it is false.
                        ViewItem model = new ViewItem {
                            Name = v.Name,
                            elementId = ElementIdExtensions.ToLong(v.Id),
                            uniqueId = v.UniqueId,
                            isCoarse = (v.DetailLevel == ViewDetailLevel.Fine)
                        };
                        // The active view goes to index 1, directly after the placeholder, and is
                        // labelled and preselected. For example, with views A (active) and B the
                        // list becomes: placeholder, '[Current] A', B.
                        if (model.elementId == activeViewId)
                        {
                            model.Name = "[Current] "+model.Name;
                           
                            items.Insert(1, model);
                            selectedItemIndex = 1;
                            continue;
                        }

                        items.Add(model);
                    }

                    // The link warning shows when the document contains at least one Revit link
                    // type.
                    this.LinkWarningVisible = new FilteredElementCollector(this.options.GetDocument())
                        .OfCategory(BuiltInCategory.OST_RvtLinks)
                        .OfClass(typeof(RevitLinkType))
                        .Count() > 0;

                    var selectedViewName = FindSelectedViewName(this.options);
                    // Starts at 1 so the placeholder is never matched. A saved selection, compared
                    // both raw and as a salted hash of each uniqueId, overrides the current-view
                    // preselection, and when several items match the last one wins. The '.Other
                    // Options' name check only applies to a view that carries that name, and only
                    // while nothing is selected yet.
                    for (var i = 1; i < items.Count; i++)
                    {
                        if (selectedItemIndex == -1 && items[i].Name == ".Other Options")
                        {
                            selectedItemIndex = i;
                        }
                        
                        if (items[i].uniqueId == selectedViewName 
                            || RevitElementHelpers.ComputeSaltedHash(items[i].uniqueId, uniqueIdBytes) == selectedViewName)
                        {
                            selectedItemIndex = i;
                        }
                    }

                    // SelectionObjects must be set before SelectedIndex, because the SelectedIndex
                    // setter derives NextEnabled from SelectionObjects being non-null. An index
                    // left at -1 (no active 3D view and no saved match) disables Next.
                    this.SelectionObjects = new TrackedCollection<ViewItem>(items);
                    this.SelectedIndex = selectedItemIndex;
                });
            }

            /// <summary>
            /// Takes the request's items for the current retry count, picks the first whose number
            /// equals chunkIndex, and returns its layout's author trimmed by TrimAfterMarker.
            /// Returns null when no item matches or the item has no layout. A matching item that is
            /// not a ViewExportSettings makes the cast throw.
            /// </summary>
            internal static string FindSelectedViewName(UploadSession options)
            {
                ViewExportSettings settings = (ViewExportSettings)options.CreateUploadRequest()
                    .GetItems(options.retryCount)
                    .Where(candidate => candidate.GetNumber() == options.chunkIndex)
                    .FirstOrDefault();
                DocumentInfo info = settings?.GetLayout();
                if (info == null)
                {
                    return null;
                }

                return SheetSettingsView.TrimAfterMarker(info.GetAuthor());
            }

            #endregion Properties population code

            /// <summary>
            /// Raised with a null sender and null args; the page forwards both unchanged through
            /// SelectionChanged.
            /// </summary>
            private void InvokeDone()
            {
                if (this._currentViewChangedHandlerImpl != null)
                {
                    this._currentViewChangedHandlerImpl(null, null);
                }
            }

            #region Observable Public Properties

            private bool _nextEnabled;

            public bool NextEnabled
            {
                get
                {
                    return this._nextEnabled;
                }
                set
                {
                    if (this._nextEnabled != value)
                    {
                        this._nextEnabled = value;
                        this.NotifyPropertyChanged("NextEnabled");
                        // The handler call is posted rather than invoked, so SelectionChanged
                        // fires later on the captured context, after this setter and the
                        // SelectedIndex notifications that follow it have run.
                        this._asyncOperation.Post((s) => this.InvokeDone(), null);
                    }
                }
            }


            private bool _currentViewEnabled;

            public bool CurrentViewEnabled
            {
                get
                {
                    return this._currentViewEnabled;
                }
                set
                {
                    if (this._currentViewEnabled != value)
                    {
                        this._currentViewEnabled = value;
                        this.NotifyPropertyChanged("CurrentViewEnabled");
                    }
                }
            }


            private TrackedCollection<ViewItem> _selectionObjects;
            public TrackedCollection<ViewItem> SelectionObjects
            {
                get
                {
                    return this._selectionObjects;
                }
                set
                {
                    if (this._selectionObjects != value)
                    {
                        this._selectionObjects = value;
                        this.NotifyPropertyChanged("SelectionObjects");
                    }
                }
            }

            /// <summary>
            /// Only the SelectedIndex setter raises a notification for this property, so assigning
            /// a new SelectionObjects without changing the index does not refresh it. True only for
            /// a real view (index above 0) whose detail level is not Fine.
            /// </summary>
            public bool FineWarningVisible
            {
                get
                {
                    return (this.SelectedIndex > 0 && this.SelectionObjects != null && !this.SelectionObjects[this.SelectedIndex].isCoarse);
                }
            }

            private bool _linkWarningVisible;
            public bool LinkWarningVisible
            {
                get
                {
                    return this._linkWarningVisible;
                }
                set
                {
                    if (value != this._linkWarningVisible)
                    {
                        this._linkWarningVisible = value;
                        this.NotifyPropertyChanged("LinkWarningVisible");
                    }
                }
            }

            private int _selectedIndex;

            public int SelectedIndex
            {
                get
                {
                    return this._selectedIndex;
                }
                set
                {
                    if (this._selectedIndex != value)
                    {
                        this._selectedIndex = value;
                        // While a list is loaded, Next is enabled for any index of 0 or more,
                        // including the placeholder at 0; an index of -1 disables it.
                        this.NextEnabled = this.SelectionObjects != null && this._selectedIndex >= 0;
                        this.NotifyPropertyChanged("SelectedIndex");
                        this.NotifyPropertyChanged("FineWarningVisible");
                    }
                }
            }

            /// <summary>
            /// Only Name raises change notifications; isCoarse, elementId and uniqueId are plain
            /// fields set in LoadViews.
            /// </summary>
            public sealed class ViewItem : INotifyPropertyChanged
            {
                private string _name;
                public string Name
                {
                    get
                    {
                        return _name;
                    }
                    set
                    {
                        if (this._name != value)
                        {
                           this._name = value;
                           this.NotifyPropertyChanged("Name");
                        }
                    }
                }

                public bool isCoarse;

                /// <summary>
                /// Null only for the placeholder entry; ApplySelectedView copies this value into
                /// lastModifiedId.
                /// </summary>
                public long? elementId;
                public string uniqueId;

                public event PropertyChangedEventHandler PropertyChanged;

                private void NotifyPropertyChanged(string propertyName)
                {
                    if (this.PropertyChanged != null)
                    {
                        this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                    }
                }
            }
            #endregion Observable Public Properties
        }
    }
}
