using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core.RPC;
using c;
using k;
using MethodInvoker = System.Windows.Forms.MethodInvoker;

namespace c
{
    public sealed class dje_qLCKPWF7RWW82GPTP8X36KD65N6HVUPHBM2GF95DJRNVXW4YG57DZQWHW6S4JVF2LF9ZSTGGR6C4TA_dortatix : UserControl, IExportView, IComponentConnector
    {
        private ApplyRequestedHandler optionsCommitted;

        private EventHandler stateChanged;

        internal ListBox sheetSetsList;

        private bool contentLoaded;

        public dje_qLCKPWF7RWW82GPTP8X36KD65N6HVUPHBM2GF95DJRNVXW4YG57DZQWHW6S4JVF2LF9ZSTGGR6C4TA_dortatix()
        {
            InitializeComponent();
            SetViewModel(new ViewModel());
            GetViewModel().PropertyChanged += delegate(object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == arv.kwh(1375103332) || e.PropertyName == arv.kwh(1375103265) || e.PropertyName == arv.kwh(1375103324))
                {
                    this.stateChanged?.Invoke(sender, e);
                }
            };
        }

        public dje_qKLF3XCYJNZHZZEJLXNTHLEFG3HS7YPMCABFC8E2KWQBETQ2KSM4DJP779A2MGP33WGFJ6YDMFKAA2CRFW4WJ98E95FNJTFSRQV57JTQ_dortatix GetOptions()
        {
            return GetViewModel().pft;
        }

        public dje_qKLF3XCYJNZHZZEJLXNTHLEFG3HS7YPMCABFC8E2KWQBETQ2KSM4DJP779A2MGP33WGFJ6YDMFKAA2CRFW4WJ98E95FNJTFSRQV57JTQ_dortatix Options
        {
            set
            {
                GetViewModel().pft = value;
            }
        }

        public string Title => arv.kwh(1375103407);

        public ViewModel GetViewModel()
        {
            return (ViewModel)base.DataContext;
        }

        public void SetViewModel(ViewModel model)
        {
            base.DataContext = model;
        }

        public bool NextEnabled => GetViewModel().NextEnabled;

        public bool SkipPage => GetOptions().oyz;

        public void __na08f3c5648eb3b6c8460b3b0()
        {
            ThreadPool.QueueUserWorkItem(GetViewModel().LoadInBackground, Dispatcher);
        }

        public event ApplyRequestedHandler dje_qQJDZBJS8C377VFKL29Y75CSFAX_dortatix
        {
            add
            {
                ApplyRequestedHandler previous;
                ApplyRequestedHandler current = optionsCommitted;
                do
                {
                    previous = current;
                    ApplyRequestedHandler combined = global::System.Delegate.Combine(previous, value) as ApplyRequestedHandler;
                    current = Interlocked.CompareExchange(ref optionsCommitted, combined, previous);
                }
                while ((object)current != previous);
            }
            remove
            {
                ApplyRequestedHandler previous;
                ApplyRequestedHandler current = optionsCommitted;
                do
                {
                    previous = current;
                    ApplyRequestedHandler remaining = global::System.Delegate.Remove(previous, value) as ApplyRequestedHandler;
                    current = Interlocked.CompareExchange(ref optionsCommitted, remaining, previous);
                }
                while ((object)current != previous);
            }
        }

        public event EventHandler dje_qUHDPXYZ4FYXDUANPGNCWHHTEHW_dortatix
        {
            add
            {
                EventHandler previous;
                EventHandler eventHandler = stateChanged;
                do
                {
                    previous = eventHandler;
                    EventHandler combined = global::System.Delegate.Combine(previous, value) as EventHandler;
                    eventHandler = Interlocked.CompareExchange(ref stateChanged, combined, previous);
                }
                while ((object)eventHandler != previous);
            }
            remove
            {
                EventHandler previous;
                EventHandler eventHandler = stateChanged;
                do
                {
                    previous = eventHandler;
                    EventHandler remaining = global::System.Delegate.Remove(previous, value) as EventHandler;
                    eventHandler = Interlocked.CompareExchange(ref stateChanged, remaining, previous);
                }
                while ((object)eventHandler != previous);
            }
        }

        public void __n0a3fbf42c92323096d86179c()
        {
            if (optionsCommitted == null)
            {
                return;
            }
            GetOptions().ozd = GetViewModel().ViewsChecked;
            GetOptions().ozb = GetViewModel().BasicsChecked;
            GetOptions().oze = GetViewModel().SheetsChecked;
            GetOptions().ozf = null;
            GetOptions().ozv.Clear();
            GetOptions().ozu.Clear();
            if (GetViewModel().SelectedRoomPhaseIndex != 0)
            {
                GetOptions().ozg = ((GetViewModel().RoomPhases != null && GetViewModel().RoomPhases.Count > 2 && GetViewModel().SelectedRoomPhaseIndex > 1) ? GetViewModel().RoomPhases[GetViewModel().SelectedRoomPhaseIndex] : null);
                GetOptions().ozh = (GetViewModel().DesignOptionsEnabled == Visibility.Visible && GetViewModel().SelectedDesignOptionIndex > 0) ? GetViewModel().DesignOptions[GetViewModel().SelectedDesignOptionIndex] : null;
            }
            else
            {
                GetOptions().ozc = false;
            }
            if (GetViewModel().SheetsChecked && GetViewModel().SheetsSetsChecked)
            {
                GetOptions().ozf = new List<string>();
                foreach (object selectedItem in sheetSetsList.SelectedItems)
                {
                    GetOptions().ozf.Add(selectedItem.ToString());
                }
            }
            optionsCommitted();
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (!contentLoaded)
            {
                contentLoaded = true;
                Uri resourceLocator = new Uri(arv.kwh(1375103418), UriKind.Relative);
                Application.LoadComponent(this, resourceLocator);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    sheetSetsList = (ListBox)target;
                    sheetSetsList.SelectionChanged += delegate(object sender, SelectionChangedEventArgs e)
                    {
                        GetViewModel().DeleteEnabled = ((ListBox)e.Source).SelectedItems.Count > 0;
                    };
                    break;
                case 2:
                    ((Button)target).Click += delegate
                    {
                        ViewSheetSet[] array = lq.GetViewSheetSets(GetOptions().GetDocument()).ToArray();
                        foreach (ViewSheetSet viewSheetSet in array)
                        {
                            if (sheetSetsList.SelectedItems.Contains(viewSheetSet.Name))
                            {
                                GetOptions().GetDocument().Delete(viewSheetSet.Id);
                            }
                        }
                        GetViewModel().RefreshSheetSets();
                    };
                    break;
                default:
                    contentLoaded = true;
                    break;
            }
        }

        public sealed class ViewModel : INotifyPropertyChanged
        {
            private PropertyChangedEventHandler propertyChanged;

            public dje_qKLF3XCYJNZHZZEJLXNTHLEFG3HS7YPMCABFC8E2KWQBETQ2KSM4DJP779A2MGP33WGFJ6YDMFKAA2CRFW4WJ98E95FNJTFSRQV57JTQ_dortatix pft;

            private bool basicsChecked;

            private bool basicsEnabled;

            private bool viewsChecked;

            private bool sheetsChecked;

            private bool sheetSetsChecked;

            private bool deleteEnabled;

            private bool viewsEnabled;

            private bool sheetsEnabled;

            private List<string> allSheetSets;

            private DateTime? basicsUploadDate;

            private List<string> roomPhases;

            private List<string> designOptions;

            private int selectedRoomPhaseIndex;

            private int selectedDesignOptionIndex;

            private Visibility designOptionsVisibility = Visibility.Collapsed;

            public int SelectedRoomPhaseIndex
            {
                get
                {
                    return selectedRoomPhaseIndex;
                }
                set
                {
                    if (value != selectedRoomPhaseIndex)
                    {
                        selectedRoomPhaseIndex = value;
                        OnPropertyChanged(arv.kwh(1375103037));
                    }
                }
            }

            public List<string> RoomPhases
            {
                get
                {
                    return roomPhases;
                }
                set
                {
                    if (value != roomPhases)
                    {
                        roomPhases = value;
                        OnPropertyChanged(arv.kwh(1375103000));
                    }
                }
            }

            public Visibility DesignOptionsEnabled
            {
                get
                {
                    return designOptionsVisibility;
                }
                set
                {
                    designOptionsVisibility = value;
                    OnPropertyChanged(arv.kwh(1375103215));
                }
            }

            public int SelectedDesignOptionIndex
            {
                get
                {
                    return selectedDesignOptionIndex;
                }
                set
                {
                    if (value != selectedDesignOptionIndex)
                    {
                        selectedDesignOptionIndex = value;
                        OnPropertyChanged(arv.kwh(1375103037));
                    }
                }
            }

            public List<string> DesignOptions
            {
                get
                {
                    return designOptions;
                }
                set
                {
                    if (value != designOptions)
                    {
                        designOptions = value;
                        OnPropertyChanged(arv.kwh(1375103220));
                    }
                }
            }

            public string BasicsText
            {
                get
                {
                    return arv.kwh(1375103192) + (BasicsEnabled ? (arv.kwh(1375103112) + basicsUploadDate.Value.ToLocalTime().ToString(arv.kwh(1375103123))) : arv.kwh(1375103148));
                }
            }

            public bool BasicsChecked
            {
                get
                {
                    return basicsChecked;
                }
                set
                {
                    if (value != basicsChecked)
                    {
                        basicsChecked = value;
                        OnPropertyChanged(arv.kwh(1375103332));
                    }
                }
            }

            public bool BasicsEnabled
            {
                get
                {
                    return basicsEnabled;
                }
                set
                {
                    if (value != basicsEnabled)
                    {
                        basicsEnabled = value;
                        OnPropertyChanged(arv.kwh(1375103304));
                    }
                }
            }

            public bool ViewsChecked
            {
                get
                {
                    if (viewsChecked)
                    {
                        return ViewsEnabled;
                    }
                    return false;
                }
                set
                {
                    if (value != viewsChecked)
                    {
                        viewsChecked = value;
                        OnPropertyChanged(arv.kwh(1375103324));
                    }
                }
            }

            public bool SheetsChecked
            {
                get
                {
                    if (sheetsChecked)
                    {
                        return SheetsEnabled;
                    }
                    return false;
                }
                set
                {
                    if (value != sheetsChecked)
                    {
                        sheetsChecked = value;
                        OnPropertyChanged(arv.kwh(1375103265));
                        if (!sheetsChecked)
                        {
                            SheetsSetsChecked = sheetsChecked;
                        }
                    }
                }
            }

            public bool SheetsSetsChecked
            {
                get
                {
                    if (sheetSetsChecked)
                    {
                        return SheetsEnabled;
                    }
                    return false;
                }
                set
                {
                    if (value != sheetSetsChecked)
                    {
                        sheetSetsChecked = value;
                        OnPropertyChanged(arv.kwh(1375103285));
                        OnPropertyChanged(arv.kwh(1375103261));
                    }
                }
            }

            public bool DeleteEnabled
            {
                get
                {
                    if (deleteEnabled)
                    {
                        return SheetsSetsChecked;
                    }
                    return false;
                }
                set
                {
                    if (value != deleteEnabled)
                    {
                        deleteEnabled = value;
                        OnPropertyChanged(arv.kwh(1375103261));
                    }
                }
            }

            public List<string> AllSheetSets
            {
                get
                {
                    return allSheetSets;
                }
                set
                {
                    if (value != allSheetSets)
                    {
                        allSheetSets = value;
                        OnPropertyChanged(arv.kwh(1375103457));
                    }
                }
            }

            public bool ViewsEnabled
            {
                get
                {
                    return viewsEnabled;
                }
                set
                {
                    if (value != viewsEnabled)
                    {
                        viewsEnabled = value;
                        OnPropertyChanged(arv.kwh(1375103478));
                    }
                }
            }

            public bool SheetsEnabled
            {
                get
                {
                    return sheetsEnabled;
                }
                set
                {
                    if (value != sheetsEnabled)
                    {
                        sheetsEnabled = value;
                        OnPropertyChanged(arv.kwh(1375103451));
                    }
                }
            }

            public bool NextEnabled
            {
                get
                {
                    if (!ViewsChecked && !SheetsChecked)
                    {
                        return BasicsChecked;
                    }
                    return true;
                }
            }

            internal void RefreshSheetSets()
            {
                AllSheetSets = lq.GetViewSheetSets(pft.GetDocument()).Select((ViewSheetSet sheetSet) => sheetSet.Name).ToList();
            }

            public void LoadInBackground(object state)
            {
                SheetsEnabled = pft.oyl;
                ViewsEnabled = pft.oyk;
                bool lockBasics = false;
                apl exportClient = pft.CreateUploadRequest();
                try
                {
                    DrawingExportSettings settings = exportClient.GetDrawingExportSettings(pft.oyq, pft.oys);
                    basicsUploadDate = ((settings.BuildingModel != null && settings.BuildingModel.MainUpload != null) ? new DateTime?(settings.BuildingModel.MainUpload.UploadedDate) : ((DateTime?)null));
                    if (basicsUploadDate.HasValue)
                    {
                        lockBasics = (settings.Sheets.Count == 0 && settings.Views.Count == 0);
                        DateTime dateTime = basicsUploadDate.Value;
                        DateTime? dateTime2 = (settings.Sheets.Count > 0) ? new DateTime?(settings.Sheets.Max((ViewFragment fragment) => fragment.UploadedDate)) : ((DateTime?)null);
                        DateTime? dateTime3 = (settings.Views.Count > 0) ? new DateTime?(settings.Views.Max((ViewFragment fragment) => fragment.UploadedDate)) : ((DateTime?)null);
                        if (dateTime2.HasValue && dateTime2.Value > dateTime)
                        {
                            dateTime = dateTime2.Value;
                        }
                        if (dateTime3.HasValue && dateTime3.Value > dateTime)
                        {
                            dateTime = dateTime3.Value;
                        }
                        SheetsChecked = (settings.Sheets.Count > 0 && dateTime2.Value >= dateTime && pft.oyl);
                        ViewsChecked = (settings.Views.Count > 0 && dateTime3.Value >= dateTime && pft.oyk);
                    }
                }
                catch
                {
                }
                ((Dispatcher)state).Invoke(new MethodInvoker(delegate
                {
                    RefreshSheetSets();
                    string a = pft.GetDocument().ProjectInformation.UniqueId.ToString();
                    BasicsEnabled = (pft.oyj == a && basicsUploadDate.HasValue);
                    BasicsChecked = (BasicsChecked || !BasicsEnabled || lockBasics);
                    List<string> list = new List<string> { arv.kwh(1375103047), arv.kwh(1375103058) };
                    foreach (Phase item in new FilteredElementCollector(pft.GetDocument()).WherePasses(new ElementClassFilter(typeof(Phase))).OfType<Phase>())
                    {
                        list.Add(item.Name);
                    }
                    RoomPhases = list;
                    SelectedRoomPhaseIndex = 1;
                    List<string> list2 = new List<string> { arv.kwh(1375103047) };
                    foreach (DesignOption item2 in new FilteredElementCollector(pft.GetDocument()).WherePasses(new ElementClassFilter(typeof(DesignOption))).OfType<DesignOption>())
                    {
                        list2.Add(item2.Name);
                    }
                    if (list2.Count > 1)
                    {
                        DesignOptions = list2;
                        DesignOptionsEnabled = Visibility.Visible;
                    }
                    OnPropertyChanged(arv.kwh(1375103022));
                }));
            }

            public event PropertyChangedEventHandler PropertyChanged
            {
                add
                {
                    PropertyChangedEventHandler previous;
                    PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
                    do
                    {
                        previous = propertyChangedEventHandler;
                        PropertyChangedEventHandler combined = global::System.Delegate.Combine(previous, value) as PropertyChangedEventHandler;
                        propertyChangedEventHandler = Interlocked.CompareExchange(ref propertyChanged, combined, previous);
                    }
                    while ((object)propertyChangedEventHandler != previous);
                }
                remove
                {
                    PropertyChangedEventHandler previous;
                    PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
                    do
                    {
                        previous = propertyChangedEventHandler;
                        PropertyChangedEventHandler remaining = global::System.Delegate.Remove(previous, value) as PropertyChangedEventHandler;
                        propertyChangedEventHandler = Interlocked.CompareExchange(ref propertyChanged, remaining, previous);
                    }
                    while ((object)propertyChangedEventHandler != previous);
                }
            }

            private void OnPropertyChanged(string propertyName)
            {
                this.propertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
