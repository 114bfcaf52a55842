/*
 * Holds the editable state of each file row in an upload list and turns it into a BoxCADFile for
 * upload. BoxFileEntry wraps private fields in public properties whose setters raise
 * PropertyChanged only when the value really changes, so a bound view refreshes just the edited
 * cell. Each notified property reads and writes its field through a second accessor, either an
 * underscore-prefixed property or a Get/Set method pair, which never raises. The File getter
 * copies the current field values and the converted Properties list into a new BoxCADFile on each
 * read. StatusOption and PropertyItem supply the status choices and the per-file properties that
 * feed into it.
 */
using Calbedex.Plugins.Core.RPC;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;

namespace App.Cad.Api
{
    /// <summary>
    /// Interaction logic for BoxCADUploadWindow.xaml
    /// </summary>
    public sealed partial class BoxCADUploadWindow : UserControl, IUploadPage
    {
        public sealed partial class ItemModels : INotifyPropertyChanged
        {
            /// <summary>
            /// Model for an uploadable file.
            /// </summary>
            public sealed class BoxFileEntry : INotifyPropertyChanged
            {
                /// <summary>
                /// Raised only by setters that change a value, and by the list setters on every
                /// assignment; plain public fields never raise it.
                /// </summary>
                public event PropertyChangedEventHandler PropertyChanged;

                /// <summary>
                /// Copied unchanged into File as ExternalID; being a field, assigning it notifies
                /// no binding.
                /// </summary>
                public string ExternalId;
                private string fileName;
                private string revitName;
                private string boxFileName;
                private string version;
                private string path;
                private string assetType;
                /// <summary>
                /// Backing value for SelectedStatus; null means no status is chosen, and File
                /// passes that null on as SelectedStatusID.
                /// </summary>
                private Nullable<StatusIdentifier> selectedStatus;
                /// <summary>
                /// FolderId, MasterId and AreaFileId are plain fields copied into File as-is;
                /// MasterId also decides NewToBox, and changing it raises no event.
                /// </summary>
                public Nullable<StatusIdentifier> FolderId;
                public Nullable<StatusIdentifier> MasterId;
                public Nullable<StatusIdentifier> AreaFileId;
                /// <summary>
                /// Copied into File.ModelFile unchanged.
                /// </summary>
                public bool ModelFile;
                /// <summary>
                /// Backing field of ShowStatusColumn; writing it directly skips the change
                /// notification that the property setter raises.
                /// </summary>
                public bool StatusCodeRequired;
                private bool readOnly;
                /// <summary>
                /// Must be non-null whenever File is read, because File projects every item of this
                /// list.
                /// </summary>
                private ObservableList<PropertyItem> properties;
                private ObservableList<StatusOption> selectableStatuses;

                /// <summary>
                /// Invokes the handler only when something has subscribed; with no subscriber the
                /// call does nothing.
                /// </summary>
                private void RaisePropertyChanged(string propertyName)
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                    }
                }

                /// <summary>
                /// File name.
                /// </summary>
                public string _Name
                {
                    get
                    {
                        // Raw accessor with no notification; FileName goes through it, and code
                        // that writes _Name directly changes the value without telling bound
                        // views.
                        return fileName;
                    }
                    set
                    {
                        fileName = value;
                    }
                }

                /// <summary>
                /// File name.
                /// </summary>
                public string FileName
                {
                    get
                    {
                        return _Name;
                    }
                    set
                    {
                        // Uses ordinal string equality: changing "a.rvt" to "A.rvt" raises the
                        // event, assigning the same text again does not, and null to "" counts as
                        // a change.
                        if (_Name != value)
                        {
                            _Name = value;
                            // The property name is fetched from StringResolver at run time and
                            // must match the name a binding listens for, or the view will not
                            // refresh.
                            RaisePropertyChanged(StringResolver.ResolveString(-1736879316));
                        }
                    }
                }

                /// <summary>
                /// Revit document title.
                /// </summary>
                public string _RevitName
                {
                    get
                    {
                        return revitName;
                    }
                    set
                    {
                        revitName = value;
                    }
                }

                /// <summary>
                /// Revit document title.
                /// </summary>
                public string Title
                {
                    get
                    {
                        // Reads through _RevitName, so Title and _RevitName always return the same
                        // stored value.
                        return _RevitName;
                    }
                    set
                    {
                        // Same guard as FileName: only a different string, including a switch
                        // between null and text, triggers the notification below.
                        if (_RevitName != value)
                        {
                            _RevitName = value;
                            RaisePropertyChanged(StringResolver.ResolveString(-1736879325));
                        }
                    }
                }

                /// <summary>
                /// Name of the uploaded file.
                /// </summary>
                public string _BoxFileName
                {
                    get
                    {
                        return boxFileName;
                    }
                    set
                    {
                        boxFileName = value;
                    }
                }

                /// <summary>
                /// Name of the uploaded file.
                /// </summary>
                public string BoxFileName
                {
                    get
                    {
                        // Returns the stored name for the uploaded file; it is not used by File,
                        // which sends FileName as Name.
                        return _BoxFileName;
                    }
                    set
                    {
                        // Skips notification when the same name is assigned again, so repeated
                        // refreshes do not cause redundant view updates.
                        if (_BoxFileName != value)
                        {
                            _BoxFileName = value;
                            RaisePropertyChanged(StringResolver.ResolveString(-1736879309));
                        }
                    }
                }

                /// <summary>
                /// Version information.
                /// </summary>
                public string _Version
                {
                    get
                    {
                        return version;
                    }
                    set
                    {
                        version = value;
                    }
                }

                /// <summary>
                /// Version has no counterpart in the BoxCADFile built by File, so it is only held
                /// for display or for other callers.
                /// </summary>
                public string Version
                {
                    get
                    {
                        return _Version;
                    }
                    set
                    {
                        // Raises only on a real change, for example "2" to "3", never for "3" to
                        // "3".
                        if (_Version != value)
                        {
                            _Version = value;
                            RaisePropertyChanged(StringResolver.ResolveString(-1736859470));
                        }
                    }
                }

                /// <summary>
                /// Path, which the model is uploaded to
                /// </summary>
                public string _Path
                {
                    get
                    {
                        return path;
                    }
                    set
                    {
                        path = value;
                    }
                }

                /// <summary>
                /// Path, which the model is uploaded to
                /// </summary>
                public string Path
                {
                    get
                    {
                        // Feeds File.Path, so the value read here at the time File is called is
                        // the one sent with the upload.
                        return _Path;
                    }
                    set
                    {
                        // Notifies only when the target path text differs from the stored one.
                        if (_Path != value)
                        {
                            _Path = value;
                            RaisePropertyChanged(StringResolver.ResolveString(-1736879072));
                        }
                    }
                }

                /// <summary>
                /// GetAssetType and SetAssetType play the same non-notifying role as the underscore
                /// accessors of the other properties.
                /// </summary>
                private string GetAssetType()
                {
                    return assetType;
                }

                private void SetAssetType(string value)
                {
                    assetType = value;
                }

                public string AssetType
                {
                    get
                    {
                        return GetAssetType();
                    }
                    set
                    {
                        // Compares through the getter before storing: null to "X" raises, "X" to
                        // "X" does not.
                        if (GetAssetType() != value)
                        {
                            SetAssetType(value);
                            RaisePropertyChanged(StringResolver.ResolveString(-1736879331));
                        }
                    }
                }

                private Nullable<StatusIdentifier> GetSelectedStatus()
                {
                    return selectedStatus;
                }

                private void SetSelectedStatus(Nullable<StatusIdentifier> value)
                {
                    selectedStatus = value;
                }

                /// <summary>
                /// Which status is selected.
                /// </summary>
                public Nullable<StatusIdentifier> SelectedStatus
                {
                    // Returns the stored nullable status; a null here is sent as a null
                    // SelectedStatusID by File.
                    get
                    {
                        return GetSelectedStatus();
                    }
                    set
                    {
                        // Uses the lifted nullable comparison: null to null is no change, null to
                        // a value or one value to another is a change and raises the event.
                        if (GetSelectedStatus() != value)
                        {
                            SetSelectedStatus(value);
                            RaisePropertyChanged(StringResolver.ResolveString(-1736879203));
                        }
                    }
                }

                /// <summary>
                /// Whether file is a new one (as opposed to new version of existing).
                /// </summary>
                public bool NewToBox
                {
                    get
                    {
                        // Computed on every read from MasterId: true when no MasterId is set,
                        // false once one is present; it has no setter and no notification of its
                        // own.
                        return !MasterId.HasValue;
                    }
                }

                /// <summary>
                /// Whether status column is shown for this file.
                /// </summary>
                public bool ShowStatusColumn
                {
                    get
                    {
                        // Reads and writes the StatusCodeRequired field, which File sends as
                        // StatusCodeRequired, so the column flag and the upload flag are one
                        // value.
                        return StatusCodeRequired;
                    }
                    set
                    {
                        // Notifies only on a flip, such as false to true, so bindings see each
                        // real toggle once.
                        if (StatusCodeRequired != value)
                        {
                            StatusCodeRequired = value;
                            RaisePropertyChanged(StringResolver.ResolveString(-1736879163));
                        }
                    }
                }

                /// <summary>
                /// Whether the status is read-only.
                /// </summary>
                public bool _IsReadOnly
                {
                    get
                    {
                        return readOnly;
                    }
                    set
                    {
                        readOnly = value;
                    }
                }

                /// <summary>
                /// Whether the status is read-only.
                /// </summary>
                public bool IsReadOnly
                {
                    get
                    {
                        // Reads through _IsReadOnly; writing _IsReadOnly directly bypasses the
                        // notification raised by this setter.
                        return _IsReadOnly;
                    }
                    set
                    {
                        if (_IsReadOnly != value)
                        {
                            _IsReadOnly = value;
                            RaisePropertyChanged(StringResolver.ResolveString(-1736879087));
                        }
                    }
                }

                /// <summary>
                /// The file description to upload.
                /// </summary>
                public BoxCADFile File
                {
                    get
                    {
                        // Builds a new BoxCADFile on every read from the values held at that
                        // moment, so callers should read it after editing has finished.
                        return new BoxCADFile
                        {
                            ExternalID = ExternalId,
                            Name = FileName,
                            MasterID = MasterId,
                            AreaFileID = AreaFileId,
                            FolderID = FolderId,
                            ModelFile = ModelFile,
                            Properties = (from x in Properties
                                          select x.ToBoxCadProperty()).ToList<BoxCADProperty>(),
                            SelectedStatusID = SelectedStatus,
                            StatusCodeRequired = ShowStatusColumn,
                            Path = Path
                        };
                    }
                }

                /// <summary>
                /// List of options to set as properties.
                /// </summary>
                public ObservableList<PropertyItem> Properties
                {
                    get
                    {
                        return properties;
                    }
                    set
                    {
                        // Raises on every assignment, even when the same list instance is assigned
                        // again, because no equality check is made.
                        properties = value;
                        RaisePropertyChanged(StringResolver.ResolveString(-1736848249));
                    }
                }

                /// <summary>
                /// List of statuses to select from.
                /// </summary>
                public ObservableList<StatusOption> SelectableStatuses
                {
                    get
                    {
                        return selectableStatuses;
                    }
                    set
                    {
                        // Like Properties, replaces the whole list and always notifies, so a bound
                        // selector reloads its choices.
                        selectableStatuses = value;
                        RaisePropertyChanged(StringResolver.ResolveString(-1736879126));
                    }
                }
            }

            /// <summary>
            /// Model for a selectable status key-value pair.
            /// </summary>
            public sealed class StatusOption : INotifyPropertyChanged
            {
                /// <summary>
                /// Declared for binding, but the Key and Value setters never raise it, so changes
                /// after binding reach the view only if a caller invokes RaisePropertyChanged.
                /// </summary>
                public event PropertyChangedEventHandler PropertyChanged;

                private StatusIdentifier key;
                private string optionValue;

                /// <summary>
                /// Public, unlike the one in BoxFileEntry, so outside code can push a notification
                /// after changing Key or Value.
                /// </summary>
                public void RaisePropertyChanged(string propertyName)
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                    }
                }

                /// <summary>
                /// Property key.
                /// </summary>
                public StatusIdentifier Key
                {
                    get
                    {
                        return key;
                    }
                    set
                    {
                        // Stores the identifier with no notification and no change check.
                        key = value;
                    }
                }

                /// <summary>
                /// Property value.
                /// </summary>
                public string Value
                {
                    get
                    {
                        return optionValue;
                    }
                    set
                    {
                        // Stores the option text with no notification and no change check.
                        optionValue = value;
                    }
                }
            }

            /// <summary>
            /// Model for an editable file property.
            /// </summary>
            public sealed partial class PropertyItem : INotifyPropertyChanged
            {
                /// <summary>
                /// Raised by the Drawing setter or by external calls to RaisePropertyChanged.
                /// </summary>
                public event PropertyChangedEventHandler PropertyChanged;

                /// <summary>
                /// Public field holding a BoxCADProperty; assigning it raises no notification.
                /// </summary>
                public BoxCADProperty BoxProperty;
                private bool drawing;
                private string description;
                private Nullable<DateTime> createdDate;
                private string displayName;
                private Nullable<DateTime> modifiedDate;
                private List<string> rawDropdownValues;
                private bool isEnabled;

                /// <summary>
                /// Public so callers can notify for values whose setters raise nothing themselves.
                /// </summary>
                public void RaisePropertyChanged(string propertyName)
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                    }
                }

                /// <summary>
                /// This is a drawing file.
                /// </summary>
                public bool _Drawing
                {
                    get
                    {
                        return drawing;
                    }
                    // Writes the flag without notification; the Drawing property goes through
                    // here.
                    set
                    {
                        drawing = value;
                    }
                }

                /// <summary>
                /// This is a drawing file.
                /// </summary>
                public bool Drawing
                {
                    get
                    {
                        return _Drawing;
                    }
                    set
                    {
                        // Raises only when the flag actually flips, for example false to true, and
                        // stays silent when the same value is set again.
                        if (_Drawing != value)
                        {
                            _Drawing = value;
                            this.RaisePropertyChanged(StringResolver.ResolveString(-1736845009));
                        }
                    }
                }
            }
        }
    }
}
