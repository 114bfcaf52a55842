/*
 * Defines the bindable per-row model for a file picker, plus small helpers for filtering mapped
 * parameters and building folder paths. Each ColumnItem keeps its values in private or public
 * fields. Most of its setters raise PropertyChanged only when the value really changes, and File
 * copies the item's current state into a new BoxCADFile. The nested helper classes hold delegate
 * fields and tiny predicates over MappedParameter, BoxCADFile and BoxCADColumn, and some of them
 * capture one item or property to match against. PathBuilder finds a folder by id in a list, then
 * joins the segments returned by BuildPath in reversed order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Calbedex.Plugins.Core.RPC;

namespace App.FolderPicker
{
    public sealed partial class ColumnSelectorPanel : System.Windows.Controls.UserControl, IFileListControl, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
    {
        public sealed partial class ColumnPickerModel : INotifyPropertyChanged
        {
            public sealed class ColumnItem : INotifyPropertyChanged
            {
                /// <summary>
                /// Holds the combined subscriber delegate for PropertyChanged, which is null while
                /// nobody is subscribed; both accessors update it only through compare-exchange.
                /// </summary>
                private PropertyChangedEventHandler propertyChangedHandler;

                public event PropertyChangedEventHandler PropertyChanged
                {
                    // Updates the delegate without a lock by reading it, combining the new handler
                    // in, and swapping it in only if the field still holds what was read. If
                    // another thread changed the field in between, CompareExchange returns that
                    // newer value and the loop retries from it, so no concurrent subscription is
                    // lost.
                    add
                    {
                        PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChangedHandler;
                        PropertyChangedEventHandler propertyChangedEventHandler2;
                        do
                        {
                            propertyChangedEventHandler2 = propertyChangedEventHandler;
                            PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, value);
                            propertyChangedEventHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChangedHandler, value2, propertyChangedEventHandler2);
                        }
                        while (propertyChangedEventHandler != propertyChangedEventHandler2);
                    }

                    // Works the same way as add but uses Delegate.Remove. Removing a handler that
                    // was never added leaves the combined delegate unchanged, so the first
                    // compare-exchange succeeds and the loop ends.
                    remove
                    {
                        PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChangedHandler;
                        PropertyChangedEventHandler propertyChangedEventHandler2;
                        do
                        {
                            propertyChangedEventHandler2 = propertyChangedEventHandler;
                            PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, value);
                            propertyChangedEventHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChangedHandler, value2, propertyChangedEventHandler2);
                        }
                        while (propertyChangedEventHandler != propertyChangedEventHandler2);
                    }
                }

                /// <summary>
                /// Every notifying setter below calls this with a property name obtained from
                /// StringDecoder.huy, and nothing is raised when there are no subscribers.
                /// </summary>
                private void RaisePropertyChanged(string a)
                {
                    if (this.propertyChangedHandler != null)
                    {
                        this.propertyChangedHandler(this, new PropertyChangedEventArgs(a));
                    }
                }

                private string name;

                private string revitName;

                private string boxFileName;

                private string version;

                private string path;

                private string assetType;

                /// <summary>
                /// A null value means no status is chosen, and SelectedStatus compares this against
                /// new values through their long conversion.
                /// </summary>
                private System.Nullable<FolderKey> selectedStatus;

                /// <summary>
                /// These public fields are written directly without any change notification, and
                /// File reads them, so set them before reading File.
                /// </summary>
                public string externalId;

                public System.Nullable<FolderKey> folderId;

                public System.Nullable<FolderKey> masterId;

                public System.Nullable<FolderKey> areaFileId;

                public bool isModelFile;

                public bool showStatusColumn;

                private bool isReadOnly;

                private ObservableList<ColumnSelectorPanel.ColumnPickerModel.PropertyHolder>
                    properties;

                private ObservableList<ColumnSelectorPanel.ColumnPickerModel.KeyValueItem>
                    selectableStatuses;

                /// <summary>
                /// Raw accessor with no notification; FileName is the notifying wrapper over the
                /// same field, so assigning _Name directly updates the value silently.
                /// </summary>
                public string _Name
                {
                    get
                    {
                        return this.name;
                    }

                    set
                    {
                        this.name = value;
                    }
                }

                public string FileName
                {
                    get
                    {
                        return this._Name;
                    }

                    set
                    {
                        // String inequality compares by value, so assigning an equal string raises
                        // nothing, while a change from null to "" counts as a change and does
                        // raise.
                        if (this._Name != value)
                        {
                            this._Name = value;
                            this.RaisePropertyChanged(StringDecoder.huy(-1556166298));
                        }
                    }
                }

                public string _RevitName
                {
                    get
                    {
                        return this.revitName;
                    }

                    set
                    {
                        this.revitName = value;
                    }
                }

                public string Title
                {
                    get
                    {
                        return this._RevitName;
                    }

                    set
                    {
                        if (this._RevitName != value)
                        {
                            this._RevitName = value;
                            this.RaisePropertyChanged(StringDecoder.huy(-1556166247));
                        }
                    }
                }

                public string _BoxFileName
                {
                    get
                    {
                        return this.boxFileName;
                    }

                    set
                    {
                        this.boxFileName = value;
                    }
                }

                public string BoxFileName
                {
                    get
                    {
                        return this._BoxFileName;
                    }

                    set
                    {
                        if (this._BoxFileName != value)
                        {
                            this._BoxFileName = value;
                            this.RaisePropertyChanged(StringDecoder.huy(-1556166263));
                        }
                    }
                }

                public string _Version
                {
                    get
                    {
                        return this.version;
                    }

                    set
                    {
                        this.version = value;
                    }
                }

                public string Version
                {
                    get
                    {
                        return this._Version;
                    }

                    set
                    {
                        if (this._Version != value)
                        {
                            this._Version = value;
                            this.RaisePropertyChanged(StringDecoder.huy(-1556203008));
                        }
                    }
                }

                public string _Path
                {
                    get
                    {
                        return this.path;
                    }

                    set
                    {
                        this.path = value;
                    }
                }

                public string Path
                {
                    get
                    {
                        return this._Path;
                    }

                    set
                    {
                        if (this._Path != value)
                        {
                            this._Path = value;
                            this.RaisePropertyChanged(StringDecoder.huy(-1556164966));
                        }
                    }
                }

                /// <summary>
                /// AssetType goes through this getter and setter pair rather than a public raw
                /// property, but it follows the same compare, store and notify pattern.
                /// </summary>
                private string GetAssetType()
                {
                    return this.assetType;
                }

                private void SetAssetType(string a)
                {
                    this.assetType = a;
                }

                public string AssetType
                {
                    get
                    {
                        return this.GetAssetType();
                    }

                    set
                    {
                        if (this.GetAssetType() != value)
                        {
                            this.SetAssetType(value);
                            this.RaisePropertyChanged(StringDecoder.huy(-1556166217));
                        }
                    }
                }

                private System.Nullable<FolderKey> GetSelectedStatus()
                {
                    return this.selectedStatus;
                }

                private void SetSelectedStatus(System.Nullable<FolderKey> a)
                {
                    this.selectedStatus = a;
                }

                public System.Nullable<FolderKey> SelectedStatus
                {
                    get
                    {
                        return this.GetSelectedStatus();
                    }

                    // Converts both the old and the new status to nullable long via an explicit
                    // cast, then treats them as equal only when both are null or both hold the
                    // same number.
                    set
                    {
                        var a = this.GetSelectedStatus();
                        System.Nullable<long> b;
                        System.Nullable<long> by;
                        if (!a.HasValue)
                        {
                            b = default(System.Nullable<long>);
                            by = b;
                        }
                        else
                        {
                            by = new System.Nullable<long>((long)a.GetValueOrDefault());
                        }

                        var e = by;
                        a = value;
                        System.Nullable<long> @do;
                        System.Nullable<long> @as;
                        if (!a.HasValue)
                        {
                            b = default(System.Nullable<long>);
                            @do = b;
                        }
                        else
                        {
                            @do = new System.Nullable<long>((long)a.GetValueOrDefault());
                        }

                        @as = @do;
                        // Both halves are needed: if the old value is null and the new key
                        // converts to 0, GetValueOrDefault gives 0 on both sides, but HasValue is
                        // false against true, so the change is still raised. Old 5 and new 5 gives
                        // no event, and old 5 and new null raises one.
                        if (!(e.GetValueOrDefault() == @as.GetValueOrDefault() & e.HasValue == @as.HasValue))
                        {
                            this.SetSelectedStatus(value);
                            this.RaisePropertyChanged(StringDecoder.huy(-1556166345));
                        }
                    }
                }

                /// <summary>
                /// Computed on every read from masterId and never raises PropertyChanged, so a
                /// binding will not see it update when masterId is assigned.
                /// </summary>
                public bool NewToBox
                {
                    get
                    {
                        return !this.masterId.HasValue;
                    }
                }

                /// <summary>
                /// Notifies through its setter, but the public showStatusColumn field can also be
                /// written directly without notification; File copies the same field into
                /// StatusCodeRequired.
                /// </summary>
                public bool ShowStatusColumn
                {
                    get
                    {
                        return this.showStatusColumn;
                    }

                    set
                    {
                        if (this.showStatusColumn != value)
                        {
                            this.showStatusColumn = value;
                            this.RaisePropertyChanged(StringDecoder.huy(-1556166273));
                        }
                    }
                }

                public bool _IsReadOnly
                {
                    get
                    {
                        return this.isReadOnly;
                    }

                    set
                    {
                        this.isReadOnly = value;
                    }
                }

                /// <summary>
                /// Only a real change of the flag raises the event; writing _IsReadOnly bypasses
                /// notification just as the other raw accessors do.
                /// </summary>
                public bool IsReadOnly
                {
                    get
                    {
                        return this._IsReadOnly;
                    }

                    set
                    {
                        if (this._IsReadOnly != value)
                        {
                            this._IsReadOnly = value;
                            this.RaisePropertyChanged(StringDecoder.huy(-1556164949));
                        }
                    }
                }

                /// <summary>
                /// Builds a new BoxCADFile on every read from the item's current fields, converting
                /// each PropertyHolder with ToProperty into a new list. Later edits to this item
                /// are not reflected in a file already returned, and Properties must be assigned
                /// before this is read.
                /// </summary>
                public BoxCADFile File => new BoxCADFile
                {
                    ExternalID = this.externalId,
                    Name = this.FileName,
                    MasterID = this.masterId,
                    AreaFileID = this.areaFileId,
                    FolderID = this.folderId,
                    ModelFile = this.isModelFile,
                    Properties = (from x in this.Properties
                        select x.ToProperty()).ToList<BoxCADProperty>(),
                    SelectedStatusID = this.SelectedStatus,
                    StatusCodeRequired = this.showStatusColumn,
                    Path = this.Path
                };

                /// <summary>
                /// Unlike the scalar setters, this raises on every assignment, including
                /// reassigning the same list instance. Changes inside the list raise nothing from
                /// this item.
                /// </summary>
                public ObservableList<ColumnSelectorPanel.ColumnPickerModel.PropertyHolder> Properties
                {
                    get
                    {
                        return this.properties;
                    }

                    set
                    {
                        this.properties = value;
                        this.RaisePropertyChanged(StringDecoder.huy(-1556195745));
                    }
                }

                /// <summary>
                /// Raises on every assignment as Properties does, without comparing it to the
                /// previous list.
                /// </summary>
                public ObservableList<ColumnSelectorPanel.ColumnPickerModel.KeyValueItem>
                    SelectableStatuses
                {
                    get
                    {
                        return this.selectableStatuses;
                    }

                    set
                    {
                        this.selectableStatuses = value;
                        this.RaisePropertyChanged(StringDecoder.huy(-1556166368));
                    }
                }

                /// <summary>
                /// Singleton holder whose ConvertProperty forwards to PropertyHolder.ToProperty.
                /// The static field has the matching delegate shape for that conversion.
                /// </summary>
                [global::System.Serializable]
                internal sealed class PropertyConverters
                {
                    public static readonly PropertyConverters Instance = new PropertyConverters();

                    public static Func<ColumnSelectorPanel.ColumnPickerModel.PropertyHolder, BoxCADProperty>
                        ConvertPropertyCache;

                    internal BoxCADProperty ConvertProperty(ColumnSelectorPanel.ColumnPickerModel.PropertyHolder a)
                    {
                        return a.ToProperty();
                    }
                }
            }
        }

        /// <summary>
        /// Singleton whose instance methods are predicates and selectors. The static Func fields
        /// have the same shapes, one per kind of filter or projection below.
        /// </summary>
        [global::System.Serializable]
        private sealed class PredicateCache
        {
            public static readonly PredicateCache Instance = new PredicateCache();

            public static Func<ParameterMappingView.MappedParameter, bool>
                IsNotDeletedPredicate;

            public static Func<ParameterMappingView.MappedParameter, bool>
                IsNotDeletedEntityPredicate;

            public static Func<ColumnSelectorPanel.ColumnPickerModel.ColumnItem, BoxCADFile>
                ToBoxFileSelector;

            public static Func<ParameterMappingView.MappedParameter, bool>
                IsNotDeletedFlagPredicate;

            public static Func<ParameterMappingView.MappedParameter, string>
                EntityNameSelector;

            public static Func<BoxCADFile, bool> HasEmptyNamePredicate;

            public static Func<BoxCADFile, bool> HasWhitespaceNamePredicate;

            public static Func<BoxCADFile, bool> HasValidNamePredicate;

            public static Func<BoxCADFile, string> FileNameSelector;

            public static Func<BoxCADFile, bool> IsValidNameFlagPredicate;

            public static Func<ColumnSelectorPanel.ColumnPickerModel.ColumnItem, bool> HasModelFilePredicate;

            /// <summary>
            /// Returns true for every ChangeKind except Delete; IsNotDeletedCached has the same
            /// body, and IsDeleteAction is its exact negation.
            /// </summary>
            internal bool IsNotDeleted(ParameterMappingView.MappedParameter a)
            {
                return a.rly != ParameterMappingView.MappedParameter
                    .ChangeKind.Delete;
            }

            internal bool IsNotDeletedCached(ParameterMappingView.MappedParameter a)
            {
                return a.rly != ParameterMappingView.MappedParameter
                    .ChangeKind.Delete;
            }

            /// <summary>
            /// Projects an item to its File, so every call builds a fresh BoxCADFile.
            /// </summary>
            internal BoxCADFile GetBoxFile(ColumnSelectorPanel.ColumnPickerModel.ColumnItem a)
            {
                return a.File;
            }

            internal bool IsDeleteAction(ParameterMappingView.MappedParameter a)
            {
                return a.rly == ParameterMappingView.MappedParameter
                    .ChangeKind.Delete;
            }

            internal string GetEntityExternalId(ParameterMappingView.MappedParameter a)
            {
                return a.rmb;
            }

            /// <summary>
            /// Returns true for a null name, an empty name or a name made only of whitespace.
            /// </summary>
            internal bool HasNoName(BoxCADFile a)
            {
                return string.IsNullOrWhiteSpace(a.Name);
            }

            /// <summary>
            /// Both this method and HasValidNameCached pass the name straight to NameValidation.hyq
            /// and return its result unchanged.
            /// </summary>
            internal bool HasValidName(BoxCADFile a)
            {
                return NameValidation.hyq(a.Name);
            }

            internal bool HasValidNameCached(BoxCADFile a)
            {
                return NameValidation.hyq(a.Name);
            }

            internal string GetName(BoxCADFile a)
            {
                return a.Name;
            }
        }

        /// <summary>
        /// Captures one item so that MatchesExternalId can serve as a predicate over mapped
        /// parameters. model must be set before the predicate runs, or reading externalId throws
        /// NullReferenceException.
        /// </summary>
        private sealed class ParameterRowContext
        {
            public ColumnSelectorPanel.ColumnPickerModel.ColumnItem model;

            internal bool MatchesExternalId(ParameterMappingView.MappedParameter a)
            {
                return a.rmb == this.model.externalId;
            }
        }

        /// <summary>
        /// Has the same shape and comparison as ParameterRowContext, with the same requirement that
        /// model is assigned first.
        /// </summary>
        private sealed class FileRowContext
        {
            public ColumnSelectorPanel.ColumnPickerModel.ColumnItem model;

            internal bool MatchesExternalIdKey(ParameterMappingView.MappedParameter a)
            {
                return a.rmb == this.model.externalId;
            }
        }

        /// <summary>
        /// Matches a column to the captured property by PropertyDefinitionMasterID, casting both
        /// sides to long before comparing. property must be assigned before use.
        /// </summary>
        private sealed class ColumnMatcher
        {
            public ColumnSelectorPanel.ColumnPickerModel.PropertyHolder property;

            internal bool MatchesPropertyDefinition(BoxCADColumn a)
            {
                return (long)a.PropertyDefinitionMasterID ==
                    (long)this.property.Property.PropertyDefinitionMasterID;
            }
        }

        public static partial class PathBuilder
        {
            /// <summary>
            /// A null id returns an empty string without searching. Otherwise the first folder
            /// accepted by the matcher is passed to the other overload, and First throws
            /// InvalidOperationException when no folder in the list matches.
            /// </summary>
            public static string GetFolderPath(int? a, List<BoxCADFolder> b)
            {
                var utilsfd = new ColumnSelectorPanel.PathBuilder.FolderIdMatcher();
                // TargetId has to be set before MatchesId is handed to First, because the matcher
                // compares against it.
                utilsfd.TargetId = a;
                string result;
                if (!utilsfd.TargetId.HasValue)
                {
                    result = string.Empty;
                }
                else
                {
                    result = ColumnSelectorPanel.PathBuilder.GetFolderPath(b.First(utilsfd.MatchesId), b);
                }

                return result;
            }

            /// <summary>
            /// Reverses the segment list from BuildPath before joining it with the separator from
            /// StringDecoder.huy. For example, if BuildPath returned A, B, C, the result reads C,
            /// then B, then A, with the separator between each pair.
            /// </summary>
            public static string GetFolderPath(BoxCADFolder a, IEnumerable<BoxCADFolder> b)
            {
                List<string> list = PathBuilder.BuildPath(a, b);
                list.Reverse();
                return string.Join(StringDecoder.huy(-1556206514), list);
            }
        }
    }
}
