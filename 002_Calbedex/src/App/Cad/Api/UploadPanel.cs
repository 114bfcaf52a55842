/*
 * Drives one page of an upload wizard inside Revit: the user picks a site, a building and a model,
 * and the page checks that choice against the open document before filling a ModelUploadJob and
 * raising UploadRequested. The nested UploadViewModel holds the lists and selections the XAML
 * binds to, and it fills them on thread-pool workers in a cascade. ResetSelection queues
 * LoadSites, a site change queues LoadBuildings, a building change queues LoadBuildingModels
 * (which ends by calling LoadExportSettings), and a model change queues LoadExportSettings again.
 * Each loader puts a message entry before its real items and may pre-select an item from the
 * server's saved export settings. Options must be assigned before ResetSelection, because every
 * loader reads the document, accounts and credentials from it.
 */
namespace App.Cad.Api {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Calbedex.Plugins.Core.Config;
    using Calbedex.Plugins.Core.RPC;
    
    public sealed partial class UploadPanel : System.Windows.Controls.UserControl, IUploadPage {
        
        /// <summary>
        /// Invoked with no arguments from OnUseNewUploadClick after the new-upload setting has been
        /// stored; it is skipped when null.
        /// </summary>
        public System.Action Completed;
        
        /// <summary>
        /// Backing delegate for UploadRequested. UploadSelectedModel checks it first and does
        /// nothing at all when no handler is attached.
        /// </summary>
        private UploadRequestedHandler uploadRequested;
        
        /// <summary>
        /// Backing delegate for NextEnabledChanged. The constructor's forwarding handler reads this
        /// field each time the view model raises, so handlers added after construction are still
        /// reached.
        /// </summary>
        private System.EventHandler nextEnabledChanged;
        
        /// <summary>
        /// In the designer no view model is created, so DataContext stays unset and GetViewModel
        /// returns null there.
        /// </summary>
        public UploadPanel() {
            this.InitializeComponent();
            if ((System.ComponentModel.DesignerProperties.GetIsInDesignMode(this) == false)) {
                UploadViewModel viewModel = new UploadViewModel();
                this.DataContext = viewModel;
                // Forwards the view model's NextEnabled notifications to this control's own
                // NextEnabledChanged subscribers, keeping the original sender and arguments.
                this.GetViewModel().AddNextEnabledHandler(delegate (object sender, System.EventArgs e) {
                    if ((this.nextEnabledChanged != null)) {
                        this.nextEnabledChanged(sender, e);
                    }
                });
            }
        }
        
        /// <summary>
        /// Returns the view model's job object itself, not a copy, so the many GetOptions().X = ...
        /// assignments below change the shared job.
        /// </summary>
        public ModelUploadJob GetOptions() {
            ModelUploadJob options = this.GetViewModel().Options;
            return options;
        }
        
        /// <summary>
        /// Write-only. It forwards to the view model, and it has to run before ResetSelection or
        /// any loader that dereferences Options.
        /// </summary>
        public ModelUploadJob Options {
            set {
                this.GetViewModel().Options = value;
            }
        }
        
        public string Title {
            get {
                // The page title is a resolved resource string, with no state involved.
                return Resources2.ResolveString(-1736877837);
            }
        }
        
        /// <summary>
        /// This page is never skipped by the wizard.
        /// </summary>
        public bool SkipPage {
            get {
                return false;
            }
        }
        
        /// <summary>
        /// Lock-free add. It combines the handler with a snapshot of the field, then
        /// CompareExchange publishes the result only if the field still equals that snapshot.
        /// Otherwise it retries with the newer value, so a handler added at the same time on
        /// another thread is not lost.
        /// </summary>
        public event UploadRequestedHandler UploadRequested {
            add {
                UploadRequestedHandler current;
                UploadRequestedHandler handler = this.uploadRequested;
                do {
                    current = handler;
                    UploadRequestedHandler combined = ((UploadRequestedHandler)(System.Delegate.Combine(current, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.uploadRequested, combined, current);
                }
                while ((ReferenceEquals(handler, current) == false));
            }
            // Same compare-and-retry loop as the add accessor, using Delegate.Remove. Removing a
            // handler that was never added leaves the field unchanged.
            remove {
                UploadRequestedHandler current;
                UploadRequestedHandler handler = this.uploadRequested;
                do {
                    current = handler;
                    UploadRequestedHandler remaining = ((UploadRequestedHandler)(System.Delegate.Remove(current, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.uploadRequested, remaining, current);
                }
                while ((ReferenceEquals(handler, current) == false));
            }
        }
        
        /// <summary>
        /// Same lock-free add and remove pattern as UploadRequested, applied to the
        /// NextEnabledChanged backing field.
        /// </summary>
        public event System.EventHandler NextEnabledChanged {
            add {
                System.EventHandler current;
                System.EventHandler handler = this.nextEnabledChanged;
                do {
                    current = handler;
                    System.EventHandler combined = ((System.EventHandler)(System.Delegate.Combine(current, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.nextEnabledChanged, combined, current);
                }
                while ((ReferenceEquals(handler, current) == false));
            }
            remove {
                System.EventHandler current;
                System.EventHandler handler = this.nextEnabledChanged;
                do {
                    current = handler;
                    System.EventHandler remaining = ((System.EventHandler)(System.Delegate.Remove(current, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.nextEnabledChanged, remaining, current);
                }
                while ((ReferenceEquals(handler, current) == false));
            }
        }
        
        /// <summary>
        /// Reads straight from the view model. LoadExportSettings sets it true only once a real
        /// ModelItem is selected.
        /// </summary>
        public bool NextEnabled {
            get {
                bool enabled = this.GetViewModel().NextEnabled;
                return enabled;
            }
        }
        
        /// <summary>
        /// Clears the site list and disables it before reloading. The Dispatcher is passed as the
        /// work item's state so LoadSites can read the Revit document back on the UI thread.
        /// </summary>
        public void ResetSelection() {
            this.GetViewModel().Sites = new System.Collections.Generic.List<object>();
            this.GetViewModel().SitesEnabled = false;
            this.GetViewModel().NewUploadVisibility = Resources2.ResolveString(-1736877868);
            // LoadSites runs on a pool thread and publishes its results through the view model's
            // change-notifying setters.
            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(this.GetViewModel().LoadSites), this.Dispatcher);
        }
        
        /// <summary>
        /// Requires a Site, a Building and a ModelItem to be selected. If a selection is null, one
        /// of the property reads below throws NullReferenceException. If it is one of the message
        /// placeholder entries, the cast throws InvalidCastException.
        /// </summary>
        public void UploadSelectedModel() {
            if ((this.uploadRequested != null)) {
                int siteId = ((Site)(this.GetViewModel().SelectedSite)).Id;
                string templateName = ((Site)(this.GetViewModel().SelectedSite)).TemplateName;
                int templateId = ((Site)(this.GetViewModel().SelectedSite)).TemplateId;
                int buildingOrdinal = ((Building)(this.GetViewModel().SelectedBuilding)).GetOrdinal();
                int buildingLevel = ((Building)(this.GetViewModel().SelectedBuilding)).GetLevel();
                UploadViewModel.ModelItem item = ((UploadViewModel.ModelItem)(this.GetViewModel().SelectedModelItem));
                // The new-model entry has no model, so it uploads with model id 0, and its source
                // project id below stays null.
                int modelId = ((item.model != null) ? item.model.GetId() : 0);
                string sourceProjectId = ((((item.model != null) 
                            && (item.model.GetSource() != null)) 
                            ? item.model.GetSource().GetSourceId() : null));
                // Blocks uploading onto a model whose recorded source project differs from the
                // open document's project id. Models with no recorded source pass this check.
                if (((sourceProjectId != null) 
                            && (sourceProjectId != this.GetViewModel().ProjectUniqueId))) {
                    System.Windows.MessageBox.Show(Resources2.ResolveString(-1736878038));
                    return;
                }
                UploadService service = (this.GetViewModel().Options.CreateCredentials());
                FileFilter filter = new FileFilter();
                // A null conflict result means the check could not be made. The user sees a
                // message and nothing in Options is changed.
                UploadResult result = service.CheckConflicts(siteId, buildingOrdinal, modelId, this.GetViewModel().ProjectUniqueId, this.GetViewModel().ProjectPath);
                if ((result == null)) {
                    System.Windows.MessageBox.Show(Resources2.ResolveString(-1736882256));
                    return;
                }
                // A key that is empty or only whitespace is treated as absent. For example, "  "
                // becomes null, and a fresh GUID string is then used as the upload key.
                string modelKey = result.GetModelKey();
                if (((modelKey != null) 
                            && (modelKey.Trim() == string.Empty))) {
                    modelKey = null;
                }
                // uploadKey always has a value from here on, while modelKey stays null for a model
                // the server has no key for. Both are stored later: uploadKey in ModelName and
                // modelKey in ServerUrl.
                string uploadKey = modelKey;
                if ((modelKey == null)) {
                    uploadKey = System.Guid.NewGuid().ToString();
                }
                bool hasMatch = false;
                // These UTF-8 key bytes are what MapUniqueId combines with element unique ids,
                // both in this method and in FileFilter.MatchesElement. They must match the key
                // the server used for its stored ids.
                filter.keyBytes = System.Text.Encoding.UTF8.GetBytes(uploadKey);
                ModelSet projectData = service.GetProjectData(buildingOrdinal, modelId);
                string viewId = null;
                // The null-conditional chain covers a missing project, source or view id. When a
                // view id exists, it is both reduced to a view id for matching and parsed into the
                // job's options.
                if ((projectData.GetProject()?.GetSource()?.GetViewId() != null)) {
                    viewId = UniqueIdHelper.ExtractViewId(((string)(projectData.GetProject().GetSource().GetViewId())));
                    this.GetOptions().ParseXmlResponse(((string)(projectData.GetProject().GetSource().GetViewId())));
                }
                bool hasModelFiles;
                // True when the server holds any source or output files for this model. Unlike
                // GetReferences, these two lists are not checked for null before Any.
                hasModelFiles = (System.Linq.Enumerable.Any(projectData.GetSourceFiles()) 
                            || System.Linq.Enumerable.Any(projectData.GetOutputFiles()));
                bool hasLinkedFiles;
                hasLinkedFiles = (hasModelFiles 
                            || ((projectData.GetReferences() != null) 
                            && System.Linq.Enumerable.Any(projectData.GetReferences())));
                // With nothing linked on the server, the upload is accepted at once. Otherwise the
                // open document must match in one of three stages, each tried only if the earlier
                // ones failed: the stored view id against the document's views, then file ids
                // against all views, then reference keys against spatial elements.
                if (hasLinkedFiles) {
                    if ((string.IsNullOrWhiteSpace(viewId) == false)) {
                        System.Collections.Generic.IEnumerable<Autodesk.Revit.DB.View> views;
                        views = RevitHelper.GetViews(this.GetOptions().GetDocument());
                        foreach (Autodesk.Revit.DB.View view in views) {
                            // Each view id is compared both after mapping with the key bytes and
                            // in raw form, so a stored id in either form counts as a match.
                            if (((RevitHelper.MapUniqueId(view.UniqueId, filter.keyBytes) == viewId) 
                                        || (view.UniqueId == viewId))) {
                                hasMatch = true;
                                break;
                            }
                        }
                    }
                    if ((hasMatch == false)) {
                        if (hasModelFiles) {
                            string[] fileNames;
                            // Reads the source id of every source and output file. The selector
                            // delegate is created once, through the ??= style assignment, and
                            // cached in a static field for later calls.
                            fileNames = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Concat(projectData.GetSourceFiles(), projectData.GetOutputFiles()), (DelegateCache.ElementNameSelector ?? (DelegateCache.ElementNameSelector = new System.Func<CalbedexModel, string>(DelegateCache.Instance.GetName)))));
                            System.Collections.Generic.IEnumerable<Autodesk.Revit.DB.View> allViews;
                            allViews = RevitHelper.GetAllViews(this.GetOptions().GetDocument(), true, true);
                            foreach (Autodesk.Revit.DB.View view in allViews) {
                                string mappedId;
                                mappedId = RevitHelper.MapUniqueId(view.UniqueId, filter.keyBytes);
                                // A view matches if its mapped or raw unique id equals any of
                                // those source ids, and the first match ends the scan.
                                if ((System.Linq.Enumerable.Contains(fileNames, mappedId) 
                                            || System.Linq.Enumerable.Contains(fileNames, view.UniqueId))) {
                                    hasMatch = true;
                                    break;
                                }
                            }
                        }
                        else {
                            // Assigned only in this branch, so referenceKeys is set before
                            // MatchesElement runs. Select is lazy, so the reference list is
                            // re-enumerated for every element tested.
                            filter.referenceKeys = System.Linq.Enumerable.Select(projectData.GetReferences(), new System.Func<ProjectItem, string>((ProjectItem reference) => reference.GetKey()));
                            // Scans the document's SpatialElement instances and stops at the first
                            // one whose mapped or raw unique id is among the reference keys.
                            hasMatch = System.Linq.Enumerable.Any(new Autodesk.Revit.DB.FilteredElementCollector(this.GetOptions().GetDocument()).OfClass(typeof(Autodesk.Revit.DB.SpatialElement)), new System.Func<Autodesk.Revit.DB.Element, bool>(filter.MatchesElement));
                        }
                    }
                }
                else {
                    hasMatch = true;
                }
                // A failed match aborts with a message before the job is touched.
                if ((hasMatch == false)) {
                    System.Windows.MessageBox.Show(Resources2.ResolveString(-1736882194));
                    return;
                }
                // Only a result that asks for confirmation shows the Yes/No box. Answering No
                // aborts before the job is touched.
                if ((result.RequiresConfirmation() 
                            && (System.Windows.MessageBox.Show(result.GetConfirmationMessage(), result.Title, System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.No))) {
                    return;
                }
                // The selection is written into the job in this fixed pairing: siteId to
                // RetryCount, templateName to Template, templateId to TimeoutSeconds, building
                // ordinal to FileCount, building level to UploadedCount, modelId to FailedCount,
                // modelKey to ServerUrl, sourceProjectId to ProjectName and the model name to
                // Revision.
                this.GetOptions().RetryCount = siteId;
                this.GetOptions().Template = templateName;
                this.GetOptions().TimeoutSeconds = templateId;
                this.GetOptions().FileCount = buildingOrdinal;
                this.GetOptions().UploadedCount = buildingLevel;
                this.GetOptions().FailedCount = modelId;
                this.GetOptions().ServerUrl = modelKey;
                this.GetOptions().ProjectName = sourceProjectId;
                this.GetOptions().Revision = item.ModelName;
                // The item's surroundings flag is copied into IsPublished. When it is true, the
                // dirty, refresh and auto-save flags are set to fixed values and both change lists
                // are replaced with new empty lists.
                this.GetOptions().IsPublished = item.surroundings;
                if (this.GetOptions().IsPublished) {
                    this.GetOptions().IsDirty = true;
                    this.GetOptions().ShouldRefresh = false;
                    this.GetOptions().AutoSave = false;
                    this.GetOptions().PendingChanges = new System.Collections.Generic.List<ModelUploadJob.ChangeRecord>();
                    this.GetOptions().Changes = new System.Collections.Generic.List<ModelUploadJob.ChangeRecord>();
                }
                // For a job that is not IsValid, and only when a current user exists, the template
                // is loaded first. Any exception there shows a message and aborts the upload.
                if (((RevitBridge.CurrentUser != null) 
                            && (this.GetOptions().IsValid == false))) {
                    try {
                        RevitBridge.CurrentUser.LoadTemplate(templateId);
                    }
                    catch (System.Exception) {
                        System.Windows.MessageBox.Show(Resources2.ResolveString(-1736882551));
                        return;
                    }
                }
                string userIdentifier;
                userIdentifier = RevitBridge.GetUserIdentifier();
                // The IsValid branch repeats LoadBuildings' template handling: template ids 1344
                // and 1345 get a fixed resource name instead of the site's. Discipline is then
                // derived from TimeoutSeconds, which holds templateId since the assignments above.
                if (this.GetOptions().IsValid) {
                    if (((templateId == 1344) 
                                || (templateId == 1345))) {
                        this.GetOptions().Template = Resources2.ResolveString(-1736877673);
                    }
                    this.GetOptions().Discipline = this.GetOptions().CreateRequestInfo().GetDiscipline(this.GetOptions().TimeoutSeconds);
                }
                else {
                    // Otherwise, CAD settings are fetched only when a user identifier exists. With
                    // an empty identifier this step is skipped and the upload still goes ahead.
                    if ((string.IsNullOrWhiteSpace(userIdentifier) == false)) {
                        try {
                            BoxUploader uploader = new BoxUploader(this.GetOptions().ProjectId, (StatusIdentifier)0L, userIdentifier, Calbedex.Plugins.Core.RPC.CADProgramEnum.Revit);
                            this.GetOptions().CadSettings = uploader.GetSettings(templateId, modelId);
                        }
                        catch (BoxUploader.UploadFailedException failed) {
                            System.Windows.MessageBox.Show(failed.Message);
                            return;
                        }
                        catch (BoxUploader.UploadAccessException) {
                            System.Windows.MessageBox.Show(Resources2.ResolveString(-1736840057));
                            return;
                        }
                        catch (System.Exception) {
                            System.Windows.MessageBox.Show(Resources2.ResolveString(-1736882256));
                            return;
                        }
                    }
                }
                // ModelName is set last, just before the handlers run, so they see the final key.
                // It is either the server's model key or the fresh GUID.
                this.GetOptions().ModelName = uploadKey;
                this.uploadRequested();
            }
        }
        
        /// <summary>
        /// Casts DataContext. The result is null in design mode, and the cast throws if something
        /// else has been placed in DataContext.
        /// </summary>
        public UploadViewModel GetViewModel() {
            UploadViewModel viewModel = ((UploadViewModel)(this.DataContext));
            return viewModel;
        }
        
        /// <summary>
        /// Replaces the binding source. The NextEnabled forwarding was attached to the
        /// constructor's view model only, so a model set here does not forward to
        /// NextEnabledChanged by itself.
        /// </summary>
        public void SetViewModel(UploadViewModel viewModel) {
            this.DataContext = viewModel;
        }
        
        /// <summary>
        /// Everything below the site level is cleared and disabled, and Next is switched off,
        /// before buildings are reloaded. The Dispatcher goes along as state because LoadBuildings
        /// shows its warnings and reads results on the UI thread.
        /// </summary>
        private void OnSiteSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            this.GetViewModel().Buildings = new System.Collections.Generic.List<object>();
            this.GetViewModel().FmBuildingInfos = new System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.FmBuildingInfo>();
            this.GetViewModel().BuildingsEnabled = false;
            this.GetViewModel().BuildingModels = new System.Collections.Generic.List<object>();
            this.GetViewModel().BuildingModelsEnabled = false;
            this.GetViewModel().NextEnabled = false;
            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(this.GetViewModel().LoadBuildings), this.Dispatcher);
        }
        
        /// <summary>
        /// Only the model level is cleared here. LoadBuildingModels is queued without state because
        /// it never touches the UI thread.
        /// </summary>
        private void OnBuildingSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            this.GetViewModel().BuildingModels = new System.Collections.Generic.List<object>();
            this.GetViewModel().BuildingModelsEnabled = false;
            this.GetViewModel().NextEnabled = false;
            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(this.GetViewModel().LoadBuildingModels));
        }
        
        /// <summary>
        /// Does nothing when the FM selection is cleared to null.
        /// </summary>
        private void OnFmBuildingSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            if ((this.GetViewModel().SelectedFmBuilding != null)) {
                // An FM building with no base id is not yet linked. It is linked by master id, and
                // the building list is reloaded synchronously on this thread before the match
                // below.
                if ((this.GetViewModel().SelectedFmBuilding.BimBuildingBaseId.HasValue == false)) {
                    this.GetOptions().CreateRequestInfo().LinkBuilding(this.GetViewModel().SelectedFmBuilding.MasterId);
                    this.GetViewModel().LoadBuildings(this.Dispatcher);
                }
                // Where drops the placeholder messages. FirstOrDefault then picks the first
                // Building whose level equals the chosen FM building's base id, or null if there
                // is none.
                this.GetViewModel().SelectedBuilding = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Where(this.GetViewModel().Buildings, (x) => (x is Building)), new System.Func<object, bool>(this.MatchesSelectedFmBuilding));
                // Called directly with null arguments to clear and reload the models for the
                // building just selected.
                this.OnBuildingSelectionChanged(null, null);
            }
        }
        
        private void OnModelSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            // Pure deselections add no items, so they do not trigger a reload.
            if ((e.AddedItems.Count > 0)) {
                System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(this.GetViewModel().LoadExportSettings));
            }
        }
        
        private void OnUseNewUploadClick(object sender, System.Windows.RoutedEventArgs e) {
            // Builds the lambda c => c.UseNewUpload as an expression tree, so SetProperty receives
            // the property to change, which is set to true.
            System.Linq.Expressions.ParameterExpression configParameter = System.Linq.Expressions.Expression.Parameter(typeof(Calbedex.Plugins.Core.Config.UserConfig), Resources2.ResolveString(-1736889760));
            Calbedex.Plugins.Core.Config.UserConfig.SetProperty(System.Linq.Expressions.Expression.Lambda<System.Func<Calbedex.Plugins.Core.Config.UserConfig, bool>>(System.Linq.Expressions.Expression.Property(configParameter, typeof(Calbedex.Plugins.Core.Config.UserConfig).GetMethod("get_UseNewUpload", new System.Type[0] )), new System.Linq.Expressions.ParameterExpression[] {
                        configParameter}), true);
            // Completed is raised only after the setting is stored.
            if ((this.Completed != null)) {
                this.Completed();
            }
        }
        
        private void OnHelpLinkClick(object sender, System.Windows.RoutedEventArgs e) {
            // UseShellExecute lets the operating system open the resolved resource target with its
            // default handler.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Resources2.ResolveString(-1736878250)) { UseShellExecute = true});
        }
        
        private void OnChooseFmBuildingClick(object sender, System.Windows.RoutedEventArgs e) {
            // The handler object carries the picker window and this panel so its predicate methods
            // can reach the chosen building and the current selection.
            SiteSelectionHandler handler = new SiteSelectionHandler();
            handler.panel = this;
            handler.fmInfo = new BuildingPickerWindow(this.GetViewModel().FmBuildingInfos);
            // ShowDialog blocks until the picker closes. The two null arguments pass no position.
            ServiceLocator.GetInstance().ShowDialog(handler.fmInfo, default(System.Nullable<int>), default(System.Nullable<int>));
            if ((handler.fmInfo.ChosenBuilding != null)) {
                // As in OnFmBuildingSelectionChanged, an unlinked choice is linked and the
                // building list is reloaded before any matching.
                if ((handler.fmInfo.ChosenBuilding.BimBuildingBaseId.HasValue == false)) {
                    this.GetOptions().CreateRequestInfo().LinkBuilding(handler.fmInfo.ChosenBuilding.MasterId);
                    this.GetViewModel().LoadBuildings(this.Dispatcher);
                }
                // The FM entry is looked up again by master id in the current list, because
                // LoadBuildings may just have replaced FmBuildingInfos. The building is then
                // matched by level against that entry's base id.
                this.GetViewModel().SelectedFmBuilding = System.Linq.Enumerable.FirstOrDefault(this.GetViewModel().FmBuildingInfos, new System.Func<Calbedex.Plugins.Core.RPC.FmBuildingInfo, bool>(handler.MatchesMasterId));
                this.GetViewModel().SelectedBuilding = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Where(this.GetViewModel().Buildings, (x) => (x is Building)), new System.Func<object, bool>(handler.MatchesBuildingBaseId));
            }
        }
        
        private void OnModelOptionsClick(object sender, System.Windows.RoutedEventArgs e) {
            // Walks up the visual tree to the nearest Window so the options dialog gets an owner.
            // If the control is not inside a Window, parent ends as null and the dialog is created
            // without an owner.
            System.Windows.DependencyObject parent = this;
            while (((parent != null) 
                        && (parent is System.Windows.Window == false))) {
                parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
            }
            System.Nullable<int> buildingOrdinal = ((Building)(this.GetViewModel().SelectedBuilding)).GetOrdinal();
            UploadViewModel.ModelItem selectedItem = this.GetViewModel().SelectedModelItem as UploadViewModel.ModelItem;
            bool hasSourceFiles = false;
            ExportOptionsWindow optionsWindow;
            if (((selectedItem != null) 
                        && buildingOrdinal.HasValue)) {
                try {
                    // Any failure counts as having no source files, including the new-model entry
                    // whose model is null. The empty catch leaves hasSourceFiles false.
                    hasSourceFiles = (this.GetOptions().CreateCredentials().GetProjectData(buildingOrdinal.Value, new System.Nullable<int>(selectedItem.model.GetId())).GetSourceFiles().Count > 0);
                }
                catch {
                }
                optionsWindow = new ExportOptionsWindow(parent as System.Windows.Window, selectedItem.ModelName, selectedItem.surroundings, hasSourceFiles);
            }
            else {
                // With no model selected, the dialog starts with an empty name and surroundings
                // off.
                optionsWindow = new ExportOptionsWindow(parent as System.Windows.Window, string.Empty, false, hasSourceFiles);
            }
            ServiceLocator.GetInstance().ShowDialog(optionsWindow, default(System.Nullable<int>), default(System.Nullable<int>));
            if ((selectedItem != null)) {
                // Edits are applied only when the dialog returns true. NormalizeFileName is called
                // with reset so the old name suffix is cut off before the new one is appended.
                if ((optionsWindow.DialogResult == true)) {
                    selectedItem.ModelName = optionsWindow.ModelName;
                    selectedItem.surroundings = optionsWindow.Surroundings;
                    UploadViewModel.NormalizeFileName(selectedItem, true);
                }
            }
            else {
                // Without a selected model item, the building's model list is reloaded instead.
                this.OnBuildingSelectionChanged(this, null);
            }
        }
        
        /// <summary>
        /// Compares the item's level with the selected FM building's base id using lifted nullable
        /// equality. Two nulls compare equal, and a non-Building item gives a null level.
        /// </summary>
        private bool MatchesSelectedFmBuilding(object item) {
            System.Nullable<int> level = ((item as Building)?.GetLevel());
            System.Nullable<int> baseId;
            if ((this.GetViewModel().SelectedFmBuilding != null)) {
                baseId = this.GetViewModel().SelectedFmBuilding.BimBuildingBaseId;
            }
            else {
                baseId = null;
            }
            return (level == baseId);
        }
        
        /// <summary>
        /// Holds the key bytes and reference keys so MatchesElement can be passed to Any as a plain
        /// predicate. keyBytes is set at once in UploadSelectedModel, and referenceKeys only in the
        /// reference stage.
        /// </summary>
        private sealed class FileFilter {
            
            public byte[] keyBytes;
            
            public System.Collections.Generic.IEnumerable<string> referenceKeys;
            
            /// <summary>
            /// True when the element's unique id, mapped with the key bytes or taken raw, is among
            /// the reference keys.
            /// </summary>
            internal bool MatchesElement(Autodesk.Revit.DB.Element element) {
                return (System.Linq.Enumerable.Contains(this.referenceKeys, RevitHelper.MapUniqueId(element.UniqueId, this.keyBytes)) 
                            || System.Linq.Enumerable.Contains(this.referenceKeys, element.UniqueId));
            }
        }
        
        /// <summary>
        /// Binding source for the page. Each setter raises PropertyChanged only when the value
        /// actually changes, using names taken from resource strings. Lists compare by reference,
        /// so mutating a list in place raises nothing, while assigning a new list always does.
        /// </summary>
        public class UploadViewModel : System.ComponentModel.INotifyPropertyChanged {
            
            private ModelUploadJob options;
            
            /// <summary>
            /// Filled by LoadSites on the UI thread and null until then. LoadBuildings,
            /// LoadExportSettings and the conflict check all send them to the server.
            /// </summary>
            public string ProjectUniqueId;
            
            public string ProjectPath;
            
            /// <summary>
            /// One list of sites per account, in the order GetAccounts returned the accounts. A
            /// group's index is the account index passed to SelectAccount in LoadBuildings.
            /// </summary>
            public System.Collections.Generic.List<System.Collections.Generic.List<Site>> buildingGroups;
            
            private System.Collections.Generic.List<object> sites;
            
            private object selectedSite;
            
            private System.Collections.Generic.List<object> buildings;
            
            private object selectedBuilding;
            
            private System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.FmBuildingInfo> fmBuildingInfos;
            
            private Calbedex.Plugins.Core.RPC.FmBuildingInfo selectedFmBuilding;
            
            private System.Collections.Generic.List<object> buildingModels;
            
            private object selectedModelItem;
            
            private bool sitesEnabled;
            
            private bool buildingsEnabled;
            
            private bool buildingModelsEnabled;
            
            private bool nextEnabled;

            private string accountRestrictions;

            private string message;

            private string newUploadVisibility;

            private System.EventHandler nextEnabledChanged;

            /// <summary>
            /// Makes sure ExportChecker shows the deprecation prompt at most once for this view
            /// model.
            /// </summary>
            public bool UpdateNoticeShown;
            
            private ExportSettingsInfo exportSettings;
            
            private System.ComponentModel.PropertyChangedEventHandler propertyChanged;
            
            /// <summary>
            /// AsyncOperationManager captures the SynchronizationContext current when the model is
            /// constructed. Here that is the UI thread, in the panel constructor, so Post later
            /// runs on that thread.
            /// </summary>
            private System.ComponentModel.AsyncOperation asyncOperation = System.ComponentModel.AsyncOperationManager.CreateOperation(null);
            
            /// <summary>
            /// The three item lists start empty. fmBuildingInfos stays null until LoadBuildings
            /// fills it for IsValid jobs.
            /// </summary>
            public UploadViewModel() {
                this.sites = new System.Collections.Generic.List<object>();
                this.buildings = new System.Collections.Generic.List<object>();
                this.buildingModels = new System.Collections.Generic.List<object>();
            }
            
            public ModelUploadJob Options {
                get {
                    ModelUploadJob current = this.options;
                    return current;
                }
                set {
                    this.options = value;
                }
            }

            /// <summary>
            /// Lock-free add with the same compare-and-retry loop as the panel's events. The panel
            /// calls this from its constructor to forward the event.
            /// </summary>
            public void AddNextEnabledHandler(System.EventHandler handler) {
                System.EventHandler current;
                System.EventHandler existing = this.nextEnabledChanged;
                do {
                    current = existing;
                    System.EventHandler combined = ((System.EventHandler)(System.Delegate.Combine(current, handler)));
                    existing = System.Threading.Interlocked.CompareExchange(ref this.nextEnabledChanged, combined, current);
                }
                while ((ReferenceEquals(existing, current) == false));
            }
            
            /// <summary>
            /// Lock-free counterpart of AddNextEnabledHandler, using Delegate.Remove.
            /// </summary>
            public void RemoveNextEnabledHandler(System.EventHandler handler) {
                System.EventHandler current;
                System.EventHandler existing = this.nextEnabledChanged;
                do {
                    current = existing;
                    System.EventHandler remaining = ((System.EventHandler)(System.Delegate.Remove(current, handler)));
                    existing = System.Threading.Interlocked.CompareExchange(ref this.nextEnabledChanged, remaining, current);
                }
                while ((ReferenceEquals(existing, current) == false));
            }
            
            public System.Collections.Generic.List<object> Sites {
                get {
                    System.Collections.Generic.List<object> value = this.sites;
                    return value;
                }
                set {
                    if ((object.ReferenceEquals(this.sites, value) != true)) {
                        this.sites = value;
                        this.OnPropertyChanged(Resources2.ResolveString(-1736876964));
                    }
                }
            }
            
            public string AccountRestrictions {
                get {
                    string value = this.accountRestrictions;
                    return value;
                }
                set {
                    // Strings compare by value, so assigning an equal text raises nothing.
                    if ((this.accountRestrictions != value)) {
                        this.accountRestrictions = value;
                        this.OnPropertyChanged(Resources2.ResolveString(-1736876976));
                    }
                }
            }
            
            public System.Collections.Generic.List<object> Buildings {
                get {
                    System.Collections.Generic.List<object> value = this.buildings;
                    return value;
                }
                set {
                    if ((object.ReferenceEquals(this.buildings, value) != true)) {
                        this.buildings = value;
                        this.OnPropertyChanged(Resources2.ResolveString(-1736877126));
                    }
                }
            }
            
            public System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.FmBuildingInfo> FmBuildingInfos {
                get {
                    System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.FmBuildingInfo> value = this.fmBuildingInfos;
                    return value;
                }
                set {
                    if ((object.ReferenceEquals(this.fmBuildingInfos, value) != true)) {
                        this.fmBuildingInfos = value;
                        this.OnPropertyChanged(Resources2.ResolveString(-1736877174));
                    }
                }
            }
            
            public System.Collections.Generic.List<object> BuildingModels {
                get {
                    System.Collections.Generic.List<object> value = this.buildingModels;
                    return value;
                }
                set {
                    if ((object.ReferenceEquals(this.buildingModels, value) != true)) {
                        this.buildingModels = value;
                        this.OnPropertyChanged(Resources2.ResolveString(-1736877168));
                    }
                }
            }
            
            public bool SitesEnabled {
                get {
                    bool value = this.sitesEnabled;
                    return value;
                }
                set {
                    if ((this.sitesEnabled != value)) {
                        this.sitesEnabled = value;
                        this.OnPropertyChanged(Resources2.ResolveString(-1736877059));
                    }
                }
            }
            
            public bool BuildingsEnabled {
                get {
                    bool value = this.buildingsEnabled;
                    return value;
                }
                set {
                    if ((this.buildingsEnabled != value)) {
                        this.buildingsEnabled = value;
                        this.OnPropertyChanged(Resources2.ResolveString(-1736877112));
                    }
                }
            }
            
            public bool BuildingModelsEnabled {
                get {
                    bool value = this.buildingModelsEnabled;
                    return value;
                }
                set {
                    if ((this.buildingModelsEnabled != value)) {
                        this.buildingModelsEnabled = value;
                        this.OnPropertyChanged(Resources2.ResolveString(-1736877097));
                        // Two names are announced because more than one bound property depends on
                        // this flag.
                        this.OnPropertyChanged(Resources2.ResolveString(-1736877253));
                    }
                }
            }
            
            /// <summary>
            /// Has no backing field of its own. It reads and writes Options.IsValid, so Options
            /// must be set before it is used. The empty if branch means an unchanged value raises
            /// nothing.
            /// </summary>
            public bool IsRevitFM {
                get {
                    bool value = this.Options.IsValid;
                    return value;
                }
                set {
                    if ((this.Options.IsValid == value)) {
                    }
                    else {
                        this.Options.IsValid = value;
                        this.OnPropertyChanged(Resources2.ResolveString(-1736877283));
                    }
                }
            }
            
            public ExportSettingsInfo ExportSettings {
                get {
                    ExportSettingsInfo value = this.exportSettings;
                    return value;
                }
                set {
                    if ((object.ReferenceEquals(this.exportSettings, value) != true)) {
                        this.exportSettings = value;
                        this.OnPropertyChanged(Resources2.ResolveString(-1736877203));
                    }
                }
            }
            
            /// <summary>
            /// Besides the two property notifications, this posts RaiseNextEnabledChanged to the
            /// captured context. The NextEnabledChanged event therefore reaches the panel on the UI
            /// thread even though LoadExportSettings sets the value from a pool thread.
            /// </summary>
            public bool NextEnabled {
                get {
                    bool value = this.nextEnabled;
                    return value;
                }
                set {
                    if ((this.nextEnabled != value)) {
                        this.nextEnabled = value;
                        this.OnPropertyChanged(Resources2.ResolveString(-1736877190));
                        this.OnPropertyChanged(Resources2.ResolveString(-1736879287));
                        this.asyncOperation.Post(new System.Threading.SendOrPostCallback(this.RaiseNextEnabledChanged), null);
                    }
                }
            }
            
            public object SelectedSite {
                get {
                    object value = this.selectedSite;
                    return value;
                }
                set {
                    // object != compares references, so an equal but distinct Site instance counts
                    // as a change.
                    if ((this.selectedSite != value)) {
                        this.selectedSite = value;
                        this.OnPropertyChanged(Resources2.ResolveString(-1736877234));
                    }
                }
            }
            
            public object SelectedBuilding {
                get {
                    object value = this.selectedBuilding;
                    return value;
                }
                set {
                    if ((this.selectedBuilding != value)) {
                        this.selectedBuilding = value;
                        this.OnPropertyChanged(Resources2.ResolveString(-1736877223));
                    }
                }
            }
            
            public Calbedex.Plugins.Core.RPC.FmBuildingInfo SelectedFmBuilding {
                get {
                    Calbedex.Plugins.Core.RPC.FmBuildingInfo value = this.selectedFmBuilding;
                    return value;
                }
                set {
                    // ReferenceEquals decides whether anything changed. Assigning the same
                    // instance again raises nothing.
                    if ((object.ReferenceEquals(this.selectedFmBuilding, value))) {
                    }
                    else {
                        this.selectedFmBuilding = value;
                        this.OnPropertyChanged(Resources2.ResolveString(-1736877408));
                    }
                }
            }
            
            public object SelectedModelItem {
                get {
                    object value = this.selectedModelItem;
                    return value;
                }
                set {
                    // Two notifications are raised because more than one bound property depends on
                    // the selected model.
                    if ((this.selectedModelItem != value)) {
                        this.selectedModelItem = value;
                        this.OnPropertyChanged(Resources2.ResolveString(-1736877431));
                        this.OnPropertyChanged(Resources2.ResolveString(-1736877423));
                    }
                }
            }
            
            public string Message {
                get {
                    string value = this.message;
                    return value;
                }
                set {
                    if ((this.message != value)) {
                        this.message = value;
                        this.OnPropertyChanged(Resources2.ResolveString(-1736877341));
                    }
                }
            }
            
            public string NewUploadVisibility {
                get {
                    string value = this.newUploadVisibility;
                    return value;
                }
                set {
                    if ((this.newUploadVisibility != value)) {
                        this.newUploadVisibility = value;
                        this.OnPropertyChanged(Resources2.ResolveString(-1736877327));
                    }
                }
            }
            
            /// <summary>
            /// Raises on whatever thread called the setter, which for the loaders is a pool thread.
            /// </summary>
            protected void OnPropertyChanged(string propertyName) {
                if ((this.propertyChanged != null)) {
                    this.propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                }
            }
            
            /// <summary>
            /// Same lock-free compare-and-retry pattern as the other events, applied to
            /// PropertyChanged.
            /// </summary>
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
                add {
                    System.ComponentModel.PropertyChangedEventHandler current;
                    System.ComponentModel.PropertyChangedEventHandler handler = this.propertyChanged;
                    do {
                        current = handler;
                        System.ComponentModel.PropertyChangedEventHandler combined = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Combine(current, value)));
                        handler = System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, combined, current);
                    }
                    while ((ReferenceEquals(handler, current) == false));
                }
                remove {
                    System.ComponentModel.PropertyChangedEventHandler current;
                    System.ComponentModel.PropertyChangedEventHandler handler = this.propertyChanged;
                    do {
                        current = handler;
                        System.ComponentModel.PropertyChangedEventHandler remaining = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Remove(current, value)));
                        handler = System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, remaining, current);
                    }
                    while ((ReferenceEquals(handler, current) == false));
                }
            }
            
            /// <summary>
            /// The state argument must be a Dispatcher. Invoke runs the document reads
            /// synchronously on the UI thread, so ProjectUniqueId and ProjectPath are set before
            /// any server call below uses them.
            /// </summary>
            internal void LoadSites(object dispatcher) {
                ((System.Windows.Threading.Dispatcher)(dispatcher)).Invoke(new System.Windows.Forms.MethodInvoker(delegate () {
                            this.ProjectUniqueId = Options.GetDocument().ProjectInformation.UniqueId.ToString();
                            this.ProjectPath = RevitBridge.GetModelFileName(Options.GetDocument());
                        }), new object[0]);
                System.Collections.Generic.List<UploadService> services = new System.Collections.Generic.List<UploadService>();
                // One service is created per account, and the order of services matches the order
                // of buildingGroups.
                foreach (Document2 account in Options.Context.GetAccounts()) {
                    services.Add(new UploadService(Options.ProjectId, account.Url, default(System.Nullable<System.TimeSpan>)));
                }
                this.buildingGroups = new System.Collections.Generic.List<System.Collections.Generic.List<Site>>();
                System.Collections.Generic.List<object> siteItems = new System.Collections.Generic.List<object>();
                try {
                    foreach (UploadService service in services) {
                        this.buildingGroups.Add(service.GetSites());
                    }
                    System.Collections.Generic.List<Site> allSites = System.Linq.Enumerable.ToList(System.Linq.Enumerable.SelectMany(this.buildingGroups, (group => group)));
                    // More than one site puts a prompt entry first, and no sites puts a no-sites
                    // message first. A single site adds no placeholder, so it sits at index 0 and
                    // becomes the default. For example, three sites give [prompt, s1, s2, s3] with
                    // the prompt selected by default.
                    if ((allSites.Count > 1)) {
                        siteItems.Add(new Message<string>(Resources2.ResolveString(-1736877349)));
                    }
                    else {
                        if ((allSites.Count == 0)) {
                            siteItems.Add(new Message<string>(Resources2.ResolveString(-1736877529)));
                        }
                    }
                    siteItems.AddRange(allSites);
                }
                catch (System.Exception) {
                    // On any failure the list ends with the error message. buildingGroups keeps
                    // whatever groups loaded before the failure.
                    siteItems.Add(new Message<string>(Resources2.ResolveString(-1736877539)));
                }
                // siteItems always has at least one entry here, because each branch above adds
                // either a message or the single site.
                object selected = siteItems[0];
                int index = 0;
                bool found = false;
                // Walks services in step with their groups. It asks only services whose group
                // loaded, and stops asking once a site is found. Each asked service overwrites
                // ExportSettings, so the last one queried wins. A non-zero code selects the site
                // with that Id, but only within that account's own group.
                foreach (UploadService service in services) {
                    if (((index < System.Linq.Enumerable.Count(this.buildingGroups)) 
                                && (found == false))) {
                        ExportSettingsInfo settings = null;
                        try {
                            settings = service.GetExportSettings(0, this.ProjectUniqueId, this.ProjectPath, 0);
                        }
                        catch {
                        }
                        this.ExportSettings = settings;
                        if (((settings != null) 
                                    && (settings.GetCode() != 0))) {
                            foreach (object candidate in siteItems) {
                                Site site = candidate as Site;
                                if (((site != null) 
                                            && (site.Id == settings.GetCode()) 
                                            && this.buildingGroups[index].Contains(site))) {
                                    selected = site;
                                    found = true;
                                    break;
                                }
                            }
                        }
                    }
                    index = (index + 1);
                }
                // Prefixes each site's name with its distinct application descriptions, joined by
                // a separator and passed through three text replacements. Site.Name is changed in
                // place on the objects that will be shown.
                foreach (object candidate in siteItems) {
                    Site site = (candidate as Site);
                    if ((site != null)) {
                        System.Text.StringBuilder prefix = new System.Text.StringBuilder();
                        foreach (string typeName in System.Linq.Enumerable.Distinct(System.Linq.Enumerable.Select(site.Applications, ((SiteType type) => EnumHelper.GetDescription(type))))) {
                            if ((prefix.Length > 0)) {
                                prefix.Append(Resources2.ResolveString(-1736837719));
                            }
                            string label = typeName.ToString().Replace(Resources2.ResolveString(-1736877469), Resources2.ResolveString(-1736877455)).Replace(Resources2.ResolveString(-1736877501), Resources2.ResolveString(-1736877487)).Replace(Resources2.ResolveString(-1736877635), Resources2.ResolveString(-1736877688));
                            prefix.Append(label);
                        }
                        if ((prefix.Length > 0)) {
                            site.Name = (prefix.ToString() + (Resources2.ResolveString(-1736861986) + site.Name));
                        }
                    }
                }
                // The selection is set before the list, and SitesEnabled is set last, after any
                // notes are shown.
                this.SelectedSite = selected;
                this.Sites = siteItems;
                if (((this.ExportSettings != null) 
                            && (this.SelectedSite is Site))) {
                    this.AccountRestrictions = this.ExportSettings.GetNotes();
                }
                this.SitesEnabled = true;
            }
            
            /// <summary>
            /// A placeholder selection clears the notes and returns, leaving buildings empty and
            /// disabled as OnSiteSelectionChanged left them.
            /// </summary>
            internal void LoadBuildings(object dispatcher) {
                if ((this.SelectedSite is Site) == false) {
                    this.AccountRestrictions = string.Empty;
                    return;
                }
                Site site = (((Site)(this.SelectedSite)));
                // Finds the account whose group contains the site and selects that index in both
                // the options context and the API client. The first containing group wins.
                for (int index = 0; (index < System.Linq.Enumerable.Count(this.buildingGroups)); index = (index + 1)) {
                    if (this.buildingGroups[index].Contains(site)) {
                        Options.Context.SelectAccount(index);
                        RevitBridge.ApiClient.SelectAccount(index);
                        break;
                    }
                }
                // A site with the CyvaNix application switches the job to IsValid mode and copies
                // its template. Template ids 1344 and 1345 get the same fixed resource name used
                // in UploadSelectedModel. TimeoutSeconds holds the template id, and Discipline is
                // derived from it.
                if (site.Applications.Contains(SiteType.CyvaNix)) {
                    this.IsRevitFM = true;
                    this.Options.Template = site.TemplateName;
                    if (((site.TemplateId == 1344) 
                                || (site.TemplateId == 1345))) {
                        this.Options.Template = Resources2.ResolveString(-1736877673);
                    }
                    this.Options.TimeoutSeconds = site.TemplateId;
                    this.Options.Discipline = this.Options.CreateRequestInfo().GetDiscipline(this.Options.TimeoutSeconds);
                }
                else {
                    this.IsRevitFM = false;
                }
                UploadService service = this.Options.CreateCredentials();
                // Jobs that are not private check the plugin status first. The checker's warnings
                // are shown synchronously on the UI thread, and an abort there stops loading with
                // buildings still disabled. Any exception shows a message and also stops.
                if ((this.Options.IsPrivate == false)) {
                    try {
                        ExportChecker checker = new ExportChecker();
                        checker.owner = this;
                        ProjectContext status = UploadSession.GetStatus();
                        checker.ignoreNotice = status.IsLegacyStatus();
                        checker.showDeprecated = (status.Status == PluginStatus.Deprecated);
                        checker.aborted = false;
                        ((System.Windows.Threading.Dispatcher)(dispatcher)).Invoke(new System.Windows.Forms.MethodInvoker(checker.ShowWarnings), new object[0]);
                        if (checker.aborted) {
                            return;
                        }
                    }
                    catch {
                        System.Windows.MessageBox.Show(Resources2.ResolveString(-1736877603));
                        return;
                    }
                }
                // Export settings for the site are optional. A failure leaves them null and keeps
                // the previous notes.
                ExportSettingsInfo settings = null;
                try {
                    settings = service.GetExportSettings(site.Id, this.ProjectUniqueId, this.ProjectPath, 0);
                }
                catch {
                }
                this.ExportSettings = settings;
                if (this.ExportSettings != null) {
                    this.AccountRestrictions = this.ExportSettings.GetNotes();
                }
                // A failed building request is reported as the error placeholder, not as an empty
                // list.
                Building[] siteBuildings;
                try {
                    siteBuildings = service.GetBuildings(site.Id).ToArray();
                }
                catch {
                    siteBuildings = null;
                }
                System.Collections.Generic.List<object> buildingItems = new System.Collections.Generic.List<object>();
                if ((siteBuildings == null)) {
                    buildingItems.Add(new Message<string>(Resources2.ResolveString(-1736877539)));
                }
                else {
                    // Same placeholder rule as for sites: a prompt first for several buildings, a
                    // message for none, and nothing extra for exactly one.
                    if ((siteBuildings.Length > 1)) {
                        buildingItems.Add(new Message<string>(Resources2.ResolveString(-1736877769)));
                    }
                    else {
                        if ((siteBuildings.Length == 0)) {
                            buildingItems.Add(new Message<string>(Resources2.ResolveString(-1736877793)));
                        }
                    }
                    buildingItems.AddRange(siteBuildings);
                }
                object selected = buildingItems[0];
                // A non-zero saved revision pre-selects the building whose ordinal equals it.
                // Otherwise the first entry stays selected.
                if (((settings != null) 
                            && (settings.GetRevision() != 0))) {
                    foreach (object candidate in buildingItems) {
                        Building building = (candidate as Building);
                        if ((building != null)) {
                            if ((building.GetOrdinal() == settings.GetRevision())) {
                                selected = building;
                                break;
                            }
                        }
                    }
                }
                this.SelectedBuilding = selected;
                this.Buildings = buildingItems;
                // Only IsValid jobs load FM buildings. The selected FM entry is the first whose
                // base id equals the chosen building's level. Failures are logged, not shown, and
                // buildings are enabled either way.
                if (Options.IsValid) {
                    try {
                        this.FmBuildingInfos = Options.CreateRequestInfo().GetFmBuildings();
                        System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.FmBuildingInfo> infos = this.FmBuildingInfos;
                        Calbedex.Plugins.Core.RPC.FmBuildingInfo match;
                        if ((infos == null)) {
                            match = null;
                        }
                        else {
                            match = System.Linq.Enumerable.FirstOrDefault(infos, new System.Func<Calbedex.Plugins.Core.RPC.FmBuildingInfo, bool>(this.MatchesSelectedBuilding));
                        }
                        this.SelectedFmBuilding = match;
                    }
                    catch (System.Exception ex) {
                        Logger.Error(Resources2.ResolveString(-1736877711), ex);
                    }
                }
                this.BuildingsEnabled = true;
            }
            
            /// <summary>
            /// Reads the current selections, so it may run on any thread after LoadBuildingModels
            /// or a model change. NextEnabled is true for any ModelItem, including the new-model
            /// entry, and false for placeholders.
            /// </summary>
            internal void LoadExportSettings(object state) {
                UploadService service = this.Options.CreateCredentials();
                this.NextEnabled = (this.SelectedModelItem is ModelItem);
                RevitModel model = null;
                if (this.NextEnabled) {
                    model = ((ModelItem)(this.SelectedModelItem)).model;
                }
                Site site = this.SelectedSite as Site;
                ExportSettingsInfo settings = null;
                try {
                    // A missing site or model is sent as id 0. On failure the notes show a
                    // resource message, and settings stays null, so the notes are not overwritten
                    // afterwards.
                    settings = service.GetExportSettings(site != null ? site.Id : 0, this.ProjectUniqueId, this.ProjectPath, model != null ? model.GetId() : 0);
                }
                catch {
                    this.AccountRestrictions = Resources2.ResolveString(-1736877940);
                }
                this.ExportSettings = settings;
                if (settings != null) {
                    this.AccountRestrictions = settings.GetNotes();
                }
            }
            
            /// <summary>
            /// Builds the display file name as base, separator, model name. With reset, everything
            /// from the first separator onward is cut off first. For example, base A with suffix M,
            /// renamed to N, gives A, separator, N instead of a doubled suffix. The name is not
            /// appended when it is empty or equals the excluded resource string.
            /// </summary>
            internal static void NormalizeFileName(ModelItem item, bool reset) {
                string separator = Resources2.ResolveString(-1736838133);
                if ((item.FileName.Contains(separator) && reset)) {
                    item.FileName = item.FileName.Substring(0, item.FileName.IndexOf(separator));
                }
                if (((item.ModelName != Resources2.ResolveString(-1736877933)) 
                            && (item.ModelName != string.Empty))) {
                    item.FileName = (item.FileName + (separator + item.ModelName));
                }
            }
            
            /// <summary>
            /// Models without a source file get a placeholder name, and the first of them becomes
            /// the default selection. A new-model entry is added only when no model's source file name
            /// equals the project path.
            /// </summary>
            internal void LoadBuildingModels(object state) {
                System.Collections.Generic.List<RevitModel> models = default(System.Collections.Generic.List<RevitModel>);
                if ((this.SelectedBuilding is Building) == false) {
                    return;
                }
                Building building = ((Building)(this.SelectedBuilding));
                UploadService service = this.Options.CreateCredentials();
                try {
                    // A failed model request leaves models null, which turns into the error
                    // placeholder below.
                    models = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Cast<RevitModel>(service.GetModels(building.GetOrdinal())));
                }
                catch {
                    models = null;
                }
                try {
                    // The merged flag is stored on the job. If this request fails, models is also
                    // set to null, so the list shows the error entry.
                    this.Options.IsMerged = service.GetBuildingInfo(building.GetOrdinal(), default(System.Nullable<int>)).IsMerged();
                }
                catch {
                    models = null;
                }
                System.Collections.Generic.List<object> modelEntries = new System.Collections.Generic.List<object>();
                object selected = null;
                if ((models == null)) {
                    modelEntries.Add(new MessageItem<string>(Resources2.ResolveString(-1736877539)));
                }
                else {
                    System.Collections.Generic.List<ModelItem> modelItems = new System.Collections.Generic.List<ModelItem>();
                    foreach (RevitModel model in models) {
                        ModelItem modelItem = new ModelItem();
                        modelItem.model = model;
                        modelItem.FileName = ((model.GetSource() != null) ? model.GetSource().FileName : null);
                        modelItem.ModelName = model.Name;
                        modelItem.surroundings = model.Surroundings;
                        // A model with no source file gets a placeholder file name. The first such
                        // model becomes the default selection.
                        if (((modelItem.FileName == string.Empty) 
                                    || (modelItem.FileName == null))) {
                            modelItem.FileName = Resources2.ResolveString(-1736888837);
                            if ((selected == null)) {
                                selected = modelItem;
                            }
                        }
                        NormalizeFileName(modelItem, false);
                        modelItems.Add(modelItem);
                    }
                    // The header message is added only when at least one model exists.
                    if ((modelItems.Count > 0)) {
                        modelEntries.Add(new MessageItem<string>(Resources2.ResolveString(-1736877828)));
                    }
                    // The new-model entry is added, after the header and before the models, unless
                    // some model's source file name equals ProjectPath. For example, with no
                    // models at all, the list is just that entry.
                    if ((System.Linq.Enumerable.Any(modelItems, new System.Func<ModelItem, bool>(this.MatchesProjectPath)) == false)) {
                        ModelItem newModel = new ModelItem();
                        newModel.FileName = Resources2.ResolveString(-1736892303);
                        newModel.ModelName = null;
                        newModel.surroundings = false;
                        newModel.model = null;
                        modelEntries.Add(newModel);
                    }
                    modelEntries.AddRange(modelItems);
                }
                // modelEntries is never empty here: it holds either the error entry, the new-model
                // entry or real models. Index 0 is therefore always valid.
                if ((selected == null)) {
                    selected = modelEntries[0];
                }
                // A non-zero saved sequence overrides the default and selects the model with that
                // id.
                if (((this.ExportSettings != null) 
                            && (this.ExportSettings.GetSequence() != 0))) {
                    foreach (object candidate in modelEntries) {
                        ModelItem candidateItem = (candidate as ModelItem);
                        if ((candidateItem != null)) {
                            RevitModel candidateModel = candidateItem.model;
                            if (((candidateModel != null) 
                                        && (candidateModel.GetId() == this.ExportSettings.GetSequence()))) {
                                selected = candidateItem;
                                break;
                            }
                        }
                    }
                }
                // Selection and list are published before enabling. LoadExportSettings then runs
                // synchronously on this worker to refresh the notes and set NextEnabled.
                this.SelectedModelItem = selected;
                this.BuildingModels = modelEntries;
                this.BuildingModelsEnabled = true;
                this.LoadExportSettings(null);
            }
            
            /// <summary>
            /// Runs on the context captured by asyncOperation. Handlers receive null for both
            /// sender and arguments.
            /// </summary>
            private void RaiseNextEnabledChanged(object state) {
                System.EventHandler handler = this.nextEnabledChanged;
                if ((handler != null)) {
                    handler(null, null);
                }
            }
            
            /// <summary>
            /// Entries without a base id never match. A non-Building selection gives a null level,
            /// which is unequal to any base id that has a value.
            /// </summary>
            private bool MatchesSelectedBuilding(Calbedex.Plugins.Core.RPC.FmBuildingInfo info) {
                if (info.BimBuildingBaseId.HasValue) {
                    return info.BimBuildingBaseId == (this.SelectedBuilding as Building)?.GetLevel();
                }
                return false;
            }
            
            /// <summary>
            /// True only for an existing model whose recorded source file name equals the open
            /// document's path.
            /// </summary>
            private bool MatchesProjectPath(ModelItem item) {
                return ((item.model != null) && (item.model.GetSource() != null) && (item.model.GetSource().FileName == this.ProjectPath));
            }
            
            /// <summary>
            /// The caller fills the three flags and the owner before ShowWarnings runs on the UI
            /// thread, then reads aborted afterwards.
            /// </summary>
            internal sealed class ExportChecker {
                
                public bool ignoreNotice;
                
                public bool aborted;
                
                public bool showDeprecated;
                
                public UploadViewModel owner;
                
                internal void ShowWarnings() {
                    string text = string.Empty;
                    // When the status is not legacy, the first prompt is shown and loading is
                    // aborted whatever the answer. Yes also opens the download address.
                    if ((this.ignoreNotice == false)) {
                        text = (text + Resources2.ResolveString(-1736876893));
                        if (System.Windows.MessageBox.Show(text, Resources2.ResolveString(-1736840426), System.Windows.MessageBoxButton.YesNo).Equals(System.Windows.MessageBoxResult.Yes)) {
                            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(this.owner.Options.Context.GetDownloadUrl()) { UseShellExecute = true});
                        }
                        this.aborted = true;
                    }
                    // The deprecation text is appended to any earlier text, so the second box
                    // repeats the first message as well. The notice is marked as shown regardless
                    // of the answer, and only Yes aborts. For example, a non-legacy status that is
                    // deprecated shows two boxes and aborts from the first.
                    if ((this.showDeprecated 
                                && (this.owner.UpdateNoticeShown == false))) {
                        text = (text + Resources2.ResolveString(-1736877023));
                        System.Windows.MessageBoxResult result = System.Windows.MessageBox.Show(text, Resources2.ResolveString(-1736840249), System.Windows.MessageBoxButton.YesNo);
                        this.owner.UpdateNoticeShown = true;
                        if (result.Equals(System.Windows.MessageBoxResult.Yes)) {
                            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(this.owner.Options.Context.GetDownloadUrl()) { UseShellExecute = true});
                            this.aborted = true;
                        }
                    }
                }
            }
            
            /// <summary>
            /// Row for the model list. model is null for the new-model entry, FileName is the shown
            /// text that NormalizeFileName rewrites, and surroundings becomes IsPublished in the
            /// upload.
            /// </summary>
            public class ModelItem {
                
                private string fileName;
                
                public bool surroundings;
                
                private string modelName;
                
                public RevitModel model;
                
                public string FileName {
                    get {
                        string value = this.fileName;
                        return value;
                    }
                    set {
                        this.fileName = value;
                    }
                }
                
                public string ModelName {
                    get {
                        string value = this.modelName;
                        return value;
                    }
                    set {
                        this.modelName = value;
                    }
                }
            }
        }
        
        /// <summary>
        /// Static holder for lazily created delegates. UploadSelectedModel fills
        /// ElementNameSelector on first use, bound to the shared Instance.
        /// </summary>
        [System.Serializable()]
        private sealed class DelegateCache {
            
            public static System.Func<CalbedexModel, string> ElementNameSelector;
            
            public static System.Func<ProjectItem, string> TitleSelector;
            
            public static System.Func<object, bool> BuildingFilter;
            
            public static System.Func<object, bool> ModelFilter;
            
            public static readonly DelegateCache Instance = new DelegateCache();
            
            /// <summary>
            /// Returns the source id, so the file stage of the view matching compares view unique
            /// ids against source ids, not file names.
            /// </summary>
            internal string GetName(CalbedexModel model) {
                return model.GetSourceId();
            }
        }
        
        /// <summary>
        /// Carries state for OnChooseFmBuildingClick's predicates: the picker whose choice is
        /// matched, and the panel whose view model holds the current selection.
        /// </summary>
        private sealed class SiteSelectionHandler {
            
            public BuildingPickerWindow fmInfo;
            
            public UploadPanel panel;
            
            internal bool MatchesMasterId(Calbedex.Plugins.Core.RPC.FmBuildingInfo info) {
                // Assumes ChosenBuilding is non-null, which the caller checks before using this
                // predicate.
                return (info.MasterId == this.fmInfo.ChosenBuilding.MasterId);
            }
            
            internal bool MatchesBuildingBaseId(object item) {
                // Used only after Where has kept Building items. It compares the building's level
                // with the selected FM building's base id.
                return ((System.Nullable<int>)(item as Building).GetLevel() == this.panel.GetViewModel().SelectedFmBuilding.BimBuildingBaseId);
            }
        }
    }
}
