/*
 * Holds the nested view models behind an upload step. UploadEntry describes one file entry: its
 * name, title, Box file name, version, path, asset type, chosen status and a list of property
 * rows. PropertyRow describes one property with a local display value, a Box display value and a
 * date. Most public properties read and write a separate backing member and raise PropertyChanged
 * only when the value actually changes, so a bound WPF view refreshes just what was edited.
 * UploadEntry.File turns the current entry state into a new BoxCADFile, converting each
 * PropertyRow along the way.
 */
namespace Box.FileSelection
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.ComponentModel;
    using global::System.Linq;

    public sealed partial class UploadControl :
        global::System.Windows.Controls.UserControl,
        global::IWizardPage,
        global::System.Windows.Markup.IComponentConnector,
        global::System.Windows.Markup.IStyleConnector
    {
        public sealed partial class UploadViewModel : global::System.ComponentModel.INotifyPropertyChanged
        {
            public sealed partial class UploadEntry : global::System.ComponentModel.INotifyPropertyChanged
            {
                /// <summary>
                /// Adds and removes handlers on the res delegate without a lock. Each pass reads
                /// the current delegate, builds the combined or reduced one, and publishes it with
                /// Interlocked.CompareExchange only if res still holds the value that was read. If
                /// another thread replaced it in the meantime, the loop retries with the newer
                /// delegate, so no concurrent subscription or removal is lost.
                /// </summary>
                public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged
                {
                    add
                    {
                        global::System.ComponentModel.PropertyChangedEventHandler objs = res;
                        global::System.ComponentModel.PropertyChangedEventHandler cmps;
                        global::System.ComponentModel.PropertyChangedEventHandler targetObject;
                        do
                        {
                            cmps = objs;
                            targetObject = (global::System.ComponentModel.PropertyChangedEventHandler)global::System.Delegate.Combine(cmps, value);
                            objs = global::System.Threading.Interlocked.CompareExchange(
                                ref res,
                                targetObject,
                                cmps
                            );
                        } while ((object)objs != (object)cmps);
                    }

                    remove
                    {
                        global::System.ComponentModel.PropertyChangedEventHandler objs = res;
                        global::System.ComponentModel.PropertyChangedEventHandler cmps;
                        global::System.ComponentModel.PropertyChangedEventHandler targetObject;
                        do
                        {
                            cmps = objs;
                            // Delegate.Remove drops the last matching occurrence of the handler.
                            // Removing a handler that was never added leaves the list unchanged,
                            // and removing the only handler yields null.
                            targetObject = (global::System.ComponentModel.PropertyChangedEventHandler)global::System.Delegate.Remove(cmps, value);
                            objs = global::System.Threading.Interlocked.CompareExchange(
                                ref res,
                                targetObject,
                                cmps
                            );
                        } while ((object)objs != (object)cmps);
                    }
                }

                /// <summary>
                /// A plain pass-through to Title2 that raises nothing. FileName reads and writes
                /// through it, so FileName's value is stored in Title2.
                /// </summary>
                public string _Name
                {
                    get => Title2;

                    set => Title2 = value;
                }

                public string FileName
                {
                    get => _Name;

                    set
                    {
                        // String inequality here is ordinal and case-sensitive. Changing only the
                        // case raises the event, while assigning an equal string does nothing.
                        if (_Name != value)
                        {
                            _Name = value;

                            RaisePropertyChanged(nameof(FileName));
                        }
                    }
                }

                /// <summary>
                /// Pass-through to FileName2 that Title uses, so Title is stored in FileName2 while
                /// FileName is stored in Title2. Code reading those members directly sees this
                /// crossed mapping.
                /// </summary>
                public string _RevitName
                {
                    get => FileName2;

                    set => FileName2 = value;
                }

                public string Title
                {
                    get => _RevitName;

                    set
                    {
                        if (_RevitName != value)
                        {
                            _RevitName = value;

                            RaisePropertyChanged(nameof(Title));
                        }
                    }
                }

                /// <summary>
                /// Pass-through that keeps BoxFileName in BoxFileName2 without raising anything.
                /// </summary>
                public string _BoxFileName
                {
                    get => BoxFileName2;

                    set => BoxFileName2 = value;
                }

                public string BoxFileName
                {
                    get => _BoxFileName;

                    set
                    {
                        if (_BoxFileName != value)
                        {
                            _BoxFileName = value;

                            RaisePropertyChanged(nameof(BoxFileName));
                        }
                    }
                }

                /// <summary>
                /// Version is stored in Path2 through this pass-through. Path is stored in
                /// Version2, the other way round.
                /// </summary>
                public string _Version
                {
                    get => Path2;

                    set => Path2 = value;
                }

                public string Version
                {
                    get => _Version;

                    set
                    {
                        if (_Version != value)
                        {
                            _Version = value;

                            RaisePropertyChanged(nameof(Version));
                        }
                    }
                }

                public string _Path
                {
                    get => Version2;

                    set => Version2 = value;
                }

                public string Path
                {
                    get => _Path;

                    set
                    {
                        if (_Path != value)
                        {
                            _Path = value;

                            RaisePropertyChanged(nameof(Path));
                        }
                    }
                }

                /// <summary>
                /// AssetType goes through these private accessors to AssetType2, with the same
                /// change check as the other string properties.
                /// </summary>
                private string GetAssetType() { return AssetType2; }

                private void SetAssetType(string a) { AssetType2 = a; }

                public string AssetType
                {
                    get => GetAssetType();

                    set
                    {
                        if (GetAssetType() != value)
                        {
                            SetAssetType(value);

                            RaisePropertyChanged(nameof(AssetType));
                        }
                    }
                }

                private global::EntityId? GetSelectedStatus() { return CachedStatusId; }

                private void SetSelectedStatus(global::EntityId? a) { CachedStatusId = a; }

                /// <summary>
                /// Выбранный ID статуса
                /// </summary>
                public global::EntityId? SelectedStatus
                {
                    get => GetSelectedStatus();

                    set
                    {
                        // Both sides are converted to long? before comparing, so equality is by
                        // numeric id. Two nulls are equal, and null against any id counts as a
                        // change. For example, moving from id 5 to null stores null and raises
                        // SelectedStatus.
                        if ((long?)GetSelectedStatus() != (long?)value) { SetSelectedStatus(value); RaisePropertyChanged(nameof(SelectedStatus)); }
                    }
                }

                /// <summary>
                /// Derived only from MasterId: true while MasterId is null. Reading it triggers no
                /// notification, so bindings learn of a MasterId change only if NewToBox is raised
                /// for it.
                /// </summary>
                public bool NewToBox { get => !MasterId.HasValue; }

                /// <summary>
                /// Shares StatusCodeRequired with File. Hiding the column therefore also makes the
                /// built BoxCADFile carry StatusCodeRequired as false.
                /// </summary>
                public bool ShowStatusColumn
                {
                    get => StatusCodeRequired;

                    set { if (StatusCodeRequired != value) { StatusCodeRequired = value; RaisePropertyChanged(nameof(ShowStatusColumn)); } }
                }

                /// <summary>
                /// The read-only flag is kept in IsDirty, so toggling IsReadOnly also changes what
                /// IsDirty reports.
                /// </summary>
                public bool _IsReadOnly
                {
                    get => IsDirty;

                    set => IsDirty = value;
                }

                public bool IsReadOnly
                {
                    get => _IsReadOnly;

                    set
                    {
                        if (_IsReadOnly != value)
                        {
                            _IsReadOnly = value;
                            RaisePropertyChanged(nameof(IsReadOnly));
                        }
                    }
                }

                /// <summary>
                /// Builds a fresh BoxCADFile on every read. Edits to the returned object do not
                /// flow back into the entry, and each call reflects the current field values.
                /// Properties must not be null, since Select on a null source throws
                /// ArgumentNullException.
                /// </summary>
                public global::Calbedex.Plugins.Core.RPC.BoxCADFile File
                {
                    get
                    {
                        var objs = new global::Calbedex.Plugins.Core.RPC.BoxCADFile
                        {
                            ExternalID = ExternalId,
                            Name = FileName,
                            MasterID = MasterId,
                            AreaFileID = AreaFileId,
                            FolderID = FolderId,
                            ModelFile = ModelFile,
                        };
                        // Each row is converted through ToProperty and copied into a new list by
                        // ToList. Rows added to the ObservableList afterwards do not appear in an
                        // already built file.
                        objs.Properties = Properties.Select(p => p.ToProperty()).ToList();

                        objs.SelectedStatusID = SelectedStatus;
                        objs.StatusCodeRequired = StatusCodeRequired;
                        // Path here is the value stored in Version2, per the mapping above.
                        objs.Path = Path;

                        return objs;
                    }
                }

                /// <summary>
                /// Unlike the scalar properties, this setter raises the event on every assignment,
                /// even when the same list instance is assigned again.
                /// </summary>
                public global::ObservableList<PropertyRow> Properties
                {
                    get => Properties2;

                    set
                    {
                        Properties2 = value;
                        RaisePropertyChanged(nameof(Properties));
                    }
                }

                /// <summary>
                /// Like Properties, this setter stores the list and notifies without comparing it
                /// to the old one.
                /// </summary>
                public global::ObservableList<StatusItem> SelectableStatuses
                {
                    get => SelectableStatuses2;

                    set
                    {
                        SelectableStatuses2 = value;
                        RaisePropertyChanged(nameof(SelectableStatuses));
                    }
                }
            } // Конец класса

            public sealed partial class PropertyRow : global::System.ComponentModel.INotifyPropertyChanged
            {
                /// <summary>
                /// Backing delegate for PropertyChanged; it stays null until the first handler is
                /// attached.
                /// </summary>
                private global::System.ComponentModel.PropertyChangedEventHandler propertyChanged;

                /// <summary>
                /// A public field rather than a property, so assigning it raises no notification.
                /// </summary>
                public global::Calbedex.Plugins.Core.RPC.BoxCADProperty Property;

                private bool drawing;

                private string displayValue;

                private global::System.DateTime? date;

                private string boxDisplayValue;

                private global::System.DateTime? boxDate;

                private global::System.Collections.Generic.List<string> options;

                private bool isSelected;

                /// <summary>
                /// Same lock-free compare-and-swap subscription as in UploadEntry, here over the
                /// propertyChanged field. A retry happens only when another thread changed the
                /// delegate between the read and the exchange.
                /// </summary>
                public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged
                {
                    add
                    {
                        global::System.ComponentModel.PropertyChangedEventHandler cmps = propertyChanged;
                        global::System.ComponentModel.PropertyChangedEventHandler objs;
                        global::System.ComponentModel.PropertyChangedEventHandler targetObject;
                        do
                        {
                            objs = cmps;
                            targetObject = (global::System.ComponentModel.PropertyChangedEventHandler)global::System.Delegate.Combine(
                                objs, value
                            );
                            cmps = global::System.Threading.Interlocked.CompareExchange(
                                ref propertyChanged,
                                targetObject,
                                objs
                            );
                        } while ((object)cmps != (object)objs);
                    }

                    remove
                    {
                        global::System.ComponentModel.PropertyChangedEventHandler cmps = propertyChanged;
                        global::System.ComponentModel.PropertyChangedEventHandler objs;
                        global::System.ComponentModel.PropertyChangedEventHandler targetObject;
                        do
                        {
                            objs = cmps;
                            targetObject = (global::System.ComponentModel.PropertyChangedEventHandler)global::System.Delegate.Remove(
                                objs, value
                            );
                            cmps = global::System.Threading.Interlocked.CompareExchange(
                                ref propertyChanged,
                                targetObject,
                                objs
                            );
                        } while ((object)cmps != (object)objs);
                    }
                }

                /// <summary>
                /// Calls the handlers synchronously on the calling thread with the given property
                /// name. It does nothing while no handler is attached.
                /// </summary>
                public void RaisePropertyChanged(string a) { if (null != propertyChanged) propertyChanged.Invoke(this, new global::System.ComponentModel.PropertyChangedEventArgs(a)); }

                /// <summary>
                /// Plain pass-through to drawing; setting it directly updates the value without
                /// notifying bindings.
                /// </summary>
                public bool _Drawing
                {
                    get => drawing;

                    set => drawing = value;
                }

                public bool Drawing
                {
                    get => _Drawing;

                    set
                    {
                        // A notification is sent only on a real change, so re-checking an already
                        // checked Drawing box stays silent.
                        if (_Drawing != value)
                        {
                            _Drawing = value;
                            RaisePropertyChanged(nameof(Drawing));
                        }
                    }
                }

                /// <summary>
                /// Pass-through to displayValue that Drawing's sibling DisplayValue uses; writing
                /// here skips the event.
                /// </summary>
                public string _DisplayValue
                {
                    get => displayValue;

                    set => displayValue = value;
                }

                public string DisplayValue
                {
                    get => _DisplayValue;

                    set
                    {
                        if (_DisplayValue != value)
                        {
                            _DisplayValue = value;

                            RaisePropertyChanged(nameof(DisplayValue));
                        }
                    }
                }

                /// <summary>
                /// Pass-through to date; only the Date setter below notifies.
                /// </summary>
                public global::System.DateTime? _Date
                {
                    get => date;

                    set => date = value;
                }

                public global::System.DateTime? Date
                {
                    get => _Date;

                    set
                    {
                        // Lifted DateTime? comparison: null equals null. Two DateTime values are
                        // equal when their ticks match, even if their Kind differs, so changing
                        // only the Kind stores nothing and raises nothing.
                        if (_Date != value)
                        {
                            _Date = value;
                            RaisePropertyChanged(nameof(Date));
                        }
                    }
                }

                /// <summary>
                /// Pass-through to boxDisplayValue, used by BoxDisplayValue and silent on its own.
                /// </summary>
                public string _BoxDisplayValue
                {
                    get => boxDisplayValue;

                    set => boxDisplayValue = value;
                }

                public string BoxDisplayValue
                {
                    get => _BoxDisplayValue;

                    set
                    {
                        // Ordinal comparison as elsewhere; an equal Box value is ignored, so
                        // repeated refreshes from the same source do not cause extra view updates.
                        if (_BoxDisplayValue != value)
                        {
                            _BoxDisplayValue = value;
                            RaisePropertyChanged(nameof(BoxDisplayValue));
                        }
                    }
                }
            } // Конец класса
        } // Конец класса
    } // Конец класса
} // Конец пространства имён
