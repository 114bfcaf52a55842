/*
 * Shows a grid of Revit sheets or views that the user can pick for export, with a planned upload
 * action and the last upload time for each row. ReloadList queues SheetViewModel.LoadItems on a
 * pool thread and passes the control's Dispatcher. LoadItems reads earlier uploads from the
 * UploadSession, parses the manifest once per chunk index, and then runs LoadWorker.BuildRows on
 * the dispatcher to turn each exportable view into a ViewItem row. It sorts selected rows to the
 * front and publishes them as List. Grid handlers change the selection and the parameter columns,
 * and most of them trigger a reload. ExportSheets turns the selected rows into ExportItem entries,
 * writes them and the column choices back into the UploadSession, and raises ApplyRequested, so
 * Options must be set before StartLoad or ExportSheets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;
using Autodesk.Revit.DB;
using WinForms = System.Windows.Forms;

namespace App.Assets.Columns
{
    /// <summary>
    /// Interaction logic for OptionsViewControl.xaml
    /// </summary>
    public sealed partial class SheetSettingsView : UserControl, IExportView
    {
        /// <summary>
        /// Binding source for the page. It holds the column configuration, the row list and the
        /// Next button state. The static actionsByUid and parsedChunkIndex are shared by every
        /// instance and are reset whenever a new instance is constructed.
        /// </summary>
        public sealed class SheetViewModel : INotifyPropertyChanged
        {
            /// <summary>
            /// One grid row per Revit view or sheet. Only IsSelected and LevelName raise change
            /// notifications, so the other fields reach the grid only when the whole List is
            /// replaced.
            /// </summary>
            public sealed class ViewItem : INotifyPropertyChanged
            {
                private PropertyChangedEventHandler propertyChanged;

                private bool isSelected;

                private string discipline;

                private string subDiscipline;

                private string name;

                private string viewType;

                private string levelName;

                private string sheetNumber;

                private List<UploadSession.ExportItem.ExportAction> actionList;

                private UploadSession.ExportItem.ExportAction action;

                private string lastUpload;

                private string extra1;

                private string extra2;

                public string UniqueId;

                public long ElementId;

                /// <summary>
                /// Each row loads its own copy of the preview image from the executing assembly's
                /// embedded resources when it is constructed.
                /// </summary>
                private ImageSource previewIcon = EmbeddedResourceLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), "FenviNix.Resources.Preview.png");

                /// <summary>
                /// The add and remove accessors retry with a compare-exchange until no other thread
                /// has replaced the delegate between the read and the swap, so concurrent
                /// subscriptions are not lost.
                /// </summary>
                public event PropertyChangedEventHandler PropertyChanged
                {
                    add
                    {
                        PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
                        PropertyChangedEventHandler propertyChangedEventHandler2;
                        do
                        {
                            propertyChangedEventHandler2 = propertyChangedEventHandler;
                            PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, value);
                            propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref propertyChanged, value2, propertyChangedEventHandler2);
                        }
                        while (propertyChangedEventHandler != propertyChangedEventHandler2);
                    }
                    remove
                    {
                        PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
                        PropertyChangedEventHandler propertyChangedEventHandler2;
                        do
                        {
                            propertyChangedEventHandler2 = propertyChangedEventHandler;
                            PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, value);
                            propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref propertyChanged, value2, propertyChangedEventHandler2);
                        }
                        while (propertyChangedEventHandler != propertyChangedEventHandler2);
                    }
                }

                /// <summary>
                /// Raises PropertyChanged for the given name and does nothing when no handler is
                /// attached.
                /// </summary>
                public void RaisePropertyChanged(string propertyName)
                {
                    if (propertyChanged != null)
                    {
                        propertyChanged(this, new PropertyChangedEventArgs(propertyName));
                    }
                }

                public bool IsSelected
                {
                    get
                    {
                        return isSelected;
                    }
                    set
                    {
                        if (isSelected != value)
                        {
                            isSelected = value;
                            // A row with no ActionList and an ElementId of 0 cannot stay selected.
                            // Setting true is reverted to false, but both notifications still fire
                            // so a bound checkbox reads false again. BuildRows sets IsSelected
                            // before ActionList, so a view whose id converted to 0 would lose its
                            // carried-over selection.
                            if (ActionList == null && ElementId == 0L)
                            {
                                isSelected = false;
                            }
                            // RowColor is notified together with IsSelected because a row's colour
                            // binding depends on the selection state.
                            RaisePropertyChanged("IsSelected");
                            RaisePropertyChanged("RowColor");
                        }
                    }
                }

                public string Discipline
                {
                    get
                    {
                        return discipline;
                    }
                    set
                    {
                        discipline = value;
                    }
                }

                public string SubDiscipline
                {
                    get
                    {
                        return subDiscipline;
                    }
                    set
                    {
                        subDiscipline = value;
                    }
                }

                public string Name
                {
                    get
                    {
                        return name;
                    }
                    set
                    {
                        name = value;
                    }
                }

                public string ViewType
                {
                    get
                    {
                        return viewType;
                    }
                    set
                    {
                        viewType = value;
                    }
                }

                public string SheetNumber
                {
                    get
                    {
                        return sheetNumber;
                    }
                    set
                    {
                        sheetNumber = value;
                    }
                }

                public string LevelName
                {
                    get
                    {
                        return levelName;
                    }
                    set
                    {
                        if (levelName != value)
                        {
                            levelName = value;
                            RaisePropertyChanged("LevelName");
                        }
                    }
                }

                public List<UploadSession.ExportItem.ExportAction> ActionList
                {
                    get
                    {
                        return actionList;
                    }
                    set
                    {
                        actionList = value;
                    }
                }

                /// <summary>
                /// The setter also stores the action in the static actionsByUid under UniqueId,
                /// which lets a user's choice survive a reload. Rows whose UniqueId is null are not
                /// recorded, so UniqueId has to be set before Action, as BuildRows does.
                /// </summary>
                public UploadSession.ExportItem.ExportAction Action
                {
                    get
                    {
                        return action;
                    }
                    set
                    {
                        action = value;
                        if (UniqueId != null)
                        {
                            actionsByUid[UniqueId] = value;
                        }
                    }
                }

                public string LastUpload
                {
                    get
                    {
                        return lastUpload;
                    }
                    set
                    {
                        lastUpload = value;
                    }
                }

                public string Extra1
                {
                    get
                    {
                        return extra1;
                    }
                    set
                    {
                        extra1 = value;
                    }
                }

                public string Extra2
                {
                    get
                    {
                        return extra2;
                    }
                    set
                    {
                        extra2 = value;
                    }
                }

                /// <summary>
                /// Only positive element ids can be previewed, and OnPreviewClick applies the same
                /// test before it opens a window.
                /// </summary>
                public bool CanPreview
                {
                    get
                    {
                        return ElementId > 0L;
                    }
                }

                public ImageSource PreviewIcon
                {
                    get
                    {
                        return previewIcon;
                    }
                    set
                    {
                        previewIcon = value;
                    }
                }
            }

            /// <summary>
            /// Carries the inputs that LoadItems prepares on a pool thread into BuildRows, which
            /// runs on the dispatcher thread. LoadItems fills every field before it invokes
            /// BuildRows. The dispatcher is stored as object and cast back to Dispatcher when it is
            /// used.
            /// </summary>
            internal sealed class LoadWorker
            {
                public SheetViewModel owner;

                public UploadSession.FileLinkInfo settings;

                public object dispatcher;

                public HashSet<string> selectedUniqueIds;

                /// <summary>
                /// UTF-8 bytes of the session token, used as the salt when hashing unique ids so
                /// that rows can match uploads recorded under a hashed id.
                /// </summary>
                public byte[] keyBytes;

                /// <summary>
                /// Earlier uploads keyed by their title. BuildRows removes each entry that it
                /// matches to a view, by plain id and by hashed id.
                /// </summary>
                public Dictionary<string, DocumentInfo> sheetUploadsByUid;

                public Dictionary<string, DocumentInfo> viewUploadsByUid;

                /// <summary>
                /// Maps an upload title to its owner, taken from files in sheet mode and from
                /// folders otherwise. A row whose plain or hashed unique id is present here gets
                /// the Update action instead of New.
                /// </summary>
                public Dictionary<string, string> uploadNames;

                /// <summary>
                /// Rows collected by BuildRows. LoadItems sorts them and wraps them into the
                /// published List.
                /// </summary>
                public List<ViewItem> itemList;

                /// <summary>
                /// Builds the column choices and one row per exportable view. It restores the saved
                /// column selection from the link settings and carries over the selection, either
                /// from the current rows or from sheet sets on a first load. For each view it
                /// resolves the last upload time and the action, then filters out hidden or
                /// unleveled views and fills the parameter columns.
                /// </summary>
                internal void BuildRows()
                {
                    // Passes SheetMode and its negation to the helper, so the same code collects
                    // sheets in one mode and views in the other.
                    IEnumerable<View> views = RevitElementHelpers.GetExportableViews(owner.Options.GetDocument(), owner.SheetMode, !owner.SheetMode);
                    // Both combo lists start with one resolved entry ahead of the raw parameter
                    // names. Index 0 therefore means that no parameter is chosen, and index i+1
                    // stands for raw name i.
                    owner.viewParametersRaw = ParameterNameCollector.CollectParameterNames(views, false, true);
                    List<string> parameters = new List<string>();
                    parameters.Add(StringResolver.Resolve(539588550));
                    parameters.AddRange(owner.viewParametersRaw);
                    owner.ViewParameters = parameters;
                    List<string> mainParameters = new List<string>();
                    mainParameters.Add(StringResolver.Resolve(539588408));
                    mainParameters.AddRange(owner.viewParametersRaw);
                    owner.ViewParametersMain = mainParameters;
                    // Restores the saved column choice with the same field mapping that
                    // ExportSheets writes back: linkName holds the constant discipline value,
                    // linkId the discipline parameter and linkPath the sub-discipline parameter.
                    owner.ConstantDisciplineValue = settings.linkName;
                    owner.DisciplineName = settings.linkId;
                    owner.SubDisciplineName = settings.linkPath;
                    // UseColors mirrors includeFamilies in sheet mode and includeRooms otherwise,
                    // and ExportSheets writes the value back to the same flag.
                    if (owner.SheetMode)
                    {
                        owner.UseColors = owner.Options.includeFamilies;
                    }
                    else
                    {
                        owner.UseColors = owner.Options.includeRooms;
                    }
                    // IndexOf returns -1 when the saved name is not in the list, and Math.Max
                    // turns that into 0. For example, a saved discipline parameter that no longer
                    // exists selects the first entry and makes the constant-discipline field
                    // visible.
                    owner.DisciplineIndex = Math.Max(0, owner.ViewParametersMain.IndexOf(owner.DisciplineName));
                    owner.SubDisciplineIndex = Math.Max(0, owner.ViewParameters.IndexOf(owner.SubDisciplineName));
                    owner.ConstantDisciplineVisible = owner.DisciplineIndex == 0;
                    // With no rows yet, which is a first load or a chunk change that cleared List,
                    // sheet mode preselects the sheets of the named sheet sets. Otherwise the
                    // current selection is carried over by unique id.
                    if (owner.List == null || owner.List.Count == 0)
                    {
                        // BuildRows already runs on this dispatcher, and Dispatcher.Invoke from
                        // its own thread runs the delegate at once, so selectedUniqueIds is filled
                        // before the loop below reads it.
                        if (owner.SheetMode && owner.Options.warnings != null)
                        {
                            ((Dispatcher)dispatcher).Invoke(new WinForms.MethodInvoker(SelectSheetSets), new object[0]);
                        }
                    }
                    else
                    {
                        foreach (ViewItem existing in owner.List)
                        {
                            if (existing.IsSelected)
                            {
                                selectedUniqueIds.Add(existing.UniqueId);
                            }
                        }
                    }
                    foreach (View view in views)
                    {
                        // The initializer assigns ElementId before IsSelected. The selection is
                        // applied only after UniqueId is set, by checking the carried-over set.
                        ViewItem item = new ViewItem { ElementId = ElementIdExtensions.ToLong(view.Id), Name = view.Name, IsSelected = false };
                        item.Discipline = null;
                        item.UniqueId = view.UniqueId;
                        if (selectedUniqueIds.Contains(item.UniqueId))
                        {
                            item.IsSelected = true;
                        }
                        item.LastUpload = string.Empty;
                        // Lookups try the plain unique id first and then the salted hash, in both
                        // the sheet and the view dictionaries, so uploads recorded either way are
                        // found.
                        string hashedId = RevitElementHelpers.ComputeSaltedHash(item.UniqueId, keyBytes);
                        DocumentInfo upload;
                        if (sheetUploadsByUid.TryGetValue(item.UniqueId, out upload) || viewUploadsByUid.TryGetValue(item.UniqueId, out upload) || sheetUploadsByUid.TryGetValue(hashedId, out upload) || viewUploadsByUid.TryGetValue(hashedId, out upload))
                        {
                            // The creation time is shown in local time using a resolved format
                            // string. A view with no matching upload keeps an empty string.
                            item.LastUpload = upload.GetCreatedAt().ToLocalTime().ToString(StringResolver.Resolve(539558100));
                        }
                        // ActionList always has exactly one entry, which is Update when an upload
                        // of this view exists and New otherwise.
                        item.ActionList = new List<UploadSession.ExportItem.ExportAction>();
                        if (uploadNames.ContainsKey(item.UniqueId) || uploadNames.ContainsKey(hashedId))
                        {
                            item.ActionList.Add(UploadSession.ExportItem.ExportAction.Update);
                        }
                        else
                        {
                            item.ActionList.Add(UploadSession.ExportItem.ExportAction.New);
                        }
                        // Only the first load seeds the stored action. On later reloads the action
                        // kept in actionsByUid wins, including one the user changed.
                        if (!actionsByUid.ContainsKey(item.UniqueId))
                        {
                            actionsByUid[item.UniqueId] = item.ActionList[0];
                        }
                        item.Action = actionsByUid[item.UniqueId];
                        if (view is ViewSheet)
                        {
                            ViewSheet sheet = view as ViewSheet;
                            item.SheetNumber = sheet.SheetNumber;
                            // Matched uploads are removed by both keys so that each upload entry
                            // is consumed by at most one view.
                            sheetUploadsByUid.Remove(item.UniqueId);
                            sheetUploadsByUid.Remove(hashedId);
                        }
                        else
                        {
                            item.ViewType = view.ViewType.ToString();
                            if (view.GenLevel != null)
                            {
                                item.LevelName = view.GenLevel.Name;
                            }
                            viewUploadsByUid.Remove(item.UniqueId);
                            viewUploadsByUid.Remove(hashedId);
                            // With HideSheetViews on, a view that has the parameter with the
                            // resolved name is skipped. It has already been removed from
                            // viewUploadsByUid and recorded in actionsByUid, but it gets no row.
                            if (owner.HideSheetViews && view.ParametersMap.Contains(StringResolver.Resolve(539588385)))
                            {
                                continue;
                            }
                        }
                        // For a published session, sheets are kept only if at least one viewport
                        // shows a view with a level, and plain views only if they have a level.
                        // All() returns true on an empty sequence, so a sheet without viewports is
                        // skipped.
                        if (owner.Options.isPublished)
                        {
                            if (view is ViewSheet)
                            {
                                if (SheetViewportExporter.CollectViewportEntries((ViewSheet)view, false).All(entry => entry.ViewTarget.GenLevel == null))
                                {
                                    continue;
                                }
                            }
                            else if (view.GenLevel == null)
                            {
                                continue;
                            }
                        }
                        // The row is added before its parameter values are filled. This is
                        // harmless because the list is only published after BuildRows returns.
                        itemList.Add(item);
                        // Each column is read from the view parameter whose name is currently
                        // chosen. The extra columns are read only while their slot is visible, and
                        // a missing parameter leaves the value null.
                        if (view.ParametersMap.Contains(owner.DisciplineName))
                        {
                            item.Discipline = RevitElementHelpers.GetParameterDisplayValue(view.ParametersMap[owner.DisciplineName], owner.Options.GetDocument());
                        }
                        if (view.ParametersMap.Contains(owner.SubDisciplineName))
                        {
                            item.SubDiscipline = RevitElementHelpers.GetParameterDisplayValue(view.ParametersMap[owner.SubDisciplineName], owner.Options.GetDocument());
                        }
                        if (owner.Extra1Visible && view.ParametersMap.Contains(owner.Extra1Name))
                        {
                            item.Extra1 = RevitElementHelpers.GetParameterDisplayValue(view.ParametersMap[owner.Extra1Name], owner.Options.GetDocument());
                        }
                        if (owner.Extra2Visible && view.ParametersMap.Contains(owner.Extra2Name))
                        {
                            item.Extra2 = RevitElementHelpers.GetParameterDisplayValue(view.ParametersMap[owner.Extra2Name], owner.Options.GetDocument());
                        }
                    }
                }

                /// <summary>
                /// Treats each string in Options.warnings as a sheet set name and takes the first
                /// set with that name. Names with no matching set are skipped. Only sheets, whether
                /// typed as ViewSheet or with the DrawingSheet view type, are added, and the
                /// HashSet collapses sheets that appear in several sets.
                /// </summary>
                internal void SelectSheetSets()
                {
                    List<ViewSheetSet> sheetSets = RevitElementHelpers.GetViewSheetSets(owner.Options.GetDocument());
                    foreach (string sheetSetName in owner.Options.warnings)
                    {
                        ViewSheetSet sheetSet = sheetSets.Where(set => set.Name == sheetSetName).FirstOrDefault();
                        if (sheetSet == null)
                        {
                            continue;
                        }
                        foreach (View view in sheetSet.Views)
                        {
                            if (view is ViewSheet || view.ViewType == Autodesk.Revit.DB.ViewType.DrawingSheet)
                            {
                                selectedUniqueIds.Add(view.UniqueId);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Chosen export action per unique id. It is static, so it is shared by every instance,
            /// and it is replaced by each constructor.
            /// </summary>
            private static Dictionary<string, UploadSession.ExportItem.ExportAction> actionsByUid;

            /// <summary>
            /// Captured at construction, so Post delivers to the synchronisation context of the
            /// creating thread even when NextEnabled is set from a pool thread.
            /// </summary>
            private AsyncOperation asyncOperation = AsyncOperationManager.CreateOperation(null);

            private PropertyChangedEventHandler propertyChanged;

            private EventHandler listChanged;

            private bool nextEnabled;

            private UploadSession options;

            private Dictionary<string, string> existingUploads;

            private ObservableList<SheetSettingsView.SheetViewModel.ViewItem> list;

            private bool hideSheetViews;

            private bool useColors = true;

            private bool sheetMode;

            private bool isRevitFM;

            private int useColorHeight;

            private string disciplineName;

            private string subDisciplineName;

            private int disciplineIndex;

            private int subDisciplineIndex;

            private bool constantDisciplineVisible;

            private string constantDisciplineValue;

            private string message = string.Empty;

            private bool extra1Visible;

            private bool extra2Visible;

            private string extra1Name;

            private string extra2Name;

            /// <summary>
            /// Chunk index of this model's last load. The initial -1 never matches a real index, so
            /// the first load always resets the extra columns.
            /// </summary>
            private int? loadedChunkIndex = -1;

            private List<string> viewParametersRaw;

            private List<string> viewParameters = new List<string>();

            private List<string> viewParametersMain;

            /// <summary>
            /// Chunk index for which the manifest was last parsed. It is static and is reset by the
            /// constructor.
            /// </summary>
            private static int? parsedChunkIndex = -1;

            /// <summary>
            /// Resetting the statics makes a newly created page parse the manifest again and forget
            /// the actions chosen on an earlier page.
            /// </summary>
            public SheetViewModel()
            {
                parsedChunkIndex = -1;
                actionsByUid = new Dictionary<string, UploadSession.ExportItem.ExportAction>();
            }

            public event PropertyChangedEventHandler PropertyChanged
            {
                add
                {
                    PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
                    PropertyChangedEventHandler propertyChangedEventHandler2;
                    do
                    {
                        propertyChangedEventHandler2 = propertyChangedEventHandler;
                        PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, value);
                        propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref propertyChanged, value2, propertyChangedEventHandler2);
                    }
                    while (propertyChangedEventHandler != propertyChangedEventHandler2);
                }
                remove
                {
                    PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
                    PropertyChangedEventHandler propertyChangedEventHandler2;
                    do
                    {
                        propertyChangedEventHandler2 = propertyChangedEventHandler;
                        PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, value);
                        propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref propertyChanged, value2, propertyChangedEventHandler2);
                    }
                    while (propertyChangedEventHandler != propertyChangedEventHandler2);
                }
            }

            private void OnPropertyChanged(string propertyName)
            {
                if (propertyChanged != null)
                {
                    propertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }

            /// <summary>
            /// Subscribes to the list-changed notification with the same compare-exchange loop as
            /// the events. The handlers are called through RaiseListChanged.
            /// </summary>
            public void AddListChangedHandler(EventHandler handler)
            {
                EventHandler eventHandler = listChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value = (EventHandler)Delegate.Combine(eventHandler2, handler);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref listChanged, value, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }

            public void RemoveListChangedHandler(EventHandler handler)
            {
                EventHandler eventHandler = listChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value = (EventHandler)Delegate.Remove(eventHandler2, handler);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref listChanged, value, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }

            /// <summary>
            /// Acts only on a real change. It notifies bindings and then posts RaiseListChanged to
            /// the captured context, which the control relays as Completed.
            /// </summary>
            public bool NextEnabled
            {
                get
                {
                    return nextEnabled;
                }
                set
                {
                    if (nextEnabled != value)
                    {
                        nextEnabled = value;
                        OnPropertyChanged("NextEnabled");
                        asyncOperation.Post(RaiseListChanged, null);
                    }
                }
            }

            public UploadSession Options
            {
                get
                {
                    return options;
                }
                set
                {
                    options = value;
                }
            }

            public Dictionary<string, string> ExistingUploads
            {
                get
                {
                    return existingUploads;
                }
                set
                {
                    existingUploads = value;
                }
            }

            public ObservableList<SheetSettingsView.SheetViewModel.ViewItem> List
            {
                get
                {
                    return list;
                }
                set
                {
                    list = value;
                    OnPropertyChanged("List");
                }
            }

            public bool HideSheetViews
            {
                get
                {
                    return hideSheetViews;
                }
                set
                {
                    hideSheetViews = value;
                    OnPropertyChanged("HideSheetViews");
                }
            }

            public bool UseColors
            {
                get
                {
                    return useColors;
                }
                set
                {
                    useColors = value;
                    OnPropertyChanged("UseColors");
                }
            }

            /// <summary>
            /// Only the derived SheetModeOff is notified here, because SheetMode itself is not read
            /// through a binding name in this class.
            /// </summary>
            public bool SheetMode
            {
                get
                {
                    return sheetMode;
                }
                set
                {
                    sheetMode = value;
                    OnPropertyChanged("SheetModeOff");
                    OnPropertyChanged("SheetModeOff");
                }
            }

            public bool IsRevitFM
            {
                get
                {
                    return isRevitFM;
                }
                set
                {
                    isRevitFM = value;
                    OnPropertyChanged("IsRevitFM");
                }
            }

            public int UseColorHeight
            {
                get
                {
                    return useColorHeight;
                }
                set
                {
                    useColorHeight = value;
                    OnPropertyChanged("UseColorHeight");
                }
            }

            public bool SheetModeOff
            {
                get
                {
                    return !sheetMode;
                }
            }

            /// <summary>
            /// True while at least one of the two extra column slots is free.
            /// </summary>
            public bool AddColumnEnabled
            {
                get
                {
                    return !Extra1Visible || !Extra2Visible;
                }
            }

            public string DisciplineName
            {
                get
                {
                    return disciplineName;
                }
                set
                {
                    disciplineName = value;
                    OnPropertyChanged("DisciplineName");
                }
            }

            public bool DisciplineVisible
            {
                get
                {
                    return !ConstantDisciplineVisible;
                }
            }

            public string SubDisciplineName
            {
                get
                {
                    return subDisciplineName;
                }
                set
                {
                    subDisciplineName = value;
                    OnPropertyChanged("SubDisciplineName");
                    OnPropertyChanged("SubDisciplineVisible");
                    OnPropertyChanged("SubDisciplineName");
                }
            }

            /// <summary>
            /// Hidden when the sub-discipline parameter name is null or empty, which is the case
            /// when the combo's first entry was picked.
            /// </summary>
            public bool SubDisciplineVisible
            {
                get
                {
                    return subDisciplineName != string.Empty && subDisciplineName != null;
                }
            }

            /// <summary>
            /// Both column headers are fixed text and do not depend on the chosen parameters.
            /// </summary>
            public string DisciplineColumnName
            {
                get
                {
                    return "Disciplin";
                }
            }

            public string SubDisciplineColumnName
            {
                get
                {
                    return "Subdisciplin";
                }
            }

            public int DisciplineIndex
            {
                get
                {
                    return disciplineIndex;
                }
                set
                {
                    disciplineIndex = value;
                    OnPropertyChanged("DisciplineIndex");
                }
            }

            public int SubDisciplineIndex
            {
                get
                {
                    return subDisciplineIndex;
                }
                set
                {
                    subDisciplineIndex = value;
                    OnPropertyChanged("SubDisciplineIndex");
                }
            }

            /// <summary>
            /// DisciplineVisible is the inverse of this flag, so it is notified along with it.
            /// </summary>
            public bool ConstantDisciplineVisible
            {
                get
                {
                    return constantDisciplineVisible;
                }
                set
                {
                    if (constantDisciplineVisible != value)
                    {
                        constantDisciplineVisible = value;
                        OnPropertyChanged("ConstantDisciplineVisible");
                        OnPropertyChanged("DisciplineVisible");
                    }
                }
            }

            public string ConstantDisciplineValue
            {
                get
                {
                    return constantDisciplineValue;
                }
                set
                {
                    if (constantDisciplineValue != value)
                    {
                        constantDisciplineValue = value;
                        OnPropertyChanged("ConstantDisciplineValue");
                    }
                }
            }

            public string Message
            {
                get
                {
                    return message;
                }
                set
                {
                    message = value;
                    OnPropertyChanged("Message");
                }
            }

            public bool Extra1Visible
            {
                get
                {
                    return extra1Visible;
                }
                set
                {
                    if (extra1Visible != value)
                    {
                        extra1Visible = value;
                        OnPropertyChanged("Extra1Visible");
                        OnPropertyChanged("Extra1Visible");
                    }
                }
            }

            public bool Extra2Visible
            {
                get
                {
                    return extra2Visible;
                }
                set
                {
                    if (extra2Visible != value)
                    {
                        extra2Visible = value;
                        OnPropertyChanged("Extra2Visible");
                        OnPropertyChanged("Extra2Visible");
                    }
                }
            }

            public string Extra1Name
            {
                get
                {
                    return extra1Name;
                }
                set
                {
                    if (extra1Name != value)
                    {
                        extra1Name = value;
                        OnPropertyChanged("Extra1Name");
                    }
                }
            }

            public string Extra2Name
            {
                get
                {
                    return extra2Name;
                }
                set
                {
                    if (extra2Name != value)
                    {
                        extra2Name = value;
                        OnPropertyChanged("Extra2Name");
                    }
                }
            }

            public List<string> ViewParametersRaw
            {
                get
                {
                    return viewParametersRaw;
                }
            }

            public List<string> ViewParameters
            {
                get
                {
                    return viewParameters;
                }
                set
                {
                    viewParameters = value;
                    OnPropertyChanged("ViewParameters");
                }
            }

            public List<string> ViewParametersMain
            {
                get
                {
                    return viewParametersMain;
                }
                set
                {
                    viewParametersMain = value;
                    OnPropertyChanged("ViewParametersMain");
                }
            }

            /// <summary>
            /// Runs on a pool thread with the control's Dispatcher as state. It gathers upload
            /// data, resolves the author used for manifest parsing, resets the extra columns when
            /// the chunk changes, and then builds rows synchronously on the dispatcher and
            /// publishes them sorted.
            /// </summary>
            public void LoadItems(object state)
            {
                LoadWorker worker = new LoadWorker();
                worker.owner = this;
                worker.dispatcher = state;
                // Disables Next until the load finds a selection. It stays disabled if nothing is
                // selected.
                NextEnabled = false;
                IsRevitFM = Options.isPublished;
                // A published session reserves a height of 30 for the colour option, and any other
                // session reserves 0.
                UseColorHeight = (Options.isPublished ? 30 : 0);
                // Uses the same salt as ExportPayload so that hashed ids computed here match those
                // written at export.
                worker.keyBytes = Encoding.UTF8.GetBytes(Options.sessionToken);
                worker.uploadNames = new Dictionary<string, string>();
                worker.sheetUploadsByUid = new Dictionary<string, DocumentInfo>();
                worker.viewUploadsByUid = new Dictionary<string, DocumentInfo>();
                string author = string.Empty;
                UploadSelection selection = Options.CreateUploadRequest().GetUploadSelection(Options.retryCount, new int?(Options.chunkIndex));
                // Dictionary.Add throws on a duplicate title. The two loops below use the indexer
                // instead, so for a repeated title the last entry wins.
                foreach (DocumentInfo current in (SheetMode ? selection.GetFiles() : selection.GetFolders()))
                {
                    worker.uploadNames.Add(current.GetTitle(), current.GetOwner());
                }
                foreach (DocumentInfo current2 in selection.GetFiles())
                {
                    worker.sheetUploadsByUid[current2.GetTitle()] = current2;
                }
                foreach (DocumentInfo current3 in selection.GetFolders())
                {
                    worker.viewUploadsByUid[current3.GetTitle()] = current3;
                }
                // The author comes from the newest dated entry. The project's own record is the
                // start, and it is replaced by the newest file or folder if that one is later. For
                // example, a project at 10:00 and a file at 11:00 give the file's author. Without
                // a project record the author stays empty.
                DocumentInfo current4 = (selection.GetProject() != null) ? selection.GetProject().GetDocumentInfo() : null;
                if (selection.GetFiles().Count > 0)
                {
                    DocumentInfo document = selection.GetFiles().OrderBy((DocumentInfo info) => info.GetCreatedAt()).Last<DocumentInfo>();
                    if (current4 != null && document.GetCreatedAt() > current4.GetCreatedAt())
                    {
                        current4 = document;
                    }
                }
                if (selection.GetFolders().Count > 0)
                {
                    DocumentInfo document2 = selection.GetFolders().OrderBy((DocumentInfo info) => info.GetCreatedAt()).Last<DocumentInfo>();
                    if (current4 != null && document2.GetCreatedAt() > current4.GetCreatedAt())
                    {
                        current4 = document2;
                    }
                }
                if (current4 != null)
                {
                    author = current4.GetAuthor();
                }
                // The manifest is parsed only when the static chunk index differs from the current
                // one. For example, the first load compares -1 with 0 and parses, and later loads
                // of chunk 0 do not.
                int? num = parsedChunkIndex;
                int chunkIndex = Options.chunkIndex;
                if (!(num.GetValueOrDefault() == chunkIndex & num != null))
                {
                    parsedChunkIndex = new int?(Options.chunkIndex);
                    Options.ParseManifest(author);
                }
                // Comparing with this model's last loaded chunk detects a chunk change. Clearing
                // List then also makes BuildRows treat the load as a first load, so sheet sets
                // drive the selection instead of the old rows.
                num = loadedChunkIndex;
                chunkIndex = Options.chunkIndex;
                if (!(num.GetValueOrDefault() == chunkIndex & num != null))
                {
                    List = null;
                    // The extra columns come from the first two names of removedNames in sheet
                    // mode or addedNames otherwise. Further names are ignored.
                    List<string> list = SheetMode ? Options.removedNames : Options.addedNames;
                    Extra1Visible = (list.Count > 0);
                    Extra2Visible = (list.Count > 1);
                    if (Extra1Visible)
                    {
                        Extra1Name = list[0];
                    }
                    if (Extra2Visible)
                    {
                        Extra2Name = list[1];
                    }
                }
                loadedChunkIndex = new int?(Options.chunkIndex);
                // The saved column choice comes from secondaryLink in sheet mode and from
                // primaryLink otherwise, which is the same choice ExportSheets writes back to.
                worker.settings = (SheetMode ? Options.secondaryLink : Options.primaryLink);
                worker.selectedUniqueIds = new HashSet<string>();
                worker.itemList = new List<SheetSettingsView.SheetViewModel.ViewItem>();
                ((Dispatcher)worker.dispatcher).Invoke(new WinForms.MethodInvoker(worker.BuildRows), new object[0]);
                // Comparing the second row to the first sorts selected rows before unselected
                // ones. List.Sort is not stable, so the order within each group is not guaranteed
                // to be kept.
                worker.itemList.Sort((SheetSettingsView.SheetViewModel.ViewItem first, SheetSettingsView.SheetViewModel.ViewItem second) => second.IsSelected.CompareTo(first.IsSelected));
                List = new ObservableList<SheetSettingsView.SheetViewModel.ViewItem>(worker.itemList);
                // selectedUniqueIds holds every id carried over or preselected, even those whose
                // view was filtered out, so Next can be enabled without a visible selected row.
                if (worker.selectedUniqueIds.Count != 0)
                {
                    SetNextEnabled(true);
                }
                ExistingUploads = worker.uploadNames;
            }

            /// <summary>
            /// Takes object so that it can be queued directly as a WaitCallback with a boxed bool.
            /// </summary>
            internal void SetNextEnabled(object enabled)
            {
                NextEnabled = (bool)enabled;
            }

            /// <summary>
            /// Runs on the captured context and calls every list-changed handler with a null sender
            /// and null arguments.
            /// </summary>
            private void RaiseListChanged(object state)
            {
                if (listChanged != null)
                {
                    listChanged(null, null);
                }
            }
        }

        /// <summary>
        /// Holds the token bytes so that BuildEntry can be passed to Select as a delegate that
        /// needs no further arguments.
        /// </summary>
        private sealed class ExportPayload
        {
            public byte[] utf8Bytes;

            internal UploadSession.ExportItem BuildEntry(SheetViewModel.ViewItem item)
            {
                UploadSession.ExportItem entry = new UploadSession.ExportItem();
                entry.elementId = item.ElementId;
                entry.uniqueId = item.UniqueId;
                // The helper computes the hashed id from the unique id and the token bytes.
                // linkedElementId is always null for these entries.
                entry.hashedUniqueId = RevitElementHelpers.HashWhenContainsMarker(item.UniqueId, utf8Bytes);
                entry.linkedElementId = null;
                entry.action = item.Action;
                entry.name = item.Name;
                entry.sheetNumber = item.SheetNumber;
                return entry;
            }
        }

        private int loadCounter;

        private ApplyRequestedHandler applyRequested;

        private EventHandler completed;

        /// <summary>
        /// The view model becomes the DataContext, which GetViewModel relies on. List-changed
        /// notifications are relayed as Completed, and property changes are watched so that
        /// toggling HideSheetViews reloads the rows.
        /// </summary>
        public SheetSettingsView()
        {
            InitializeComponent();
            SetViewModel(new SheetViewModel());
            GetViewModel().AddListChangedHandler(new EventHandler(OnListChanged));
            GetViewModel().PropertyChanged += new PropertyChangedEventHandler(OnViewModelPropertyChanged);
        }

        public event ApplyRequestedHandler ApplyRequested
        {
            add
            {
                ApplyRequestedHandler handler = applyRequested;
                ApplyRequestedHandler handler2;
                do
                {
                    handler2 = handler;
                    ApplyRequestedHandler handler3 = (ApplyRequestedHandler)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref applyRequested, handler3, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                ApplyRequestedHandler handler = applyRequested;
                ApplyRequestedHandler handler2;
                do
                {
                    handler2 = handler;
                    ApplyRequestedHandler handler3 = (ApplyRequestedHandler)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref applyRequested, handler3, handler2);
                }
                while (handler != handler2);
            }
        }

        public event EventHandler Completed
        {
            add
            {
                EventHandler eventHandler = completed;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref completed, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler = completed;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref completed, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Forwards the view model's list-changed signal, which is posted whenever NextEnabled
        /// changes, to the Completed subscribers.
        /// </summary>
        private void OnListChanged(object sender, EventArgs e)
        {
            if (completed != null)
            {
                completed(sender, e);
            }
        }

        /// <summary>
        /// Set-only pass-through. It must be assigned before StartLoad, ExportSheets or any handler
        /// that reads Options runs.
        /// </summary>
        public UploadSession Options
        {
            set
            {
                GetViewModel().Options = value;
            }
        }

        /// <summary>
        /// Returns one of two fixed prompts: one for sheets only in sheet mode, and one for views
        /// and sheets otherwise.
        /// </summary>
        public string Title
        {
            get
            {
                if (!GetViewModel().SheetMode)
                {
                    return "Vælg hvilke visninger (pladetegninger og tegninger) der skal eksporteres";
                }
                return "Vælg hvilke pladetegninger der skal eksporteres";
            }
        }

        public bool NextEnabled
        {
            get
            {
                return GetViewModel().NextEnabled;
            }
        }

        /// <summary>
        /// The page is skipped when the session is cancelled. In sheet mode it is also skipped
        /// unless both includeViews and isLocalModel are set. In view mode it is skipped unless
        /// both includeSheets and isCentralModel are set.
        /// </summary>
        public bool SkipPage
        {
            get
            {
                if (GetViewModel().Options.isCancelled)
                {
                    return true;
                }
                if (GetViewModel().SheetMode && (!GetViewModel().Options.includeViews || !GetViewModel().Options.isLocalModel))
                {
                    return true;
                }
                if (!GetViewModel().SheetMode)
                {
                    return !GetViewModel().Options.includeSheets || !GetViewModel().Options.isCentralModel;
                }
                return false;
            }
        }

        /// <summary>
        /// Does nothing when ApplyRequested has no subscriber. The selected rows become
        /// ExportItems, which are stored with the colour flag into the mode's fields of Options.
        /// These are written before validation runs, so a failed validation returns early with
        /// those fields already updated but without raising ApplyRequested.
        /// </summary>
        public void ExportSheets()
        {
            if (applyRequested != null)
            {
                ExportPayload payload = new ExportPayload();
                payload.utf8Bytes = Encoding.UTF8.GetBytes(GetViewModel().Options.sessionToken);
                List<UploadSession.ExportItem> uploadEntries = GetViewModel().List.Where(item => item.IsSelected).Select(new Func<SheetSettingsView.SheetViewModel.ViewItem, UploadSession.ExportItem>(payload.BuildEntry)).ToList<UploadSession.ExportItem>();
                if (SheetMode)
                {
                    GetViewModel().Options.itemChanges = uploadEntries;
                    GetViewModel().Options.includeFamilies = GetViewModel().UseColors;
                }
                else
                {
                    GetViewModel().Options.pendingChanges = uploadEntries;
                    GetViewModel().Options.includeRooms = GetViewModel().UseColors;
                }
                // renamedFiles is replaced only by a non-empty upload map, so an empty result
                // keeps any earlier value.
                if (GetViewModel().ExistingUploads != null && GetViewModel().ExistingUploads.Count > 0)
                {
                    GetViewModel().Options.renamedFiles = GetViewModel().ExistingUploads;
                }
                // Display options are fetched and validated only in sheet mode or when
                // includeViews is off. A null result or a validation error shows a message and
                // stops the export.
                if (!GetViewModel().Options.includeViews || SheetMode)
                {
                    DisplayOptions displayOptions = GetViewModel().Options.CreateUploadRequest().GetDisplayOptions(GetViewModel().Options.retryCount, new int?(GetViewModel().Options.chunkIndex));
                    if (displayOptions == null)
                    {
                        MessageBox.Show("Der er fejl i den valgte signatur. Udskriv en rapport for at finde hvad der er galt, og skift signatur i listen.");
                        return;
                    }
                    string text;
                    if (TextHelper.TryGetValidationError(GetViewModel().Options, displayOptions, out text))
                    {
                        WinForms.MessageBox.Show(text);
                        return;
                    }
                }
                // Writes the column choice back with the same mapping that BuildRows reads, so the
                // next load restores it.
                UploadSession.FileLinkInfo linkInfo = SheetMode ? GetViewModel().Options.secondaryLink : GetViewModel().Options.primaryLink;
                linkInfo.linkName = GetViewModel().ConstantDisciplineValue;
                linkInfo.linkId = GetViewModel().DisciplineName;
                linkInfo.linkPath = GetViewModel().SubDisciplineName;
                List<string> extraParameters = SheetMode ? GetViewModel().Options.removedNames : GetViewModel().Options.addedNames;
                // The list is cleared and rebuilt from the visible slots only, so a removed column
                // is dropped even though its name is still kept in the view model.
                extraParameters.Clear();
                if (GetViewModel().Extra1Visible)
                {
                    extraParameters.Add(GetViewModel().Extra1Name);
                }
                if (GetViewModel().Extra2Visible)
                {
                    extraParameters.Add(GetViewModel().Extra2Name);
                }
                applyRequested();
            }
        }

        public void StartLoad()
        {
            ReloadList();
        }

        /// <summary>
        /// Returns immediately. The rows are rebuilt on a pool thread, which marshals the row
        /// building onto this control's Dispatcher.
        /// </summary>
        public void ReloadList()
        {
            loadCounter = 0;
            ThreadPool.QueueUserWorkItem(new WaitCallback(GetViewModel().LoadItems), Dispatcher);
        }

        /// <summary>
        /// Cuts the string at the first caret. For example, "A^B" becomes "A". A null or caret-free
        /// string is returned unchanged.
        /// </summary>
        public static string TrimAfterMarker(string s)
        {
            if (s != null && s.Contains("^"))
            {
                s = s.Substring(0, s.IndexOf("^"));
            }
            return s;
        }

        /// <summary>
        /// HideSheetViews changes which views get rows, so the list has to be rebuilt when it
        /// changes.
        /// </summary>
        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HideSheetViews")
            {
                ReloadList();
            }
        }

        /// <summary>
        /// Opens the parameter picker at 100,50 relative to this control, in screen coordinates.
        /// The picker lists the raw names, so its index is used on ViewParametersRaw without the
        /// one-entry offset of the combo lists. A negative index means nothing was picked. The name
        /// fills the first free slot and the rows are reloaded so the new column gets its values.
        /// </summary>
        private void OnAddColumn(object sender, RoutedEventArgs e)
        {
            ParameterPickerWindow parameterPicker = new ParameterPickerWindow(GetViewModel().ViewParametersRaw);
            System.Windows.Point point = PointToScreen(new System.Windows.Point(100.0, 50.0));
            parameterPicker.Left = point.X;
            parameterPicker.Top = point.Y;
            DialogHost.GetInstance().ShowWindow(parameterPicker, null, null);
            if (parameterPicker.GetSelectedIndex() < 0)
            {
                return;
            }
            if (!GetViewModel().Extra1Visible)
            {
                GetViewModel().Extra1Visible = true;
                GetViewModel().Extra1Name = GetViewModel().ViewParametersRaw[parameterPicker.GetSelectedIndex()];
            }
            else if (!GetViewModel().Extra2Visible)
            {
                GetViewModel().Extra2Visible = true;
                GetViewModel().Extra2Name = GetViewModel().ViewParametersRaw[parameterPicker.GetSelectedIndex()];
            }
            ReloadList();
        }

        /// <summary>
        /// Item 0, add column, is shown while an extra slot is free. Item 1, remove column, is
        /// shown only on headers at display index 9 or 10, and its Tag is the index minus 9, so
        /// header 10 gives 1, which OnRemoveColumn maps to the second extra column. The whole menu
        /// collapses when neither item applies.
        /// </summary>
        private void OnColumnMenuOpened(object sender, RoutedEventArgs e)
        {
            ContextMenu contextMenu = sender as ContextMenu;
            DataGridColumnHeader dataGridColumnHeader = (sender as ContextMenu).PlacementTarget as DataGridColumnHeader;
            bool flag = dataGridColumnHeader != null && dataGridColumnHeader.DisplayIndex >= 9 && dataGridColumnHeader.DisplayIndex <= 10;
            bool flag2 = !GetViewModel().Extra1Visible || !GetViewModel().Extra2Visible;
            MenuItem menuItem = (MenuItem)contextMenu.Items[0];
            menuItem.Visibility = (flag2 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
            ((MenuItem)contextMenu.Items[1]).Visibility = (flag ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
            ((MenuItem)contextMenu.Items[1]).Tag = dataGridColumnHeader.DisplayIndex - 9;
            contextMenu.Visibility = ((flag2 | flag) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
        }

        /// <summary>
        /// Applies the clicked checkbox state to every row selected in the grid. An indeterminate
        /// state applies nothing. It then scans all rows for any selection and sets NextEnabled
        /// through a pool thread, and the change notification is posted back through the view
        /// model's captured context.
        /// </summary>
        private void OnSelectCheckBoxClick(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            bool value = false;
            if (checkBox != null && checkBox.IsChecked.HasValue)
            {
                foreach (object selectedItem in sheetGrid.SelectedItems)
                {
                    (selectedItem as SheetSettingsView.SheetViewModel.ViewItem).IsSelected = checkBox.IsChecked.Value;
                }
            }
            foreach (object item in sheetGrid.ItemsSource)
            {
                if ((item as SheetSettingsView.SheetViewModel.ViewItem).IsSelected)
                {
                    value = true;
                    break;
                }
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(GetViewModel().SetNextEnabled), value);
        }

        /// <summary>
        /// Handles both parameter combos. Index 0 maps to a null parameter name. The discipline
        /// combo switches between the constant-discipline field and a parameter, and clears the
        /// constant when a parameter is chosen. The sub-discipline combo stores its name and copies
        /// the constant value into linkName. A reload runs only if the stored name actually
        /// changed.
        /// </summary>
        private void OnParameterSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            if (sheetGrid.ItemsSource == null)
            {
                return;
            }
            bool value = false;
            if (e.AddedItems.Count < 1)
            {
                return;
            }
            string text = (e.AddedItems.Count == 0 || comboBox.SelectedIndex == 0) ? null : e.AddedItems[0].ToString();
            UploadSession.FileLinkInfo linkInfo = SheetMode ? GetViewModel().Options.secondaryLink : GetViewModel().Options.primaryLink;
            if (comboBox == disciplineCombo)
            {
                if (text != null)
                {
                    if (comboBox.SelectedIndex == 0)
                    {
                        text = null;
                    }
                }
                GetViewModel().ConstantDisciplineVisible = (comboBox.SelectedIndex == 0);
                if (!GetViewModel().ConstantDisciplineVisible)
                {
                    GetViewModel().ConstantDisciplineValue = null;
                }
                if (linkInfo.linkId != text)
                {
                    value = true;
                }
                linkInfo.linkId = text;
            }
            else
            {
                if (linkInfo.linkPath != text)
                {
                    value = true;
                }
                linkInfo.linkPath = text;
                linkInfo.linkName = GetViewModel().ConstantDisciplineValue;
            }
            if (value)
            {
                ReloadList();
            }
            // The scan reads the rows shown right now, because ReloadList is asynchronous and the
            // rebuilt list arrives later.
            bool flag = false;
            foreach (object item in sheetGrid.ItemsSource)
            {
                if ((item as SheetSettingsView.SheetViewModel.ViewItem).IsSelected)
                {
                    flag = true;
                    break;
                }
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(GetViewModel().SetNextEnabled), flag);
        }

        /// <summary>
        /// Ignores rows without a positive element id and opens a preview of the view fetched from
        /// the current document by that id.
        /// </summary>
        private void OnPreviewClick(object sender, RoutedEventArgs e)
        {
            SheetSettingsView.SheetViewModel.ViewItem item = (sender as Button).DataContext as SheetSettingsView.SheetViewModel.ViewItem;
            if (item == null || item.ElementId <= 0L)
            {
                return;
            }
            ViewPreviewWindow previewWindow = new ViewPreviewWindow(GetViewModel().Options.GetDocument(), GetViewModel().Options.GetDocument().GetElement(ElementIdExtensions.ToElementId(item.ElementId)) as View);
            DialogHost.GetInstance().ShowWindow(previewWindow, null, null);
        }

        /// <summary>
        /// Collects the element ids of the selected rows and loads the document into the window.
        /// The window is shown only when at least one id is selected.
        /// </summary>
        private void OnExportButtonClick(object sender, RoutedEventArgs e)
        {
            SelectedViewsWindow selectedViewsWindow = new SelectedViewsWindow();
            selectedViewsWindow.SelectedIds = (from SheetSettingsView.SheetViewModel.ViewItem item in GetViewModel().List
                                               where item.IsSelected
                                               select item.ElementId).ToArray<long>();
            selectedViewsWindow.LoadDocument(GetViewModel().Options.GetDocument());
            if (selectedViewsWindow.SelectedIds.Length != 0)
            {
                DialogHost.GetInstance().ShowWindow(selectedViewsWindow, null, null);
            }
        }

        /// <summary>
        /// The Tag comes from OnColumnMenuOpened: 0 hides the first extra column and 1 the second.
        /// No reload happens here, and the hidden slot's name stays until it is reused.
        /// </summary>
        private void OnRemoveColumn(object sender, RoutedEventArgs e)
        {
            int num = (int)((MenuItem)sender).Tag;
            if (GetViewModel().Extra1Visible && num == 0)
            {
                GetViewModel().Extra1Visible = false;
            }
            if (GetViewModel().Extra2Visible && num == 1)
            {
                GetViewModel().Extra2Visible = false;
            }
        }

        public bool SheetMode
        {
            get
            {
                return GetViewModel().SheetMode;
            }
            set
            {
                GetViewModel().SheetMode = value;
            }
        }

        /// <summary>
        /// Casts DataContext back to the view model, so a DataContext of any other type makes this
        /// throw InvalidCastException.
        /// </summary>
        public SheetSettingsView.SheetViewModel GetViewModel()
        {
            return (SheetSettingsView.SheetViewModel)DataContext;
        }

        public void SetViewModel(SheetSettingsView.SheetViewModel viewModel)
        {
            DataContext = viewModel;
        }
    }
}
