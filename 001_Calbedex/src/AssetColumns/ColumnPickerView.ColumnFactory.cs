/*
 * Builds the WPF DataGrid columns for a column picker in code, together with small helper classes
 * whose single methods compare IDs, names or option states. CreateTextColumn, CreateButtonColumn
 * and CreateAssetColumn each get their header from CreateHeaderTemplate. Only CreateAssetColumn
 * asks for a header with a combo box. Every such combo box binds through RelativeSource to the Tag
 * of the enclosing DataGrid, so all headers read one shared item list and write one shared
 * selected index. Asset cells bind to the row's Property.PropertyValues entry at the column's
 * index.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Calbedex.Plugins.Core.RPC;

namespace AssetColumns
{
    public sealed partial class ColumnPickerView : UserControl
    {
        /// <summary>
        /// Holds one column entry so that MatchesColumn can serve as a predicate over BoxCADColumn
        /// candidates.
        /// </summary>
        private sealed class ColumnMatchScope
        {
            public ColumnPickerView.ElementSet.ColumnEntry column;
            /// <summary>
            /// True when the candidate's PropertyDefinitionMasterID equals the one on column.pye.
            /// The column field must be set first, or reading it throws.
            /// </summary>
            internal bool MatchesColumn(Calbedex.Plugins.Core.RPC.BoxCADColumn candidate)
            {
                return candidate.PropertyDefinitionMasterID == this.column.pye.PropertyDefinitionMasterID;
            }
        }

        /// <summary>
        /// Instance methods here act as predicates and projections over file items, files and
        /// export options. They can be called through the shared Instance, since none of them reads
        /// state of its own.
        /// </summary>
        [Serializable]
        private sealed class FileFilterCache
        {
            public static readonly ColumnPickerView.FileFilterCache Instance = new ColumnPickerView.FileFilterCache();

            public static Func<ExportOptions.ModelOption, bool> ColumnSelected;

            public static Func<ExportOptions.ModelOption, bool> ColumnRemovable;

            public static Func<ColumnPickerView.ElementSet.BoxFileItem, Calbedex.Plugins.Core.RPC.BoxCADFile> ColumnToFile;

            public static Func<ExportOptions.ModelOption, bool> ColumnHasName;

            public static Func<ExportOptions.ModelOption, string> ColumnToName;

            public static Func<Calbedex.Plugins.Core.RPC.BoxCADFile, bool> FileIsVisible;

            public static Func<Calbedex.Plugins.Core.RPC.BoxCADFile, bool> FileIsSelected;

            public static Func<Calbedex.Plugins.Core.RPC.BoxCADFile, bool> FileIsEditable;

            public static Func<Calbedex.Plugins.Core.RPC.BoxCADFile, string> FileName2;

            public static Func<Calbedex.Plugins.Core.RPC.BoxCADFile, bool> FileIsActive;

            public static Func<ColumnPickerView.ElementSet.BoxFileItem, bool> EntryHasFile;

            internal Calbedex.Plugins.Core.RPC.BoxCADFile GetFile(ColumnPickerView.ElementSet.BoxFileItem item)
            {
                return item.File;
            }

            /// <summary>
            /// True only when pah equals the Delete member of its enum. Any other value gives
            /// false.
            /// </summary>
            internal bool IsDeleteState(ExportOptions.ModelOption option)
            {
                return option.pah == ExportOptions.ModelOption.dje_q76TA47N9B77BK56ZRML7WXV78ML7XG3NNC6ZEAY3679GP7KPMG9A_dortatix.Delete;
            }

            /// <summary>
            /// True for a null name, an empty name or a name made only of whitespace.
            /// </summary>
            internal bool HasNoName(Calbedex.Plugins.Core.RPC.BoxCADFile file)
            {
                return string.IsNullOrWhiteSpace(file.Name);
            }

            /// <summary>
            /// The result comes straight from NameChecks.nnr applied to the file name.
            /// </summary>
            internal bool HasInvalidName(Calbedex.Plugins.Core.RPC.BoxCADFile file)
            {
                return NameChecks.nnr(file.Name);
            }

            internal string GetName(Calbedex.Plugins.Core.RPC.BoxCADFile file)
            {
                return file.Name;
            }
        }

        /// <summary>
        /// Holds the column to compare against. MatchesProperty finds properties that share its
        /// PropertyDefinitionMasterID.
        /// </summary>
        private sealed class PropertyMatchScope
        {
            public Calbedex.Plugins.Core.RPC.BoxCADColumn Column;
            internal bool MatchesProperty(Calbedex.Plugins.Core.RPC.BoxCADProperty property)
            {
                return property.PropertyDefinitionMasterID == this.Column.PropertyDefinitionMasterID;
            }
        }

        private sealed class ComboBoxBinding
        {
            public System.Windows.Controls.ComboBox Combo;
            /// <summary>
            /// Compares combo boxes by Name alone. Header combo boxes are named "Property_" plus
            /// the property ID, so two headers built for the same property ID match each other.
            /// </summary>
            internal bool NameMatches(System.Windows.Controls.ComboBox comboBox)
            {
                return comboBox.Name == this.Combo.Name;
            }
        }

        /// <summary>
        /// Builds the columns and header templates. Each column is created fresh and returned, and
        /// the caller adds it to the grid.
        /// </summary>
        public static class ColumnFactory
        {
            public static DataGridColumn CreateTextColumn(string header, int width, string path, Style style)
            {
                var column = new DataGridTextColumn();
                // The header has no selector, so the null handlers and zero indexes passed here
                // are never read.
                column.HeaderTemplate = CreateHeaderTemplate(header, width, default(StatusCode), false, null, null, 0, 0);
                column.Width = width;
                // A null style leaves the DataGrid's default cell style in place.
                if (style != null)
                {
                    column.ElementStyle = style;
                }
                // The column is display only. The binding below updates the cell from the source
                // and never writes back.
                column.IsReadOnly = true;
                column.Binding = new Binding()
                {
                    Path = new PropertyPath(path),
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };
                return column;
            }

            /// <summary>
            /// The header is a vertical stack: either a combo box or a spacer, then a separator,
            /// then the header text. When withSelector is true, both handlers must be non-null,
            /// because their Invoke methods are turned into delegates below.
            /// </summary>
            public static DataTemplate CreateHeaderTemplate(string header, int width, StatusCode propertyId, bool withSelector, RoutedEventHandler loadedHandler, SelectionChangedEventHandler selectionChangedHandler, int columnIndex, int subIndex)
            {
                var template = new DataTemplate();
                var panel = new FrameworkElementFactory(typeof(StackPanel));
                panel.SetValue(StackPanel.OrientationProperty, Orientation.Vertical);
                // The height is fixed at 56 so that headers with and without a combo box line up
                // in the same header row.
                panel.SetValue(FrameworkElement.HeightProperty, 56.0);
                panel.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
                if (withSelector)
                {
                    var comboBox = new FrameworkElementFactory(typeof(ComboBox));
                    comboBox.SetValue(FrameworkElement.MarginProperty, new Thickness(0.0, 1.0, 0.0, 0.0));
                    // The tag encodes the column index and sub-index, for example "3#0" for column
                    // 3, sub-index 0. A shared handler can use it to tell which header raised the
                    // event.
                    comboBox.SetValue(FrameworkElement.TagProperty, columnIndex.ToString() + "#" + subIndex.ToString());
                    comboBox.SetValue(FrameworkElement.NameProperty, "Property_" + propertyId.ToString());
                    var gridSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(DataGrid) };
                    // The items come from the DataGrid's Tag object, not from this column, so
                    // every header combo box lists the same DropdownItems.
                    comboBox.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Tag.DropdownItems") { RelativeSource = gridSource });
                    // With OneWayToSource, choosing an item writes its index to
                    // Tag.SelectedItemIndex. A change to that value on the Tag never moves the
                    // combo box.
                    comboBox.SetBinding(Selector.SelectedIndexProperty, new Binding("Tag.SelectedItemIndex") { Mode = BindingMode.OneWayToSource, RelativeSource = gridSource });
                    comboBox.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(selectionChangedHandler.Invoke));
                    comboBox.AddHandler(FrameworkElement.LoadedEvent, new RoutedEventHandler(loadedHandler.Invoke));
                    panel.AppendChild(comboBox);
                }
                else
                {
                    // The empty TextBlock, with its top margin of 7, takes the combo box's place
                    // so that the separator and header text still sit lower in the stack.
                    var spacer = new FrameworkElementFactory(typeof(TextBlock));
                    spacer.SetValue(FrameworkElement.MarginProperty, new Thickness(0.0, 7.0, 0.0, 0.0));
                    panel.AppendChild(spacer);
                }
                var separator = new FrameworkElementFactory(typeof(Separator));
                // The negative horizontal margins of 5000 stretch the light gray line far past the
                // header's own width on both sides.
                separator.SetValue(FrameworkElement.MarginProperty, new Thickness(-5000.0, 6.0, -5000.0, 6.0));
                separator.SetValue(Control.BackgroundProperty, new SolidColorBrush(Colors.LightGray));
                var headerText = new FrameworkElementFactory(typeof(TextBlock));
                // The text width is the width passed in, so long header text can be cut at that
                // width.
                headerText.SetValue(FrameworkElement.WidthProperty, (double)width);
                headerText.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Left);
                headerText.SetValue(TextBlock.TextProperty, header);
                panel.AppendChild(separator);
                panel.AppendChild(headerText);
                template.VisualTree = panel;
                return template;
            }

            /// <summary>
            /// Each cell shows the row's Name with a delete button pinned to the right. The given
            /// handler runs on every button's Click.
            /// </summary>
            public static DataGridColumn CreateButtonColumn(RoutedEventHandler deleteHandler)
            {
                var column = new DataGridTemplateColumn();
                // Width is read here before the 250 below is assigned, so Math.Max keeps the
                // header text width at 100 or more.
                column.HeaderTemplate = CreateHeaderTemplate("Name", Math.Max(100, (int)column.Width.Value), default(StatusCode), false, null, null, 0, 0);
                column.Width = 250.0;
                var cellTemplate = new DataTemplate();
                var grid = new FrameworkElementFactory(typeof(Grid));
                var nameText = new FrameworkElementFactory(typeof(TextBlock));
                nameText.SetBinding(TextBlock.TextProperty, new Binding
                {
                    Path = new PropertyPath("Name"),
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
                var deleteButton = new FrameworkElementFactory(typeof(Button));
                deleteButton.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right);
                deleteButton.SetValue(FrameworkElement.WidthProperty, 23.0);
                // The button's content is an emoji string, not an image.
                deleteButton.SetValue(ContentControl.ContentProperty, "🗑️");
                deleteButton.AddHandler(ButtonBase.ClickEvent, deleteHandler);
                grid.AppendChild(nameText);
                grid.AppendChild(deleteButton);
                cellTemplate.VisualTree = grid;
                column.CellTemplate = cellTemplate;
                return column;
            }

            /// <summary>
            /// The index chooses which entry of the row's Property.PropertyValues this column
            /// shows. The asset types on assetColumn decide whether the cell is always shown, shown
            /// through a converter, or hidden.
            /// </summary>
            public static DataGridColumn CreateAssetColumn(Calbedex.Plugins.Core.RPC.BoxCADColumn assetColumn, int index, RoutedEventHandler loadedHandler, SelectionChangedEventHandler selectionChangedHandler)
            {
                // These checks only test membership in Types. A column can be for models, for
                // drawings, for both or for neither.
                var forModels = assetColumn.Types.Contains(Calbedex.Plugins.Core.RPC.AssetTypeEnum.Model);
                var forDrawings = assetColumn.Types.Contains(Calbedex.Plugins.Core.RPC.AssetTypeEnum.Drawing);
                var column = new DataGridTemplateColumn
                {
                    HeaderTemplate = CreateHeaderTemplate(assetColumn.Name, Math.Max(100, assetColumn.ColumnWidth), assetColumn.PropertyDefinitionMasterID, true, loadedHandler, selectionChangedHandler, index, 0),
                    Width = Math.Max(100, assetColumn.ColumnWidth),
                };
                var cellTemplate = new DataTemplate();
                // With index 2 the paths become Property.PropertyValues[2].LabelText, .IsReadOnly
                // and .RoundEditSelectOptions.
                var propertyValuesPath = "Property.PropertyValues[" + index + "].PropertyValueState";
                var textPath = new PropertyPath("Property.PropertyValues["+index+"].LabelText");
                // The format string has no placeholders, so the path is just the concatenated text
                // ending in IsReadOnly.
                var readOnlyPath = new PropertyPath(string.Format("Property.PropertyValues[" + index + "].IsReadOnly", propertyValuesPath, index, "IsReadOnly"));
                var visibilityPath = new PropertyPath(string.Format("Property.PropertyValues[" + index + "].RoundEditSelectOptions", propertyValuesPath, index, "RoundEditSelectOptions"));
                var textBox = new FrameworkElementFactory(typeof(TextBox));
                textBox.SetBinding(TextBox.TextProperty, new Binding
                {
                    Path = textPath,
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
                // IsReadOnly follows the value's own flag. Edits to LabelText flow back to the
                // source through the TwoWay text binding above.
                textBox.SetBinding(TextBoxBase.IsReadOnlyProperty, new Binding
                {
                    Path = readOnlyPath,
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
                textBox.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center);
                var textBoxStyle = new Style();
                textBoxStyle.TargetType = typeof(TextBox);
                // When the value is read-only, the box drops its border and shows an arrow cursor,
                // so it looks like plain text.
                var readOnlyTrigger = new DataTrigger();
                readOnlyTrigger.Binding = new Binding
                {
                    Path = readOnlyPath,
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };
                readOnlyTrigger.Value = true;
                readOnlyTrigger.Setters.Add(new Setter(Control.BorderThicknessProperty, new Thickness(0.0)));
                readOnlyTrigger.Setters.Add(new Setter(Control.BorderBrushProperty, (SolidColorBrush)new BrushConverter().ConvertFrom("#FFABADB3")));
                readOnlyTrigger.Setters.Add(new Setter(FrameworkElement.CursorProperty, Cursors.Arrow));
                // When the value is editable, the box gets a 1-pixel border and an I-beam cursor.
                // The brush is the same as in the read-only case.
                var editableTrigger = new DataTrigger();
                editableTrigger.Binding = new Binding
                {
                    Path = readOnlyPath,
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };
                editableTrigger.Value = false;
                editableTrigger.Setters.Add(new Setter(Control.BorderThicknessProperty, new Thickness(1.0)));
                editableTrigger.Setters.Add(new Setter(Control.BorderBrushProperty, (SolidColorBrush)new BrushConverter().ConvertFrom("#FFABADB3")));
                editableTrigger.Setters.Add(new Setter(FrameworkElement.CursorProperty, Cursors.IBeam));
                textBoxStyle.Triggers.Add(readOnlyTrigger);
                textBoxStyle.Triggers.Add(editableTrigger);
                textBox.SetValue(FrameworkElement.StyleProperty, textBoxStyle);
                // A column for both drawings and models always shows the text box, with no
                // converter involved.
                if (forDrawings && forModels)
                {
                    textBox.SetValue(UIElement.VisibilityProperty, Visibility.Visible);
                }
                else if (forDrawings)
                {
                    // For drawings only, the visibility comes from RoundEditSelectOptions through
                    // a VisibilityConverter with its default settings.
                    textBox.SetBinding(UIElement.VisibilityProperty, new Binding
                    {
                        Path = visibilityPath,
                        Converter = new VisibilityConverter(),
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    });
                }
                else if (forModels)
                {
                    // For models only, the same converter is used with its flag set to true, so
                    // the same source value can map to a different visibility than it does for
                    // drawings.
                    textBox.SetBinding(UIElement.VisibilityProperty, new Binding
                    {
                        Path = visibilityPath,
                        Converter = new VisibilityConverter
                        {
                            dje_qK63X4HLR4YRT2BGD7RP3K57NLS_dortatix = true
                        },
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    });
                }
                else
                {
                    // Hidden, unlike Collapsed, keeps the cell's layout space while showing
                    // nothing.
                    textBox.SetValue(UIElement.VisibilityProperty, Visibility.Hidden);
                }

                cellTemplate.VisualTree = textBox;
                column.CellTemplate = cellTemplate;
                return column;
            }
        }
    }
}
