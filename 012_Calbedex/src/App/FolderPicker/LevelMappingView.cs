/*
 * Lets the user pair each Revit level used by the chosen views and sheets with a cloud level and a
 * default drawing, then writes the result into UploadOptions.LevelMappings. InitializeOptionsAsync
 * runs LoadLevels on a thread pool thread to fetch cloud levels and coordinates. LoadLevels then
 * runs RefreshContext.BuildLevelMappings on the UI dispatcher, which builds one LevelItem row per
 * Revit level. The combo box handlers keep rows that share a cloud level on one shared drawing
 * list and selection. ApplyMappings reads the rows back and raises Completed, and NextEnabled
 * changes are relayed out through PageChanged, with the view model held in DataContext as the
 * state every member reads.
 */
namespace App.FolderPicker {
    using Enumerable = System.Linq.Enumerable;

    public sealed partial class LevelMappingView : System.Windows.Controls.UserControl, IFileListControl {
        
        /// <summary>
        /// Raised from the view model's NextEnabledChanged hook wired in the constructor, so a host
        /// learns each time NextEnabled flips.
        /// </summary>
        private global::System.EventHandler pageChanged;
        
        /// <summary>
        /// Handlers added by AddClickHandler and invoked by OnClick with the original sender and
        /// event args.
        /// </summary>
        private global::System.Windows.RoutedEventHandler clickHandlers;
        
        /// <summary>
        /// Subscribers to Completed; ApplyMappings does nothing at all while this is null.
        /// </summary>
        private FinishedHandler completed;
        
        /// <summary>
        /// The view model goes into DataContext before the hook is added, since GetViewModel reads
        /// DataContext. Its AsyncOperation field is created during that construction, so it
        /// captures the synchronization context of the thread running this constructor. Each
        /// NextEnabled change is forwarded as pageChanged with the sender and args the view model
        /// passes, which are both null.
        /// </summary>
        public LevelMappingView() {
            this.InitializeComponent();
            this.SetViewModel(new LevelMappingView.LevelMappingViewModel());
            this.GetViewModel().AddNextEnabledChanged(delegate(object sender, global::System.EventArgs e) {
                        if ((this.pageChanged != null)) {
                            this.pageChanged(sender, e);
                        }
                    });
        }
        
        /// <summary>
        /// Reads the options held by the view model; the Options setter below writes the same
        /// object, so the view keeps no copy of its own.
        /// </summary>
        public UploadOptions GetOptions() {
            return this.GetViewModel().Options;
        }
        
        /// <summary>
        /// Writes straight through to the view model; InitializeOptionsAsync, ShouldSkip and the
        /// handlers all read options from there, so this must be set before any of them runs.
        /// </summary>
        public UploadOptions Options {
            set {
                this.GetViewModel().Options = value;
            }
        }
        
        public string Title {
            get {
                return StringDecoder.Get(-1556162450);
            }
        }
        
        /// <summary>
        /// Worked out afresh on each read, so it reflects options changed after the page was built.
        /// </summary>
        public bool SkipPage {
            get {
                return this.ShouldSkip();
            }
        }
        
        /// <summary>
        /// Skips when the options turn level mapping off, or when no non-deleted view and no sheet
        /// viewport resolves to a view with a GenLevel. The view list is read whatever IncludeViews
        /// says, and sheets whatever IncludeSheets says, unlike HasLevelViews. Example: two views,
        /// one on a level and one whose GenLevel is null, give one collected view, so the page is
        /// shown.
        /// </summary>
        private bool ShouldSkip() {
            // ViewCollector carries this view and the result list into the delegate used by both
            // loops below.
            LevelMappingView.ViewCollector collector = new LevelMappingView.ViewCollector();
            collector.owner = this;
            // Returning here avoids every document lookup when mapping is turned off.
            if ((this.GetViewModel().Options.SkipLevelMapping || (this.GetViewModel().Options.MapLevels == false))) {
                return true;
            }
            collector.collectedViews = new System.Collections.Generic.List<Autodesk.Revit.DB.View>();
            global::System.Action<Autodesk.Revit.DB.ElementId> addView = new global::System.Action<Autodesk.Revit.DB.ElementId>(collector.AddViewIfLeveled);
            // The filter delegate is built once and kept in a static field of ActiveFilterCache;
            // entries whose Action is Delete are passed over.
            foreach (var view in Enumerable.Where<UploadOptions.MappedParameter>((System.Collections.Generic.IEnumerable<UploadOptions.MappedParameter>)(this.GetViewModel().Options.Views), LevelMappingView.ActiveFilterCache.cachedIsLiveElement ?? (LevelMappingView.ActiveFilterCache.cachedIsLiveElement = new global::System.Func<UploadOptions.MappedParameter, bool>(LevelMappingView.ActiveFilterCache.Instance.IsLiveElement)))) {
                addView.Invoke(RevitIdConverter.ToElementId(view.ViewId));
            }
            foreach (var sheet in Enumerable.Where<UploadOptions.MappedParameter>((System.Collections.Generic.IEnumerable<UploadOptions.MappedParameter>)(this.GetViewModel().Options.Sheets), LevelMappingView.ActiveFilterCache.cachedIsLiveView ?? (LevelMappingView.ActiveFilterCache.cachedIsLiveView = new global::System.Func<UploadOptions.MappedParameter, bool>(LevelMappingView.ActiveFilterCache.Instance.IsLiveView)))) {
                // Only positive viewport ids are looked up; the viewport's ViewId names the view
                // placed on the sheet, and that view is what gets tested for a level.
                if ((sheet.ViewportId.HasValue && (sheet.ViewportId.Value > ((long)(0))))) {
                    addView.Invoke((this.GetOptions().GetDocument().GetElement(RevitIdConverter.ToElementId(sheet.ViewportId.Value)) as Autodesk.Revit.DB.Viewport)?.ViewId);
                }
            }
            // True when the collector found no view with a level.
            return (Enumerable.Any(collector.collectedViews) == false);
        }
        
        /// <summary>
        /// IsRevitFM is copied first so bindings see it before any rows exist. LoadLevels runs on a
        /// thread pool thread and receives the UI Dispatcher as its state, which it uses to run
        /// BuildLevelMappings back on the UI thread. The worker uses the local view model and never
        /// reads DataContext, which belongs to the UI thread.
        /// </summary>
        public void InitializeOptionsAsync() {
            this.GetViewModel().IsRevitFM = this.GetOptions().IsRevitFM;
            LevelMappingView.LevelMappingViewModel viewModel = this.GetViewModel();
            global::System.Threading.ThreadPool.QueueUserWorkItem(new global::System.Threading.WaitCallback((object state) => {
                        try {
                            viewModel.LoadLevels(state);
                        }
                        catch (global::System.Exception ex) {
                            // Load errors are shown from the UI thread through BeginInvoke.
                            // NextEnabled then stays false, since LoadLevels sets it true only at
                            // its very end.
                            this.Dispatcher.BeginInvoke(new global::System.Action(() => global::System.Windows.MessageBox.Show(ex.Message)));
                        }
                    }), this.Dispatcher);
        }
        
        /// <summary>
        /// A direct cast: DataContext must hold a LevelMappingViewModel or this throws
        /// InvalidCastException; a null DataContext gives null.
        /// </summary>
        public LevelMappingView.LevelMappingViewModel GetViewModel() {
            return ((LevelMappingView.LevelMappingViewModel)(this.DataContext));
        }
        
        public void SetViewModel(LevelMappingView.LevelMappingViewModel viewModel) {
            this.DataContext = viewModel;
        }
        
        /// <summary>
        /// Lock-free add and remove. Each pass combines or removes against the value it read, and
        /// CompareExchange stores the result only if the field still holds that value; otherwise
        /// the loop retries with the newer value, so concurrent subscribers are not lost. Every
        /// event and handler list in this file uses the same loop.
        /// </summary>
        public event global::System.EventHandler PageChanged {
            add {
                global::System.EventHandler current = this.pageChanged;
                global::System.EventHandler expected;
                do {
                    expected = current;
                    global::System.EventHandler combined = ((global::System.EventHandler)(global::System.Delegate.Combine(expected, value)));
                    current = global::System.Threading.Interlocked.CompareExchange(ref this.pageChanged, combined, expected);
                } while ((((object)(current)) != ((object)(expected))));
            }
            remove {
                global::System.EventHandler current = this.pageChanged;
                global::System.EventHandler expected;
                do {
                    expected = current;
                    global::System.EventHandler combined = ((global::System.EventHandler)(global::System.Delegate.Remove(expected, value)));
                    current = global::System.Threading.Interlocked.CompareExchange(ref this.pageChanged, combined, expected);
                } while ((((object)(current)) != ((object)(expected))));
            }
        }
        
        /// <summary>
        /// Same compare-and-swap loop as PageChanged, applied to clickHandlers.
        /// </summary>
        public void AddClickHandler(global::System.Windows.RoutedEventHandler handler) {
            global::System.Windows.RoutedEventHandler current = this.clickHandlers;
            global::System.Windows.RoutedEventHandler expected;
            do {
                expected = current;
                global::System.Windows.RoutedEventHandler combined = ((global::System.Windows.RoutedEventHandler)(global::System.Delegate.Combine(expected, handler)));
                current = global::System.Threading.Interlocked.CompareExchange(ref this.clickHandlers, combined, expected);
            } while ((((object)(current)) != ((object)(expected))));
        }
        
        public void RemoveClickHandler(global::System.Windows.RoutedEventHandler handler) {
            global::System.Windows.RoutedEventHandler current = this.clickHandlers;
            global::System.Windows.RoutedEventHandler expected;
            do {
                expected = current;
                global::System.Windows.RoutedEventHandler combined = ((global::System.Windows.RoutedEventHandler)(global::System.Delegate.Remove(expected, handler)));
                current = global::System.Threading.Interlocked.CompareExchange(ref this.clickHandlers, combined, expected);
            } while ((((object)(current)) != ((object)(expected))));
        }
        
        /// <summary>
        /// Subscribing here is what lets ApplyMappings run at all.
        /// </summary>
        public event FinishedHandler Completed {
            add {
                FinishedHandler current = this.completed;
                FinishedHandler expected;
                do {
                    expected = current;
                    FinishedHandler combined = ((FinishedHandler)(global::System.Delegate.Combine(expected, value)));
                    current = global::System.Threading.Interlocked.CompareExchange(ref this.completed, combined, expected);
                } while ((((object)(current)) != ((object)(expected))));
            }
            remove {
                FinishedHandler current = this.completed;
                FinishedHandler expected;
                do {
                    expected = current;
                    FinishedHandler combined = ((FinishedHandler)(global::System.Delegate.Remove(expected, value)));
                    current = global::System.Threading.Interlocked.CompareExchange(ref this.completed, combined, expected);
                } while ((((object)(current)) != ((object)(expected))));
            }
        }
        
        /// <summary>
        /// Handler wired from markup that fans a click out to every handler added through
        /// AddClickHandler.
        /// </summary>
        private void OnClick(object sender, global::System.Windows.RoutedEventArgs e) {
            if ((this.clickHandlers != null)) {
                this.clickHandlers(sender, e);
            }
        }
        
        /// <summary>
        /// Mirrors the view model flag, which LoadLevels sets false at its start and true once the
        /// rows are built.
        /// </summary>
        public bool NextEnabled {
            get {
                return this.GetViewModel().NextEnabled;
            }
        }
        
        /// <summary>
        /// Finish button handler; all the work happens in ApplyMappings.
        /// </summary>
        private void OnFinishClick(object sender, global::System.Windows.RoutedEventArgs e) {
            this.ApplyMappings();
        }
        
        /// <summary>
        /// Unlike ShouldSkip, honours IncludeViews and IncludeSheets. Views are filtered by Action,
        /// but every sheet entry with a positive viewport id is used. The result is true if any
        /// collected view has a GenLevel. Example: IncludeViews false and one sheet whose viewport
        /// shows a view on a level gives true.
        /// </summary>
        public bool HasLevelViews() {
            bool hasLevel = false;
            System.Collections.Generic.List<Autodesk.Revit.DB.View> views = new System.Collections.Generic.List<Autodesk.Revit.DB.View>();
            if (this.GetOptions().IncludeViews) {
                var mappedViews = this.GetOptions().Views;
                // The lambda is built once and kept in ActiveFilterCache.cachedIsLiveEntry for
                // later calls.
                global::System.Func<UploadOptions.MappedParameter, bool> isLive = LevelMappingView.ActiveFilterCache.cachedIsLiveEntry;
                if ((isLive == null)) {
                    isLive = LevelMappingView.ActiveFilterCache.cachedIsLiveEntry = new global::System.Func<UploadOptions.MappedParameter, bool>((UploadOptions.MappedParameter parameter) => (parameter.Action != UploadOptions.MappedParameter.ActionType.Delete));
                }
                foreach (var view in Enumerable.Where<UploadOptions.MappedParameter>((System.Collections.Generic.IEnumerable<UploadOptions.MappedParameter>)(mappedViews), isLive)) {
                    views.Add((this.GetOptions().GetDocument().GetElement(RevitIdConverter.ToElementId(view.ViewId)) as Autodesk.Revit.DB.View));
                }
            }
            if (this.GetOptions().IncludeSheets) {
                foreach (var sheet in this.GetOptions().Sheets) {
                    if ((sheet.ViewportId.HasValue && (sheet.ViewportId.Value > ((long)(0))))) {
                        // The viewport is fetched by id, and its ViewId is then fetched again to
                        // get the placed view.
                        views.Add((this.GetOptions().GetDocument().GetElement((this.GetOptions().GetDocument().GetElement(RevitIdConverter.ToElementId(sheet.ViewportId.Value)) as Autodesk.Revit.DB.Viewport).ViewId) as Autodesk.Revit.DB.View));
                    }
                }
            }
            // The loop does not stop at the first hit; the answer is the same either way.
            foreach (var view in views) {
                if ((view.GenLevel != null)) {
                    hasLevel = true;
                }
            }
            return hasLevel;
        }
        
        /// <summary>
        /// Rebuilds Options.LevelMappings from the rows in display order, one LevelMapping each,
        /// then raises Completed. Nothing happens while Completed has no subscribers. The list is
        /// cleared first, so when validation stops the run it holds only the rows before the
        /// failing one, and Completed is not raised.
        /// </summary>
        public void ApplyMappings() {
            if ((this.completed != null)) {
                this.GetViewModel().Options.LevelMappings.Clear();
                foreach (var item in this.GetViewModel().List) {
                    UploadOptions.LevelMapping mapping = new UploadOptions.LevelMapping();
                    mapping.LevelId = item.LevelId;
                    // A negative DefaultDrawingIndex means nothing was picked and gives an empty
                    // path. Otherwise the picked entry's path is used, which may be the empty path
                    // of the no-drawing entry or a hashed unique id added by BuildLevelMappings.
                    mapping.DefaultDrawingPath = ((item.DefaultDrawingIndex < 0) ? string.Empty : item.DefaultDrawingList[item.DefaultDrawingIndex].DrawingPath);
                    mapping.LevelUserType = item.LevelUserType;
                    // Elevation and LevelKey come from the selected cloud entry, and with no
                    // selection both are null. The placeholder entry made in BuildLevelMappings
                    // also has a null key and elevation.
                    mapping.Elevation = ((item.CalbedexLevelIndex < 0) ? ((System.Nullable<double>)(null)) : item.CalbedexLevelList[item.CalbedexLevelIndex].GetElevation());
                    mapping.LevelKey = ((item.CalbedexLevelIndex >= 0) ? item.CalbedexLevelList[item.CalbedexLevelIndex].LevelKey : null);
                    // Surrounding spaces are trimmed before the blank check below.
                    mapping.NewLevelName = item.NewLevelText.Trim();
                    // A row needs either a cloud level key or a new level name. A placeholder or
                    // missing cloud selection with a blank name stops the whole run with a
                    // message.
                    if (((mapping.LevelKey == null) 
                                && string.IsNullOrWhiteSpace(mapping.NewLevelName))) {
                        global::System.Windows.MessageBox.Show(StringDecoder.Get(-1556162406));
                        return;
                    }
                    this.GetViewModel().Options.LevelMappings.Add(mapping);
                }
                // FinishedHandler takes no arguments; subscribers read the result from
                // Options.LevelMappings.
                this.completed();
            }
        }
        
        /// <summary>
        /// Handles selection changes for the row combo boxes, which are told apart by control name,
        /// and gets the row from the combo's DataContext. The first branch reacts to a new cloud
        /// level and the second to a new default drawing. The third, in FM mode only, reacts to a
        /// new level user type.
        /// </summary>
        private void OnLevelComboChanged(object sender, global::System.Windows.Controls.SelectionChangedEventArgs e) {
            var comboBox = ((global::System.Windows.Controls.ComboBox)(sender));
            LevelMappingView.LevelMappingViewModel.LevelItem item = (((System.Windows.FrameworkElement)(comboBox)).DataContext as LevelMappingView.LevelMappingViewModel.LevelItem);
            int selectedIndex = comboBox.SelectedIndex;
            if ((((System.Windows.FrameworkElement)(comboBox)).Name == StringDecoder.Get(-1556162375))) {
                // Acts only on a real change to a valid index; a selection cleared to -1, or a
                // rebind that reselects the same index, skips the rebuild.
                if (((item.CalbedexLevelIndex != selectedIndex) 
                            && (selectedIndex >= 0))) {
                    LevelMappingView.LevelPair pair = new LevelMappingView.LevelPair();
                    // fromLevel is the newly picked cloud level and toLevel is the one the row
                    // held before. CalbedexLevelIndex is not updated until further down.
                    pair.fromLevel = item.CalbedexLevelList[selectedIndex];
                    pair.toLevel = item.CalbedexLevelList[item.CalbedexLevelIndex];
                    // The row takes the user type of the newly chosen cloud level.
                    item.LevelUserType = pair.fromLevel.LevelUserType;
                    item.OnPropertyChanged(StringDecoder.Get(-1556162397));
                    // Two drawing lists are built: fromDrawings for every row that will share the
                    // new cloud level, and toDrawings for rows left on the old one.
                    System.Collections.Generic.List<LevelMappingView.DrawingEntry> fromDrawings = new System.Collections.Generic.List<LevelMappingView.DrawingEntry>();
                    System.Collections.Generic.List<LevelMappingView.DrawingEntry> toDrawings = new System.Collections.Generic.List<LevelMappingView.DrawingEntry>();
                    if ((pair.fromLevel != null)) {
                        // One no-drawing entry with an empty path heads both lists, so index 0
                        // means no drawing in each.
                        LevelMappingView.DrawingEntry noDrawing = new LevelMappingView.DrawingEntry();
                        noDrawing.DrawingPath = string.Empty;
                        noDrawing.DefaultDrawingName = StringDecoder.Get(-1556162496);
                        fromDrawings.Add(noDrawing);
                        toDrawings.Add(noDrawing);
                        if ((pair.fromLevel.GetDrawing() != null)) {
                            // The cloud level's own drawing is offered only if it has a path and a
                            // name and no Revit level's list in DefaultDrawingList already holds
                            // that path, so the same drawing is not listed twice.
                            if ((((string.IsNullOrEmpty(pair.fromLevel.GetDrawing().DrawingPath) == false) 
                                        && (string.IsNullOrEmpty(pair.fromLevel.GetDrawing().DefaultDrawingName) == false)) 
                                        && (Enumerable.Any(this.GetViewModel().DefaultDrawingList.Values, new global::System.Func<System.Collections.Generic.List<LevelMappingView.DrawingEntry>, bool>(pair.AnyFromDrawingMatch)) == false))) {
                                fromDrawings.Add(pair.fromLevel.GetDrawing());
                            }
                        }
                        if ((pair.toLevel.GetDrawing() != null)) {
                            if ((((string.IsNullOrEmpty(pair.toLevel.GetDrawing().DrawingPath) == false) 
                                        && (string.IsNullOrEmpty(pair.toLevel.GetDrawing().DefaultDrawingName) == false)) 
                                        && (Enumerable.Any(this.GetViewModel().DefaultDrawingList.Values, new global::System.Func<System.Collections.Generic.List<LevelMappingView.DrawingEntry>, bool>(pair.AnyToDrawingMatch)) == false))) {
                                toDrawings.Add(pair.toLevel.GetDrawing());
                            }
                        }
                        // Next come the drawings of this row's own Revit level, followed by those
                        // of every other row already on the new cloud level. Rows are matched by
                        // reference on the LevelEntry object, which works because all rows share
                        // the same entry objects copied from calbedexLevels.
                        fromDrawings.AddRange(this.GetViewModel().DefaultDrawingList[item.LevelId]);
                        // This loop runs before CalbedexLevelIndex changes, so this row still
                        // points at toLevel and is left out by the reference check against item.
                        foreach (var other in this.GetViewModel().List) {
                            if ((((object)(pair.fromLevel)) 
                                        == ((object)(other.CalbedexLevelList[other.CalbedexLevelIndex])))) {
                                if ((((object)(other)) != ((object)(item)))) {
                                    fromDrawings.AddRange(this.GetViewModel().DefaultDrawingList[other.LevelId]);
                                }
                            }
                            else if ((((object)(pair.toLevel)) 
                                        == ((object)(other.CalbedexLevelList[other.CalbedexLevelIndex])))) {
                                if ((((object)(other)) != ((object)(item)))) {
                                    toDrawings.AddRange(this.GetViewModel().DefaultDrawingList[other.LevelId]);
                                }
                            }
                        }
                    }
                    item.CalbedexLevelIndex = selectedIndex;
                    // Always true once fromLevel is set, since the no-drawing entry is already in
                    // the list.
                    if ((fromDrawings.Count > 0)) {
                        item.DefaultDrawingIndex = -1;
                        // The same list instance goes to this row and to every other row on the
                        // new cloud level, so they all show identical choices.
                        item.DefaultDrawingList = fromDrawings;
                        foreach (var other in this.GetViewModel().List) {
                            if ((((object)(pair.fromLevel)) 
                                        == ((object)(other.CalbedexLevelList[other.CalbedexLevelIndex])))) {
                                if ((((object)(other)) != ((object)(item)))) {
                                    other.DefaultDrawingList = fromDrawings;
                                    // Other rows keep their index if it still fits the new list;
                                    // -1 or an out-of-range index falls back to 0, the no-drawing
                                    // entry.
                                    if (((other.DefaultDrawingIndex == -1) 
                                                || (other.DefaultDrawingIndex >= other.DefaultDrawingList.Count))) {
                                        other.DefaultDrawingIndex = 0;
                                    }
                                }
                            }
                            else if ((((object)(pair.toLevel)) 
                                        == ((object)(other.CalbedexLevelList[other.CalbedexLevelIndex])))) {
                                if ((((object)(other)) != ((object)(item)))) {
                                    LevelMappingView.NameMatcher matcher = new LevelMappingView.NameMatcher();
                                    // Rows left on the old cloud level keep their pick by path:
                                    // the path is read before the list is swapped, then looked up
                                    // in toDrawings. Example: a row had index 2 pointing at path
                                    // P. If P sits at index 1 in toDrawings the row gets 1, and if
                                    // P is gone FindIndex gives -1 and the row falls back to 0.
                                    matcher.expectedName = (((other.DefaultDrawingIndex >= 0) 
                                                && (other.DefaultDrawingIndex < other.DefaultDrawingList.Count)) ? other.DefaultDrawingList[other.DefaultDrawingIndex].DrawingPath : string.Empty);
                                    other.DefaultDrawingList = toDrawings;
                                    other.DefaultDrawingIndex = toDrawings.FindIndex(new global::System.Predicate<LevelMappingView.DrawingEntry>(matcher.MatchesExpectedName));
                                    if (((other.DefaultDrawingIndex == -1) 
                                                || (other.DefaultDrawingIndex >= other.DefaultDrawingList.Count))) {
                                        other.DefaultDrawingIndex = 0;
                                    }
                                }
                            }
                        }
                    }
                    item.OnPropertyChanged(StringDecoder.Get(-1556162507));
                    // This row selects the new cloud level's own drawing when it is in the list,
                    // otherwise index 0.
                    int drawingIndex = item.DefaultDrawingList.FindIndex(new global::System.Predicate<LevelMappingView.DrawingEntry>(pair.IsDefaultFromMatch));
                    if ((drawingIndex >= 0)) {
                        item.DefaultDrawingIndex = drawingIndex;
                    }
                    else {
                        item.DefaultDrawingIndex = 0;
                    }
                    item.OnPropertyChanged(StringDecoder.Get(-1556162470));
                }
                // For a negative index the index is forced to 0 and the shown text is left as it
                // was.
                if ((item.CalbedexLevelIndex >= 0)) {
                    item.CalbedexLevelText = item.CalbedexLevelList[item.CalbedexLevelIndex].Name;
                }
                else {
                    item.CalbedexLevelIndex = 0;
                }
                // CalbedexLevelIndex raises no notification itself, so dependent bindings are
                // refreshed here by hand.
                item.OnPropertyChanged(StringDecoder.Get(-1556162353));
                item.OnPropertyChanged(StringDecoder.Get(-1556162311));
            }
            if ((((System.Windows.FrameworkElement)(comboBox)).Name == StringDecoder.Get(-1556161766))) {
                // The picked drawing index is copied to every other row on the same cloud level
                // index, because real levels sit at the same index in every row's list.
                // Placeholder entries, though, are appended one past the real levels in each row,
                // so all placeholder rows share that index. The name test against the
                // placeholder's name keeps such rows from being linked.
                item.DefaultDrawingIndex = comboBox.SelectedIndex;
                foreach (var other in this.GetViewModel().List) {
                    if (((((other.CalbedexLevelIndex == item.CalbedexLevelIndex) 
                                && (((object)(other)) != ((object)(item)))) 
                                && (item.CalbedexLevelList[item.CalbedexLevelIndex].Name != StringDecoder.Get(-1556162066))) 
                                && (other.CalbedexLevelList[other.CalbedexLevelIndex].Name != StringDecoder.Get(-1556162066)))) {
                        other.DefaultDrawingIndex = comboBox.SelectedIndex;
                    }
                }
            }
            if ((this.GetViewModel().IsRevitFM 
                        && (((System.Windows.FrameworkElement)(comboBox)).Name == StringDecoder.Get(-1556161790)))) {
                // FM mode only; the index is shifted by one because LevelUserTypes leaves out the
                // first enum value.
                item.LevelUserType = ((LevelUserType)((comboBox.SelectedIndex + 1)));
            }
        }
        
        /// <summary>
        /// Handles the floor combo and, in FM mode, the drawing and user type combos of a row.
        /// </summary>
        private void OnFloorComboChanged(object sender, global::System.Windows.Controls.SelectionChangedEventArgs e) {
            var comboBox = ((global::System.Windows.Controls.ComboBox)(sender));
            LevelMappingView.LevelMappingViewModel.LevelItem item = (((System.Windows.FrameworkElement)(comboBox)).DataContext as LevelMappingView.LevelMappingViewModel.LevelItem);
            int selectedIndex = comboBox.SelectedIndex;
            if ((((System.Windows.FrameworkElement)(comboBox)).Name == StringDecoder.Get(-1556161745))) {
                // The floor index is stored as picked, -1 included; CyvaNixFloorIndex is nullable,
                // but this handler never sets null.
                item.CyvaNixFloorIndex = selectedIndex;
            }
            if ((this.GetViewModel().IsRevitFM 
                        && (((System.Windows.FrameworkElement)(comboBox)).Name == StringDecoder.Get(-1556161766)))) {
                // Unlike the drawing branch in OnLevelComboChanged, this copies nothing to other
                // rows.
                item.DefaultDrawingIndex = comboBox.SelectedIndex;
            }
            if ((this.GetViewModel().IsRevitFM 
                        && (((System.Windows.FrameworkElement)(comboBox)).Name == StringDecoder.Get(-1556161790)))) {
                item.LevelUserType = ((LevelUserType)((comboBox.SelectedIndex + 1)));
            }
        }
        
        /// <summary>
        /// Inclusive at both ends. Example: value 10 and tolerance 0.5 give the range 9.5 to 10.5,
        /// so a target of 10.5 is true and 10.6 is false. A negative tolerance makes lower exceed
        /// upper, so the result is always false.
        /// </summary>
        public static bool IsWithinTolerance(double value, double target, double tolerance) {
            double lower = (value - tolerance);
            double upper = (value + tolerance);
            if (((target >= lower) 
                        && (target <= upper))) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Captured state for OnLevelComboChanged: the cloud level just picked and the one it
        /// replaced, plus lazily cached filter delegates for the Any calls over DefaultDrawingList.
        /// </summary>
        private sealed class LevelPair {
            public LevelMappingView.LevelMappingViewModel.LevelItem.LevelEntry fromLevel;
            public LevelMappingView.LevelMappingViewModel.LevelItem.LevelEntry toLevel;
            public global::System.Func<LevelMappingView.DrawingEntry, bool> cachedFromFilter;
            public global::System.Func<LevelMappingView.DrawingEntry, bool> cachedToFilter;

            
            internal bool AnyFromDrawingMatch(System.Collections.Generic.List<LevelMappingView.DrawingEntry> drawings) {
                return Enumerable.Any(drawings, this.cachedFromFilter ?? (this.cachedFromFilter = new global::System.Func<LevelMappingView.DrawingEntry, bool>(this.IsFromDrawingMatch)));
            }
            
            internal bool IsFromDrawingMatch(LevelMappingView.DrawingEntry drawing) {
                // Compares against the level's drawing path, or against null when the level has no
                // drawing.
                return (drawing.DrawingPath == ((this.fromLevel.GetDrawing() != null) ? this.fromLevel.GetDrawing().DrawingPath : null));
            }
            
            internal bool AnyToDrawingMatch(System.Collections.Generic.List<LevelMappingView.DrawingEntry> drawings) {
                return Enumerable.Any(drawings, this.cachedToFilter ?? (this.cachedToFilter = new global::System.Func<LevelMappingView.DrawingEntry, bool>(this.IsToDrawingMatch)));
            }
            
            internal bool IsToDrawingMatch(LevelMappingView.DrawingEntry drawing) {
                return (drawing.DrawingPath == ((this.toLevel.GetDrawing() != null) ? this.toLevel.GetDrawing().DrawingPath : null));
            }
            
            /// <summary>
            /// Same test as IsFromDrawingMatch, used with FindIndex to place the row's selection.
            /// </summary>
            internal bool IsDefaultFromMatch(LevelMappingView.DrawingEntry drawing) {
                return (drawing.DrawingPath == ((this.fromLevel.GetDrawing() != null) ? this.fromLevel.GetDrawing().DrawingPath : null));
            }
        }
        
        /// <summary>
        /// Holds the path a row had picked before its list was replaced, so DrawingPath equality
        /// can find it again.
        /// </summary>
        private sealed class NameMatcher {
            public string expectedName;
            
            internal bool MatchesExpectedName(LevelMappingView.DrawingEntry drawing) {
                return (drawing.DrawingPath == this.expectedName);
            }
        }
        
        /// <summary>
        /// State for ShouldSkip: the owning view for document access and the list of views that
        /// have a GenLevel.
        /// </summary>
        private sealed class ViewCollector {
            public LevelMappingView owner;
            public System.Collections.Generic.List<Autodesk.Revit.DB.View> collectedViews;
            
            internal void AddViewIfLeveled(Autodesk.Revit.DB.ElementId elementId) {
                // Ids that resolve to nothing or to a non-View element are ignored, as are views
                // whose GenLevel is null.
                Autodesk.Revit.DB.View view = (this.owner.GetOptions().GetDocument().GetElement(elementId) as Autodesk.Revit.DB.View);
                Autodesk.Revit.DB.Level level = ((view != null) ? view.GenLevel : null);
                if ((level != null)) {
                    this.collectedViews.Add(view);
                }
            }
        }

        /// <summary>
        /// Data context for the page, holding the rows, the options, the per-level drawing lists
        /// and the NextEnabled flag. LoadLevels writes NextEnabled from a worker thread, and the
        /// change event is posted back through asyncOperation.
        /// </summary>
        public sealed class LevelMappingViewModel : global::System.ComponentModel.INotifyPropertyChanged {
            
            /// <summary>
            /// Rows bound to the page; BuildLevelMappings replaces the whole collection rather than
            /// editing it in place.
            /// </summary>
            private ObservableList<LevelMappingView.LevelMappingViewModel.LevelItem> list;

            private bool nextEnabled;

            private bool isRevitFM;

            private UploadOptions options;

            private bool isLevelMappingValid;

            /// <summary>
            /// Maps a Revit level id to the drawings found for it; key -1 holds only the no-drawing
            /// entry. Rows point at these same list objects until the last pass of
            /// BuildLevelMappings gives each row its own list.
            /// </summary>
            private System.Collections.Generic.Dictionary<long, System.Collections.Generic.List<LevelMappingView.DrawingEntry>> defaultDrawingList;
            
            private global::System.ComponentModel.PropertyChangedEventHandler propertyChanged;
            
            private global::System.EventHandler nextEnabledChanged;
            
            /// <summary>
            /// Created with the view model, so it captures that thread's SynchronizationContext.
            /// NextEnabled posts through it, so nextEnabledChanged runs on that thread even when
            /// the flag is set from the worker.
            /// </summary>
            private global::System.ComponentModel.AsyncOperation asyncOperation = ((global::System.ComponentModel.AsyncOperation)(global::System.ComponentModel.AsyncOperationManager.CreateOperation(null)));

            public LevelMappingViewModel() {
            }
            
            public UploadOptions Options {
                get {
                    return this.options;
                }
                set {
                    this.options = value;
                }
            }
            
            public bool validLevelMapping {
                get {
                    return this.isLevelMappingValid;
                }
                set {
                    this.isLevelMappingValid = value;
                }
            }
            
            /// <summary>
            /// Raises its notification on every set, even when the value is unchanged.
            /// </summary>
            public bool IsRevitFM {
                get {
                    return this.isRevitFM;
                }
                set {
                    this.isRevitFM = value;
                    this.OnPropertyChanged(StringDecoder.Get(-1556168265));
                }
            }
            
            /// <summary>
            /// Setting the same value does nothing. PropertyChanged is raised at once on the
            /// caller's thread, while nextEnabledChanged is posted and runs later on the captured
            /// context.
            /// </summary>
            public bool NextEnabled {
                get {
                    return this.nextEnabled;
                }
                set {
                    if ((this.nextEnabled == value)) {
                        return;
                    }
                    this.nextEnabled = value;
                    this.OnPropertyChanged(StringDecoder.Get(-1556166205));
                    this.asyncOperation.Post(delegate(object state) {
                                if ((this.nextEnabledChanged != null)) {
                                    this.nextEnabledChanged(null, null);
                                }
                            }, null);
                }
            }
            
            /// <summary>
            /// Built on each read from all enum values with the first one dropped; the handlers add
            /// one to a combo index to get the enum value back.
            /// </summary>
            public System.Collections.Generic.List<LevelUserType> LevelUserTypes {
                get {
                    System.Collections.Generic.List<LevelUserType> userTypes = Enumerable.ToList<LevelUserType>(Enumerable.Cast<LevelUserType>(global::System.Enum.GetValues(typeof(LevelUserType))));
                    return userTypes.GetRange(1, (userTypes.Count - 1));
                }
            }
            
            public ObservableList<LevelMappingView.LevelMappingViewModel.LevelItem> List {
                get {
                    return this.list;
                }
                set {
                    this.list = value;
                    this.OnPropertyChanged(StringDecoder.Get(-1556166569));
                }
            }
            
            public System.Collections.Generic.Dictionary<long, System.Collections.Generic.List<LevelMappingView.DrawingEntry>> DefaultDrawingList {
                get {
                    return this.defaultDrawingList;
                }
                set {
                    this.defaultDrawingList = value;
                }
            }
            
            private void OnPropertyChanged(string propertyName) {
                if ((this.propertyChanged != null)) {
                    this.propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
                }
            }
            
            public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
                add {
                    global::System.ComponentModel.PropertyChangedEventHandler current = this.propertyChanged;
                    global::System.ComponentModel.PropertyChangedEventHandler expected;
                    do {
                        expected = current;
                        global::System.ComponentModel.PropertyChangedEventHandler combined = ((global::System.ComponentModel.PropertyChangedEventHandler)(global::System.Delegate.Combine(expected, value)));
                        current = global::System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, combined, expected);
                    } while ((((object)(current)) != ((object)(expected))));
                }
                remove {
                    global::System.ComponentModel.PropertyChangedEventHandler current = this.propertyChanged;
                    global::System.ComponentModel.PropertyChangedEventHandler expected;
                    do {
                        expected = current;
                        global::System.ComponentModel.PropertyChangedEventHandler combined = ((global::System.ComponentModel.PropertyChangedEventHandler)(global::System.Delegate.Remove(expected, value)));
                        current = global::System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, combined, expected);
                    } while ((((object)(current)) != ((object)(expected))));
                }
            }
            
            /// <summary>
            /// Used by the LevelMappingView constructor to relay changes out as PageChanged.
            /// </summary>
            public void AddNextEnabledChanged(global::System.EventHandler handler) {
                global::System.EventHandler current = this.nextEnabledChanged;
                global::System.EventHandler expected;
                do {
                    expected = current;
                    global::System.EventHandler combined = ((global::System.EventHandler)(global::System.Delegate.Combine(expected, handler)));
                    current = global::System.Threading.Interlocked.CompareExchange(ref this.nextEnabledChanged, combined, expected);
                } while ((((object)(current)) != ((object)(expected))));
            }
            
            public void RemoveNextEnabledChanged(global::System.EventHandler handler) {
                global::System.EventHandler current = this.nextEnabledChanged;
                global::System.EventHandler expected;
                do {
                    expected = current;
                    global::System.EventHandler combined = ((global::System.EventHandler)(global::System.Delegate.Remove(expected, handler)));
                    current = global::System.Threading.Interlocked.CompareExchange(ref this.nextEnabledChanged, combined, expected);
                } while ((((object)(current)) != ((object)(expected))));
            }
            
            /// <summary>
            /// Runs on a thread pool thread. It fetches the project's view settings, keeps cloud
            /// levels that have a real elevation, turns them into LevelEntry objects, and gathers
            /// everything BuildLevelMappings needs into a RefreshContext. BuildLevelMappings then
            /// runs synchronously on the UI thread through the Dispatcher passed as state.
            /// NextEnabled is false during the work and becomes true only if the whole run ends
            /// without an exception.
            /// </summary>
            internal void LoadLevels(object state) {
                LevelMappingView.LevelMappingViewModel.RefreshContext context = new LevelMappingView.LevelMappingViewModel.RefreshContext();
                context.owner = this;
                this.NextEnabled = false;
                // Starts empty, so a null or empty level list leaves no cloud levels, and every
                // row then gets the placeholder.
                context.calbedexLevelArray = new ValueSample[0];
                context.elevationNames = new System.Collections.Generic.Dictionary<double, string>();
                ViewSettings settings = this.Options.GetApiClient().GetViewSettings(this.Options.ProjectId, ((int?)(this.Options.FileAreaId)));
                if ((settings.GetLevels() != null)) {
                    if ((settings.GetLevels().Count > 0)) {
                        context.calbedexLevelArray = settings.GetLevels().ToArray();
                    }
                }
                // Maps each elevation to its level key; when two coordinates share an elevation
                // the later one wins. BuildLevelMappings matches rows against these keys within
                // 0.01.
                foreach (var coordinate in settings.GetCoordinates()) {
                    context.elevationNames[coordinate.GetElevation()] = coordinate.GetLevelKey();
                }
                // Drops levels whose Elevation is null or NaN. This must run before the entry
                // loop, which reads Elevation.Value without a check.
                context.calbedexLevelArray = Enumerable.ToArray<ValueSample>(Enumerable.Where<ValueSample>((System.Collections.Generic.IEnumerable<ValueSample>)(context.calbedexLevelArray), LevelMappingView.LevelMappingViewModel.PredicateCache.cachedHasValue ?? (LevelMappingView.LevelMappingViewModel.PredicateCache.cachedHasValue = new global::System.Func<ValueSample, bool>(LevelMappingView.LevelMappingViewModel.PredicateCache.Instance.HasValidElevation))));
                context.calbedexLevels = new System.Collections.Generic.List<LevelMappingView.LevelMappingViewModel.LevelItem.LevelEntry>();
                context.defaultDrawing = new LevelMappingView.DrawingEntry();
                context.defaultDrawing.DrawingPath = string.Empty;
                context.defaultDrawing.DefaultDrawingName = StringDecoder.Get(-1556162496);
                this.DefaultDrawingList = new System.Collections.Generic.Dictionary<long, System.Collections.Generic.List<LevelMappingView.DrawingEntry>>();
                // Key -1 holds a list with just the no-drawing entry.
                this.DefaultDrawingList[-1L] = new System.Collections.Generic.List<LevelMappingView.DrawingEntry>();
                this.DefaultDrawingList[-1L].Add(context.defaultDrawing);
                context.floorItems = new System.Collections.Generic.List<LevelMappingView.LevelMappingViewModel.LevelItem.LevelEntry>();
                if (this.Options.IsRevitFM) {
                    // FM only: one LevelEntry per floor name, and every row shares this list as
                    // its CyvaNixFloorList.
                    context.floorItems = Enumerable.ToList<LevelMappingView.LevelMappingViewModel.LevelItem.LevelEntry>(Enumerable.Select<string, LevelMappingView.LevelMappingViewModel.LevelItem.LevelEntry>((System.Collections.Generic.IEnumerable<string>)(this.Options.GetFmClient().GetFloorNames()), new global::System.Func<string, LevelMappingView.LevelMappingViewModel.LevelItem.LevelEntry>((string floorName) => {
                                        LevelMappingView.LevelMappingViewModel.LevelItem.LevelEntry floor = new LevelMappingView.LevelMappingViewModel.LevelItem.LevelEntry();
                                        floor.Name = floorName;
                                        return floor;
                                    })));
                }
                // Entries are made in the same order as calbedexLevelArray. The row index used in
                // BuildLevelMappings relies on that order, since each row's list starts with these
                // entries.
                foreach (var level in context.calbedexLevelArray) {
                    LevelMappingView.LevelMappingViewModel.LevelItem.LevelEntry entry = new LevelMappingView.LevelMappingViewModel.LevelItem.LevelEntry();
                    entry.LevelKey = level.GetKey();
                    // The display name joins the level name and its elevation, written in
                    // invariant culture with a fixed format, with decoded separator and suffix
                    // strings; RevitLevel uses the same format.
                    entry.Name = (((level.Name + StringDecoder.Get(-1556162112)) 
                                + (level.Elevation.Value.ToString(StringDecoder.Get(-1556152801), global::System.Globalization.CultureInfo.InvariantCulture) + StringDecoder.Get(-1556162055))));
                    entry.LevelUserType = level.GetUserType();
                    entry.SetElevation(level.Elevation);
                    entry.SetDrawing(new LevelMappingView.DrawingEntry());
                    entry.GetDrawing().DrawingPath = level.GetDrawingPath();
                    entry.GetDrawing().DefaultDrawingName = level.DefaultDrawingName;
                    context.calbedexLevels.Add(entry);
                }
                // UTF-8 bytes of the project key, used to hash view unique ids into drawing paths.
                context.projectKeyBytes = global::System.Text.Encoding.UTF8.GetBytes(this.Options.ProjectKey);
                context.levelsById = new System.Collections.Generic.Dictionary<long, LevelMappingView.LevelMappingViewModel.LevelItem>();
                ((global::System.Windows.Threading.Dispatcher)(state)).Invoke(new global::System.Windows.Forms.MethodInvoker(context.BuildLevelMappings));
                // Reached only after BuildLevelMappings has finished, since Dispatcher.Invoke
                // waits for it.
                this.NextEnabled = true;
            }

            /// <summary>
            /// Carries LoadLevels' results to the UI thread and builds the rows there.
            /// </summary>
            internal sealed class RefreshContext {
                
                public LevelMappingView.LevelMappingViewModel owner;

                /// <summary>
                /// One row per distinct Revit level id, so several views on one level give a single
                /// row.
                /// </summary>
                public System.Collections.Generic.Dictionary<long, LevelMappingView.LevelMappingViewModel.LevelItem> levelsById;

                public System.Collections.Generic.List<LevelMappingView.LevelMappingViewModel.LevelItem.LevelEntry> floorItems;

                public System.Collections.Generic.List<LevelMappingView.LevelMappingViewModel.LevelItem.LevelEntry> calbedexLevels;

                public byte[] projectKeyBytes;

                /// <summary>
                /// Elevation to level key, taken from the project coordinates.
                /// </summary>
                public System.Collections.Generic.Dictionary<double, string> elevationNames;

                /// <summary>
                /// Cloud levels with a valid elevation, in the same order as calbedexLevels.
                /// </summary>
                public ValueSample[] calbedexLevelArray;

                /// <summary>
                /// The single no-drawing entry, shared by the key -1 list and the head of every
                /// row's list.
                /// </summary>
                public LevelMappingView.DrawingEntry defaultDrawing;
                
                /// <summary>
                /// Builds the rows in five passes. It collects the chosen views and sheet
                /// viewports, makes a row per Revit level, and records drawings per level from
                /// views and sheets. It then picks each row's cloud level by key or elevation and
                /// builds each row's drawing list and selection. It ends by replacing owner.List,
                /// sorted by elevation.
                /// </summary>
                internal void BuildLevelMappings() {
                    long levelId = default;
                    System.Collections.Generic.List<Autodesk.Revit.DB.View> views = new System.Collections.Generic.List<Autodesk.Revit.DB.View>();
                    if (this.owner.Options.IncludeViews) {
                        var mappedViews = this.owner.Options.Views;
                        global::System.Func<UploadOptions.MappedParameter, bool> isActive = LevelMappingView.LevelMappingViewModel.PredicateCache.cachedActiveFilterA;
                        if ((isActive == null)) {
                            isActive = LevelMappingView.LevelMappingViewModel.PredicateCache.cachedActiveFilterA = new global::System.Func<UploadOptions.MappedParameter, bool>((UploadOptions.MappedParameter parameter) => (parameter.Action != UploadOptions.MappedParameter.ActionType.Delete));
                        }
                        foreach (var view in Enumerable.Where<UploadOptions.MappedParameter>((System.Collections.Generic.IEnumerable<UploadOptions.MappedParameter>)(mappedViews), isActive)) {
                            views.Add((this.owner.Options.GetDocument().GetElement(RevitIdConverter.ToElementId(view.ViewId)) as Autodesk.Revit.DB.View));
                        }
                    }
                    // Viewports that do not resolve are skipped here, unlike the view pass above.
                    if (this.owner.Options.IncludeSheets) {
                        foreach (var sheet in this.owner.Options.Sheets) {
                            if ((sheet.ViewportId.HasValue && (sheet.ViewportId.Value > ((long)(0))))) {
                                Autodesk.Revit.DB.Viewport viewport = (this.owner.Options.GetDocument().GetElement(RevitIdConverter.ToElementId(sheet.ViewportId.Value)) as Autodesk.Revit.DB.Viewport);
                                if ((viewport != null)) {
                                    views.Add((this.owner.Options.GetDocument().GetElement(viewport.ViewId) as Autodesk.Revit.DB.View));
                                }
                            }
                        }
                    }
                    foreach (var view in views) {
                        if ((view.GenLevel != null)) {
                            // Revit level ids are kept as long values; this id keys both
                            // levelsById and DefaultDrawingList.
                            levelId = RevitIdConverter.ToLong(view.GenLevel.Id);
                            LevelMappingView.LevelMappingViewModel.LevelItem item;
                            if (this.levelsById.TryGetValue(levelId, out item) == false) {
                                LevelMappingView.LevelMappingViewModel.LevelItem newItem = new LevelMappingView.LevelMappingViewModel.LevelItem();
                                newItem.LevelId = levelId;
                                // Index -1 and the empty lists mean nothing is picked yet; the
                                // matching pass below fills them in.
                                newItem.CalbedexLevelIndex = -1;
                                newItem.CalbedexLevelList = new System.Collections.Generic.List<LevelMappingView.LevelMappingViewModel.LevelItem.LevelEntry>();
                                newItem.CyvaNixFloorList = this.floorItems;
                                newItem.DefaultDrawingIndex = -1;
                                newItem.DefaultDrawingList = new System.Collections.Generic.List<LevelMappingView.DrawingEntry>();
                                // Row elevation is the level's project elevation passed through
                                // UnitConverter.ToMeters, plus Options.Origin.Y. This is the value
                                // the matching below compares with cloud elevations.
                                newItem.Elevation = (UnitConverter.ToMeters(view.GenLevel.ProjectElevation) + this.owner.Options.Origin.Y);
                                newItem.LevelName = view.GenLevel.Name;
                                newItem.NewLevelText = view.GenLevel.Name;
                                item = newItem;
                                // Entries are copied by reference, so all rows share the same
                                // LevelEntry objects; the reference comparisons in this file rely
                                // on that.
                                item.CalbedexLevelList.AddRange(this.calbedexLevels);
                                item.RevitLevel = (item.LevelName + StringDecoder.Get(-1556162112)
                                            + (item.Elevation.ToString(StringDecoder.Get(-1556152801), global::System.Globalization.CultureInfo.InvariantCulture) + StringDecoder.Get(-1556162055)));
                                this.levelsById.Add(item.LevelId, item);
                                if (this.owner.DefaultDrawingList.ContainsKey(levelId) == false) {
                                    this.owner.DefaultDrawingList[levelId] = new System.Collections.Generic.List<LevelMappingView.DrawingEntry>();
                                }
                            }
                        }
                    }
                    // Every non-deleted view in Options.Views adds a drawing to its level's list,
                    // keyed by its unique id hashed with the project key; IncludeViews is not
                    // checked here. Levels with no row have no list and are skipped, and a hash
                    // already in the list is not added again.
                    foreach (var mappedView in Enumerable.Where<UploadOptions.MappedParameter>((System.Collections.Generic.IEnumerable<UploadOptions.MappedParameter>)(this.owner.Options.Views), new global::System.Func<UploadOptions.MappedParameter, bool>((UploadOptions.MappedParameter parameter) => (parameter.Action != UploadOptions.MappedParameter.ActionType.Delete)))) {
                        Autodesk.Revit.DB.View view = (this.owner.Options.GetDocument().GetElement(RevitIdConverter.ToElementId(mappedView.ViewId)) as Autodesk.Revit.DB.View);
                        if ((view.GenLevel != null)) {
                            LevelMappingView.LevelMappingViewModel.UniqueIdMatcher matcher = new LevelMappingView.LevelMappingViewModel.UniqueIdMatcher();
                            matcher.expectedUniqueId = ParameterValueReader.HashValue(view.UniqueId, this.projectKeyBytes);
                            if ((this.owner.DefaultDrawingList.ContainsKey(RevitIdConverter.ToLong(view.GenLevel.Id)) 
                                        && (Enumerable.Any(this.owner.DefaultDrawingList[RevitIdConverter.ToLong(view.GenLevel.Id)], new global::System.Func<LevelMappingView.DrawingEntry, bool>(matcher.MatchesUniqueId)) == false))) {
                                this.owner.DefaultDrawingList[RevitIdConverter.ToLong(view.GenLevel.Id)].Add(new LevelMappingView.DrawingEntry() {
                                            DrawingPath = matcher.expectedUniqueId,
                                            DefaultDrawingName = view.Name
                                        });
                            }
                        }
                    }
                    // A sheet adds a drawing to the level of the view in its viewport. The path,
                    // however, is the hashed unique id of the view named by sheet.ViewId, and the
                    // label is the sheet's DisplayName.
                    foreach (var sheet in Enumerable.Where<UploadOptions.MappedParameter>((System.Collections.Generic.IEnumerable<UploadOptions.MappedParameter>)(this.owner.Options.Sheets), LevelMappingView.LevelMappingViewModel.PredicateCache.cachedActiveFilterC ?? (LevelMappingView.LevelMappingViewModel.PredicateCache.cachedActiveFilterC = new global::System.Func<UploadOptions.MappedParameter, bool>(LevelMappingView.LevelMappingViewModel.PredicateCache.Instance.IsActiveEntry)))) {
                        if ((sheet.ViewportId.HasValue && (sheet.ViewportId.Value > ((long)(0))))) {
                            Autodesk.Revit.DB.View view = (this.owner.Options.GetDocument().GetElement((this.owner.Options.GetDocument().GetElement(RevitIdConverter.ToElementId(sheet.ViewportId.Value)) as Autodesk.Revit.DB.Viewport)?.ViewId) as Autodesk.Revit.DB.View);
                            if (((view != null) 
                                        && (view.GenLevel != null))) {
                                LevelMappingView.LevelMappingViewModel.NamedDrawingFilter filter = new LevelMappingView.LevelMappingViewModel.NamedDrawingFilter();
                                filter.expectedName = ParameterValueReader.HashValue((this.owner.Options.GetDocument().GetElement(RevitIdConverter.ToElementId(sheet.ViewId)) as Autodesk.Revit.DB.View)?.UniqueId, this.projectKeyBytes);
                                long sheetLevelId = RevitIdConverter.ToLong(view.GenLevel.Id);
                                if ((this.owner.DefaultDrawingList.ContainsKey(sheetLevelId) 
                                            && (Enumerable.Any(this.owner.DefaultDrawingList[sheetLevelId], new global::System.Func<LevelMappingView.DrawingEntry, bool>(filter.MatchesName)) == false))) {
                                    this.owner.DefaultDrawingList[sheetLevelId].Add(new LevelMappingView.DrawingEntry() {
                                                DrawingPath = ParameterValueReader.HashValue((this.owner.Options.GetDocument().GetElement(RevitIdConverter.ToElementId(sheet.ViewId)) as Autodesk.Revit.DB.View)?.UniqueId, this.projectKeyBytes),
                                                DefaultDrawingName = sheet.DisplayName
                                            });
                                }
                            }
                        }
                    }
                    // Each row points at its level's list for now; the last pass replaces these
                    // with per-row lists.
                    foreach (var pair in this.levelsById) {
                        pair.Value.DefaultDrawingList = this.owner.DefaultDrawingList[pair.Value.LevelId];
                    }
                    // Rows are visited in ascending elevation.
                    foreach (var item in Enumerable.OrderBy<LevelMappingView.LevelMappingViewModel.LevelItem, double>((System.Collections.Generic.IEnumerable<LevelMappingView.LevelMappingViewModel.LevelItem>)(this.levelsById.Values), LevelMappingView.LevelMappingViewModel.PredicateCache.cachedElevationKey ?? (LevelMappingView.LevelMappingViewModel.PredicateCache.cachedElevationKey = new global::System.Func<LevelMappingView.LevelMappingViewModel.LevelItem, double>(LevelMappingView.LevelMappingViewModel.PredicateCache.Instance.GetSortElevation)))) {
                        item.IsNewLevel = this.owner.Options.IsRevitFM;
                        // First finds the coordinate whose elevation lies nearest the row,
                        // strictly within 0.01, and its key becomes closestKey. Example: a row at
                        // 3.000 with coordinates at 2.995 and 3.008 picks 2.995, since 0.005 is
                        // less than 0.008.
                        double closestDistance = 0.01;
                        string closestKey = null;
                        foreach (var elevation in this.elevationNames) {
                            if ((global::System.Math.Abs((elevation.Key - item.Elevation)) < closestDistance)) {
                                closestDistance = global::System.Math.Abs((elevation.Key - item.Elevation));
                                closestKey = elevation.Value;
                            }
                        }
                        {
                            int nearestIndex = -1;
                            // Next the cloud levels are scanned for the nearest one strictly
                            // within 0.2, and any level whose key equals closestKey is noted, the
                            // last such level winning. A key match takes priority over the nearest
                            // level. Example: cloud levels at 0.0, 3.0 and 6.0 and a row at 6.1
                            // give distances 6.1, 3.1 and 0.1, so nearestIndex is 2.
                            double nearestDistance = 0.2;
                            for (int index = 0; (index < this.calbedexLevelArray.Length); index = (index + 1)) {
                                var distance = ((double)(global::System.Math.Abs((this.calbedexLevelArray[index].Elevation.Value - item.Elevation))));
                                if ((distance < nearestDistance)) {
                                    nearestIndex = index;
                                    nearestDistance = distance;
                                }
                                if ((this.calbedexLevelArray[index].GetKey() == closestKey)) {
                                    item.CalbedexLevelIndex = index;
                                }
                            }
                            if ((nearestIndex >= 0)) {
                                if ((item.CalbedexLevelIndex < 0)) {
                                    item.CalbedexLevelIndex = nearestIndex;
                                }
                                // Valid because the row's list begins with the same entries, in
                                // the same order, as calbedexLevelArray.
                                var selectedLevel = item.CalbedexLevelList[item.CalbedexLevelIndex];
                                item.LevelUserType = selectedLevel.LevelUserType;
                            }
                            else {
                                // With no cloud level within 0.2, a placeholder with a null key
                                // and elevation is appended to this row's list, one past the real
                                // levels. It is chosen unless a key match already set the index.
                                // Example: cloud levels at 0.0 and 3.0 and a row at 4.5 get the
                                // placeholder at index 2.
                                LevelMappingView.LevelMappingViewModel.LevelItem.LevelEntry noLevel = new LevelMappingView.LevelMappingViewModel.LevelItem.LevelEntry() { Name = StringDecoder.Get(-1556162066), LevelKey = null };
                                noLevel.SetElevation(((double?)(null)));
                                noLevel.LevelUserType = LevelUserType.Unknown;
                                item.CalbedexLevelList.Add(noLevel);
                                if ((item.CalbedexLevelIndex < 0)) {
                                    item.CalbedexLevelIndex = (item.CalbedexLevelList.Count - 1);
                                }
                                item.LevelUserType = LevelUserType.Unknown;
                            }
                            // Every row leaves this pass with a valid index.
                            item.CalbedexLevelText = item.CalbedexLevelList[item.CalbedexLevelIndex].Name;
                        }
                    }
                    // Builds each row's own drawing list. It holds the no-drawing entry, then the
                    // selected cloud level's drawing if it has a path and name and no level list
                    // already holds that path. Last come the drawings of every row, this one
                    // included, whose selected entry is the same object.
                    foreach (var item in this.levelsById.Values) {
                        LevelMappingView.LevelMappingViewModel.DefaultDrawingFilter filter = new LevelMappingView.LevelMappingViewModel.DefaultDrawingFilter();
                        System.Collections.Generic.List<LevelMappingView.DrawingEntry> drawings = new System.Collections.Generic.List<LevelMappingView.DrawingEntry>();
                        drawings.Add(this.defaultDrawing);
                        filter.drawing = new LevelMappingView.DrawingEntry() {
                            DrawingPath = ((item.CalbedexLevelList[item.CalbedexLevelIndex].GetDrawing() != null) ? item.CalbedexLevelList[item.CalbedexLevelIndex].GetDrawing().DrawingPath : null),
                            DefaultDrawingName = ((item.CalbedexLevelList[item.CalbedexLevelIndex].GetDrawing() != null) ? item.CalbedexLevelList[item.CalbedexLevelIndex].GetDrawing().DefaultDrawingName : null)
                        };
                        if ((((string.IsNullOrEmpty(filter.drawing.DrawingPath) == false) 
                                    && (string.IsNullOrEmpty(filter.drawing.DefaultDrawingName) == false)) 
                                    && (Enumerable.Any(this.owner.DefaultDrawingList.Values, new global::System.Func<System.Collections.Generic.List<LevelMappingView.DrawingEntry>, bool>(filter.AnyMatchingDrawing)) == false))) {
                            drawings.Add(filter.drawing);
                        }
                        foreach (var other in this.levelsById.Values) {
                            // Placeholder entries are distinct for each row, so a placeholder row
                            // collects only its own drawings.
                            if ((((object)(item.CalbedexLevelList[item.CalbedexLevelIndex])) == ((object)(other.CalbedexLevelList[other.CalbedexLevelIndex])))) {
                                drawings.AddRange(this.owner.DefaultDrawingList[other.LevelId]);
                            }
                        }
                        item.DefaultDrawingList = drawings;
                        {
                            // Selects the last entry whose path equals the cloud level's drawing
                            // path. With no match the index keeps the -1 set at row creation and
                            // becomes 0, the no-drawing entry.
                            string drawingPath = ((item.CalbedexLevelList[item.CalbedexLevelIndex].GetDrawing() != null) ? item.CalbedexLevelList[item.CalbedexLevelIndex].GetDrawing().DrawingPath : null);
                            for (int index = 0; (index < item.DefaultDrawingList.Count); index = (index + 1)) {
                                if ((item.DefaultDrawingList[index].DrawingPath == drawingPath)) {
                                    item.DefaultDrawingIndex = index;
                                }
                            }
                            item.DefaultDrawingIndex = ((item.DefaultDrawingIndex < 0) ? 0 : item.DefaultDrawingIndex);
                        }
                    }
                    // Replacing List raises its notification, so bound controls receive all rows
                    // at once.
                    this.owner.List = new ObservableList<LevelMappingView.LevelMappingViewModel.LevelItem>(Enumerable.ToList<LevelMappingView.LevelMappingViewModel.LevelItem>(Enumerable.OrderBy<LevelMappingView.LevelMappingViewModel.LevelItem, double>((System.Collections.Generic.IEnumerable<LevelMappingView.LevelMappingViewModel.LevelItem>)(this.levelsById.Values), LevelMappingView.LevelMappingViewModel.PredicateCache.cachedElevationSort ?? (LevelMappingView.LevelMappingViewModel.PredicateCache.cachedElevationSort = new global::System.Func<LevelMappingView.LevelMappingViewModel.LevelItem, double>(LevelMappingView.LevelMappingViewModel.PredicateCache.Instance.GetOrderElevation)))));
                }
            }

            /// <summary>
            /// Captured state for the Any test in BuildLevelMappings: true when a list holds an
            /// entry with the same DrawingPath as the cloud level's drawing.
            /// </summary>
            internal sealed class DefaultDrawingFilter {
                
                public LevelMappingView.DrawingEntry drawing;
                
                public global::System.Func<LevelMappingView.DrawingEntry, bool> cachedMatch;

                internal bool AnyMatchingDrawing(System.Collections.Generic.List<LevelMappingView.DrawingEntry> drawings) {
                    return Enumerable.Any(drawings, this.cachedMatch ?? (this.cachedMatch = new global::System.Func<LevelMappingView.DrawingEntry, bool>(this.IsSameDrawingName)));
                }

                internal bool IsSameDrawingName(LevelMappingView.DrawingEntry candidate) {
                    return (candidate.DrawingPath == this.drawing.DrawingPath);
                }
            }

            /// <summary>
            /// Matches a sheet drawing by DrawingPath against a hashed unique id.
            /// </summary>
            internal sealed class NamedDrawingFilter {
                
                public string expectedName;

                internal bool MatchesName(LevelMappingView.DrawingEntry drawing) {
                    return (drawing.DrawingPath == this.expectedName);
                }
            }

            /// <summary>
            /// Static, lazily filled delegate caches shared by every view model; Instance is the
            /// target for the method-based delegates.
            /// </summary>
            [global::System.Serializable()]
            internal sealed class PredicateCache {
                
                public static readonly LevelMappingView.LevelMappingViewModel.PredicateCache Instance = new LevelMappingView.LevelMappingViewModel.PredicateCache();

                public static global::System.Func<ValueSample, bool> cachedHasValue;

                public static global::System.Func<string, LevelMappingView.LevelMappingViewModel.LevelItem.LevelEntry> cachedLevelFactory;

                public static global::System.Func<UploadOptions.MappedParameter, bool> cachedActiveFilterA;

                public static global::System.Func<UploadOptions.MappedParameter, bool> cachedActiveFilterB;

                public static global::System.Func<UploadOptions.MappedParameter, bool> cachedActiveFilterC;

                public static global::System.Func<LevelMappingView.LevelMappingViewModel.LevelItem, double> cachedElevationKey;
                
                public static global::System.Func<LevelMappingView.LevelMappingViewModel.LevelItem, double> cachedElevationSort;
                
                /// <summary>
                /// True only for a present, non-NaN elevation; infinities pass.
                /// </summary>
                internal bool HasValidElevation(ValueSample level) {
                    if (level.Elevation.HasValue) {
                        return (!global::System.Double.IsNaN(level.Elevation.Value));
                    }
                    return false;
                }
                
                internal bool IsActiveElement(UploadOptions.MappedParameter parameter) {
                    return (parameter.Action != UploadOptions.MappedParameter.ActionType.Delete);
                }
                
                internal bool IsActiveItem(UploadOptions.MappedParameter parameter) {
                    return (parameter.Action != UploadOptions.MappedParameter.ActionType.Delete);
                }
                
                internal bool IsActiveEntry(UploadOptions.MappedParameter parameter) {
                    return (parameter.Action != UploadOptions.MappedParameter.ActionType.Delete);
                }
                
                /// <summary>
                /// Key for the elevation order of the matching pass; GetOrderElevation gives the
                /// same key for the final List order.
                /// </summary>
                internal double GetSortElevation(LevelMappingView.LevelMappingViewModel.LevelItem item) {
                    return item.Elevation;
                }
                
                internal double GetOrderElevation(LevelMappingView.LevelMappingViewModel.LevelItem item) {
                    return item.Elevation;
                }
            }

            /// <summary>
            /// Matches a view drawing by DrawingPath against that view's hashed unique id.
            /// </summary>
            internal sealed class UniqueIdMatcher {
                
                public string expectedUniqueId;

                internal bool MatchesUniqueId(LevelMappingView.DrawingEntry drawing) {
                    return (drawing.DrawingPath == this.expectedUniqueId);
                }
            }
           
            /// <summary>
            /// One row: a Revit level with its candidate cloud levels, floors and drawings, and the
            /// user's picks. Only the text and drawing members raise PropertyChanged themselves.
            /// The index, list and user type setters stay silent, so OnLevelComboChanged raises
            /// notifications by hand.
            /// </summary>
            public sealed class LevelItem : global::System.ComponentModel.INotifyPropertyChanged {
                
                private string calbedexLevelText;
                
                private string newLevelText;
                
                private LevelUserType levelUserType;
                
                private int defaultDrawingIndex;
                
                private System.Collections.Generic.List<LevelMappingView.DrawingEntry> defaultDrawingList;
                
                private global::System.ComponentModel.PropertyChangedEventHandler propertyChanged;
                
                /// <summary>
                /// Revit level id, also the key into the view model's DefaultDrawingList.
                /// </summary>
                public long LevelId;
                
                public string LevelName;
                
                /// <summary>
                /// Revit elevation after conversion and origin shift, used for sorting and for
                /// cloud matching.
                /// </summary>
                public double Elevation;
                
                /// <summary>
                /// Set to IsRevitFM during matching; it picks which of the two new-name controls is
                /// visible.
                /// </summary>
                public bool IsNewLevel;
                
                private string revitLevel;

                private System.Collections.Generic.List<LevelMappingView.LevelMappingViewModel.LevelItem.LevelEntry> calbedexLevelList;

                private System.Collections.Generic.List<LevelMappingView.LevelMappingViewModel.LevelItem.LevelEntry> cyvaNixFloorList;

                /// <summary>
                /// -1 until matched; after that an index into CalbedexLevelList, whose first
                /// entries follow the order of the cloud level array.
                /// </summary>
                private int calbedexLevelIndex;

                private int? cyvaNixFloorIndex;
                
                /// <summary>
                /// Public so the page can raise notifications for properties whose setters raise
                /// none.
                /// </summary>
                public void OnPropertyChanged(string propertyName) {
                    if ((this.propertyChanged != null)) {
                        this.propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
                    }
                }
                
                public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
                    add {
                        global::System.ComponentModel.PropertyChangedEventHandler current = this.propertyChanged;
                        global::System.ComponentModel.PropertyChangedEventHandler expected;
                        do {
                            expected = current;
                            global::System.ComponentModel.PropertyChangedEventHandler combined = ((global::System.ComponentModel.PropertyChangedEventHandler)(global::System.Delegate.Combine(expected, value)));
                            current = global::System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, combined, expected);
                        } while ((((object)(current)) != ((object)(expected))));
                    }
                    remove {
                        global::System.ComponentModel.PropertyChangedEventHandler current = this.propertyChanged;
                        global::System.ComponentModel.PropertyChangedEventHandler expected;
                        do {
                            expected = current;
                            global::System.ComponentModel.PropertyChangedEventHandler combined = ((global::System.ComponentModel.PropertyChangedEventHandler)(global::System.Delegate.Remove(expected, value)));
                            current = global::System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, combined, expected);
                        } while ((((object)(current)) != ((object)(expected))));
                    }
                }
                
                public string CalbedexLevelText {
                    get {
                        return this.calbedexLevelText;
                    }
                    set {
                        if ((this.calbedexLevelText != value)) {
                            this.calbedexLevelText = value;
                            this.OnPropertyChanged(StringDecoder.Get(-1556162531));
                        }
                    }
                }
                
                public string NewLevelText {
                    get {
                        return this.newLevelText;
                    }
                    set {
                        if ((this.newLevelText != value)) {
                            this.newLevelText = value;
                            this.OnPropertyChanged(StringDecoder.Get(-1556162554));
                        }
                    }
                }
                
                public string RevitLevel {
                    get {
                        return this.revitLevel;
                    }
                    set {
                        this.revitLevel = value;
                    }
                }
                
                public System.Collections.Generic.List<LevelMappingView.LevelMappingViewModel.LevelItem.LevelEntry> CalbedexLevelList {
                    get {
                        return this.calbedexLevelList;
                    }
                    set {
                        this.calbedexLevelList = value;
                    }
                }

                public System.Collections.Generic.List<LevelMappingView.LevelMappingViewModel.LevelItem.LevelEntry> CyvaNixFloorList {
                    get {
                        return this.cyvaNixFloorList;
                    }
                    set {
                        this.cyvaNixFloorList = value;
                    }
                }

                public int CalbedexLevelIndex {
                    get {
                        return this.calbedexLevelIndex;
                    }
                    set {
                        this.calbedexLevelIndex = value;
                    }
                }
                
                public int? CyvaNixFloorIndex {
                    get {
                        return this.cyvaNixFloorIndex;
                    }
                    set {
                        this.cyvaNixFloorIndex = value;
                    }
                }

                public System.Collections.Generic.List<LevelMappingView.DrawingEntry> DefaultDrawingList {
                    get {
                        return this.defaultDrawingList;
                    }
                    set {
                        // Compared by reference, so assigning the same list object raises nothing.
                        if ((this.defaultDrawingList != value)) {
                            this.defaultDrawingList = value;
                            this.OnPropertyChanged(StringDecoder.Get(-1556162507));
                        }
                    }
                }
                
                public int DefaultDrawingIndex {
                    get {
                        return this.defaultDrawingIndex;
                    }
                    set {
                        if ((this.defaultDrawingIndex != value)) {
                            this.defaultDrawingIndex = value;
                            this.OnPropertyChanged(StringDecoder.Get(-1556162470));
                        }
                    }
                }
                
                public LevelUserType LevelUserType {
                    get {
                        return this.levelUserType;
                    }
                    set {
                        // Assigns only on a change and raises no notification.
                        if ((this.levelUserType != value)) {
                            this.levelUserType = value;
                        }
                    }
                }
                
                /// <summary>
                /// Visible when the selected entry has a null LevelKey, which is the case in which
                /// ApplyMappings requires a non-blank NewLevelText. An index of -1 keeps it
                /// collapsed.
                /// </summary>
                public global::System.Windows.Visibility NewLevelNameVisibility {
                    get {
                        if (((this.CalbedexLevelIndex >= 0) 
                                    && (this.CalbedexLevelList[this.CalbedexLevelIndex].LevelKey == null))) {
                            return global::System.Windows.Visibility.Visible;
                        }
                        return global::System.Windows.Visibility.Collapsed;
                    }
                }
                
                /// <summary>
                /// Shown in FM mode, when IsNewLevel is true; NewLevelNameTextVisibility is its
                /// exact opposite.
                /// </summary>
                public global::System.Windows.Visibility NewLevelNameDropDownVisibility {
                    get {
                        if (this.IsNewLevel) {
                            return global::System.Windows.Visibility.Visible;
                        }
                        return global::System.Windows.Visibility.Collapsed;
                    }
                }
                
                public global::System.Windows.Visibility NewLevelNameTextVisibility {
                    get {
                        if ((this.IsNewLevel == false)) {
                            return global::System.Windows.Visibility.Visible;
                        }
                        return global::System.Windows.Visibility.Collapsed;
                    }
                }

                /// <summary>
                /// A cloud level or FM floor option, where floors carry only a Name. Instances are
                /// shared between rows, and the code compares them by identity.
                /// </summary>
                public sealed class LevelEntry {
                    
                    private string name;

                    public string LevelKey;
                    
                    private LevelUserType levelUserType;
                    
                    private LevelMappingView.DrawingEntry drawing;
                    
                    private System.Nullable<double> elevation;
                    
                    public string Name {
                        get {
                            return this.name;
                        }
                        set {
                            this.name = value;
                        }
                    }
                    
                    public LevelUserType LevelUserType {
                        get {
                            return this.levelUserType;
                        }
                        set {
                            this.levelUserType = value;
                        }
                    }
                    
                    public LevelMappingView.DrawingEntry GetDrawing() {
                        return this.drawing;
                    }
                    
                    public void SetDrawing(LevelMappingView.DrawingEntry value) {
                        this.drawing = value;
                    }
                    
                    public System.Nullable<double> GetElevation() {
                        return this.elevation;
                    }
                    
                    public void SetElevation(System.Nullable<double> value) {
                        this.elevation = value;
                    }
                }
            }
        }

        /// <summary>
        /// Static, lazily filled delegate caches for the view's own filters; both methods return
        /// true for any entry whose Action is not Delete.
        /// </summary>
        [global::System.Serializable()]
        private sealed class ActiveFilterCache {
            public static global::System.Func<UploadOptions.MappedParameter, bool> cachedIsLiveElement;
            public static global::System.Func<UploadOptions.MappedParameter, bool> cachedIsLiveView;
            public static global::System.Func<UploadOptions.MappedParameter, bool> cachedIsLiveEntry;
            public static readonly LevelMappingView.ActiveFilterCache Instance = new LevelMappingView.ActiveFilterCache();

            internal bool IsLiveElement(UploadOptions.MappedParameter parameter) {
                return (parameter.Action != UploadOptions.MappedParameter.ActionType.Delete);
            }

            internal bool IsLiveView(UploadOptions.MappedParameter parameter) {
                return (parameter.Action != UploadOptions.MappedParameter.ActionType.Delete);
            }
        }

        /// <summary>
        /// A drawing choice identified by DrawingPath, where an empty string means no drawing, and
        /// labelled by DefaultDrawingName.
        /// </summary>
        public sealed class DrawingEntry {
            
            private string defaultDrawingName;

            public string DrawingPath;
            
            public string DefaultDrawingName {
                get {
                    return this.defaultDrawingName;
                }
                set {
                    this.defaultDrawingName = value;
                }
            }
        }

        /// <summary>
        /// Treats entries as equal when their DrawingPath values match: two nulls are equal, but a
        /// single null is not. GetHashCode needs a non-null entry with a non-null DrawingPath.
        /// </summary>
        public sealed class DrawingEntryComparer : global::System.Collections.Generic.IEqualityComparer<LevelMappingView.DrawingEntry> {
            
            public bool Equals(LevelMappingView.DrawingEntry first, LevelMappingView.DrawingEntry second) {
                if (((first == null) 
                            && (second == null))) {
                    return true;
                }
                if (((first == null) 
                            || (second == null))) {
                    return false;
                }
                return (first.DrawingPath == second.DrawingPath);
            }
            
            public int GetHashCode(LevelMappingView.DrawingEntry entry) {
                return entry.DrawingPath.GetHashCode();
            }
        }
    }
}
