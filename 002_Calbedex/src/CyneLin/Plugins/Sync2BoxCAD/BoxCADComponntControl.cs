/*
 * Bindable row models for the control's property and file lists. Entry wraps one BoxCADProperty
 * and holds a local value pair (DisplayValue, Date) and a second pair (BoxDisplayValue, BoxDate),
 * and FileModel describes one file by names, version, path, asset type and three nullable
 * statuses. Each notifying property raises PropertyChanged only when its stored value actually
 * changes. The matching underscore-named property writes the same storage without any event, so
 * assigning through it leaves bound views showing the old value. CreateEntry builds an Entry from
 * a BoxCADProperty, and ToBoxCADProperty turns the edited entry back into a minimal
 * BoxCADProperty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Calbedex.Plugins.Core.RPC;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

#pragma warning disable 1591

namespace CyneLin.Plugins.Sync2BoxCAD
{
    /// <summary>
    ///     Interaction logic for BoxCADComponntControl.xaml
    /// </summary>
    public sealed partial class BoxCADComponntControl : UserControl, IBoxCadControl, IComponentConnector, IStyleConnector
    {
        public sealed partial class FeatureModel : INotifyPropertyChanged
        {
            /// <summary>
            /// One editable row per BoxCADProperty; views bind to the notifying properties, and
            /// Property supplies the type and ID used when the row is converted back.
            /// </summary>
            public sealed class Entry : INotifyPropertyChanged
            {
                /// <summary>
                /// ToBoxCADProperty reads PropertyType and PropertyDefinitionMasterID from this
                /// field, so it must be set before that call; CreateEntry sets it.
                /// </summary>
                public BoxCADProperty Property;

                private bool _drawing;

                private string _displayValue;

                private DateTime? _date;

                private string _boxDisplayValue;

                private DateTime? _boxDate;

                private List<string> _dropdownValues;

                private bool _isReadOnly;

                public event PropertyChangedEventHandler PropertyChanged;

                /// <summary>
                /// Public, so outside code can raise a notification by name; with no handler
                /// attached the call does nothing.
                /// </summary>
                public void FirePropertyChanged(string propertyName)
                {
                    if (this.PropertyChanged != null)
                    {
                        this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                    }
                }

                /// <summary>
                /// Writes the backing field directly with no PropertyChanged, unlike Drawing; the
                /// other underscore-named properties in this file work the same way.
                /// </summary>
                public bool _Drawing
                {
                    get
                    {
                        return this._drawing;
                    }
                    set
                    {
                        this._drawing = value;
                    }
                }

                public bool Drawing
                {
                    get
                    {
                        return this._Drawing;
                    }
                    set
                    {
                        // The equality check means assigning the current value again raises no
                        // event.
                        if (this._Drawing != value)
                        {
                            this._Drawing = value;
                            this.FirePropertyChanged("Drawing");
                        }
                    }
                }

                public string _DisplayValue
                {
                    get
                    {
                        return this._displayValue;
                    }
                    set
                    {
                        this._displayValue = value;
                    }
                }

                public string DisplayValue
                {
                    get
                    {
                        return this._DisplayValue;
                    }
                    set
                    {
                        // String inequality compares by value and ordinally, so "a" to "A" raises
                        // an event and so does null to "", while setting an equal string built
                        // elsewhere does not.
                        if (this._DisplayValue != value)
                        {
                            this._DisplayValue = value;
                            this.FirePropertyChanged("DisplayValue");
                        }
                    }
                }

                public DateTime? _Date
                {
                    get
                    {
                        return this._date;
                    }
                    set
                    {
                        this._date = value;
                    }
                }

                public DateTime? Date
                {
                    get
                    {
                        return this._Date;
                    }
                    set
                    {
                        DateTime? date = this._Date;
                        DateTime? dateTime = value;
                        // Fires only on a real change: null to a value or a value to null differ
                        // in HasValue, both set but unequal compare the DateTime values, and null
                        // to null skips the event. For example, null to null stays silent, while
                        // two equal DateTime values also stay silent.
                        if ((!date.HasValue != !dateTime.HasValue ? true : !date.HasValue ? false : date.GetValueOrDefault() != dateTime.GetValueOrDefault()))
                        {
                            this._Date = value;
                            this.FirePropertyChanged("Date");
                        }
                    }
                }

                public string _BoxDisplayValue
                {
                    get
                    {
                        return this._boxDisplayValue;
                    }
                    set
                    {
                        this._boxDisplayValue = value;
                    }
                }

                public string BoxDisplayValue
                {
                    get
                    {
                        return this._BoxDisplayValue;
                    }
                    set
                    {
                        if (this._BoxDisplayValue != value)
                        {
                            this._BoxDisplayValue = value;
                            this.FirePropertyChanged("BoxDisplayValue");
                        }
                    }
                }

                public DateTime? _BoxDate
                {
                    get
                    {
                        return this._boxDate;
                    }
                    set
                    {
                        this._boxDate = value;
                    }
                }

                public DateTime? BoxDate
                {
                    get
                    {
                        return this._BoxDate;
                    }
                    set
                    {
                        DateTime? date = this._BoxDate;
                        DateTime? dateTime = value;
                        // Same change rule as Date: an event only when exactly one side is null or
                        // both are set and unequal.
                        if ((!date.HasValue != !dateTime.HasValue ? true : !date.HasValue ? false : date.GetValueOrDefault() != dateTime.GetValueOrDefault()))
                        {
                            this._BoxDate = value;
                            this.FirePropertyChanged("BoxDate");
                        }
                    }
                }

                public List<string> _DropdownValues
                {
                    get
                    {
                        return this._dropdownValues;
                    }
                    set
                    {
                        this._dropdownValues = value;
                    }
                }

                public List<string> DropdownValues
                {
                    get
                    {
                        return this._DropdownValues;
                    }
                    set
                    {
                        // Compares list references, not contents: assigning a new list with the
                        // same items raises an event, while adding to or removing from the current
                        // list raises none.
                        if (this._DropdownValues != value)
                        {
                            this._DropdownValues = value;
                            this.FirePropertyChanged("DropdownValues");
                        }
                    }
                }

                public bool _IsReadOnly
                {
                    get
                    {
                        return this._isReadOnly;
                    }
                    set
                    {
                        this._isReadOnly = value;
                    }
                }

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
                            this.FirePropertyChanged("IsReadOnly");
                        }
                    }
                }

                /// <summary>
                /// The Drawing state comes from value, and both value pairs start from the same
                /// source fields, so a fresh entry shows no difference between its local and box
                /// sides. The new object has no handlers yet, so the notifications raised during
                /// setup reach no one.
                /// </summary>
                public static Entry CreateEntry(BoxCADProperty property, bool value)
                {
                    Entry modelEntry = new Entry();
                    modelEntry.DisplayValue = property.DummyString;
                    modelEntry.Date = property.DummyDateTime;
                    // Assigns the property's own list instance, so a later change made through
                    // either object shows in both.
                    modelEntry.DropdownValues = property.DropdownValues;
                    modelEntry.Property = property;
                    modelEntry.Drawing = value;
                    modelEntry.BoxDisplayValue = property.DummyString;
                    modelEntry.BoxDate = property.DummyDateTime;
                    return modelEntry;
                }

                /// <summary>
                /// Only the local side (DisplayValue or Date) is sent back; BoxDisplayValue and
                /// BoxDate are not read here.
                /// </summary>
                public BoxCADProperty ToBoxCADProperty()
                {
                    string valID;
                    switch (this.Property.PropertyType)
                    {
                        case PropertyTypeEnum.Text:
                        case PropertyTypeEnum.Note:
                        case PropertyTypeEnum.Enum:
                            // Text, Note and Enum properties carry their value as the display
                            // string unchanged, including null.
                            valID = this.DisplayValue;
                            break;
                        case PropertyTypeEnum.Date:
                        case PropertyTypeEnum.DateTime:
                            // Dates travel as their tick count written as a decimal string. For
                            // example, 10 ticks gives "10", and a null Date gives a null string
                            // through the null-conditional operator.
                            valID = this.Date?.Ticks.ToString();
                            break;
                        default:
                            // Any property type other than the five listed makes the conversion
                            // throw, so callers must only convert rows of those types.
                            throw new NotSupportedException();
                    }
                    // The result carries only the master ID and the string value; every other
                    // member of the new BoxCADProperty keeps its default.
                    return new BoxCADProperty()
                    {
                        PropertyDefinitionMasterID = this.Property.PropertyDefinitionMasterID, 
                        DummyString = valID
                    };
                }
            }

            public sealed partial class FileModel : INotifyPropertyChanged
            {
                /// <summary>
                /// The plain public fields here raise no PropertyChanged when written, so bound
                /// views do not refresh from them.
                /// </summary>
                public string BoxFileId;

                public AssetStatus? CurrentStatus;

                /// <summary>
                /// NewToBox reads this field. Because it is a plain field, writing it raises no
                /// event for NewToBox.
                /// </summary>
                public AssetStatus? BoxStatus;

                public AssetStatus? PreviousStatus;

                public bool IsSelected;

                /// <summary>
                /// A public field; writing it directly skips the ShowStatusColumn notification.
                /// </summary>
                public bool _ShowStatusColumn;

                private ObservableList<Entry> _Properties;

                private ObservableList<StatusEntry> _Statuses;

                public event PropertyChangedEventHandler PropertyChanged;

                private void FirePropertyChanged(string propertyName)
                {
                    if (this.PropertyChanged != null)
                    {
                        this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                    }
                }

                /// <summary>
                /// Backing storage for FileName; setting it here raises no event.
                /// </summary>
                public string _Name
                {
                    get;
                    set;
                }

                public string FileName
                {
                    get
                    {
                        return this._Name;
                    }
                    set
                    {
                        if (this._Name != value)
                        {
                            this._Name = value;
                            this.FirePropertyChanged("FileName");
                        }
                    }
                }

                /// <summary>
                /// Backing storage for Title; writing it directly raises no event.
                /// </summary>
                public string _RevitName
                {
                    get;
                    set;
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
                            this.FirePropertyChanged("Title");
                        }
                    }
                }

                public string _BoxFileName
                {
                    get;
                    set;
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
                            this.FirePropertyChanged("BoxFileName");
                        }
                    }
                }

                public string _Version
                {
                    get;
                    set;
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
                            this.FirePropertyChanged("Version");
                        }
                    }
                }

                public string _Path
                {
                    get;
                    set;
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
                            this.FirePropertyChanged("Path");
                        }
                    }
                }

                /// <summary>
                /// Private, so only the AssetType setter writes it, and every change through that
                /// setter is announced.
                /// </summary>
                private string _AssetType
                {
                    get;
                    set;
                }

                public string AssetType
                {
                    get
                    {
                        return this._AssetType;
                    }
                    set
                    {
                        if (this._AssetType != value)
                        {
                            this._AssetType = value;
                            this.FirePropertyChanged("AssetType");
                        }
                    }
                }

                private AssetStatus? _SelectedStatus
                {
                    get;
                    set;
                }

                public AssetStatus? SelectedStatus
                {
                    get
                    {
                        return this._SelectedStatus;
                    }
                    set
                    {
                        // The nullable comparison treats null and a value as different and two
                        // nulls as equal, so clearing an already empty status raises nothing.
                        if (this._SelectedStatus != value)
                        {
                            this._SelectedStatus = value;
                            this.FirePropertyChanged("SelectedAssetStatusKey");
                        }
                    }
                }

                /// <summary>
                /// True exactly when BoxStatus is null. This property has no setter and no
                /// notification of its own, so a view refreshes it only when something raises a
                /// change for it.
                /// </summary>
                public bool NewToBox
                {
                    get
                    {
                        return !this.BoxStatus.HasValue;
                    }
                }

                /// <summary>
                /// Announced by name, so a view's column visibility can follow it when it is set
                /// through this property instead of the public _ShowStatusColumn field.
                /// </summary>
                public bool ShowStatusColumn
                {
                    get
                    {
                        return this._ShowStatusColumn;
                    }
                    set
                    {
                        if (this._ShowStatusColumn != value)
                        {
                            this._ShowStatusColumn = value;
                            this.FirePropertyChanged("ShowStatusColumn");
                        }
                    }
                }

                /// <summary>
                /// Backing storage for IsReadOnly; setting it directly raises no event.
                /// </summary>
                public bool _IsReadOnly
                {
                    get;
                    set;
                }

                public bool IsReadOnly
                {
                    get
                    {
                        return this._IsReadOnly;
                    }
                    set
                    {
                        // An event is raised only when the flag flips, so setting the same value
                        // repeatedly stays silent.
                        if (this._IsReadOnly != value)
                        {
                            this._IsReadOnly = value;
                            this.FirePropertyChanged("IsReadOnly");
                        }
                    }
                }
            }
        }
    }
}
