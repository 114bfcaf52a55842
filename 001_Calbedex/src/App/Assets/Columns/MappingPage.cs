using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using Calbedex.Plugins.Core.RPC;
using MethodInvoker = System.Windows.Forms.MethodInvoker;

namespace App.Assets.Columns
{
    public sealed class MappingPage : UserControl, IWizardPage, IComponentConnector
    {
        private PropertyChangedEventHandler propertyChanged;
        public ErrorResponseHandler Model;
        private bool contentLoaded;
        private AsyncOperation asyncOperation = AsyncOperationManager.CreateOperation(null);

        public MappingPage()
        {
            InitializeComponent();
            SetViewModel(new MappingPage.MappingViewModel());
            GetViewModel().AddNextRequested(new EventHandler(RunOrSkipModel));
        }

        public UploadSession GetOptions()
        {
            return GetViewModel().Settings;
        }

        public UploadSession Options { set { GetViewModel().Settings = value; } }

        public string Title { get { return StringResolver.Resolve(539587361); } }
        private void OnPropertyChangedE(string v)
        {
            PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChanged;
            if (propertyChangedEventHandler != null)
            {
                propertyChangedEventHandler(this, new PropertyChangedEventArgs(v));
            }
        }
        public void AddPropertyChanged(PropertyChangedEventHandler a)
        {
            PropertyChangedEventHandler lec = this.propertyChanged;
            PropertyChangedEventHandler item;
            PropertyChangedEventHandler eea;
            do
            {
                item = lec;
                eea = (PropertyChangedEventHandler)Delegate.Combine(item, a);
                lec = Interlocked.CompareExchange(ref this.propertyChanged, eea, item);
            }
            while (lec != item);
        }
        public void RemovePropertyChanged(PropertyChangedEventHandler a)
        {
            PropertyChangedEventHandler lec = this.propertyChanged;
            PropertyChangedEventHandler item;
            PropertyChangedEventHandler eea;
            do
            {
                item = lec;
                eea = (PropertyChangedEventHandler)Delegate.Remove(item, a);
                lec = Interlocked.CompareExchange(ref this.propertyChanged, eea, item);
            }
            while (lec != item);
        }
        public MappingPage.MappingViewModel GetViewModel()
        {
            return (MappingPage.MappingViewModel)base.DataContext;
        }
        public void SetViewModel(MappingPage.MappingViewModel viewModel)
        {
            this.DataContext = viewModel;
        }
        public bool NextEnabled { get { return GetViewModel().NextEnabled; } }
        public bool SkipPage
        {
            get
            {
                return !GetOptions().isPublished;
            }
        }
        private void RunOrSkipModel(object sender, EventArgs e)
        {
            if (NextRequested != null)
                NextRequested(sender, e);
        }
        public void StartBackgroundLoad()
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(GetViewModel().RunOnDispatcher), Dispatcher);
        }
        void IWizardPage.OnLeave()
        {
            StartBackgroundLoad();
        }
        void IWizardPage.OnEnter()
        {
            ApplyMappings();
        }
        public event VoidCallback ApplyRequested;
        public event EventHandler NextRequested;
        public void ApplyMappings()
        {
            if (this.ApplyRequested != null)
            {
                GetViewModel().Settings.customProperties.Clear();
                foreach (MappingViewModel.ParameterMapping mapping in GetViewModel().CalbedexList)
                {
                    if (mapping.SelectedParameter == null)
                    {
                        continue;
                    }
                    Tuple<string, string> m = new Tuple<string, string>(mapping.Object.MatchName, mapping.SelectedParameter);

                    GetViewModel().Settings.customProperties.Add(m);
                }
                this.ApplyRequested();
            }
        }
        private void OnParameterSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MappingViewModel.ParameterMapping mapping = (sender as ComboBox).DataContext as MappingViewModel.ParameterMapping;
            ComboBox comboBox = sender as ComboBox;
            mapping.SelectedParameter = (comboBox.SelectedItem as string);
            if (mapping.SelectedParameter == string.Empty)
            {
                mapping.SelectedParameter = null;
            }
        }
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (this.contentLoaded)
            {
                return;
            }
            this.contentLoaded = true;
            Uri resourceLocator = new Uri(StringResolver.Resolve(539587336), UriKind.Relative);
            Application.LoadComponent(this, resourceLocator);
        }
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            this.contentLoaded = true;
        }
        public sealed class MappingViewModel : INotifyPropertyChanged
        {
            private TrackedCollection<ParameterMapping> calbedexList;
            public UploadSession Settings;
            private EventHandler nextRequested;
            private bool nextEnabled;
            private AsyncOperation asyncOperation = AsyncOperationManager.CreateOperation(null);
            public event PropertyChangedEventHandler PropertyChanged;
            public TrackedCollection<ParameterMapping> CalbedexList
            {
                get
                {
                    return this.calbedexList;
                }
                set
                {
                    this.calbedexList = value;
                    OnPropertyChanged(StringResolver.Resolve(539587550));
                }
            }
            private void OnPropertyChanged(string v)
            {
                PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
                if (propertyChangedEventHandler != null)
                {
                    propertyChangedEventHandler(this, new PropertyChangedEventArgs(v));
                }
            }
            public bool FmUpdateAreas
            {
                get
                {
                    return this.Settings.includeGroups;
                }
                set
                {
                    this.Settings.includeGroups = value;
                    OnPropertyChanged(StringResolver.Resolve(539587534));
                    OnPropertyChanged(StringResolver.Resolve(539587386));
                }
            }
            public void AddNextRequested(EventHandler a)
            {
                EventHandler lec = this.nextRequested;
                EventHandler item;
                EventHandler eea;
                do
                {
                    item = lec;
                    eea = (EventHandler)Delegate.Combine(item, a);
                    lec = Interlocked.CompareExchange(ref this.nextRequested, eea, item);
                }
                while (lec != item);
            }
            public void RemoveNextRequested(EventHandler a)
            {
                EventHandler lec = this.nextRequested;
                EventHandler item;
                EventHandler eea;
                do
                {
                    item = lec;
                    eea = (EventHandler)Delegate.Remove(item, a);
                    lec = Interlocked.CompareExchange(ref this.nextRequested, eea, item);
                }
                while (lec != item);
            }
            public bool NextEnabled
            {
                get
                {
                    return this.nextEnabled;
                }
                set
                {
                    if (this.nextEnabled == value)
                    {
                        return;
                    }
                    this.nextEnabled = value;
                    OnPropertyChanged(StringResolver.Resolve(539586394));
                    this.asyncOperation.Post(new SendOrPostCallback(RaiseNextRequested), null);
                }
            }
            public void RunOnDispatcher(object A_0)
            {
                NextEnabled = false;
                ((Dispatcher)A_0).Invoke(new MethodInvoker(LoadMappings), new object[0]);
                NextEnabled = true;
            }
            private void RaiseNextRequested(object A_0)
            {
                EventHandler eventHandler = this.nextRequested;
                if (eventHandler != null)
                {
                    eventHandler(null, null);
                }
            }
            private void LoadMappings()
            {
                // List of existing FM mapped defaults
                List<RevitFmRoomMapping> defaultRevitFmRoomMapping = new List<RevitFmRoomMapping>();
                try
                {
                    defaultRevitFmRoomMapping = this.Settings.BuildModelUrl().GetRoomMappings(this.Settings.maxRetries);
                }
                catch (Exception)
                {
                }

                // List of revit parameters
                var revitParameterList = new RoomExporter();

                Settings.raw = revitParameterList.GetRoomLevelPairs(this.Settings.GetDocument()).ToList();
                List<string> parameterlistOrdered = (from Autodesk.Revit.DB.Parameter parameter in revitParameterList.GetFirstElementParameters(this.Settings.GetDocument()) select parameter.Definition.Name).ToList();
                parameterlistOrdered.Add(string.Empty);
                List<string> revitParameterName = (from name in parameterlistOrdered orderby name select name).ToList();

                List<RPC_SystemAttribute> rpcs = (this.Settings.BuildModelUrl().GetSystemAttributes()).ToList();

                this.CalbedexList = new TrackedCollection<ParameterMapping>((from s in rpcs select new ParameterMapping
                {
                    Name = s.Name,
                    Object = s,
                    RevitList = revitParameterName
                }).ToList());

                // Match RevitFM mapped parameters into UI
                foreach (var source in CalbedexList)
                {
                    if (defaultRevitFmRoomMapping.Any(a => a.CyvaNixMatchName == source.Object.MatchName))
                    {
                        var firstOrDefault2 = revitParameterName.FirstOrDefault(a => a == defaultRevitFmRoomMapping.FirstOrDefault(m => m.CyvaNixMatchName == source.Object.MatchName).RevitParameterName);
                        source.SelectedParameter = firstOrDefault2;
                    }
                }
            }
            public sealed class ParameterMapping : INotifyPropertyChanged
            {
                private List<string> revitList;
                public void OnPropertyChanged(string a)
                {
                    PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
                    if (propertyChanged != null)
                    {
                        propertyChanged(this, new PropertyChangedEventArgs(a));
                    }
                }
                public event PropertyChangedEventHandler PropertyChanged;
                public string Name { get; set; }
                public RPC_SystemAttribute Object { get; set; }
                public string SelectedParameter { get; set; }

                public int SelectedIndex { get; set; }
                public List<string> RevitList
                {
                    get
                    {
                        return this.revitList;
                    }
                    set
                    {
                        this.revitList = value;
                        OnPropertyChanged(StringResolver.Resolve(539587566));
                    }
                }
            }
        }
    }
}
