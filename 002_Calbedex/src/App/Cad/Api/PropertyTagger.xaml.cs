/*
 * Builds the view-model items for CAD property editing and the DataGrid columns that show them,
 * with all visuals constructed in code. PropertyItem is filled from a BoxCADProperty by
 * FromProperty, which seeds an editable value/date pair and a matching box value/date pair with
 * the same data. Bound edits go through the public properties, which raise PropertyChanged only on
 * a real change, and ToBoxCadProperty turns the edited value back into a property. ColumnFactory's
 * NameAndSizeTemplate builds every column header, and SimpleTextColumn and NameColumn both use it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Calbedex.Plugins.Core.RPC;

namespace App.Cad.Api
{
    public sealed partial class PropertyTagger : UserControl, IUploadPage
    {
        #region ViewModel

        public sealed partial class ItemModels : INotifyPropertyChanged
        {
            public sealed partial class PropertyItem : INotifyPropertyChanged
            {
                /// <summary>
                /// The underscore-prefixed properties read and write the backing fields directly
                /// and raise no notification, so bindings and callers should set the public
                /// counterpart instead.
                /// </summary>
                public string _DisplayValue
                {
                    get => description;
                    set => description = value;
                }

                public string DisplayValue
                {
                    get => _DisplayValue;
                    set
                    {
                        // Strings compare by value, so assigning identical text raises no event
                        // and bound views are not refreshed for nothing.
                        if (_DisplayValue != value)
                        {
                            _DisplayValue = value;
                            RaisePropertyChanged(nameof(DisplayValue));
                        }
                    }
                }

                public DateTime? _Date
                {
                    get => createdDate;
                    set => createdDate = value;
                }

                public DateTime? Date
                {
                    get => _Date;
                    set
                    {
                        // Nullable comparison treats two nulls as equal, so clearing an already
                        // empty date raises nothing.
                        if (_Date != value)
                        {
                            _Date = value;
                            // Unlike the sibling setters, the notified name comes from
                            // StringResolver rather than nameof, so listeners see whatever name
                            // that call returns.
                            RaisePropertyChanged(StringResolver.ResolveString(-1736879040));
                        }
                    }
                }

                public string _BoxDisplayValue
                {
                    get => displayName;
                    set => displayName = value;
                }

                public string BoxDisplayValue
                {
                    get => _BoxDisplayValue;
                    set
                    {
                        if (_BoxDisplayValue != value)
                        {
                            _BoxDisplayValue = value;
                            RaisePropertyChanged(nameof(BoxDisplayValue));
                        }
                    }
                }

                public DateTime? _BoxDate
                {
                    get => modifiedDate;
                    set => modifiedDate = value;
                }

                public DateTime? BoxDate
                {
                    get => _BoxDate;
                    set
                    {
                        if (_BoxDate != value)
                        {
                            _BoxDate = value;
                            RaisePropertyChanged(nameof(BoxDate));
                        }
                    }
                }

                public List<string> _DropdownValues
                {
                    get => rawDropdownValues;
                    set => rawDropdownValues = value;
                }

                public List<string> DropdownValues
                {
                    get => _DropdownValues;
                    set
                    {
                        // The check is by reference, so a list changed in place and assigned again
                        // raises no notification; only a different list instance does.
                        if (!ReferenceEquals(_DropdownValues, value))
                        {
                            _DropdownValues = value;
                            RaisePropertyChanged(nameof(DropdownValues));
                        }
                    }
                }

                /// <summary>
                /// IsReadOnly is stored in the field named isEnabled without inversion, so that
                /// field holds exactly the value IsReadOnly was given.
                /// </summary>
                public bool _IsReadOnly
                {
                    get => isEnabled;
                    set => isEnabled = value;
                }

                public bool IsReadOnly
                {
                    get => _IsReadOnly;
                    set
                    {
                        if (_IsReadOnly != value)
                        {
                            _IsReadOnly = value;
                            RaisePropertyChanged(nameof(IsReadOnly));
                        }
                    }
                }

                /// <summary>
                /// The initializer runs each setter in order, and nothing is subscribed yet when
                /// those notifications fire. Both value pairs start from the same DummyString and
                /// DummyDateTime, and the dropdown list instance is shared with prop rather than
                /// copied.
                /// </summary>
                public static PropertyItem FromProperty(BoxCADProperty prop, bool drawing)
                {
                    return new PropertyItem() {
                        BoxProperty = prop,
                        DisplayValue = prop.DummyString,
                        Date = prop.DummyDateTime,
                        DropdownValues = prop.DropdownValues,
                        Drawing = drawing,
                        BoxDisplayValue = prop.DummyString,
                        BoxDate = prop.DummyDateTime
                    };
                }

                public BoxCADProperty ToBoxCadProperty()
                {
                    // Text-like types send the edited string unchanged, and date types send Date's
                    // tick count as a decimal string, so a null Date gives a null value.
                    var valueString = BoxProperty.PropertyType switch
                    {
                        PropertyTypeEnum.Text or PropertyTypeEnum.Note or PropertyTypeEnum.Enum => DisplayValue,
                        PropertyTypeEnum.Date or PropertyTypeEnum.DateTime => Date?.Ticks.ToString(),
                        _ => throw new NotImplementedException()
                    };

                    // Only the definition ID and the value string go into the new property, and no
                    // other field of BoxProperty is carried over.
                    return new BoxCADProperty()
                    {
                        PropertyDefinitionMasterID = BoxProperty.PropertyDefinitionMasterID,
                        DummyString = valueString
                    };
                }
            }

            public sealed class PackageItem
            {
                /// <summary>
                /// Nullable, so an item can exist before it has a package ID.
                /// </summary>
                public long? PackageId;

                private string packageName = null;

                public string PackageName
                {
                    get => packageName;
                    set => packageName = value;
                }
            }
        }

        #endregion

        public static partial class ColumnFactory
        {
            /// <summary>
            /// Makes a read-only text column whose header shows only the name, because existingfile
            /// is false. Binding is a property path on the row item, and a null CellStyle keeps the
            /// default element style.
            /// </summary>
            public static DataGridColumn SimpleTextColumn(String Name, int Width, String Binding, Style CellStyle)
            {
                var ret = new DataGridTextColumn();
                // With existingfile false the handlers and selection indexes are never read, so
                // nulls and zeros are fine here.
                ret.HeaderTemplate = NameAndSizeTemplate(Name, Width, (StatusIdentifier)0L, false, null, null, 0, 0);
                ret.Width = Width;
                if (CellStyle != null)
                    ret.ElementStyle = CellStyle;

                ret.IsReadOnly = true;
                ret.Binding = new Binding
                {
                    Path = new PropertyPath(Binding),
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };
                return ret;
            }

            /// <summary>
            /// Builds a vertical stack with a fixed height: either a ComboBox (existingfile true)
            /// or an empty TextBlock, then a separator, then the column name.
            /// </summary>
            public static DataTemplate NameAndSizeTemplate(String Name, int Width, StatusIdentifier ID, bool existingfile, RoutedEventHandler OnLoaded, SelectionChangedEventHandler OnCBChanged, int SelectionIndex, int SelectionIndexMin)
            {
                var template = new DataTemplate();
                var factory = new FrameworkElementFactory(typeof(StackPanel));
                factory.SetValue(StackPanel.OrientationProperty, Orientation.Vertical);
                factory.SetValue(StackPanel.HeightProperty, 56.0);
                factory.SetValue(StackPanel.VerticalAlignmentProperty, VerticalAlignment.Center);

                if (existingfile)
                {
                    var combo = new FrameworkElementFactory(typeof(System.Windows.Controls.ComboBox));
                    combo.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 1, 0, 0));
                    // The Tag holds both indexes as text, e.g. SelectionIndex 3 and
                    // SelectionIndexMin 1 give "3: 1".
                    combo.SetValue(FrameworkElement.TagProperty, SelectionIndex.ToString() + ": " + SelectionIndexMin.ToString());
                    combo.SetValue(FrameworkElement.NameProperty, "c" + ID.ToString());

                    // Both bindings resolve against the nearest DataGrid above the header. Items
                    // come from its "Resource" property, and the chosen index is written one way
                    // back to the grid's SelectedIndex.
                    var r = new RelativeSource(RelativeSourceMode.FindAncestor);
                    r.AncestorType = typeof(System.Windows.Controls.DataGrid);

                    combo.SetBinding(System.Windows.Controls.ComboBox.ItemsSourceProperty, new Binding("Resource") { RelativeSource = r });
                    combo.SetBinding(System.Windows.Controls.ComboBox.SelectedIndexProperty, new Binding("SelectedIndex") { Mode = BindingMode.OneWayToSource, RelativeSource = r });
                    // Wrapping a handler in a new delegate throws if it is null, so with
                    // existingfile true both OnCBChanged and OnLoaded must be supplied.
                    combo.AddHandler(System.Windows.Controls.Primitives.Selector.SelectionChangedEvent, new SelectionChangedEventHandler(OnCBChanged));
                    combo.AddHandler(FrameworkElement.LoadedEvent, new RoutedEventHandler(OnLoaded));
                    
                    factory.AppendChild(combo);
                }
                else
                {
                    // This empty TextBlock takes the ComboBox's slot so the separator and name
                    // still appear below it.
                    var box = new FrameworkElementFactory(typeof(TextBlock));
                    box.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 7, 0, 0));
                    factory.AppendChild(box);
                }


                var separatorFactory = new FrameworkElementFactory(typeof(Separator));
                // The huge negative side margins let the separator reach far beyond the header on
                // both sides.
                separatorFactory.SetValue(FrameworkElement.MarginProperty, new Thickness(-5000, 6, -5000, 6));
                separatorFactory.SetValue(Control.BackgroundProperty, new SolidColorBrush(System.Windows.Media.Colors.LightGray));

                var txtFactory = new FrameworkElementFactory(typeof(TextBlock));
                // The name text is sized to the Width argument, which may differ from the column's
                // actual width.
                txtFactory.SetValue(FrameworkElement.WidthProperty, (double)Width);
                txtFactory.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Left);
                txtFactory.SetValue(TextBlock.TextProperty, Name);

                // Children stack in append order: the ComboBox or placeholder first, then the
                // separator, then the name.
                factory.AppendChild(separatorFactory);
                factory.AppendChild(txtFactory);

                template.VisualTree = factory;
                return template;
            }

            public static DataGridColumn NameColumn(RoutedEventHandler OnButtonClicked)
            {
                var col = new DataGridTemplateColumn();
                // col.Width is read before the 250 below is assigned, so the header text width
                // comes from the column's prior width, floored at 100.
                col.HeaderTemplate = NameAndSizeTemplate("Name", (int)Math.Max(100, col.Width.Value), (StatusIdentifier)0L, false, null, null, 0, 0);
                col.Width = 250;

                var celltemplate = new DataTemplate();
                var innerfactory = new FrameworkElementFactory(typeof(System.Windows.Controls.Grid));

                var textbox = new FrameworkElementFactory(typeof(TextBlock));
                // The text binds to the row item's Name property.
                textbox.SetBinding(TextBlock.TextProperty, new Binding("Name") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged});

                // The "X" button's clicks are routed to OnButtonClicked, which must work out the
                // affected row from the click's source.
                var btn = new FrameworkElementFactory(typeof(System.Windows.Controls.Button));
                btn.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right);
                btn.SetValue(FrameworkElement.WidthProperty, 23.0);
                btn.SetValue(ContentControl.ContentProperty, "X");
                btn.AddHandler(System.Windows.Controls.Button.ClickEvent, OnButtonClicked);
                
                // The Grid defines no rows or columns, so both children share one cell and the
                // right-aligned 23-wide button overlaps the end of the text.
                innerfactory.AppendChild(textbox);
                innerfactory.AppendChild(btn);

                celltemplate.VisualTree = innerfactory;
                col.CellTemplate = celltemplate;
                return col;
            }
        }
    }
}
