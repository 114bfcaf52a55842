/*
 * Builds the option lists for column-selection combo boxes from a Revit document's
 * project-information parameters and its views' parameter names, and holds the nested view-model
 * types for the panel. LoadComboBoxItems merges and sorts parameter names, then prefixes each of
 * three lists with its own fixed entries; ResetSelection then picks an entry in the static
 * DefaultComboBox. FolderGroup, KeyValueItem and PropertyHolder are row models, and Mappers and
 * PropertyBuilder turn RPC records into them. PropertyHolder keeps an edited value and a separate
 * Box copy of each property value, and ToProperty converts the edited value back into an RPC
 * property.
 */
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core.RPC;
using System.Linq;
using System.Windows.Controls;

namespace App.FolderPicker {
    public partial class ColumnSelectorPanel : UserControl, IFileListControl {
        public sealed partial class ColumnPickerModel : System.ComponentModel.INotifyPropertyChanged {
            private void RaiseChanged(object a) {
                if (this.changedHandler != null) {
                    this.changedHandler(null, null);
                }
            }

            /// <summary>
            /// Options must already be able to return a document, because it is read twice here.
            /// Every list this method builds shares the same sorted names, so call it before
            /// ResetSelection, which looks entries up in ComboBoxItems.
            /// </summary>
            private void LoadComboBoxItems() {
                System.Collections.Generic.IEnumerable<View> views = ParameterValueReader.GetViews(this.Options.GetDocument(), true, true);
                System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
                // Project-information parameters are read by key from the ParametersMap, so each
                // name appears once per key here before merging.
                ParameterMapIterator iterator = this.Options.GetDocument().ProjectInformation.ParametersMap.ForwardIterator();
                while (iterator.MoveNext()) {
                    names.Add(iterator.Key);
                }
                // Distinct runs over the merged names before sorting, so a parameter that appears
                // on project information and on a view, or on several views, is listed only once;
                // the sort uses the default string comparer.
                names = names.Concat(ParameterCollector.GetParameterNames(views, false, false)).Distinct().ToList();
                names.Sort();

                // The first list starts with six fixed entries, and the parameter names follow
                // them, so any index below 6 is always a fixed entry.
                System.Collections.Generic.List<string> items = new System.Collections.Generic.List<string> {
                    StringDecoder.huy(-1556170732),
                    StringDecoder.huy(-1556165869),
                    StringDecoder.huy(-1556165887),
                    StringDecoder.huy(-1556165838),
                    StringDecoder.huy(-1556165851),
                    StringDecoder.huy(-1556165809)
                };
                items.AddRange(names);
                this.ComboBoxItems = items;

                // The second list reuses only the first two fixed entries of ComboBoxItems, in the
                // same order, followed by the same names.
                this.ComboBoxItems2 = new System.Collections.Generic.List<string> {
                    StringDecoder.huy(-1556170732),
                    StringDecoder.huy(-1556165869)
                };
                this.ComboBoxItems2.AddRange(names);

                // The third list takes the last four fixed entries of ComboBoxItems in order and
                // then the second one, so its fixed prefix has five entries, and the names follow.
                this.ComboBoxItems3 = new System.Collections.Generic.List<string> {
                    StringDecoder.huy(-1556165887),
                    StringDecoder.huy(-1556165838),
                    StringDecoder.huy(-1556165851),
                    StringDecoder.huy(-1556165809),
                    StringDecoder.huy(-1556165869)
                };
                this.ComboBoxItems3.AddRange(names);
            }

            /// <summary>
            /// Selects qgs in DefaultComboBox when ComboBoxItems contains it, and otherwise the
            /// first entry. This needs LoadComboBoxItems to have run first, or ComboBoxItems is
            /// null.
            /// </summary>
            private void ResetSelection() {
                if (this.ComboBoxItems.IndexOf(ColumnSelectorPanel.qgs) != -1) {
                    // Clearing the selection first makes the next assignment a real change even
                    // when the index is already the same, so selection-changed handling runs
                    // again. For example, if qgs is at index 4 and 4 is selected, the index goes
                    // from 4 to -1 and back to 4.
                    ColumnSelectorPanel.DefaultComboBox.SelectedIndex = -1;
                    ColumnSelectorPanel.DefaultComboBox.SelectedIndex = this.ComboBoxItems.IndexOf(ColumnSelectorPanel.qgs);
                }
                else {
                    // Index 0 is the first fixed entry of ComboBoxItems; it exists whenever the
                    // list was filled by LoadComboBoxItems.
                    ColumnSelectorPanel.DefaultComboBox.SelectedIndex = 0;
                }
            }

            /// <summary>
            /// A package row with a nullable id, filled from an upload item by Mappers.MapPackage.
            /// </summary>
            public sealed class FolderGroup {
                public long? PackageId;
                private string packageName;

                public string PackageName {
                    get => this.packageName;
                    set {
                        this.packageName = value;
                    }
                }
            }

            /// <summary>
            /// A key/value row for lists of RPC id-string pairs, created by Mappers.MapKeyValue.
            /// </summary>
            public sealed class KeyValueItem : System.ComponentModel.INotifyPropertyChanged {
                private System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler;
                private FolderKey key;
                private string itemValue;

                public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
                    add {
                        // Lock-free subscribe: the combined delegate is published only if the
                        // field still holds the delegate it was built from, and otherwise the loop
                        // retries with the newer value, so concurrent adds are not lost.
                        System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChangedHandler;
                        System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler2;
                        do {
                            propertyChangedEventHandler2 = propertyChangedEventHandler;
                            System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler3 = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(propertyChangedEventHandler2, value);
                            propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangedEventHandler>(ref this.propertyChangedHandler, propertyChangedEventHandler3, propertyChangedEventHandler2);
                        }
                        while ((object)propertyChangedEventHandler != propertyChangedEventHandler2);
                    }
                    remove {
                        System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChangedHandler;
                        System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler2;
                        do {
                            propertyChangedEventHandler2 = propertyChangedEventHandler;
                            // Same retry loop as add, with Delegate.Remove; removing a handler
                            // that was never added leaves the list unchanged.
                            System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler3 = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(propertyChangedEventHandler2, value);
                            propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangedEventHandler>(ref this.propertyChangedHandler, propertyChangedEventHandler3, propertyChangedEventHandler2);
                        }
                        while ((object)propertyChangedEventHandler != propertyChangedEventHandler2);
                    }
                }

                public void RaisePropertyChanged(string a) {
                    // Copying the field to a local means the null check and the call use the same
                    // delegate, even if another thread unsubscribes in between.
                    System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChangedHandler;
                    if (propertyChangedEventHandler != null) {
                        propertyChangedEventHandler(this, new System.ComponentModel.PropertyChangedEventArgs(a));
                    }
                }

                public FolderKey Key {
                    get => this.key;
                    set {
                        this.key = value;
                    }
                }

                public string Value {
                    get => this.itemValue;
                    set {
                        this.itemValue = value;
                    }
                }
            }

            /// <summary>
            /// Holds one shared Instance and static delegate fields whose signatures match its
            /// instance methods, for use as LINQ selectors, mappers and filters.
            /// </summary>
            [System.Serializable]
            internal sealed class Mappers {
                public static readonly Mappers Instance = new Mappers();
                public static System.Func<KeyValueStringString,string> StringKeySelector;

                public static System.Func<KeyValueStringString,string> StringValueSelector;

                public static System.Func<KeyValueRPC_IDString,KeyValueItem> KeyValueItemMapper;

                public static System.Func<BoxCADPackageUploadItem,FolderGroup> PackageMapper;

                public static System.Func<BoxCADFile,bool> FileFilter;

                internal string SelectKey(KeyValueStringString a) {
                    return a.Key;
                }
                internal string SelectValue(KeyValueStringString a) {
                    return a.Value;
                }
                /// <summary>
                /// Copies the RPC key and value into a new KeyValueItem; setting them through the
                /// initializer raises no PropertyChanged.
                /// </summary>
                internal KeyValueItem MapKeyValue(KeyValueRPC_IDString a) {
                    return new KeyValueItem {
                        Key = a.Key,
                        Value = a.Value
                    };
                }
                internal FolderGroup MapPackage(BoxCADPackageUploadItem a) {
                    return new FolderGroup {
                        PackageId = a.PackageID,
                        PackageName = a.PackageName
                    };
                }
                /// <summary>
                /// True only when Version has a non-whitespace character; null, empty and all-space
                /// versions are filtered out.
                /// </summary>
                internal bool HasVersion(BoxCADFile a) {
                    return !string.IsNullOrWhiteSpace(a.Version);
                }
            }

            /// <summary>
            /// File must be assigned before any method is called, since each method reads it.
            /// </summary>
            internal sealed class PropertyBuilder {
                public BoxCADFile File;
                /// <summary>
                /// Matches an RPC pair whose key equals File.SelectedStatusID. The HasValue term
                /// stops a missing selection, which reads as 0 through GetValueOrDefault, from
                /// matching a key of 0. For example, key 7 with selection 7 gives true, and key 0
                /// with no selection gives false.
                /// </summary>
                internal bool MatchesKey(KeyValueRPC_IDString a) {
                    long num = (long)a.Key;
                    FolderKey? result = this.File.SelectedStatusID;
                    long? selected = result.HasValue ? (long)result.GetValueOrDefault() : (long?)null;
                    return (num == selected.GetValueOrDefault()) & selected.HasValue;
                }

                /// <summary>
                /// Model files give Drawing false and other files give true. CreateFallbackProperty
                /// builds its holder in exactly the same way.
                /// </summary>
                internal PropertyHolder CreateProperty(Calbedex.Plugins.Core.RPC.BoxCADProperty a) => PropertyHolder.FromProperty(a, !this.File.ModelFile);

                internal PropertyHolder CreateFallbackProperty(Calbedex.Plugins.Core.RPC.BoxCADProperty a) => PropertyHolder.FromProperty(a, !this.File.ModelFile);
            }

            /// <summary>
            /// Bindable wrapper for one RPC property. The underscore-prefixed properties write the
            /// backing field without notifying, and the matching public properties notify only when
            /// the value changes.
            /// </summary>
            public sealed class PropertyHolder : System.ComponentModel.INotifyPropertyChanged {
                private System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler;

                public Calbedex.Plugins.Core.RPC.BoxCADProperty Property;

                /// <summary>
                /// Holds the negation of the owning file's ModelFile flag, as set through
                /// PropertyBuilder.
                /// </summary>
                private bool drawing;

                private string displayValue;

                private System.DateTime? date;

                /// <summary>
                /// BoxDisplayValue and BoxDate start from the same source values as DisplayValue
                /// and Date, so they keep the loaded value while the other pair is edited.
                /// </summary>
                private string boxDisplayValue;

                private System.DateTime? boxDate;

                private System.Collections.Generic.List<string> dropdownValues;

                private bool isReadOnly;

                public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
                    add {
                        System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChangedHandler;
                        System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler2;
                        do {
                            propertyChangedEventHandler2 = propertyChangedEventHandler;
                            System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler3 = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(propertyChangedEventHandler2, value);
                            propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangedEventHandler>(ref this.propertyChangedHandler, propertyChangedEventHandler3, propertyChangedEventHandler2);
                        }
                        while ((object)propertyChangedEventHandler != propertyChangedEventHandler2);
                    }
                    remove {
                        System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChangedHandler;
                        System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler2;
                        do {
                            propertyChangedEventHandler2 = propertyChangedEventHandler;
                            System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler3 = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(propertyChangedEventHandler2, value);
                            propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangedEventHandler>(ref this.propertyChangedHandler, propertyChangedEventHandler3, propertyChangedEventHandler2);
                        }
                        while ((object)propertyChangedEventHandler != propertyChangedEventHandler2);
                    }
                }

                /// <summary>
                /// Raises PropertyChanged with the given name, using the same local-copy pattern as
                /// KeyValueItem.
                /// </summary>
                public void NotifyChanged(string a) {
                    System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChangedHandler;
                    if (propertyChangedEventHandler != null) {
                        propertyChangedEventHandler(this, new System.ComponentModel.PropertyChangedEventArgs(a));
                    }
                }

                public bool _Drawing {
                    get => this.drawing;
                    set {
                        this.drawing = value;
                    }
                }

                public bool Drawing {
                    get => this._Drawing;
                    set {
                        if (this._Drawing != value) {
                            this._Drawing = value;
                            this.NotifyChanged("Drawing");
                        }
                    }
                }

                public string _DisplayValue {
                    get => this.displayValue;
                    set {
                        this.displayValue = value;
                    }
                }

                public string DisplayValue {
                    get => this._DisplayValue;
                    set {
                        // String inequality here compares contents, so assigning an equal string
                        // does not notify.
                        if (this._DisplayValue != value) {
                            this._DisplayValue = value;
                            this.NotifyChanged("DisplayValue");
                        }
                    }
                }

                public System.DateTime? _Date {
                    get => this.date;
                    set {
                        this.date = value;
                    }
                }

                public System.DateTime? Date {
                    get => this._Date;
                    set {
                        System.DateTime? dateTime = this._Date;
                        System.DateTime? dateTime2 = value;
                        // Counts as a change when only one side has a value, or both have values
                        // that differ. For example, null to null returns early, and null to a date
                        // or 1 Jan to 2 Jan notifies.
                        if (!(dateTime.HasValue == dateTime2.HasValue ? dateTime.HasValue && dateTime.GetValueOrDefault() != dateTime2.GetValueOrDefault() : true)) {
                            return;
                        }
                        this._Date = value;
                        this.NotifyChanged("Date");
                    }
                }

                public string _BoxDisplayValue {
                    get => this.boxDisplayValue;
                    set {
                        this.boxDisplayValue = value;
                    }
                }

                public string BoxDisplayValue {
                    get => this._BoxDisplayValue;
                    set {
                        if (this._BoxDisplayValue != value) {
                            this._BoxDisplayValue = value;
                            this.NotifyChanged("BoxDisplayValue");
                        }
                    }
                }

                public System.DateTime? _BoxDate {
                    get => this.boxDate;
                    set {
                        this.boxDate = value;
                    }
                }

                public System.DateTime? BoxDate {
                    get => this._BoxDate;
                    set {
                        System.DateTime? dateTime = this._BoxDate;
                        System.DateTime? dateTime2 = value;
                        if (!(dateTime.HasValue == dateTime2.HasValue ? dateTime.HasValue && dateTime.GetValueOrDefault() != dateTime2.GetValueOrDefault() : true)) {
                            return;
                        }
                        this._BoxDate = value;
                        this.NotifyChanged("BoxDate");
                    }
                }

                public System.Collections.Generic.List<string> _DropdownValues {
                    get => this.dropdownValues;
                    set {
                        this.dropdownValues = value;
                    }
                }

                public System.Collections.Generic.List<string> DropdownValues {
                    get => this._DropdownValues;
                    set {
                        // The comparison is by reference, so putting a new list in raises the
                        // event, while changing items inside the current list does not.
                        if ((object)this._DropdownValues != (object)value) {
                            this._DropdownValues = value;
                            this.NotifyChanged("DropdownValues");
                        }
                    }
                }

                public bool _IsReadOnly {
                    get => this.isReadOnly;
                    set {
                        this.isReadOnly = value;
                    }
                }

                public bool IsReadOnly {
                    get => this._IsReadOnly;
                    set {
                        if (this._IsReadOnly != value) {
                            this._IsReadOnly = value;
                            this.NotifyChanged("IsReadOnly");
                        }
                    }
                }

                /// <summary>
                /// Builds a holder from an RPC property. b becomes Drawing, and both the edited and
                /// Box copies start from DummyString and DummyDateTime. The initializer runs the
                /// notifying setters, but no handler can be attached yet, so nothing is received.
                /// </summary>
                public static PropertyHolder FromProperty(Calbedex.Plugins.Core.RPC.BoxCADProperty a, bool b) => new PropertyHolder {
                    Property = a,
                    DisplayValue = a.DummyString,
                    Date = a.DummyDateTime,
                    Drawing = b,
                    BoxDisplayValue = a.DummyString,
                    BoxDate = a.DummyDateTime,
                    DropdownValues = a.DropdownValues
                };

                /// <summary>
                /// Builds a new RPC property that carries only the definition id and a string
                /// value. Other fields of the source property are not copied, and the Box copies
                /// and Drawing are not used.
                /// </summary>
                public Calbedex.Plugins.Core.RPC.BoxCADProperty ToProperty() {
                    switch (this.Property.PropertyType) {
                        case Calbedex.Plugins.Core.RPC.PropertyTypeEnum.Text:
                        case Calbedex.Plugins.Core.RPC.PropertyTypeEnum.Note:
                            return new Calbedex.Plugins.Core.RPC.BoxCADProperty {
                                PropertyDefinitionMasterID = this.Property.PropertyDefinitionMasterID,
                                DummyString = this.DisplayValue
                            };

                        case Calbedex.Plugins.Core.RPC.PropertyTypeEnum.Date:
                        // Dates are sent as the tick count in decimal text, so noon on a given day
                        // and midnight of that day produce different strings. A null Date gives a
                        // null DummyString.
                        case Calbedex.Plugins.Core.RPC.PropertyTypeEnum.DateTime:
                            return new Calbedex.Plugins.Core.RPC.BoxCADProperty {
                                PropertyDefinitionMasterID = this.Property.PropertyDefinitionMasterID,
                                DummyString = this.Date?.Ticks.ToString()
                            };

                        // Enum values come from DisplayValue, the same as text, so the value is
                        // the option text chosen from DropdownValues and not an index.
                        case Calbedex.Plugins.Core.RPC.PropertyTypeEnum.Enum:
                            return new Calbedex.Plugins.Core.RPC.BoxCADProperty {
                                PropertyDefinitionMasterID = this.Property.PropertyDefinitionMasterID,
                                DummyString = this.DisplayValue
                            };

                        // Any other property type, including values added to PropertyTypeEnum
                        // later, throws NotSupportedException instead of producing a partial
                        // property.
                        default:
                            throw new System.NotSupportedException();
                    }
                }
            }
        }
    }
}
