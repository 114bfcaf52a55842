/*
 * Builds a DataGrid column whose cells each hold a ComboBox bound to that row's item.
 * CreateComboColumn fixes the width, passes it to snm to make the header, and describes the
 * ComboBox in a FrameworkElementFactory, from which WPF creates one ComboBox per cell.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace c
{
    public sealed partial class dje_qYSF7WDANMK65KP9E4SKX6TFLYJMKW38XRVA28K4A7DKNVRACGED6SZYT577QDMAQ9PX5SPVLBCFWE_dortatix : UserControl , System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector, cq
    {
        public static partial class ColumnFactory
        {
            public static DataGridColumn CreateComboColumn()
            {
                DataGridLength dataGridLength;
                var dataGridTemplateColumn = new DataGridTemplateColumn();
                // Assigning a double gives a pixel DataGridLength, so Value reads back as 250;
                // Math.Max keeps the header width at least 100, and here it passes 250.
                dataGridTemplateColumn.Width = 250d;
                dataGridLength = dataGridTemplateColumn.Width;
                dataGridTemplateColumn.HeaderTemplate = snm(en.dap(-1769775035), Math.Max(100, (int)dataGridLength.Value), (hu)0, false, null, null, 0, 0);
                var template = new DataTemplate();
                var factoryBinding = new FrameworkElementFactory(typeof(ComboBox));
                // PropertyChanged writes each new selection to the row item as soon as it changes.
                factoryBinding.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedValueProperty, new System.Windows.Data.Binding
                    { Path = new PropertyPath(en.dap(-1769786517)), UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged });
                factoryBinding.SetBinding(ItemsControl.ItemsSourceProperty, new System.Windows.Data.Binding 
                    { Path = new PropertyPath(en.dap(-1769786596)), UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged });

                // DisplayMemberPath picks the text shown for each item, and SelectedValuePath
                // picks which item member the SelectedValue binding carries.
                factoryBinding.SetValue(ItemsControl.DisplayMemberPathProperty, en.dap(-1769745172));
                factoryBinding.SetValue(System.Windows.Controls.Primitives.Selector.SelectedValuePathProperty, en.dap(-1769786619));
                factoryBinding.SetValue(System.Windows.Controls.Control.VerticalContentAlignmentProperty, System.Windows.VerticalAlignment.Center);
                // Visibility comes from a row value passed through the converter, so each row's
                // ComboBox can be hidden separately.
                factoryBinding.SetBinding(UIElement.VisibilityProperty, new System.Windows.Data.Binding 
                    { Path = new PropertyPath(en.dap(-1769786573)), Converter  = new dje_qUS6CYAKZ9VUD6DJKGVD5FN3RXPLG3C49EEJZVMVGSQTRQ9HWTUGWKPDAGE5ZBSBH7UZXFGM3UKRAX7NQ7X8UAHSBAWZFUJRCBB69H9Z_dortatix(), UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged });

                // The column is returned without being added to any grid.
                template.VisualTree = factoryBinding;
                dataGridTemplateColumn.CellTemplate = template;
                return dataGridTemplateColumn;
            }
        }
    }
}
