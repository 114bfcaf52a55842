/*
 * Builds WPF DataGrid template columns whose cells are ComboBoxes bound through property paths
 * built at runtime, and defines small matcher classes that each compare one stored column,
 * property or file against a candidate. CreateAssetTypeColumn binds every combo to entry `index`
 * of an indexed source member and picks its visibility rule from the asset types the column
 * carries. CreateComboColumn builds a fixed-width column bound to fixed member names. Both read
 * their member names from ResourceStrings each time they are called and share CreateHeaderTemplate
 * for the header. Each matcher's public field must be set before its match method is called.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Calbedex.Plugins.Core.RPC;

namespace App.Converters;

public sealed partial class ColumnsPanel : UserControl, IColumnPanel
{
    public static partial class ColumnFactory
    {
        public static DataGridColumn CreateAssetTypeColumn(BoxCADColumn column, int index, RoutedEventHandler clickHandler, SelectionChangedEventHandler selectionChangedHandler)
        {
            // The prefix and every member name come from ResourceStrings, so the bindings point at
            // whatever those entries resolve to at call time.
            string prefix = ResourceStrings.jrj(874412819);
            DataTemplate template = new DataTemplate();
            string selectedMember = ResourceStrings.jrj(874421428);
            // All four paths go through the same format string with the same prefix and index and
            // differ only in the trailing member name, so the items, selection, enabled state and
            // visibility of one cell all address the same indexed entry of the row.
            PropertyPath itemsPath = new PropertyPath(string.Format(ResourceStrings.jrj(874421377), prefix, index, ResourceStrings.jrj(874421300)));
            PropertyPath selectedPath = new PropertyPath(string.Format(ResourceStrings.jrj(874421377), prefix, index, selectedMember));
            PropertyPath enabledPath = new PropertyPath(string.Format(ResourceStrings.jrj(874421377), prefix, index, ResourceStrings.jrj(874421467)));
            PropertyPath visibilityPath = new PropertyPath(string.Format(ResourceStrings.jrj(874421377), prefix, index, ResourceStrings.jrj(874421448)));
            // column.Types must be non-null, because both flags read from it.
            bool isModel = column.Types.Contains(AssetTypeEnum.Model);
            bool isDrawing = column.Types.Contains(AssetTypeEnum.Drawing);
            FrameworkElementFactory frameworkElementFactory = new FrameworkElementFactory(typeof(ComboBox));
            frameworkElementFactory.SetBinding(Selector.SelectedItemProperty,
                new Binding
                {
                    Path = selectedPath,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            frameworkElementFactory.SetBinding(ItemsControl.ItemsSourceProperty,
                new Binding
                {
                    Path = itemsPath,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            // EnabledConverter turns the bound value into the combo's IsEnabled state.
            frameworkElementFactory.SetBinding(UIElement.IsEnabledProperty,
                new Binding
                {
                    Path = enabledPath,
                    Converter = new EnabledConverter(),
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            frameworkElementFactory.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center);
            // Both types means the combo is always shown. Drawing only means it is shown when the
            // bound flag converts to Visible, and model only uses the same flag inverted. Neither
            // type gives Hidden, which keeps the cell's layout space but draws nothing.
            if (isDrawing && isModel)
            {
                frameworkElementFactory.SetValue(UIElement.VisibilityProperty, Visibility.Visible);
            }
            else if (isDrawing)
            {
                frameworkElementFactory.SetBinding(UIElement.VisibilityProperty,
                    new Binding
                    {
                        Path = visibilityPath,
                        Converter = new BoolToVisibilityConverter(),
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    });
            }
            else if (isModel)
            {
                frameworkElementFactory.SetBinding(UIElement.VisibilityProperty,
                    new Binding
                    {
                        Path = visibilityPath,
                        Converter = new BoolToVisibilityConverter
                        {
                            Invert = true
                        },
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    });
            }
            else
            {
                frameworkElementFactory.SetValue(UIElement.VisibilityProperty, Visibility.Hidden);
            }
            template.VisualTree = frameworkElementFactory;
            // The width has a floor of 100, so a ColumnWidth of 60 becomes 100 and 180 stays 180.
            // The header gets the same value, so the header and the cells line up.
            return new DataGridTemplateColumn
            {
                HeaderTemplate = CreateHeaderTemplate(column.Name, Math.Max(100, column.ColumnWidth), column.PropertyDefinitionMasterID, true, clickHandler, selectionChangedHandler, index, 2),
                Width = Math.Max(100, column.ColumnWidth),
                CellTemplate = template
            };
        }

        public static DataGridColumn CreateComboColumn()
        {
            DataGridTemplateColumn dataGridTemplateColumn = new DataGridTemplateColumn();
            dataGridTemplateColumn.Width = 250d;
            // The width is fixed at 250, so Math.Max yields 250 here. The header gets a default
            // ExportHandle, false, no handlers and zeros in place of the per-column values.
            dataGridTemplateColumn.HeaderTemplate = CreateHeaderTemplate(ResourceStrings.jrj(874424703), Math.Max(100, (int)dataGridTemplateColumn.Width.Value), default(ExportHandle), false, null, null, 0, 0);
            DataTemplate template = new DataTemplate();
            string selectedValueMember = ResourceStrings.jrj(874421337);
            string itemsMember = ResourceStrings.jrj(874421314);
            string displayMember = ResourceStrings.jrj(874390828);
            string valueMember = ResourceStrings.jrj(874421355);
            PropertyPath itemsPath = new PropertyPath(itemsMember);
            PropertyPath selectedPath = new PropertyPath(selectedValueMember);
            PropertyPath visibilityPath = new PropertyPath(ResourceStrings.jrj(874421345));
            FrameworkElementFactory frameworkElementFactory = new FrameworkElementFactory(typeof(ComboBox));
            // This binds SelectedValue rather than SelectedItem. Because of the SelectedValuePath
            // set below, the source receives the value member of the chosen item while the list
            // shows the display member.
            frameworkElementFactory.SetBinding(Selector.SelectedValueProperty,
                new Binding
                {
                    Path = selectedPath,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            frameworkElementFactory.SetBinding(ItemsControl.ItemsSourceProperty,
                new Binding
                {
                    Path = itemsPath,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            frameworkElementFactory.SetValue(ItemsControl.DisplayMemberPathProperty, displayMember);
            frameworkElementFactory.SetValue(Selector.SelectedValuePathProperty, valueMember);
            frameworkElementFactory.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center);
            frameworkElementFactory.SetBinding(UIElement.VisibilityProperty,
                new Binding
                {
                    Path = visibilityPath,
                    Converter = new BoolToVisibilityConverter(),
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            template.VisualTree = frameworkElementFactory;
            dataGridTemplateColumn.CellTemplate = template;
            return dataGridTemplateColumn;
        }
    }

    /// <summary>
    /// Predicate holder: set target first, then Matches reports whether a column's master ID equals
    /// the target definition's master ID.
    /// </summary>
    private sealed class ColumnIdMatcher
    {
        public ElementModel.ElementProperty target;

        internal bool Matches(BoxCADColumn column)
        {
            // Both IDs are cast to long before the comparison.
            return (long)column.PropertyDefinitionMasterID == (long)target.Definition.PropertyDefinitionMasterID;
        }
    }

    private sealed class ColumnBinding
    {
        public BoxCADColumn column;

        /// <summary>
        /// Compares in the other direction: a property matches when its master ID equals the stored
        /// column's.
        /// </summary>
        internal bool Matches(BoxCADProperty property)
        {
            return (long)property.PropertyDefinitionMasterID == (long)column.PropertyDefinitionMasterID;
        }
    }

    private sealed class FileNameMatcher
    {
        public BoxCADFile file;

        internal bool MatchesSuffix(string suffix)
        {
            // EndsWith(string) without a comparison argument uses the current culture and is
            // case-sensitive. A null file or file name throws.
            return file.Name.EndsWith(suffix);
        }
    }
}
