/*
 * Builds the WPF DataGrid columns for a file-properties wizard page in code and holds small
 * helpers for matching and filtering file records. Each column factory makes a
 * DataGridTemplateColumn with a header from CreateHeaderTemplate and a width of at least 100. Its
 * one-control cell template binds to row-relative paths built from resolved strings and, for text,
 * date and choice columns, the column index. Those three also give the cell the same show-or-hide
 * rule, driven by whether the column applies to models, drawings or both. A nested matcher pairs
 * properties with a column by definition id, and a static holder keeps shared delegate fields.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Calbedex.Plugins.Core.RPC;

namespace App.Cad.Api
{
  public sealed partial class FilePropertiesPage : UserControl, IWizardPage
  {
    public static partial class ColumnFactory
    {
      /// <summary>
      /// Builds an editable text cell: a TextBox whose text, read-only state and visibility each
      /// bind to a different member path derived from the column index. The header gets kind 0 and
      /// the same clamped width as the column, e.g. ColumnWidth 60 gives 100 for both, while 180
      /// stays 180.
      /// </summary>
      public static DataGridColumn CreateTextColumn(
        BoxCADColumn column,
        int index,
        RoutedEventHandler handleDateReset,
        SelectionChangedEventHandler handleOptionChanged)
      {
        // These two flags decide the visibility rule near the end; the column's Types list may
        // hold one, both or neither asset kind.
        var type1 = column.Types.Contains<AssetTypeEnum>(AssetTypeEnum.Model);
        var type2 = column.Types.Contains<AssetTypeEnum>(AssetTypeEnum.Drawing);
        DataGridTemplateColumn templateColumn = new DataGridTemplateColumn()
        {
          HeaderTemplate = ColumnFactory.CreateHeaderTemplate(column.Name, Math.Max(100, column.ColumnWidth), column.PropertyDefinitionMasterID, true, handleDateReset, handleOptionChanged, index, 0),
          Width = (DataGridLength) (double) Math.Max(100, column.ColumnWidth)
        };
        var cellTemplate = new DataTemplate();
        string str1 = StringResolver.ResolveString(-1736848249);
        string str2 = StringResolver.ResolveString(-1736879045);
        // Each path feeds a resolved prefix, the column index and a resolved member name into one
        // shared format string, so the index is what ties a cell to its own column's data. Only
        // the member name differs between path1, path2 and path3.
        var path1 = new PropertyPath(string.Format(StringResolver.ResolveString(-1736879098), (object) str1, (object) index, (object) str2), Array.Empty<object>());
        string str3 = StringResolver.ResolveString(-1736879087);
        var path2 = new PropertyPath(string.Format(StringResolver.ResolveString(-1736879098), (object) str1, (object) index, (object) str3), Array.Empty<object>());
        string str4 = StringResolver.ResolveString(-1736845009);
        var path3 = new PropertyPath(string.Format(StringResolver.ResolveString(-1736879098), (object) str1, (object) index, (object) str4), Array.Empty<object>());
        var element1 = new FrameworkElementFactory(typeof (TextBox));
        // Two-way with PropertyChanged pushes every keystroke to the source at once, not only when
        // the box loses focus.
        element1.SetBinding(TextBox.TextProperty, new Binding()
        {
          Path = path1,
          Mode = BindingMode.TwoWay,
          UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        });
        // The read-only flag flows only from data to control; the user cannot toggle it from the
        // cell.
        element1.SetBinding(TextBoxBase.IsReadOnlyProperty, new Binding()
        {
          Path = path2,
          Mode = BindingMode.OneWay,
          UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        });
        element1.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center);
        // The style is built in code and attached through the factory, and both of its triggers
        // watch the same read-only path as the IsReadOnly binding, so the look always follows that
        // flag.
        var style = new Style();
        style.TargetType = typeof (TextBox);
        // When read-only is true the border drops to zero width and the cursor turns to an arrow,
        // so the cell reads as plain text.
        style.Triggers.Add((TriggerBase) new DataTrigger()
        {
          Binding = (BindingBase) new Binding()
          {
            Path = path2,
            Mode = BindingMode.OneWay,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
          },
          Value = (object) true,
          Setters = {
            (SetterBase) new Setter(Control.BorderThicknessProperty, (object) new Thickness(0.0)),
            (SetterBase) new Setter(Control.BorderBrushProperty, (object) (SolidColorBrush) new BrushConverter().ConvertFrom((object) StringResolver.ResolveString(-1736879006))),
            (SetterBase) new Setter(FrameworkElement.CursorProperty, (object) Cursors.Arrow)
          }
        });
        // When read-only is false the box gets a one-unit border and an I-beam cursor to show it
        // can be typed into. If the flag is neither true nor false (for example null), neither
        // trigger fires and the TextBox keeps its default look.
        style.Triggers.Add((TriggerBase) new DataTrigger()
        {
          Binding = (BindingBase) new Binding()
          {
            Path = path2,
            Mode = BindingMode.OneWay,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
          },
          Value = (object) false,
          Setters = {
            (SetterBase) new Setter(Control.BorderThicknessProperty, (object) new Thickness(1.0)),
            (SetterBase) new Setter(Control.BorderBrushProperty, (object) (SolidColorBrush) new BrushConverter().ConvertFrom((object) StringResolver.ResolveString(-1736878990))),
            (SetterBase) new Setter(FrameworkElement.CursorProperty, (object) Cursors.IBeam)
          }
        });
        element1.SetValue(FrameworkElement.StyleProperty, (object) style);
        // Visibility rule, shared by the text, date and choice columns: with both Model and
        // Drawing in Types the cell is always Visible. With only Drawing it shows when path3 is
        // true. With only Model it shows when path3 is false. With neither it is Hidden, which
        // still keeps the cell's space in the row.
        if (!type2 || !type1)
        {
          if (type2)
            element1.SetBinding(UIElement.VisibilityProperty, (BindingBase) new Binding()
            {
              Path = path3,
              Converter = (IValueConverter) new BoolToVisibilityConverter(),
              UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
          else if (type1)
            element1.SetBinding(UIElement.VisibilityProperty, (BindingBase) new Binding()
            {
              Path = path3,
              Converter = (IValueConverter) new BoolToVisibilityConverter()
              {
                Invert = true
              },
              UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
          else
            element1.SetValue(UIElement.VisibilityProperty, (object) Visibility.Hidden);
        }
        else
          element1.SetValue(UIElement.VisibilityProperty, (object) Visibility.Visible);
        // The factory tree becomes the template; WPF makes a fresh TextBox from it for each row.
        cellTemplate.VisualTree = element1;
        templateColumn.CellTemplate = cellTemplate;
        return (DataGridColumn) templateColumn;
      }

      /// <summary>
      /// Builds a date cell around a DatePicker, using header kind 2's neighbour value 1 and the
      /// same width clamp as the text column. Here path1 uses the member id that the text column
      /// uses for its read-only flag, and path2 holds the date itself.
      /// </summary>
      public static DataGridColumn CreateDateColumn(
        BoxCADColumn column,
        int index,
        RoutedEventHandler handleDateReset,
        SelectionChangedEventHandler handleOptionChanged)
      {
        var type1 = column.Types.Contains<AssetTypeEnum>(AssetTypeEnum.Model);
        var type2 = column.Types.Contains<AssetTypeEnum>(AssetTypeEnum.Drawing);
        DataGridTemplateColumn templateColumn = new DataGridTemplateColumn()
        {
          HeaderTemplate = ColumnFactory.CreateHeaderTemplate(column.Name, Math.Max(100, column.ColumnWidth), column.PropertyDefinitionMasterID, true, handleDateReset, handleOptionChanged, index, 1),
          Width = (DataGridLength) (double) Math.Max(100, column.ColumnWidth)
        };
        var cellTemplate = new DataTemplate();
        string str1 = StringResolver.ResolveString(-1736848249);
        string str2 = StringResolver.ResolveString(-1736879087);
        var path1 = new PropertyPath(string.Format(StringResolver.ResolveString(-1736879098), (object) str1, (object) index, (object) str2), Array.Empty<object>());
        string dataKeyProperty = StringResolver.ResolveString(-1736879040);
        var path2 = new PropertyPath(string.Format(StringResolver.ResolveString(-1736879098), (object) str1, (object) index, (object) dataKeyProperty), Array.Empty<object>());
        string str3 = StringResolver.ResolveString(-1736845009);
        var path3 = new PropertyPath(string.Format(StringResolver.ResolveString(-1736879098), (object) str1, (object) index, (object) str3), Array.Empty<object>());
        var element1 = new FrameworkElementFactory(typeof (DatePicker));
        // SelectedDate binds two-way by default in WPF, so a date picked in the grid is written
        // back to the row without an explicit Mode.
        element1.SetBinding(DatePicker.SelectedDateProperty, (BindingBase) new Binding()
        {
          Path = path2,
          UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        });
        // The inverted flag turns the picker's hit testing off when path1 is true, so clicks pass
        // through rather than opening the calendar. The control's own enabled state is left
        // untouched.
        element1.SetBinding(UIElement.IsHitTestVisibleProperty, (BindingBase) new Binding()
        {
          Path = path1,
          Converter = (IValueConverter) new InverseBooleanConverter(),
          Mode = BindingMode.OneWay,
          UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        });
        element1.SetValue(DatePicker.IsTodayHighlightedProperty, (object) true);
        element1.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center);
        var style = new Style();
        style.TargetType = typeof (DatePicker);
        // First trigger: when path1 equals a resolved string and the date is null, the foreground
        // changes. Both conditions must hold.
        var dataTrigger1 = new MultiDataTrigger();
        var condition1 = new Condition()
        {
          Binding = (BindingBase) new Binding()
          {
            Path = path1,
            Mode = BindingMode.OneWay,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
          },
          Value = (object) StringResolver.ResolveString(-1736879013)
        };
        var condition2 = new Condition()
        {
          Binding = (BindingBase) new Binding()
          {
            Path = path2,
            Mode = BindingMode.OneWay,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
          },
          Value = (object) null
        };
        dataTrigger1.Conditions.Add(condition1);
        dataTrigger1.Conditions.Add(condition2);
        dataTrigger1.Setters.Add((SetterBase) new Setter(Control.ForegroundProperty, (object) (SolidColorBrush) new BrushConverter().ConvertFrom((object) StringResolver.ResolveString(-1736879006))));
        var dataTrigger2 = new MultiDataTrigger();
        // condition1 is reused here alone, so the border brush changes for that path1 value
        // whether or not a date is set.
        dataTrigger2.Conditions.Add(condition1);
        dataTrigger2.Setters.Add((SetterBase) new Setter(Control.BorderBrushProperty, (object) (SolidColorBrush) new BrushConverter().ConvertFrom((object) StringResolver.ResolveString(-1736879006))));
        // Third trigger matches path1 against a different resolved string and sets both foreground
        // and border. Triggers are added in order 1, 2, 3; when several match, the later one wins
        // for any property they both set.
        var dataTrigger3 = new MultiDataTrigger();
        var condition3 = new Condition()
        {
          Binding = (BindingBase) new Binding()
          {
            Path = path1,
            Mode = BindingMode.OneWay,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
          },
          Value = (object) StringResolver.ResolveString(-1736879186)
        };
        dataTrigger3.Conditions.Add(condition3);
        dataTrigger3.Setters.Add((SetterBase) new Setter(Control.ForegroundProperty, (object) (SolidColorBrush) new BrushConverter().ConvertFrom((object) StringResolver.ResolveString(-1736879198))));
        dataTrigger3.Setters.Add((SetterBase) new Setter(Control.BorderBrushProperty, (object) (SolidColorBrush) new BrushConverter().ConvertFrom((object) StringResolver.ResolveString(-1736878990))));
        style.Triggers.Add((TriggerBase) dataTrigger1);
        style.Triggers.Add((TriggerBase) dataTrigger2);
        style.Triggers.Add((TriggerBase) dataTrigger3);
        element1.SetValue(FrameworkElement.StyleProperty, (object) style);
        // Same visibility rule as the text column, applied to the DatePicker with path3.
        if (!type2 || !type1)
        {
          if (type2)
            element1.SetBinding(UIElement.VisibilityProperty, (BindingBase) new Binding()
            {
              Path = path3,
              Converter = (IValueConverter) new BoolToVisibilityConverter(),
              UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
          else if (type1)
            element1.SetBinding(UIElement.VisibilityProperty, (BindingBase) new Binding()
            {
              Path = path3,
              Converter = (IValueConverter) new BoolToVisibilityConverter()
              {
                Invert = true
              },
              UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
          else
            element1.SetValue(UIElement.VisibilityProperty, (object) Visibility.Hidden);
        }
        else
          element1.SetValue(UIElement.VisibilityProperty, (object) Visibility.Visible);
        cellTemplate.VisualTree = element1;
        templateColumn.CellTemplate = cellTemplate;
        return (DataGridColumn) templateColumn;
      }

      /// <summary>
      /// Builds a choice cell: a ComboBox whose list, selection, enabled state and visibility each
      /// come from an indexed member path. The header gets kind 2.
      /// </summary>
      public static DataGridColumn CreateComboColumn(
        BoxCADColumn column,
        int index,
        RoutedEventHandler handleDateReset,
        SelectionChangedEventHandler handleOptionChanged)
      {
        var type1 = column.Types.Contains<AssetTypeEnum>(AssetTypeEnum.Model);
        var type2 = column.Types.Contains<AssetTypeEnum>(AssetTypeEnum.Drawing);
        DataGridTemplateColumn templateColumn = new DataGridTemplateColumn()
        {
          HeaderTemplate = ColumnFactory.CreateHeaderTemplate(column.Name, Math.Max(100, column.ColumnWidth), column.PropertyDefinitionMasterID, true, handleDateReset, handleOptionChanged, index, 2),
          Width = (DataGridLength) (double) Math.Max(100, column.ColumnWidth)
        };
        var cellTemplate = new DataTemplate();
        string str1 = StringResolver.ResolveString(-1736848249);
        string str2 = StringResolver.ResolveString(-1736879184);
        string str3 = StringResolver.ResolveString(-1736879045);
        // path1 supplies the item list. path2 holds the selected item and uses the same member id
        // that the text column binds its text to. path3 uses the text column's read-only id.
        var path1 = new PropertyPath(string.Format(StringResolver.ResolveString(-1736879098), (object) str1, (object) index, (object) str2), Array.Empty<object>());
        var path2 = new PropertyPath(string.Format(StringResolver.ResolveString(-1736879098), (object) str1, (object) index, (object) str3), Array.Empty<object>());
        string str4 = StringResolver.ResolveString(-1736879087);
        var path3 = new PropertyPath(string.Format(StringResolver.ResolveString(-1736879098), (object) str1, (object) index, (object) str4), Array.Empty<object>());
        string str5 = StringResolver.ResolveString(-1736845009);
        var path4 = new PropertyPath(string.Format(StringResolver.ResolveString(-1736879098), (object) str1, (object) index, (object) str5), Array.Empty<object>());
        var element1 = new FrameworkElementFactory(typeof (System.Windows.Controls.ComboBox));
        // SelectedItem binds two-way by default, so a choice made in the grid updates the row
        // value at path2.
        element1.SetBinding(Selector.SelectedItemProperty, (BindingBase) new Binding()
        {
          Path = path2,
          UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        });
        element1.SetBinding(ItemsControl.ItemsSourceProperty, (BindingBase) new Binding()
        {
          Path = path1,
          UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        });
        // Unlike the date column, which only blocks hit testing, this turns the whole ComboBox off
        // when path3 is true: it greys out and cannot take focus.
        element1.SetBinding(UIElement.IsEnabledProperty, (BindingBase) new Binding()
        {
          Path = path3,
          Converter = (IValueConverter) new InverseBooleanConverter(),
          UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        });
        element1.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center);
        // Same visibility rule as the other indexed columns, driven by path4.
        if (!type2 || !type1)
        {
          if (type2)
            element1.SetBinding(UIElement.VisibilityProperty, (BindingBase) new Binding()
            {
              Path = path4,
              Converter = (IValueConverter) new BoolToVisibilityConverter(),
              UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
          else if (type1)
            element1.SetBinding(UIElement.VisibilityProperty, (BindingBase) new Binding()
            {
              Path = path4,
              Converter = (IValueConverter) new BoolToVisibilityConverter()
              {
                Invert = true
              },
              UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
          else
            element1.SetValue(UIElement.VisibilityProperty, (object) Visibility.Hidden);
        }
        else
          element1.SetValue(UIElement.VisibilityProperty, (object) Visibility.Visible);
        cellTemplate.VisualTree = element1;
        templateColumn.CellTemplate = cellTemplate;
        return (DataGridColumn) templateColumn;
      }

      /// <summary>
      /// Builds a fixed lookup column that is not tied to a BoxCADColumn. Its paths are plain
      /// resolved member names with no index, so they bind straight to the row object.
      /// </summary>
      public static DataGridColumn CreateLookupColumn()
      {
        DataGridTemplateColumn templateColumn = new DataGridTemplateColumn()
        {
          Width = (DataGridLength) 250.0
        };
        // The width cast gives 250, which Math.Max leaves as 250. An id of 0, false, null
        // handlers, index 0 and kind 0 are passed in place of the per-column values the other
        // factories send.
        templateColumn.HeaderTemplate = ColumnFactory.CreateHeaderTemplate(StringResolver.ResolveString(-1736900429), Math.Max(100, (int) templateColumn.Width.Value), (EntityId) 0L, false, (RoutedEventHandler) null, (SelectionChangedEventHandler) null, 0, 0);
        var cellTemplate = new DataTemplate();
        string str1 = StringResolver.ResolveString(-1736879203);
        string str2 = StringResolver.ResolveString(-1736879126);
        string str3 = StringResolver.ResolveString(-1736854502);
        string str4 = StringResolver.ResolveString(-1736879117);
        var path1 = new PropertyPath(str2, Array.Empty<object>());
        var path2 = new PropertyPath(str1, Array.Empty<object>());
        var path3 = new PropertyPath(StringResolver.ResolveString(-1736879163), Array.Empty<object>());
        var element1 = new FrameworkElementFactory(typeof (System.Windows.Controls.ComboBox));
        // The binding works on SelectedValue, not SelectedItem, so the row stores the member
        // picked out by SelectedValuePath rather than the whole list item.
        element1.SetBinding(Selector.SelectedValueProperty, (BindingBase) new Binding()
        {
          Path = path2,
          UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        });
        element1.SetBinding(ItemsControl.ItemsSourceProperty, (BindingBase) new Binding()
        {
          Path = path1,
          UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        });
        // DisplayMemberPath picks the text shown for each item, and SelectedValuePath picks the
        // member written to path2.
        element1.SetValue(ItemsControl.DisplayMemberPathProperty, (object) str3);
        element1.SetValue(Selector.SelectedValuePathProperty, (object) str4);
        element1.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center);
        // Unlike the indexed columns, visibility here follows path3 directly, with no check on
        // asset types and no inversion.
        element1.SetBinding(UIElement.VisibilityProperty, (BindingBase) new Binding()
        {
          Path = path3,
          Converter = (IValueConverter) new BoolToVisibilityConverter(),
          UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        });
        cellTemplate.VisualTree = element1;
        templateColumn.CellTemplate = cellTemplate;
        return (DataGridColumn) templateColumn;
      }
    }

    /// <summary>
    /// Holds one column so its MatchesColumn method can act as a predicate over properties. The
    /// column field must be set before the method is called, or reading its id throws.
    /// </summary>
    private sealed class ColumnPropertyMatcher
    {
      public BoxCADColumn column;

      /// <summary>
      /// Both ids are widened to long before comparing, so a property matches when its
      /// PropertyDefinitionMasterID has the same numeric value as the stored column's.
      /// </summary>
      internal bool MatchesColumn(BoxCADProperty property) => (long) property.PropertyDefinitionMasterID == (long) this.column.PropertyDefinitionMasterID;
    }

    [Serializable]
    private sealed partial class FileFilters
    {
      /// <summary>
      /// One shared instance; the delegate fields below are static, so every user of the class sees
      /// the same values.
      /// </summary>
      public static readonly FilePropertiesPage.FileFilters Instance = new FilePropertiesPage.FileFilters();
      /// <summary>
      /// None of these static delegate fields has an initializer, so each is null until something
      /// assigns it.
      /// </summary>
      public static Func<ModelUploadJob.ChangeRecord, bool> ItemIsVisible;
      public static Func<ModelUploadJob.ChangeRecord, bool> ItemIsEnabled;
      public static Func<FilePropertiesPage.ItemModels.BoxFileEntry, BoxCADFile> SelectFile;
      public static Func<ModelUploadJob.ChangeRecord, bool> ItemHasName;
      public static Func<ModelUploadJob.ChangeRecord, string> ItemName;
      public static Func<BoxCADFile, bool> FileIsModel;
      public static Func<BoxCADFile, bool> FileIsDrawing;
      public static Func<BoxCADFile, bool> FileIsHidden;
      public static Func<BoxCADFile, string> FileTitle;
      public static Func<BoxCADFile, bool> FileIsLocked;
      public static Func<FilePropertiesPage.ItemModels.BoxFileEntry, bool> EntryIsSelectable;

      /// <summary>
      /// Returns true for every change record whose Kind is anything other than Delete, and false
      /// only for Delete records.
      /// </summary>
      internal bool IsDeleteState(ModelUploadJob.ChangeRecord record) => record.Kind != ModelUploadJob.ChangeRecord.ChangeKind.Delete;
    }
  }
}
