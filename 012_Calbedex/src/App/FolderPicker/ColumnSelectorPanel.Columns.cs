/*
 * Builds WPF DataGrid columns in code for a picker panel: a text, date or combo cell per
 * BoxCADColumn, plus one lookup column with a fixed header. Each factory method builds a header
 * with CreateHeaderTemplate, makes a FrameworkElementFactory control bound to per-index members of
 * the row, styles it with data triggers, and picks its visibility from the asset types the column
 * lists. The three typed factories repeat the same path pattern and visibility rules, so a change
 * to one usually belongs in all three. Small holder classes follow, each pairing one stored object
 * with a single comparison, and then the field set of ColumnPickerModel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Calbedex.Plugins.Core.RPC;

namespace App.FolderPicker;

public sealed partial class ColumnSelectorPanel : System.Windows.Controls.UserControl, IFileListControl
{
    public static partial class ColumnFactory
    {
        /// <summary>
        /// Returns a template column whose cells are TextBoxes bound to the row slot for this
        /// column index. Text, read-only state and visibility all come from members of that slot,
        /// and a style switches the border and cursor on the read-only flag.
        /// </summary>
        public static DataGridColumn CreateTextColumn(BoxCADColumn column, int index, RoutedEventHandler checkedHandler, SelectionChangedEventHandler selectionHandler)
        {
            bool isModel;
            bool isDrawing;
            DataGridTemplateColumn gridColumn;
            DataTemplate cellTemplate;
            string prefix;
            string textName;
            PropertyPath textPath;
            string readOnlyName;
            PropertyPath readOnlyPath;
            string visibilityName;
            PropertyPath visibilityPath;
            FrameworkElementFactory textBox;
            Style style;
            DataTrigger readOnlyTrigger;
            DataTrigger editableTrigger;
            // These two flags pick one of four visibility branches at the end. A column can list
            // both asset types, one of them, or neither.
            isModel = column.Types.Contains(AssetTypeEnum.Model);
            isDrawing = column.Types.Contains(AssetTypeEnum.Drawing);
            gridColumn = new DataGridTemplateColumn();
            // Header and column get the same width, clamped to at least 100. A ColumnWidth of 60
            // gives 100, while 180 stays 180. The trailing 0 marks this as the text kind, where
            // the date and combo factories pass 1 and 2.
            gridColumn.HeaderTemplate = CreateHeaderTemplate(column.Name, Math.Max(100, column.ColumnWidth), column.PropertyDefinitionMasterID, true, checkedHandler, selectionHandler, index, 0);
            gridColumn.Width = Math.Max(100, column.ColumnWidth);
            cellTemplate = new DataTemplate();
            prefix = StringDecoder.Decode(-1556195745);
            textName = StringDecoder.Decode(-1556164975);
            // Every path comes from the same decoded pattern filled with prefix, column index and
            // member name. Column 3 and column 4 therefore bind different slots of the same row
            // object.
            textPath = new PropertyPath(string.Format(StringDecoder.Decode(-1556164932), prefix, index, textName));
            // The same decoded member name serves as the read-only flag here and as the state
            // member in the date and combo columns.
            readOnlyName = StringDecoder.Decode(-1556164949);
            readOnlyPath = new PropertyPath(string.Format(StringDecoder.Decode(-1556164932), prefix, index, readOnlyName));
            visibilityName = StringDecoder.Decode(-1556200569);
            visibilityPath = new PropertyPath(string.Format(StringDecoder.Decode(-1556164932), prefix, index, visibilityName));
            textBox = new FrameworkElementFactory(typeof(TextBox));
            // PropertyChanged makes each keystroke reach the source at once, instead of on focus
            // loss as a TextBox binding does by default.
            textBox.SetBinding(TextBox.TextProperty, new Binding { Path = textPath, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            textBox.SetBinding(TextBoxBase.IsReadOnlyProperty, new Binding { Path = readOnlyPath, Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            textBox.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center);
            // Both triggers read the same read-only path as IsReadOnly, so look and editability
            // stay in step. If that value is null, neither trigger matches and the TextBox keeps
            // its default border and cursor.
            style = new Style();
            style.TargetType = typeof(TextBox);
            readOnlyTrigger = new DataTrigger();
            readOnlyTrigger.Binding = new Binding { Path = readOnlyPath, Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            readOnlyTrigger.Value = true;
            readOnlyTrigger.Setters.Add(new Setter(Control.BorderThicknessProperty, new Thickness(0)));
            // The read-only border brush uses the same decoded colour as the date column's empty
            // foreground and inactive border. The editable brush below shares its colour with the
            // date column's active border.
            readOnlyTrigger.Setters.Add(new Setter(Control.BorderBrushProperty, (SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom(StringDecoder.Decode(-1556164904))));
            readOnlyTrigger.Setters.Add(new Setter(FrameworkElement.CursorProperty, Cursors.Arrow));
            editableTrigger = new DataTrigger();
            editableTrigger.Binding = new Binding { Path = readOnlyPath, Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            editableTrigger.Value = false;
            editableTrigger.Setters.Add(new Setter(Control.BorderThicknessProperty, new Thickness(1)));
            editableTrigger.Setters.Add(new Setter(Control.BorderBrushProperty, (SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom(StringDecoder.Decode(-1556164920))));
            editableTrigger.Setters.Add(new Setter(FrameworkElement.CursorProperty, Cursors.IBeam));
            style.Triggers.Add(readOnlyTrigger);
            style.Triggers.Add(editableTrigger);
            textBox.SetValue(FrameworkElement.StyleProperty, style);
            // Both types shows the cell always. A single type binds the slot's visibility member,
            // plain for drawings and with Invert set for models. Neither type hides the cell.
            if (isDrawing && isModel)
            {
                textBox.SetValue(UIElement.VisibilityProperty, Visibility.Visible);
            }
            else if (isDrawing)
            {
                textBox.SetBinding(UIElement.VisibilityProperty, new Binding { Path = visibilityPath, Converter = new VisibilityConverter(), UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            }
            else if (isModel)
            {
                textBox.SetBinding(UIElement.VisibilityProperty, new Binding { Path = visibilityPath, Converter = new VisibilityConverter { Invert = true }, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            }
            else
            {
                // Hidden, not Collapsed, so the cell still takes its layout space while showing
                // nothing.
                textBox.SetValue(UIElement.VisibilityProperty, Visibility.Hidden);
            }

            cellTemplate.VisualTree = textBox;
            gridColumn.CellTemplate = cellTemplate;
            return gridColumn;
        }

        /// <summary>
        /// Returns a template column of DatePickers bound to the slot's date member. A state member
        /// of the same slot gates mouse input and drives foreground and border colours through
        /// three multi-condition triggers.
        /// </summary>
        public static DataGridColumn CreateDateColumn(BoxCADColumn column, int index, RoutedEventHandler checkedHandler, SelectionChangedEventHandler selectionHandler)
        {
            bool isModel;
            bool isDrawing;
            DataGridTemplateColumn gridColumn;
            DataTemplate cellTemplate;
            string prefix;
            string stateName;
            PropertyPath statePath;
            string dateName;
            PropertyPath datePath;
            string visibilityName;
            PropertyPath visibilityPath;
            FrameworkElementFactory datePicker;
            Style style;
            MultiDataTrigger emptyTrigger;
            Condition stateCondition;
            Condition emptyDateCondition;
            MultiDataTrigger inactiveTrigger;
            MultiDataTrigger activeTrigger;
            Condition activeCondition;
            isModel = column.Types.Contains(AssetTypeEnum.Model);
            isDrawing = column.Types.Contains(AssetTypeEnum.Drawing);
            gridColumn = new DataGridTemplateColumn();
            gridColumn.HeaderTemplate = CreateHeaderTemplate(column.Name, Math.Max(100, column.ColumnWidth), column.PropertyDefinitionMasterID, true, checkedHandler, selectionHandler, index, 1);
            gridColumn.Width = Math.Max(100, column.ColumnWidth);
            cellTemplate = new DataTemplate();
            prefix = StringDecoder.Decode(-1556195745);
            stateName = StringDecoder.Decode(-1556164949);
            statePath = new PropertyPath(string.Format(StringDecoder.Decode(-1556164932), prefix, index, stateName));
            dateName = StringDecoder.Decode(-1556164870);
            datePath = new PropertyPath(string.Format(StringDecoder.Decode(-1556164932), prefix, index, dateName));
            visibilityName = StringDecoder.Decode(-1556200569);
            visibilityPath = new PropertyPath(string.Format(StringDecoder.Decode(-1556164932), prefix, index, visibilityName));
            datePicker = new FrameworkElementFactory(typeof(DatePicker));
            datePicker.SetBinding(DatePicker.SelectedDateProperty, new Binding { Path = datePath, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            // IsHitTestVisible, not IsEnabled, so a blocked picker ignores the mouse without
            // taking on the disabled look. The converter turns the state value into that flag.
            datePicker.SetBinding(UIElement.IsHitTestVisibleProperty, new Binding { Path = statePath, Converter = new NullToBoolConverter(), Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            datePicker.SetValue(DatePicker.IsTodayHighlightedProperty, true);
            datePicker.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center);
            style = new Style();
            style.TargetType = typeof(DatePicker);
            // Matches only when the state equals the first decoded value and the date is null.
            // This greys the foreground of an empty picker in that state.
            emptyTrigger = new MultiDataTrigger();
            stateCondition = new Condition { Binding = new Binding { Path = statePath, Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged }, Value = StringDecoder.Decode(-1556164879) };
            emptyDateCondition = new Condition { Binding = new Binding { Path = datePath, Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged }, Value = null };
            emptyTrigger.Conditions.Add(stateCondition);
            emptyTrigger.Conditions.Add(emptyDateCondition);
            emptyTrigger.Setters.Add(new Setter(Control.ForegroundProperty, (SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom(StringDecoder.Decode(-1556164904))));
            // Reuses stateCondition on its own, so it matches whenever the state has that value,
            // date or not, and sets only the border.
            inactiveTrigger = new MultiDataTrigger();
            inactiveTrigger.Conditions.Add(stateCondition);
            inactiveTrigger.Setters.Add(new Setter(Control.BorderBrushProperty, (SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom(StringDecoder.Decode(-1556164904))));
            activeTrigger = new MultiDataTrigger();
            activeCondition = new Condition { Binding = new Binding { Path = statePath, Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged }, Value = StringDecoder.Decode(-1556164892) };
            activeTrigger.Conditions.Add(activeCondition);
            activeTrigger.Setters.Add(new Setter(Control.ForegroundProperty, (SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom(StringDecoder.Decode(-1556166376))));
            activeTrigger.Setters.Add(new Setter(Control.BorderBrushProperty, (SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom(StringDecoder.Decode(-1556164920))));

            // When more than one trigger matches, the setter of the later trigger wins for the
            // same property. Keep this order if triggers are added.
            style.Triggers.Add(emptyTrigger);
            style.Triggers.Add(inactiveTrigger);
            style.Triggers.Add(activeTrigger);
            datePicker.SetValue(FrameworkElement.StyleProperty, style);
            if (isDrawing && isModel)
            {
                datePicker.SetValue(UIElement.VisibilityProperty, Visibility.Visible);
            }
            else if (isDrawing)
            {
                datePicker.SetBinding(UIElement.VisibilityProperty, new Binding { Path = visibilityPath, Converter = new VisibilityConverter(), UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            }
            else if (isModel)
            {
                datePicker.SetBinding(UIElement.VisibilityProperty, new Binding { Path = visibilityPath, Converter = new VisibilityConverter { Invert = true }, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            }
            else
            {
                datePicker.SetValue(UIElement.VisibilityProperty, Visibility.Hidden);
            }

            cellTemplate.VisualTree = datePicker;
            gridColumn.CellTemplate = cellTemplate;
            return gridColumn;
        }

        /// <summary>
        /// Returns a template column of ComboBoxes whose list and selection come from the slot for
        /// this index. Enabled state follows the slot's state member through NullToBoolConverter.
        /// </summary>
        public static DataGridColumn CreateComboColumn(BoxCADColumn column, int index, RoutedEventHandler checkedHandler, SelectionChangedEventHandler selectionHandler)
        {
            bool isModel;
            bool isDrawing;
            DataGridTemplateColumn gridColumn;
            DataTemplate cellTemplate;
            string prefix;
            string optionsName;
            string choiceName;
            PropertyPath optionsPath;
            PropertyPath choicePath;
            string stateName;
            PropertyPath statePath;
            string visibilityName;
            PropertyPath visibilityPath;
            FrameworkElementFactory comboBox;
            isModel = column.Types.Contains(AssetTypeEnum.Model);
            isDrawing = column.Types.Contains(AssetTypeEnum.Drawing);
            gridColumn = new DataGridTemplateColumn();
            gridColumn.HeaderTemplate = CreateHeaderTemplate(column.Name, Math.Max(100, column.ColumnWidth), column.PropertyDefinitionMasterID, true, checkedHandler, selectionHandler, index, 2);
            gridColumn.Width = Math.Max(100, column.ColumnWidth);
            cellTemplate = new DataTemplate();
            prefix = StringDecoder.Decode(-1556195745);
            optionsName = StringDecoder.Decode(-1556166390);
            // Same decoded member as the text column's value, so the chosen item is stored where a
            // text column keeps its text.
            choiceName = StringDecoder.Decode(-1556164975);
            optionsPath = new PropertyPath(string.Format(StringDecoder.Decode(-1556164932), prefix, index, optionsName));
            choicePath = new PropertyPath(string.Format(StringDecoder.Decode(-1556164932), prefix, index, choiceName));
            stateName = StringDecoder.Decode(-1556164949);
            statePath = new PropertyPath(string.Format(StringDecoder.Decode(-1556164932), prefix, index, stateName));
            visibilityName = StringDecoder.Decode(-1556200569);
            visibilityPath = new PropertyPath(string.Format(StringDecoder.Decode(-1556164932), prefix, index, visibilityName));
            comboBox = new FrameworkElementFactory(typeof(System.Windows.Controls.ComboBox));
            // Binds SelectedItem, so the source receives the whole chosen object from the options
            // list and not a value taken from it.
            comboBox.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new Binding { Path = choicePath, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            comboBox.SetBinding(System.Windows.Controls.ItemsControl.ItemsSourceProperty, new Binding { Path = optionsPath, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            // Unlike the date column, this uses IsEnabled, so a blocked combo box also shows the
            // disabled look.
            comboBox.SetBinding(UIElement.IsEnabledProperty, new Binding { Path = statePath, Converter = new NullToBoolConverter(), UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            comboBox.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center);
            if (isDrawing && isModel)
            {
                comboBox.SetValue(UIElement.VisibilityProperty, Visibility.Visible);
            }
            else if (isDrawing)
            {
                comboBox.SetBinding(UIElement.VisibilityProperty, new Binding { Path = visibilityPath, Converter = new VisibilityConverter(), UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            }
            else if (isModel)
            {
                comboBox.SetBinding(UIElement.VisibilityProperty, new Binding { Path = visibilityPath, Converter = new VisibilityConverter { Invert = true }, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            }
            else
            {
                comboBox.SetValue(UIElement.VisibilityProperty, Visibility.Hidden);
            }

            cellTemplate.VisualTree = comboBox;
            gridColumn.CellTemplate = cellTemplate;
            return gridColumn;
        }

        /// <summary>
        /// Builds the single lookup column, which takes no BoxCADColumn. Its paths name plain
        /// members of the row, not per-index slots, and its header has no handlers.
        /// </summary>
        public static DataGridColumn CreateLookupColumn()
        {
            DataGridTemplateColumn gridColumn;
            string header;
            int minWidth;
            DataGridLength width;
            DataTemplate cellTemplate;
            string choiceName;
            string optionsName;
            string displayMember;
            string valueMember;
            PropertyPath optionsPath;
            PropertyPath choicePath;
            PropertyPath visibilityPath;
            FrameworkElementFactory comboBox;
            gridColumn = new DataGridTemplateColumn();
            // The fixed width of 250 is read back for the header, and Math.Max(100, 250) gives a
            // header width of 250.
            gridColumn.Width = 250;
            header = StringDecoder.Decode(-1556178389);
            minWidth = 100;
            width = gridColumn.Width;
            // Passes key 0, false, null handlers and index 0, where the typed columns pass their
            // master ID, true and the caller's handlers.
            gridColumn.HeaderTemplate = CreateHeaderTemplate(header, Math.Max(minWidth, (int)width.Value), (FolderKey)0L, false, null, null, 0, 0);
            cellTemplate = new DataTemplate();
            choiceName = StringDecoder.Decode(-1556166345);
            optionsName = StringDecoder.Decode(-1556166368);
            displayMember = StringDecoder.Decode(-1556205912);
            valueMember = StringDecoder.Decode(-1556166327);
            // Plain member names resolve against the row object itself, with no prefix or index
            // formatting.
            optionsPath = new PropertyPath(optionsName);
            choicePath = new PropertyPath(choiceName);
            visibilityPath = new PropertyPath(StringDecoder.Decode(-1556166273));
            comboBox = new FrameworkElementFactory(typeof(System.Windows.Controls.ComboBox));
            // With DisplayMemberPath and SelectedValuePath set below, the list shows one member of
            // each option. The bound choice receives another member of the picked option, not the
            // option object.
            comboBox.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedValueProperty, new Binding { Path = choicePath, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            comboBox.SetBinding(System.Windows.Controls.ItemsControl.ItemsSourceProperty, new Binding { Path = optionsPath, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            comboBox.SetValue(System.Windows.Controls.ItemsControl.DisplayMemberPathProperty, displayMember);
            comboBox.SetValue(System.Windows.Controls.Primitives.Selector.SelectedValuePathProperty, valueMember);
            comboBox.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center);
            // Unlike the typed columns, visibility is always bound here, whatever the asset types.
            comboBox.SetBinding(UIElement.VisibilityProperty, new Binding { Path = visibilityPath, Converter = new VisibilityConverter(), UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            cellTemplate.VisualTree = comboBox;
            gridColumn.CellTemplate = cellTemplate;
            return gridColumn;
        }
    }

    /// <summary>
    /// Holds one column and tests whether a property carries the same PropertyDefinitionMasterID.
    /// This suits a predicate for searches over property lists.
    /// </summary>
    private sealed class ColumnBinding
    {
        public BoxCADColumn Column;

        internal bool MatchesProperty(BoxCADProperty property)
        {
            return property.PropertyDefinitionMasterID == this.Column.PropertyDefinitionMasterID;
        }
    }

    /// <summary>
    /// The reverse match: tests a column against the master ID of the property in Source. A null
    /// Source or Source.Property throws on the first call.
    /// </summary>
    private sealed class ColumnIdFilter
    {
        public ColumnPickerModel.PropertyHolder Source;

        internal bool MatchesColumn(BoxCADColumn column)
        {
            return column.PropertyDefinitionMasterID == this.Source.Property.PropertyDefinitionMasterID;
        }
    }

    /// <summary>
    /// Holds one file and tests its name against a suffix.
    /// </summary>
    private sealed class ExtensionFilter
    {
        public BoxCADFile File;

        internal bool NameEndsWith(string suffix)
        {
            // Uses string.EndsWith with a single argument, which is culture-sensitive and
            // case-sensitive. "A.PRT" does not end with ".prt".
            return this.File.Name.EndsWith(suffix);
        }
    }

    public sealed partial class ColumnPickerModel : INotifyPropertyChanged
    {
        /// <summary>
        /// AsyncOperationManager captures the SynchronizationContext current when the model is
        /// constructed. Posts through this operation run on that context.
        /// </summary>
        private System.ComponentModel.AsyncOperation asyncOperation = AsyncOperationManager.CreateOperation(null);
        private PropertyChangedEventHandler propertyChanged;
        private EventHandler changedHandler;
        private EventHandler cancelRequested;
        private bool isLoading;
        /// <summary>
        /// Starts at -1, the value WPF selectors use for no selection.
        /// </summary>
        private int selectedIndex = -1;
        /// <summary>
        /// The three name lists start empty, not null, so they can be enumerated or added to before
        /// anything loads them.
        /// </summary>
        private List<string> pendingNames = [];
        private List<string> excludedNames = [];
        private List<string> includedNames = [];
        private ColumnSelection selection;
        public string SearchText;
        private ObservableList<ColumnItem> entries;
        private List<FolderGroup> groups;
        private FolderGroup selectedGroup;
        public bool ShowAll;
        public bool ShowHidden;
        private bool isDirty;
        private bool isBusy;
        /// <summary>
        /// Starts as an empty string, not null.
        /// </summary>
        private string placeholder = string.Empty;
        private bool isReady;
        public List<BoxCADFolder> Folders;
        public List<BoxCADColumn> Columns;
        public List<BoxCADProperty> Properties;
        public ColumnSettings Settings;
    }
}
