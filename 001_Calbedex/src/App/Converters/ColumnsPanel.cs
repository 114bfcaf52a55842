/*
 * A WPF wizard page that maps export columns, keeping its state in an ElementModel stored as the
 * control's DataContext. The constructor installs that model and forwards its Navigated and
 * Updated notifications. SkipPage reads the model's ExportOptions to decide whether the wizard can
 * pass over this page. PrepareForNavigation must run before the page is shown: it rebuilds the
 * model's settings, resets per-visit state and queues the model's LoadData on the thread pool,
 * handing it this control's Dispatcher.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Threading;
using System.Collections.Generic;

namespace App.Converters
{
    public sealed partial class ColumnsPanel : UserControl, IColumnPanel
    {
        private List<DataGridColumn> dynamicColumns;

        private bool confirmChanges;

        private bool suppressSelectionChange;

        /// <summary>
        /// Static, so one combo box is shared by every ColumnsPanel instance; PrepareForNavigation
        /// puts it at the front of comboBoxes when it is set.
        /// </summary>
        public static ComboBox DefaultComboBox;

        /// <summary>
        /// Static and shared across instances; PrepareForNavigation overwrites it only when the
        /// options contain the matching parameter key.
        /// </summary>
        public static string SourceHeader;

        private int errorCount;

        private ExportCallback optionsChangedHandler;

        private EventHandler navigatedHandler;

        internal DataGrid ParameterGrid;

        private bool isInitialized;

        /// <summary>
        /// Row objects of the nested ElementModel, exposed publicly and initialised empty so
        /// callers never see null.
        /// </summary>
        public List<ColumnsPanel.ElementModel.ElementRow> ColumnMappings = new List<ColumnsPanel.ElementModel.ElementRow>();

        private List<ComboBox> comboBoxes = new List<ComboBox>();

        private string pendingMessage = string.Empty;

        private List<ComboBox> pendingComboBoxes = new List<ComboBox>();

        public ColumnsPanel()
        {
            this.InitializeComponent();
            // The model must be installed before the GetViewModel calls below, because
            // GetViewModel casts DataContext to ElementModel.
            this.SetViewModel(new ColumnsPanel.ElementModel());
            this.GetViewModel().SubscribeNavigated(new EventHandler(this.RaiseNavigated));
            this.GetViewModel().SubscribeUpdated(delegate (object sender, EventArgs e)
            {
                // Dispatcher.Invoke runs RefreshGrid on the control's own thread, so the Updated
                // handler may be raised from any thread, such as the pool thread that runs
                // LoadData.
                base.Dispatcher.Invoke(new Action(this.RefreshGrid));
            });
        }

        public ExportOptions GetOptions()
        {
            return this.GetViewModel().Options;
        }

        public ExportOptions Options
        {
            set
            {
                this.GetViewModel().Options = value;
            }
        }

        public string Title
        {
            get
            {
                return ResourceStrings.GetString(874420854);
            }
        }

        public bool NextEnabled
        {
            get
            {
                return this.GetViewModel().NextEnabled;
            }
        }

        public bool SkipPage
        {
            get
            {
                // With no BoxSettings, or with HasBoxPage false, the page is skipped. Otherwise a
                // single item not marked Delete keeps the page. If Items is empty or every item is
                // deleted and no target item matches, the page is skipped exactly when
                // ColumnsPageRequired is false.
                if (this.GetViewModel().Options.BoxSettings != null && this.GetViewModel().Options.BoxSettings.HasBoxPage)
                {
                    Func<ExportOptions.OptionItem, bool> func;
                    // Each filter delegate is built on first use and cached in a static field, so
                    // later reads reuse the same instance.
                    if ((func = ColumnsPanel.DelegateCache.NotDeletedFilter) == null)
                    {
                        func = (ColumnsPanel.DelegateCache.NotDeletedFilter = (ExportOptions.OptionItem item) => item.Action != ExportOptions.OptionItem.ItemAction.Delete);
                    }
                    if (!this.GetViewModel().Options.Items.Any(func))
                    {
                        List<ExportOptions.OptionItem> targetItems = this.GetViewModel().Options.TargetItems;
                        Func<ExportOptions.OptionItem, bool> func2;
                        if ((func2 = ColumnsPanel.DelegateCache.MatchFilter) == null)
                        {
                            func2 = (ColumnsPanel.DelegateCache.MatchFilter = new Func<ExportOptions.OptionItem, bool>(ColumnsPanel.DelegateCache.Instance.Matches));
                        }
                        if (!targetItems.Any(func2))
                        {
                            return !this.GetViewModel().Options.ColumnsPageRequired;
                        }
                    }
                    return false;
                }
                return true;
            }
        }

        public ColumnsPanel.ElementModel GetViewModel()
        {
            return (ColumnsPanel.ElementModel)base.DataContext;
        }

        public void SetViewModel(ColumnsPanel.ElementModel viewModel)
        {
            base.DataContext = viewModel;
        }

        public event ExportCallback OptionsChanged
        {
            add
            {
                // Compare-exchange loop: if another thread replaced the handler between the read
                // and the exchange, the loop retries with the newer value so no subscription is
                // lost.
                ExportCallback callback = this.optionsChangedHandler;
                ExportCallback callback2;
                do
                {
                    callback2 = callback;
                    callback = System.Threading.Interlocked.CompareExchange<ExportCallback>(ref this.optionsChangedHandler, (ExportCallback)Delegate.Combine(callback2, value), callback);
                }
                while (callback != callback2);
            }
            remove
            {
                ExportCallback callback = this.optionsChangedHandler;
                ExportCallback callback2;
                do
                {
                    callback2 = callback;
                    callback = System.Threading.Interlocked.CompareExchange<ExportCallback>(ref this.optionsChangedHandler, (ExportCallback)Delegate.Remove(callback2, value), callback);
                }
                while (callback != callback2);
            }
        }

        public event EventHandler Navigated
        {
            add
            {
                EventHandler eventHandler = this.navigatedHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.navigatedHandler, (EventHandler)Delegate.Combine(eventHandler2, value), eventHandler);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler = this.navigatedHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.navigatedHandler, (EventHandler)Delegate.Remove(eventHandler2, value), eventHandler);
                }
                while (eventHandler != eventHandler2);
            }
        }

        private void RaiseNavigated(object sender, EventArgs e)
        {
            // With no subscribers the model's Navigated notification is dropped without being
            // raised.
            if (this.navigatedHandler != null)
            {
                this.navigatedHandler(sender, e);
            }
        }

        public void PrepareForNavigation()
        {
            var dataListBase = GetViewModel().Options.GetDataList();
            // Settings are rebuilt from the options' current data list on every navigation, so
            // changes made on earlier pages are picked up.
            var settings = RevitSettings.FromDataList(dataListBase);

            GetViewModel().Settings = settings;

            // Clearing List, confirmChanges and comboBoxes resets what the previous visit left
            // before the new load starts.
            GetViewModel().List = null;
            this.confirmChanges = false;
            this.comboBoxes.Clear();
            if (DefaultComboBox != null)
            {
                this.comboBoxes.Add(DefaultComboBox);
            }
            // The key comes from the resource table; when it is absent, SourceHeader keeps
            // whatever value an earlier call or instance stored.
            if (this.GetOptions().Parameters.ContainsKey(ResourceStrings.GetString(874402767)))
            {
                SourceHeader = GetOptions().Parameters[ResourceStrings.GetString(874402767)];
            }
            // LoadData gets the Dispatcher as its state object and runs on a pool thread, so this
            // method returns before loading finishes.
            ThreadPool.QueueUserWorkItem(new WaitCallback(GetViewModel().LoadData), base.Dispatcher);
        }
    }
}
