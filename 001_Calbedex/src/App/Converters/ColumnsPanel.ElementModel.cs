/*
 * Holds the view-model pieces behind a column panel's element rows. A BoxCADProperty from the
 * plugin RPC layer becomes an editable ElementProperty through ItemBuilder and FromProperty.
 * ElementProperty raises change events for UI observers and turns back into a BoxCADProperty
 * through ToBoxProperty, which carries a single string value. KeyValueItem and PackageUpload are
 * plain records built from RPC pairs and upload items by the Mappers methods. SyncComboSelection
 * keeps the shared default combo box pointed at the source header, or at the first entry when the
 * header is absent.
 */
namespace App.Converters
{
public sealed partial class ColumnsPanel : System.Windows.Controls.UserControl, IColumnPanel {
  public sealed partial class ElementModel : System.ComponentModel.INotifyPropertyChanged {
    /// <summary>
    /// Selects the entry equal to SourceHeader in the static DefaultComboBox, looking its position
    /// up in this model's ComboBoxItems; if the header is not in the list, index 0 is used instead.
    /// </summary>
    private void SyncComboSelection() {
      if (this.ComboBoxItems.IndexOf(ColumnsPanel.SourceHeader) == -1) {
        ColumnsPanel.DefaultComboBox.SelectedIndex = 0;
      } else {
        // Resetting to -1 first means the final assignment always changes the value, even when
        // that index was already selected.
        ColumnsPanel.DefaultComboBox.SelectedIndex = -1;
        ColumnsPanel.DefaultComboBox.SelectedIndex = this.ComboBoxItems.IndexOf(ColumnsPanel.SourceHeader);
      }
    }

    /// <summary>
    /// Key and Value setters store without raising PropertyChanged; a listener only hears of a
    /// change when RaisePropertyChanged is called with the property name.
    /// </summary>
    public sealed class KeyValueItem : System.ComponentModel.INotifyPropertyChanged {
      private System.ComponentModel.PropertyChangedEventHandler changedHandler;
      private ExportHandle key;
      private string itemValue;

      public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
        add {this.changedHandler += value;}
        remove {this.changedHandler -= value;}
      }

      public void RaisePropertyChanged(string propertyName) {
        if (this.changedHandler != null) {
          this.changedHandler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
      }

      public ExportHandle Key {
        get {return this.key;}
        set {this.key = value;}
      }

      public string Value {
        get {return this.itemValue;}
        set {this.itemValue = value;}
      }
    }

    /// <summary>
    /// CadFile must be assigned before any method is called, since every method reads it.
    /// </summary>
    internal sealed class ItemBuilder {
      public Calbedex.Plugins.Core.RPC.BoxCADFile CadFile;

      /// <summary>
      /// Compares the item's key and the file's selected status as long values; a file with no
      /// selected status never matches. Example: key 7 with SelectedStatusID 7 gives true, and with
      /// no SelectedStatusID gives false.
      /// </summary>
      internal bool MatchesSelectedStatus(Calbedex.Plugins.Core.RPC.KeyValueRPC_IDString item) {
        long itemKey = (long)item.Key;
        System.Nullable<ExportHandle> selected = this.CadFile.SelectedStatusID;
        return selected.HasValue && itemKey == (long)selected.GetValueOrDefault();
      }

      /// <summary>
      /// The row is flagged as Drawing exactly when the file is not a model file; BuildItemVariant
      /// below builds the same row in the same way.
      /// </summary>
      internal ElementProperty BuildItem(Calbedex.Plugins.Core.RPC.BoxCADProperty property) {return ElementProperty.FromProperty(property, !this.CadFile.ModelFile);}

      internal ElementProperty BuildItemVariant(Calbedex.Plugins.Core.RPC.BoxCADProperty property) {return ElementProperty.FromProperty(property, !this.CadFile.ModelFile);}
    }

    /// <summary>
    /// Each value has two accessors: the underscore one reads or writes the field silently, and the
    /// plain one writes and raises PropertyChanged only when the value actually differs.
    /// </summary>
    public sealed class ElementProperty : System.ComponentModel.INotifyPropertyChanged {
      private System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler;
      public Calbedex.Plugins.Core.RPC.BoxCADProperty SourceProperty;
      private bool drawing;
      private string displayValue;
      private System.Nullable<System.DateTime> date;
      private string boxDisplayValue;
      private System.Nullable<System.DateTime> boxDate;
      private System.Collections.Generic.List<string> dropdownValues;
      private bool isReadOnly;

      public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
        add {this.propertyChangedHandler += value;}
        remove {this.propertyChangedHandler -= value;}
      }

      public void RaiseItemChanged(string propertyName) {
        if (this.propertyChangedHandler != null) {
          this.propertyChangedHandler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
      }

      public bool _Drawing {
        get {return this.drawing;}
        set {this.drawing = value;}
      }

      public bool Drawing {
        get {return this._Drawing;}
        set {
          if (this._Drawing != value) {
            this._Drawing = value;
            this.RaiseItemChanged("Drawing");
          }
        }
      }

      public string _DisplayValue {
        get {return this.displayValue;}
        set {this.displayValue = value;}
      }

      public string DisplayValue {
        get {return this._DisplayValue;}
        set {
          if (this._DisplayValue != value) {
            this._DisplayValue = value;
            this.RaiseItemChanged("DisplayValue");
          }
        }
      }

      public System.Nullable<System.DateTime> _Date {
        get {return this.date;}
        set {this.date = value;}
      }

      public System.Nullable<System.DateTime> Date {
        get {return this._Date;}
        set {
          var oldValue = this._Date;
          var newValue = value;
          // The conditional operator binds last, so this reads: if both sides have a value,
          // compare the dates; otherwise report a change only when exactly one side has a value.
          // Example: null to a date raises, and null to null does not.
          if (oldValue.HasValue == newValue.HasValue &&oldValue.HasValue? oldValue.GetValueOrDefault() != newValue.GetValueOrDefault() : oldValue.HasValue != newValue.HasValue) {
            this._Date = value;
            this.RaiseItemChanged("Date");
          }
        }
      }

      public string _BoxDisplayValue {
        get {return this.boxDisplayValue;}
        set {this.boxDisplayValue = value;}
      }

      public string BoxDisplayValue {
        get {return this._BoxDisplayValue;}
        set {
          if (this._BoxDisplayValue != value) {
            this._BoxDisplayValue = value;
            this.RaiseItemChanged("BoxDisplayValue");
          }
        }
      }

      public System.Nullable<System.DateTime> _BoxDate {
        get {return this.boxDate;}
        set {this.boxDate = value;}
      }

      public System.Nullable<System.DateTime> BoxDate {
        get {return this._BoxDate;}
        set {
          var oldValue = this._BoxDate;
          var newValue = value;
          // Uses the same null-aware comparison as Date.
          if (oldValue.HasValue == newValue.HasValue &&oldValue.HasValue? oldValue.GetValueOrDefault() != newValue.GetValueOrDefault() : oldValue.HasValue != newValue.HasValue) {
            this._BoxDate = value;
            this.RaiseItemChanged("BoxDate");
          }
        }
      }

      public System.Collections.Generic.List<string> _DropdownValues {
        get {return this.dropdownValues;}
        set {this.dropdownValues = value;}
      }

      public System.Collections.Generic.List<string> DropdownValues {
        get {return this._DropdownValues;}
        set {
          // Lists are compared by reference, so changing the contents of the current list raises
          // nothing; only assigning a different list instance does.
          if (this._DropdownValues != value) {
            this._DropdownValues = value;
            this.RaiseItemChanged("DropdownValues");
          }
        }
      }

      public bool _IsReadOnly {
        get {return this.isReadOnly;}
        set {this.isReadOnly = value;}
      }

      public bool IsReadOnly {
        get {return this._IsReadOnly;}
        set {
          if (this._IsReadOnly != value) {
            this._IsReadOnly = value;
            this.RaiseItemChanged("IsReadOnly");
          }
        }
      }

      /// <summary>
      /// DummyString feeds both DisplayValue and BoxDisplayValue, and DummyDateTime feeds both Date
      /// and BoxDate, so the Box copies start equal to the editable ones. The initializer runs
      /// before any handler can be attached, so none of these sets reaches a listener.
      /// </summary>
      public static ColumnsPanel.ElementModel.ElementProperty FromProperty(Calbedex.Plugins.Core.RPC.BoxCADProperty property, bool drawing) {
        var result = new ColumnsPanel.ElementModel.ElementProperty {
          DisplayValue = property.DummyString,
          Date = property.DummyDateTime,
          DropdownValues = property.DropdownValues,
          SourceProperty = property,
          Drawing = drawing,
          BoxDisplayValue = property.DummyString,
          BoxDate = property.DummyDateTime
        };
        return result;
      }

      /// <summary>
      /// Builds a new RPC property holding only the definition id and one string. The string is
      /// chosen by the source property's type.
      /// </summary>
      public Calbedex.Plugins.Core.RPC.BoxCADProperty ToBoxProperty() {
        string value;
        switch(this.SourceProperty.PropertyType) {
          case Calbedex.Plugins.Core.RPC.PropertyTypeEnum.Text:
          case Calbedex.Plugins.Core.RPC.PropertyTypeEnum.Note:
          case Calbedex.Plugins.Core.RPC.PropertyTypeEnum.Enum:
            value = this.DisplayValue;
            break;
          case Calbedex.Plugins.Core.RPC.PropertyTypeEnum.Date:
          case Calbedex.Plugins.Core.RPC.PropertyTypeEnum.DateTime:
            var currentDate = this.Date;
            // A date goes out as its tick count in decimal. For example, one day after
            // DateTime.MinValue becomes "864000000000", and an empty Date becomes null.
            value = currentDate.HasValue? currentDate.GetValueOrDefault().Ticks.ToString() : null;
            break;
          // Property types other than the five listed cannot be converted and throw
          // NotImplementedException.
          default:
            throw new System.NotImplementedException();
        }
        // Apart from the definition id and the string, the other fields of the returned property
        // keep their defaults.
        return new Calbedex.Plugins.Core.RPC.BoxCADProperty {
          PropertyDefinitionMasterID = this.SourceProperty.PropertyDefinitionMasterID,
          DummyString = value
        };
      }
    }

    public sealed class PackageUpload {
      public System.Nullable<long> PackageId;
      private string packageName;

      public string PackageName {
        get {return this.packageName;}
        set {this.packageName = value;}
      }
    }

    /// <summary>
    /// Each instance method has the exact signature of one static delegate field: GetKey and
    /// GetValue match the string pair selectors, ToKeyValueItem matches ItemSelector,
    /// ToPackageUpload matches PackageSelector and HasVersion matches VersionSelector.
    /// </summary>
    [System.Serializable]
    internal sealed class Mappers {
      public static System.Func<Calbedex.Plugins.Core.RPC.KeyValueStringString, string> KeySelector;
      public static System.Func<Calbedex.Plugins.Core.RPC.KeyValueStringString, string> ValueSelector;
      public static System.Func<Calbedex.Plugins.Core.RPC.KeyValueRPC_IDString, ColumnsPanel.ElementModel.KeyValueItem> ItemSelector;
      public static System.Func<Calbedex.Plugins.Core.RPC.BoxCADPackageUploadItem, ColumnsPanel.ElementModel.PackageUpload> PackageSelector;
      public static System.Func<Calbedex.Plugins.Core.RPC.BoxCADFile, bool> VersionSelector;
      /// <summary>
      /// A single shared instance whose methods serve as those mapping functions.
      /// </summary>
      public static readonly ColumnsPanel.ElementModel.Mappers Instance = new ColumnsPanel.ElementModel.Mappers();

      internal string GetKey(Calbedex.Plugins.Core.RPC.KeyValueStringString pair) {return pair.Key;}

      internal string GetValue(Calbedex.Plugins.Core.RPC.KeyValueStringString pair) {return pair.Value;}

      /// <summary>
      /// Copies the RPC key and value into a new KeyValueItem; no change event is raised, since
      /// nothing can be listening yet.
      /// </summary>
      internal ColumnsPanel.ElementModel.KeyValueItem ToKeyValueItem(Calbedex.Plugins.Core.RPC.KeyValueRPC_IDString pair) {
        var item = new ColumnsPanel.ElementModel.KeyValueItem {
          Key = pair.Key,
          Value = pair.Value
        };
        return item;
      }

      internal ColumnsPanel.ElementModel.PackageUpload ToPackageUpload(Calbedex.Plugins.Core.RPC.BoxCADPackageUploadItem uploadItem) {
        var upload = new ColumnsPanel.ElementModel.PackageUpload {
          PackageId = uploadItem.PackageID,
          PackageName = uploadItem.PackageName
        };
        return upload;
      }

      /// <summary>
      /// A null, empty or whitespace-only Version counts as having no version.
      /// </summary>
      internal bool HasVersion(Calbedex.Plugins.Core.RPC.BoxCADFile file) {return !string.IsNullOrWhiteSpace(file.Version);}
    }
  }
}
}
