/*
 * Builds WPF DataGrid columns in code for an asset grid. There are two wrapper-based columns, one
 * with a date picker and one with a combo box, and each reads one indexed wrapper of the row. A
 * third column is a fixed-width value combo bound directly to the row. Each method creates a
 * DataGridTemplateColumn, gets its header from BuildHeaderTemplate, and builds the cell control
 * through a FrameworkElementFactory whose bindings resolve against the row's DataContext. The two
 * wrapper-based columns build paths from a resolved format string, a shared prefix and the wrapper
 * index, and choose cell visibility from the asset types the column lists.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using Calbedex.Plugins.Core.RPC;

namespace App.Assets.Columns
{
    public sealed partial class AssetColumnsView : UserControl
    {
        public static partial class ColumnFactory
        {
            /// <summary>
            /// Builds a column whose cells hold a DatePicker editing the DISELF value of wrapper
            /// wrapperIndex in the row. The two handlers are passed only to the header template;
            /// nothing here attaches them to cell controls. The header and the column both get the
            /// width clamped to at least 100, so a ColumnWidth of 60 becomes 100 and 180 stays 180.
            /// </summary>
            public static DataGridColumn CreateDatePickerColumn(
                BoxCADColumn col,
                int wrapperIndex,
                RoutedEventHandler handle_DatePicker_Got_Autofocus,
                SelectionChangedEventHandler handle_CellElement_Clicked)
            {
                // These two flags pick the visibility branch further down; only whether each type
                // is present matters, not its position in Types.
                bool hasIssuesType = col.Types.Contains(AssetTypeEnum.Model);
                bool hasDrawingsType = col.Types.Contains(AssetTypeEnum.Drawing);

                var newColumn = new DataGridTemplateColumn()
                {
                    HeaderTemplate = BuildHeaderTemplate(
                        col.Name,
                        Math.Max(100, col.ColumnWidth),
                        col.PropertyDefinitionMasterID,
                        true,
                        handle_DatePicker_Got_Autofocus,
                        handle_CellElement_Clicked,
                        wrapperIndex,
                        1),
                    Width = Math.Max(100, col.ColumnWidth),
                };

                var dataTemplate = new DataTemplate();

                // Shared first argument for every path format below; together with wrapperIndex it
                // places all three paths under the same wrapper of the row.
                string bindingPrefix = StringResolver.Resolve(539619476);

                // Each path is the resolved format string filled with the prefix, the wrapper
                // index and a member key. The empty parameter array means the path has no
                // placeholders to substitute.
                var DISELF_Binding = new PropertyPath(string.Format(StringResolver.Resolve(539584552), bindingPrefix, wrapperIndex, StringResolver.Resolve(539584595)), new object[] { });
                var ENAB_Binding = new PropertyPath(string.Format(StringResolver.Resolve(539584552), bindingPrefix, wrapperIndex, StringResolver.Resolve(539584514)), new object[] { });
                var MSLOC_Binding = new PropertyPath(string.Format(StringResolver.Resolve(539584552), bindingPrefix, wrapperIndex, StringResolver.Resolve(539616572)), new object[] { });

                // The factory becomes the template's visual tree, so WPF creates a separate
                // DatePicker for each cell. The Binding, converter and Style objects set on it are
                // shared by every cell of this column.
                var dpb = new FrameworkElementFactory(typeof(DatePicker));
                
                // SelectedDate binds two-way by default, and the PropertyChanged trigger writes
                // each date pick back to the wrapper at once rather than on focus loss.
                dpb.SetBinding(DatePicker.SelectedDateProperty,
                                new Binding() { Path = DISELF_Binding, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                // When ENAB is true, the inverted value turns hit testing off, so the picker stops
                // taking mouse input without entering the disabled state. OneWay keeps this
                // binding from writing back to ENAB.
                dpb.SetBinding(IsHitTestVisibleProperty,
                                new Binding()
                                {
                                    Path = ENAB_Binding,
                                    Converter = new InvertBooleanConverter(),
                                    Mode = BindingMode.OneWay,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                });
                dpb.SetValue(DatePicker.IsTodayHighlightedProperty, true);
                dpb.SetValue(VerticalContentAlignmentProperty, VerticalAlignment.Center);

                // The style is built in code so its triggers can reuse the same DISELF and ENAB
                // paths that the cell bindings use.
                var dpStileFactory = new Style();
                
                dpStileFactory.TargetType = typeof(DatePicker);

                // Reused by two triggers below; it matches when the ENAB value equals the resolved
                // string.
                var enabledFirstCondition = new Condition
                {
                    Binding = new Binding
                    {
                        Path = ENAB_Binding,
                        Mode = BindingMode.OneWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    },
                    Value = StringResolver.Resolve(539584584)
                };
                // Matches only when the bound date is null, that is, when no date is set.
                var emptyDateCondition = new Condition
                {
                    Binding = new Binding
                    {
                        Path = DISELF_Binding,
                        Mode = BindingMode.OneWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    },
                    Value = null
                };

                // Needs both conditions, the first ENAB value and no date, before it recolors the
                // foreground. BrushConverter parses the resolved text into a brush here, while the
                // column is built, so text it cannot parse fails at that point.
                var emptyDateTrigger = new MultiDataTrigger();
                emptyDateTrigger.Conditions.Add(enabledFirstCondition);
                emptyDateTrigger.Conditions.Add(emptyDateCondition);
                emptyDateTrigger.Setters.Add(new Setter(Control.ForegroundProperty,
                                                        new BrushConverter().ConvertFrom(StringResolver.Resolve(539584625))));

                // Uses only the first ENAB condition, so the border changes whether or not a date
                // is set. It sets a different property than the empty-date trigger, so the two
                // never compete.
                var enabledFirstTrigger = new MultiDataTrigger();
                enabledFirstTrigger.Conditions.Add(enabledFirstCondition);
                enabledFirstTrigger.Setters.Add(new Setter(Control.BorderBrushProperty,
                                                           new BrushConverter().ConvertFrom(StringResolver.Resolve(539584625))));

                // The second ENAB value sets both foreground and border brush. WPF applies later
                // triggers over earlier ones, so if this trigger and an earlier one matched
                // together, these brushes would win; moving it earlier in Triggers would change
                // that outcome.
                var enabledSecondTrigger = new MultiDataTrigger();
                var enabledSecondCondition = new Condition
                {
                    Binding = new Binding
                    {
                        Path = ENAB_Binding,
                        Mode = BindingMode.OneWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    },
                    Value = StringResolver.Resolve(539586493)
                };
                enabledSecondTrigger.Conditions.Add(enabledSecondCondition);
                enabledSecondTrigger.Setters.Add(new Setter(Control.ForegroundProperty,
                                                            new BrushConverter().ConvertFrom(StringResolver.Resolve(539586481))));
                enabledSecondTrigger.Setters.Add(new Setter(Control.BorderBrushProperty,
                                                            new BrushConverter().ConvertFrom(StringResolver.Resolve(539584609))));

                dpStileFactory.Triggers.Add(emptyDateTrigger);
                dpStileFactory.Triggers.Add(enabledFirstTrigger);
                dpStileFactory.Triggers.Add(enabledSecondTrigger);

                // Setting Style through the factory gives each generated DatePicker this style
                // directly instead of one looked up from resources.
                dpb.SetValue(
                    FrameworkElement.StyleProperty,
                    dpStileFactory);

                // With both Drawing and Model the picker is always shown. With Drawing only, MSLOC
                // drives visibility through the converter; with Model only, the same value drives
                // it inverted. With neither, it is Hidden, which still reserves the cell's layout
                // space, unlike Collapsed.
                if (hasDrawingsType && hasIssuesType)
                {
                    dpb.SetValue(UIElement.VisibilityProperty, Visibility.Visible);
                }
                else if (hasDrawingsType)
                {
                    dpb.SetBinding(UIElement.VisibilityProperty,
                        new Binding
                        {
                            Path = MSLOC_Binding,
                            Converter = new BoolToVisibilityConverter(),
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                        });
                }
                else if (hasIssuesType)
                {
                    dpb.SetBinding(UIElement.VisibilityProperty,
                        new Binding
                        {
                            Path = MSLOC_Binding,
                            Converter = new BoolToVisibilityConverter { Invert = true },
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                        });
                }
                else
                {
                    dpb.SetValue(UIElement.VisibilityProperty, Visibility.Hidden);
                }
                
                // The template is assigned only after every factory setting; once WPF seals the
                // template in use, further changes to the factory throw.
                dataTemplate.VisualTree = dpb;
                newColumn.CellTemplate = dataTemplate;

                return newColumn;
               
            }

            /// <summary>
            /// Builds a column whose cells are ComboBoxes choosing from the LIST of wrapper
            /// wrapperIndex. It uses the same width clamp, path scheme and type-based visibility as
            /// the date-picker column, but passes 2 instead of 1 as the last header argument.
            /// </summary>
            public static DataGridColumn CreateTypeComboColumn(
                BoxCADColumn col,
                int wrapperIndex,
                RoutedEventHandler handle_DatePicker_Got_Autofocus,
                SelectionChangedEventHandler handle_CellElement_Clicked)
            {
                bool hasIssuesType = col.Types.Contains(AssetTypeEnum.Model);
                bool hasDrawingsType = col.Types.Contains(AssetTypeEnum.Drawing);

                var newColumn = new DataGridTemplateColumn()
                {
                    HeaderTemplate = BuildHeaderTemplate(
                        col.Name,
                        Math.Max(100, col.ColumnWidth),
                        col.PropertyDefinitionMasterID,
                        true,
                        handle_DatePicker_Got_Autofocus,
                        handle_CellElement_Clicked,
                        wrapperIndex,
                        2),
                    Width = Math.Max(100, col.ColumnWidth),
                };

                var dataTemplate = new DataTemplate();

                string bindingPrefix = StringResolver.Resolve(539619476);
                // Member key for the selected value; only the ENUM path uses it.
                string valueKey = StringResolver.Resolve(539584533);

                var LIST_Binding = new PropertyPath(string.Format(StringResolver.Resolve(539584552), bindingPrefix, wrapperIndex, StringResolver.Resolve(539586467)), new object[] { });
                var ENUM_Binding = new PropertyPath(string.Format(StringResolver.Resolve(539584552), bindingPrefix, wrapperIndex, valueKey), new object[] { });
                var ENAB_Binding = new PropertyPath(string.Format(StringResolver.Resolve(539584552), bindingPrefix, wrapperIndex, StringResolver.Resolve(539584514)), new object[] { });
                var MSLOC_Binding = new PropertyPath(string.Format(StringResolver.Resolve(539584552), bindingPrefix, wrapperIndex, StringResolver.Resolve(539616572)), new object[] { });

                var cmb = new FrameworkElementFactory(typeof(ComboBox));
                
                // SelectedItem binds two-way by default, so the chosen list entry itself is
                // written to ENUM on each change. A value not found among the LIST items cannot be
                // shown as selected.
                cmb.SetBinding(
                    Selector.SelectedItemProperty,
                    new Binding()
                    {
                        Path = ENUM_Binding,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    });
                cmb.SetBinding(
                    ItemsControl.ItemsSourceProperty,
                    new Binding()
                    {
                        Path = LIST_Binding,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    });
                // Unlike the date picker, ENAB here drives IsEnabled, so a true ENAB fully
                // disables the combo, blocking keyboard use as well and showing the disabled look.
                cmb.SetBinding(
                    IsEnabledProperty,
                    new Binding()
                    {
                        Path = ENAB_Binding,
                        Converter = new InvertBooleanConverter(),
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    });
                cmb.SetValue(VerticalContentAlignmentProperty, VerticalAlignment.Center);
                
                // Same four-way visibility rule as the date-picker column, keyed on MSLOC.
                if (hasDrawingsType && hasIssuesType)
                {
                    cmb.SetValue(UIElement.VisibilityProperty, Visibility.Visible);
                }
                else if (hasDrawingsType)
                {

                    cmb.SetBinding(
                        UIElement.VisibilityProperty,
                        new Binding
                        {
                            Path = MSLOC_Binding,
                            Converter = new BoolToVisibilityConverter(),
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                        });
                }
                else if (hasIssuesType)
                {
                    cmb.SetBinding(UIElement.VisibilityProperty,
                        new Binding
                        {
                            Path = MSLOC_Binding,
                            Converter = new BoolToVisibilityConverter { Invert = true },
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                        });
                }
                else
                {
                    cmb.SetValue(UIElement.VisibilityProperty, Visibility.Hidden);
                }
                
                dataTemplate.VisualTree = cmb;
                newColumn.CellTemplate = dataTemplate;

                return newColumn;
            }

            /// <summary>
            /// Builds a fixed 250-wide combo column that binds straight to the row's own members
            /// instead of an indexed wrapper, and whose visibility does not depend on asset types.
            /// </summary>
            public static DataGridColumn CreateValueComboColumn()
            {
                var newColumn = new DataGridTemplateColumn()
                {
                    Width = 250,
                };

                // The header width is read back from the column, so 250 passes the 100 floor
                // unchanged. The zero key, false flag, null handlers and zero indices take the
                // place of column data here.
                newColumn.HeaderTemplate = BuildHeaderTemplate(
                    StringResolver.Resolve(539573408),
                    Math.Max(100, (int)newColumn.Width.Value),
                    (LongKey)0L,
                    false,
                    null,
                    null,
                    0,
                    0);

                var dataTemplate = new DataTemplate();

                string valueKey = StringResolver.Resolve(539586446);
                string listKey = StringResolver.Resolve(539586553);
                string displayMemberPath = StringResolver.Resolve(539592713);
                string selectedValuePath = StringResolver.Resolve(539586528);

                // These paths are plain member keys with no wrapper prefix or index, so they
                // resolve directly against the row's DataContext.
                var LIST_Binding = new PropertyPath(listKey, new object[] { });
                var VALUE_Binding = new PropertyPath(valueKey, new object[] { });
                var VISIBLE_Binding = new PropertyPath(StringResolver.Resolve(539586518), new object[] { });

                var cmb = new FrameworkElementFactory(typeof(ComboBox));

                // SelectedValue binds two-way by default. The combo writes the SelectedValuePath
                // member of the chosen item to VALUE, and shows as selected the item whose member
                // equals VALUE.
                cmb.SetBinding(
                    Selector.SelectedValueProperty,
                    new Binding()
                    {
                        Path = VALUE_Binding,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    });
                cmb.SetBinding(
                    ItemsControl.ItemsSourceProperty,
                    new Binding()
                    {
                        Path = LIST_Binding,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    });
                // Items display one member and are selected by another, so every list item must
                // expose both members named by the resolved keys.
                cmb.SetValue(ItemsControl.DisplayMemberPathProperty, displayMemberPath);
                cmb.SetValue(Selector.SelectedValuePathProperty, selectedValuePath);
                cmb.SetValue(VerticalContentAlignmentProperty, VerticalAlignment.Center);
                // Visibility is always bound here, through the converter without inversion, so
                // each row decides whether its combo shows.
                cmb.SetBinding(
                    UIElement.VisibilityProperty,
                    new Binding
                    {
                        Path = VISIBLE_Binding,
                        Converter = new BoolToVisibilityConverter(),
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    });

                dataTemplate.VisualTree = cmb;
                newColumn.CellTemplate = dataTemplate;

                return newColumn;
            }
        }
    }
}
