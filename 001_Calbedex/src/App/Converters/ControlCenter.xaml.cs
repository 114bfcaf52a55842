/*
 * Builds slash-separated folder paths from a flat folder list and creates the WPF DataGrid columns
 * (read-only text, name-with-button, editable text box and date picker) that the enclosing panel
 * adds to its grid. FolderPathBuilder resolves a folder's ancestors by following ParentID to
 * matching ID values in the same list. ColumnFactory produces each column with a header template
 * from CreateHeaderTemplate. For the text box and date picker columns, that header also holds a
 * combo box bound to the DataGrid's data context. Their cells bind by index into
 * BoxCADColumns.Folders, so the tag passed in must be a valid position in that list.
 */
using Calbedex.Plugins.Core.RPC;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace App.Converters
{
    public sealed partial class ColumnsPanel : UserControl, IColumnPanel
    {
        public static class FolderPathBuilder
        {

            /// <summary>
            /// Returns an empty string when there is no parent, otherwise the full path of the
            /// folder whose ID equals parentID. First throws InvalidOperationException if no folder
            /// in the list has that ID.
            /// </summary>
            public static string BuildPathById(int? parentID, List<BoxCADFolder> folders)
            {
                if (parentID == null) return string.Empty;

                var curFolder = folders.First(x => (long)x.ID == parentID);

                return BuildPath(curFolder, folders);
            }

            /// <summary>
            /// Names are collected from the given folder upward and then reversed, so the root
            /// comes first. Example: root "A" (ParentID null) with child "B" gives ["B","A"], which
            /// becomes "A/B".
            /// </summary>
            public static string BuildPath(BoxCADFolder folder, IEnumerable<BoxCADFolder> folders)
            {
                var names = CollectPathNames(folder, folders);
                names.Reverse();
                return string.Join("/", names);
            }

            /// <summary>
            /// Recurses once per ancestor, with the current folder's name first and its parent's
            /// names after it, and stops at a folder whose ParentID is null. Each parent must be
            /// present in the list, or First throws.
            /// </summary>
            private static List<string> CollectPathNames(BoxCADFolder folder, IEnumerable<BoxCADFolder> folders)
            {
                var result = new List<string>();
                result.Add(folder.Name);

                if (folder.ParentID == null) return result;

                var parent = folders.First(x => (long)x.ID == (long?)folder.ParentID);
                result.AddRange(CollectPathNames(parent, folders));
                return result;
            }
        }

        public static class ColumnFactory
        {
            /// <summary>
            /// v1 is the header text and v2 is the binding path on the row item. The column is
            /// always read-only. A null style leaves the column's default ElementStyle in place.
            /// </summary>
            public static DataGridColumn CreateTextColumn(string v1, int width, string v2, Style style)
            {
                DataGridTextColumn result = new DataGridTextColumn();
                result.HeaderTemplate = CreateHeaderTemplate(v1, width);
                result.Width = width;

                if (style != null)
                    result.ElementStyle = style;

                result.IsReadOnly = true;
                result.Binding = new Binding()
                {
                    Path = new PropertyPath(v2),
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };

                return result;
            }

            /// <summary>
            /// Builds a 56-high vertical stack of three parts. The top is either a combo box or an
            /// empty, spaced TextBlock in the same slot. Below it are a separator and the header
            /// text. rootFolderId, the two handlers, tag and columnIndex are only used when combo
            /// is true.
            /// </summary>
            public static DataTemplate CreateHeaderTemplate(string header, int width, ExportHandle rootFolderId = default, bool combo = false, RoutedEventHandler routedEventHandler = null, SelectionChangedEventHandler comboBoxSelectionChanged = null, int tag = 0, int columnIndex = 0)
            {
                DataTemplate cbTemplate = new DataTemplate();
                var comboPanel = new FrameworkElementFactory(typeof(StackPanel));
                comboPanel.SetValue(StackPanel.OrientationProperty, Orientation.Vertical);
                comboPanel.SetValue(HeightProperty, (double)56);
                comboPanel.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);



                if (combo)
                {
                    var cb = new FrameworkElementFactory(typeof(ComboBox));
                    cb.SetValue(MarginProperty, new Thickness(0, 1, 0, 0));
                    // Tag joins tag and columnIndex with a plus sign. For example, tag 3 and
                    // columnIndex 1 give "3+1", so a SelectionChanged handler can tell which
                    // column and which kind of column raised it.
                    cb.SetValue(TagProperty, (tag + "+" + columnIndex));

                    cb.SetValue(NameProperty, ("cmb" + rootFolderId));

                    // The header is not inside a row, so the combo box reaches the owning DataGrid
                    // through FindAncestor and binds to properties of that grid's DataContext.
                    RelativeSource source = new RelativeSource(RelativeSourceMode.FindAncestor);
                    source.AncestorType = typeof(DataGrid);

                    cb.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("DataContext.CMBIndexItems") { RelativeSource = source });
                    // OneWayToSource pushes the user's choice into CMBSelectedIndex but never
                    // reads that property back, so setting it in the view model does not move the
                    // combo box.
                    cb.SetBinding(Selector.SelectedIndexProperty, new Binding("DataContext.CMBSelectedIndex") { RelativeSource = source, Mode = BindingMode.OneWayToSource });

                    // FrameworkElementFactory.AddHandler rejects a null handler, so callers that
                    // pass combo: true must supply both handlers.
                    cb.AddHandler(Selector.SelectionChangedEvent, comboBoxSelectionChanged);
                    cb.AddHandler(FrameworkElement.LoadedEvent, routedEventHandler);

                    comboPanel.AppendChild(cb);

                }
                else
                {
                    var textBlock = new FrameworkElementFactory(typeof(TextBlock));
                    textBlock.SetValue(MarginProperty, new Thickness(0, 7, 0, 0));
                    comboPanel.AppendChild(textBlock);
                }

                var separator = new FrameworkElementFactory(typeof(Separator));

                // The large negative side margins let the separator line run far beyond the
                // column's own bounds, so the lines of neighbouring headers join into one
                // continuous rule.
                separator.SetValue(MarginProperty, new Thickness(-5000, 6, -5000, 6));
                separator.SetValue(BackgroundProperty, new SolidColorBrush(Colors.LightGray));

                //header
                var headerText = new FrameworkElementFactory(typeof(TextBlock));
                headerText.SetValue(WidthProperty, (double)width);
                headerText.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Left);
                headerText.SetValue(TextBlock.TextProperty, header);

                comboPanel.AppendChild(separator);
                comboPanel.AppendChild(headerText);

                cbTemplate.VisualTree = comboPanel;
                return cbTemplate;


            }

            /// <summary>
            /// Each cell is a Grid with the item's Name and a 23-wide "..." button in the same
            /// cell. The button is right-aligned over the text, and clicking it raises the supplied
            /// handler.
            /// </summary>
            public static DataGridColumn CreateNameColumn(RoutedEventHandler function)
            {
                DataGridTemplateColumn dataGridColumn = new DataGridTemplateColumn();
                // The header template reads the column's width before Width is set to 250.
                // Math.Max keeps the header text at least 100 wide.
                dataGridColumn.HeaderTemplate = CreateHeaderTemplate("Name", Math.Max(100, (int)dataGridColumn.Width.Value));
                dataGridColumn.Width = 250;


                DataTemplate cbTemplate = new DataTemplate();
                var pStackPanel = new FrameworkElementFactory(typeof(Grid));


                var textBoxTemplate = new FrameworkElementFactory(typeof(TextBlock));

                textBoxTemplate.SetBinding(TextBlock.TextProperty, new Binding()
                {
                    Path = new PropertyPath("Name"),
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });


                var buttonPanelTemplate = new FrameworkElementFactory(typeof(Button));
                buttonPanelTemplate.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Right);
                buttonPanelTemplate.SetValue(WidthProperty, (double)23);

                buttonPanelTemplate.SetValue(ContentControl.ContentProperty, "...");

                buttonPanelTemplate.AddHandler(ButtonBase.ClickEvent, function);

                pStackPanel.AppendChild(textBoxTemplate);
                pStackPanel.AppendChild(buttonPanelTemplate);
                cbTemplate.VisualTree = pStackPanel;

                dataGridColumn.CellTemplate = cbTemplate;

                return dataGridColumn;
            }

            /// <summary>
            /// Creates an editable template column whose TextBox edits NativeColumnName of the
            /// Folders entry at index tag. Its read-only state, look and visibility come from that
            /// same entry. The header gets a combo box with columnIndex 0.
            /// </summary>
            public static DataGridColumn CreateTextBoxColumn(BoxCADColumn column, int tag, RoutedEventHandler routedEventHandler, SelectionChangedEventHandler comboBoxSelectionChanged)
            {
                // column.Types must be non-null. These two flags pick the visibility rule further
                // down.
                bool isModelType = column.Types.Contains(AssetTypeEnum.Model);
                bool isDrawingType = column.Types.Contains(AssetTypeEnum.Drawing);

                var dataGridColumn = new DataGridTemplateColumn()
                {
                    HeaderTemplate = CreateHeaderTemplate(column.Name, Math.Max(100, column.ColumnWidth), column.PropertyDefinitionMasterID, combo: true, routedEventHandler, comboBoxSelectionChanged, tag),
                    Width = Math.Max(100, column.ColumnWidth)
                };

                DataTemplate cbTemplate = new DataTemplate();
                // For tag 2 the text path becomes
                // "DataContext.BoxCADColumns.Folders[2].NativeColumnName". These bindings set no
                // Source or RelativeSource, so they resolve from the data context the cell
                // template receives.
                var path = "DataContext.BoxCADColumns.";
                var boundProp = new PropertyPath(string.Format("{0}Folders[{1}].{2}", path, tag, "NativeColumnName"));
                var propVisibility = new PropertyPath(string.Format("{0}Folders[{1}].{2}", path, tag, "IsReadOnly"));
                var propForeColor = new PropertyPath(string.Format("{0}Folders[{1}].{2}", path, tag, "IsAssetListAreaActive"));

                //Create Textbox Column
                var cb = new FrameworkElementFactory(typeof(TextBox));

                cb.SetBinding(TextBox.TextProperty, new Binding()
                {
                    Path = boundProp,
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });

                cb.SetBinding(TextBox.IsReadOnlyProperty, new Binding()
                {
                    Path = propVisibility,
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                });
                cb.SetValue(VerticalContentAlignmentProperty, VerticalAlignment.Center);

                // Two triggers on IsReadOnly set opposite looks. True gives no border and an arrow
                // cursor. False gives a 1-pixel darker border and an I-beam cursor. If the value
                // is neither true nor false, for example while the path cannot be resolved,
                // neither trigger applies.
                var style = new Style();
                style.TargetType = typeof(TextBox);
                var readOnlyTrigger = new DataTrigger();
                readOnlyTrigger.Binding = new Binding()
                {
                    Path = propVisibility,
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };
                readOnlyTrigger.Value = true;
                readOnlyTrigger.Setters.Add(new Setter(TextBox.BorderThicknessProperty, new Thickness(0)));
                readOnlyTrigger.Setters.Add(new Setter(TextBox.BorderBrushProperty, (SolidColorBrush)(new BrushConverter().ConvertFrom("#FFABADB3"))));
                readOnlyTrigger.Setters.Add(new Setter(TextBox.CursorProperty, Cursors.Arrow));

                var writeEnable = new DataTrigger();
                writeEnable.Binding = new Binding()
                {
                    Path = propVisibility,
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };
                writeEnable.Value = false;
                writeEnable.Setters.Add(new Setter(TextBox.BorderThicknessProperty, new Thickness(1)));
                writeEnable.Setters.Add(new Setter(TextBox.BorderBrushProperty, (SolidColorBrush)(new BrushConverter().ConvertFrom("#FF7A7A7A"))));
                writeEnable.Setters.Add(new Setter(TextBox.CursorProperty, Cursors.IBeam));

                style.Triggers.Add(readOnlyTrigger);
                style.Triggers.Add(writeEnable);

                cb.SetValue(Control.StyleProperty, style);

                //Conditional Toggling of Visible Columns
                if (isDrawingType && isModelType)
                {
                    cb.SetValue(VisibilityProperty, Visibility.Visible);
                }
                else if (isDrawingType)
                {
                    //only show for types that fits the needed visibility
                    cb.SetBinding(VisibilityProperty, new Binding()
                    {
                        Path = propForeColor,
                        Converter = new BoolToVisibilityConverter(),
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    });
                }
                else if (isModelType)
                {
                    //only show for types that fits the needed visibility
                    cb.SetBinding(VisibilityProperty, new Binding()
                    {
                        Path = propForeColor,
                        Converter = new BoolToVisibilityConverter {Invert = true},
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    });
                }
                else
                {
                    cb.SetValue(VisibilityProperty, Visibility.Hidden);
                }

                cbTemplate.VisualTree = cb;

                dataGridColumn.CellTemplate = cbTemplate;

                return dataGridColumn;
            }

            /// <summary>
            /// Mirrors CreateTextBoxColumn but uses a DatePicker bound to IsDateCorrect of the
            /// Folders entry at index tag. Its header combo box is tagged with columnIndex 1
            /// instead of 0.
            /// </summary>
            public static DataGridColumn CreateDatePickerColumn(BoxCADColumn column, int tag, RoutedEventHandler routedEventHandler, SelectionChangedEventHandler comboBoxSelectionChanged)
            {
                bool isModelType = column.Types.Contains(AssetTypeEnum.Model);
                bool isDrawingType = column.Types.Contains(AssetTypeEnum.Drawing);

                var dataGridColumn = new DataGridTemplateColumn()
                {
                    HeaderTemplate = CreateHeaderTemplate(column.Name, Math.Max(100, column.ColumnWidth), column.PropertyDefinitionMasterID, combo: true, routedEventHandler, comboBoxSelectionChanged, tag, 1),
                    Width = Math.Max(100, column.ColumnWidth)
                };

                DataTemplate cbTemplate = new DataTemplate();
                var path = "DataContext.BoxCADColumns.";
                var boundProp = new PropertyPath(string.Format("{0}Folders[{1}].{2}", path, tag, "IsDateCorrect"));
                var propVisibility = new PropertyPath(string.Format("{0}Folders[{1}].{2}", path, tag, "IsReadOnly"));
                var propForeColor = new PropertyPath(string.Format("{0}Folders[{1}].{2}", path, tag, "IsAssetListAreaActive"));

                //Create Datepicker
                var cb = new FrameworkElementFactory(typeof(DatePicker));

                cb.SetBinding(DatePicker.SelectedDateProperty, new Binding()
                {
                    Path = boundProp,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });

                // Clicks are allowed or blocked by HitTestConverter's result for IsReadOnly,
                // rather than by a read-only property on the DatePicker.
                cb.SetBinding(IsHitTestVisibleProperty, new Binding()
                {
                    Path = propVisibility,
                    Converter = new HitTestConverter(),
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                });
                cb.SetValue(DatePicker.IsTodayHighlightedProperty, true);
                cb.SetValue(VerticalContentAlignmentProperty, VerticalAlignment.Center);

                var style = new Style();
                style.TargetType = typeof(DatePicker);

                // Greys the text only when the entry is read-only and has no date bound. A
                // read-only entry that has a date keeps the default foreground, though the trigger
                // below still greys its border.
                var datepickerRule = new MultiDataTrigger();
                var readOnlyOn = new Condition()
                {
                    Binding = new Binding()
                    {
                        Path = propVisibility,
                        Mode = BindingMode.OneWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    },
                    Value = "True"
                };
                var readOnlyOff = new Condition()
                {
                    Binding = new Binding()
                    {
                        Path = boundProp,
                        Mode = BindingMode.OneWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    },
                    Value = null
                };
                datepickerRule.Conditions.Add(readOnlyOn);
                datepickerRule.Conditions.Add(readOnlyOff);


                datepickerRule.Setters.Add(new Setter(Control.ForegroundProperty, (SolidColorBrush)(new BrushConverter().ConvertFrom("#FFABADB3"))));

                // The readOnlyOn condition object is reused here, so the border turns grey
                // whenever the entry is read-only, whatever the date.
                var tempReadOnlyTrigger = new MultiDataTrigger();
                tempReadOnlyTrigger.Conditions.Add(readOnlyOn);
                tempReadOnlyTrigger.Setters.Add(new Setter(Control.BorderBrushProperty, (SolidColorBrush)(new BrushConverter().ConvertFrom("#FFABADB3"))));

                // When the entry is writable, both the text and the border take the darker colour.
                // The conditions on IsReadOnly are exclusive, so this trigger never fights the two
                // read-only triggers.
                var writeEnabled = new MultiDataTrigger();
                var writeOn = new Condition()
                {
                    Binding = new Binding()
                    {
                        Path = propVisibility,
                        Mode = BindingMode.OneWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    },
                    Value = "False"
                };
                writeEnabled.Conditions.Add(writeOn);
                writeEnabled.Setters.Add(new Setter(Control.ForegroundProperty, (SolidColorBrush)(new BrushConverter().ConvertFrom("#FF7A7A7A"))));
                writeEnabled.Setters.Add(new Setter(Control.BorderBrushProperty, (SolidColorBrush)(new BrushConverter().ConvertFrom("#FF7A7A7A"))));

                style.Triggers.Add(datepickerRule);
                style.Triggers.Add(tempReadOnlyTrigger);
                style.Triggers.Add(writeEnabled);
                cb.SetValue(FrameworkElement.StyleProperty, style);

                // Same visibility rule as the text box column: shown for both types, tied to
                // IsAssetListAreaActive (plain or inverted) for one type, and Hidden for neither.
                if (isDrawingType && isModelType)
                {
                    cb.SetValue(VisibilityProperty, Visibility.Visible);
                }
                else if (isDrawingType)
                {
                    //only show for types that fits the needed visibility
                    cb.SetBinding(VisibilityProperty, new Binding()
                    {
                        Path = propForeColor,
                        Converter = new BoolToVisibilityConverter(),
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    });

                }
                else if (isModelType)
                {
                    //only show for types that fits the needed visibility
                    cb.SetBinding(VisibilityProperty, new Binding()
                    {
                        Path = propForeColor,
                        Converter = new BoolToVisibilityConverter {Invert = true},
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    });
                }
                else
                {
                    cb.SetValue(VisibilityProperty, Visibility.Hidden);
                }

                cbTemplate.VisualTree = cb;

                dataGridColumn.CellTemplate = cbTemplate;

                return dataGridColumn;
            }
        }
    }

}
