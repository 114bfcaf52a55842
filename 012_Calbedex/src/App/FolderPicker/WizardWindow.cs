/*
 * Hosts a multi-page wizard dialog whose page state lives in a PageNavigator declared in the
 * markup, and mirrors that state into a WizardViewModel held as the DataContext. The constructor
 * loads the markup, which stores named elements and attaches button handlers through Connect, then
 * subscribes to two navigator events so the button states and the menu selection follow the
 * navigator. The outcome is kept on the object returned by GetResult: only the confirm button sets
 * its rlf flag to true, and every close sets it to false. Callers supply input through
 * ApplyDocument and SetModelInfo.
 */
#pragma warning disable CS1591

namespace App.FolderPicker {
    
    
    /// <summary>
    /// WizardWindow
    /// </summary>
    public sealed class WizardWindow : global::System.Windows.Window, global::System.Windows.Markup.IComponentConnector {
        
        internal global::System.Windows.Controls.ListBox pageList;
        
        internal global::System.Windows.Controls.Button finishButton;
        
        internal global::App.FolderPicker.PageNavigator navigator;
        
        private bool contentLoaded;
        
        /// <summary>
        /// Order matters here: InitializeComponent must run first so that Connect has assigned
        /// navigator. SetViewModel must also come before GetViewModel, because GetViewModel casts
        /// DataContext, and setting the logo on a null view model would throw.
        /// </summary>
        public WizardWindow() {
            this.InitializeComponent();
            this.Title = this.Title + StringDecoder.huy(-1556164846);
            this.SetViewModel(new ExportWizardWindow.WizardViewModel());
            this.GetViewModel().CalbedexLogo = ImageLoader.LoadBitmapResourceSource(global::System.Reflection.Assembly.GetExecutingAssembly(), StringDecoder.huy(-1556164859));
            // Navigator events are hooked only outside the designer. The direct call with null
            // arguments sets the button states once, before any event fires.
            if ((global::System.ComponentModel.DesignerProperties.GetIsInDesignMode(this) == false)) {
                this.navigator.sbo(new System.EventHandler(this.OnNavigatorStateChanged));
                this.navigator.sbm(new System.EventHandler(this.OnSelectedPageChanged));
                this.OnNavigatorStateChanged(null, null);
            }
        }
        
        public dje_zPUMJSYH6R3REQVCD4W8BMSM6ENDE97EP9PN5D8PPK5KCQ22_dortatix GetResult() {
            return ((dje_zPUMJSYH6R3REQVCD4W8BMSM6ENDE97EP9PN5D8PPK5KCQ22_dortatix)(this.navigator.sbq()));
        }
        
        /// <summary>
        /// Runs UpdateButtonStates synchronously through the window's Dispatcher, so the view model
        /// is updated on the UI thread whichever thread raised the navigator event.
        /// </summary>
        private void OnNavigatorStateChanged(object a, System.EventArgs b) {
            global::System.Windows.Threading.DispatcherObject dpa;
            dpa = this;
            dpa.Dispatcher.Invoke(
                        new System.Windows.Forms.MethodInvoker(this.UpdateButtonStates));
        }
        
        private void OnNavigatorCommandClick(object a, global::System.Windows.RoutedEventArgs b) {
            this.navigator.sbu();
        }
        
        private void OnSelectedPageChanged(object a, System.EventArgs b) {
            this.GetViewModel().MenuSelectedIndex = this.navigator.SelectedIndex;
        }
        
        /// <summary>
        /// Calls sbx on the navigator, then copies its SelectedIndex into MenuSelectedIndex, the
        /// same step that OnSelectedPageChanged performs.
        /// </summary>
        private void OnMoveClick(object a, global::System.Windows.RoutedEventArgs b) {
            this.navigator.sbx();
            this.GetViewModel().MenuSelectedIndex = this.navigator.SelectedIndex;
        }
        
        /// <summary>
        /// Calls a method on the object returned by Session.cyu(), then marks the result
        /// unconfirmed and closes the window.
        /// </summary>
        private void OnFinishClick(object a, global::System.Windows.RoutedEventArgs b) {
            global::App.FolderPicker.Session.cyu().__nf205cf2d0908b70b549d9d40();
            this.GetResult().rlf = false;
            this.Close();
        }
        
        /// <summary>
        /// Hide keeps the window alive instead of closing it. OnClosing always resets rlf to false
        /// and would overwrite the true set here.
        /// </summary>
        private void OnConfirmClick(object a, global::System.Windows.RoutedEventArgs b) {
            this.GetResult().rlf = true;
            this.Hide();
        }
        
        private void OnCancelClick(object a, global::System.Windows.RoutedEventArgs b) {
            this.GetResult().rlf = false;
            this.Close();
        }
        
        /// <summary>
        /// Every close, including one from the title-bar button, clears rlf. A result therefore
        /// counts as confirmed only after OnConfirmClick has hidden the window.
        /// </summary>
        protected override void OnClosing(global::System.ComponentModel.CancelEventArgs a) {
            this.GetResult().rlf = false;
            base.OnClosing(a);
        }
        
        public ExportWizardWindow.WizardViewModel GetViewModel() {
            return ((ExportWizardWindow.WizardViewModel)(this.DataContext));
        }
        
        public void SetViewModel(ExportWizardWindow.WizardViewModel a) {
            this.DataContext = a;
        }
        
        /// <summary>
        /// Passes the Revit document to rlg on the result object.
        /// </summary>
        internal void ApplyDocument(global::Autodesk.Revit.DB.Document a) {
            this.GetResult().rlg(a);
        }
        
        /// <summary>
        /// Stores the model info on the result and hands the same instance to the navigator through
        /// sbw.
        /// </summary>
        internal void SetModelInfo(global::App.FolderPicker.ModelInfo a) {
            this.GetResult().riw = a;
            this.navigator.sbw(a);
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "8.0.10.0")]
        public void InitializeComponent() {
            if (this.contentLoaded) {
                return;
            }
            this.contentLoaded = true;
            System.Uri resourceLocater = new System.Uri(StringDecoder.huy(-1556164819), System.UriKind.Relative);
            
            global::System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        /// <summary>
        /// Called while LoadComponent parses the markup, once for each connection id. Ids 1, 2 and
        /// 7 store elements in fields, and ids 2 to 6 attach Click handlers; the buttons for 3 to 6
        /// are reachable only through those handlers.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "8.0.10.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void global::System.Windows.Markup.IComponentConnector.Connect(int a, object b) {
            switch (a) {
            case 1:
                this.pageList = ((global::System.Windows.Controls.ListBox)(b));
                return;
            case 2:
                this.finishButton = ((global::System.Windows.Controls.Button)(b));
                this.finishButton.Click += new System.Windows.RoutedEventHandler(this.OnFinishClick);
                return;
            case 3:
                ((global::System.Windows.Controls.Button)(b)).Click += new System.Windows.RoutedEventHandler(this.OnMoveClick);
                return;
            case 4:
                ((global::System.Windows.Controls.Button)(b)).Click += new System.Windows.RoutedEventHandler(this.OnNavigatorCommandClick);
                return;
            case 5:
                ((global::System.Windows.Controls.Button)(b)).Click += new System.Windows.RoutedEventHandler(this.OnConfirmClick);
                return;
            case 6:
                ((global::System.Windows.Controls.Button)(b)).Click += new System.Windows.RoutedEventHandler(this.OnCancelClick);
                return;
            case 7:
                this.navigator = ((global::App.FolderPicker.PageNavigator)(b));
                return;
            }
            this.contentLoaded = true;
        }
        
        /// <summary>
        /// Copies the navigator's four enable flags and its title into the view model on each state
        /// change. CancelName is set to the same string from StringDecoder.huy every time.
        /// </summary>
        private void UpdateButtonStates() {
            this.GetViewModel().NextEnabled = this.navigator.NextEnabled;
            this.GetViewModel().PrevEnabled = this.navigator.PrevEnabled;
            this.GetViewModel().ExportEnabled = this.navigator.ExportEnabled;
            this.GetViewModel().CancelEnabled = this.navigator.CancelEnabled;
            this.GetViewModel().CancelName = StringDecoder.huy(-1556164759);
            this.GetViewModel().Title = this.navigator.Title;
        }
    }
}

#pragma warning restore CS1591
