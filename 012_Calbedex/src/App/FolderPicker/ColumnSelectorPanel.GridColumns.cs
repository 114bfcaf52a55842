/*
 * Builds and rebuilds the generated columns of a file grid and applies typed values to file rows.
 * RefreshColumns, run on load, removes the columns recorded in addedColumns and then rebuilds them
 * from the model's column list. ColumnFactory creates each column and its header template. Mapping
 * headers carry a combo box whose Tag holds "propertyIndex-valueKind", the same pair
 * ApplyPropertyValue takes. InitializeComponent must register the grid's style resources before
 * any build, because BuildColumns looks one of them up by key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using Calbedex.Plugins.Core.RPC;
using System.Globalization;
using System.Text.RegularExpressions;

namespace App.FolderPicker {
	public sealed partial class ColumnSelectorPanel : UserControl, IFileListControl {
		/// <summary>
		/// A propertyIndex of -1 means the value is a file name. Characters matched by
		/// invalidCharacters are stripped and an extension is added: ".nwd" for NWD exports, ".ifc"
		/// otherwise. For example, if the pattern matches '/', "A/B" becomes "AB.nwd".
		/// </summary>
		private void ApplyPropertyValue(ColumnPickerModel.ColumnItem item, int propertyIndex, int valueKind, string value, Regex invalidCharacters, bool readOnly) {
			if (item.ExportsNwd && propertyIndex == -1) {
				value = invalidCharacters.Replace(value, "");
				item.FileName = value + ".nwd";
				item.IsReadOnly = readOnly;
				return;
			}
			if (propertyIndex == -1) {
				value = invalidCharacters.Replace(value, "");
				item.FileName = value + ".ifc";
				item.IsReadOnly = readOnly;
				return;
			}
			// valueKind 0 is free text and is stored as given.
			if (valueKind == 0) {
				item.Properties[propertyIndex].DisplayValue = value;
				item.Properties[propertyIndex].IsReadOnly = readOnly;
				return;
			}
			// valueKind 1 needs an exact yyyy-MM-dd date. A value such as "2020-1-5" fails to
			// parse, and the property is left unchanged, read-only flag included.
			if (valueKind == 1) {
				DateTime date;
				if (DateTime.TryParseExact(value, "yyyy-MM-dd", CultureInfo.CurrentCulture, DateTimeStyles.None, out date)) {
					item.Properties[propertyIndex].Date = new DateTime?(date);
					item.Properties[propertyIndex].IsReadOnly = readOnly;
					return;
				}
			} else if (valueKind == 2 && item.Properties[propertyIndex].DropdownValues.Contains(value)) {
				item.Properties[propertyIndex].DisplayValue = value;
				item.Properties[propertyIndex].IsReadOnly = readOnly;
			}
		}

		/// <summary>
		/// Joins text and extra according to mode. An empty or null extra, mode 0, or a mode
		/// outside 0–3 returns text. Mode 1 returns extra alone. With text "A" and extra "B", mode
		/// 2 gives "B-A" and mode 3 gives "A-B".
		/// </summary>
		private static string ComposeText(string text, string extra, int mode) {
			if (!string.IsNullOrEmpty(extra)) {
				int num = mode;
				if (num != 0) {
					if (num == 1) {
						return extra;
					}
					if (num != 2) {
						if (num == 3) {
							return text + "-" + extra;
						}
					} else {
						return extra + "-" + text;
					}
				} else {
					return text;
				}
			}
			return text;
		}

		private void OnLoaded(object sender, EventArgs e) {
			// Invoke runs the refresh synchronously on the control's dispatcher thread.
			base.Dispatcher.Invoke(new Action(this.RefreshColumns));
		}

		/// <summary>
		/// Only columns recorded in addedColumns are removed, so columns added any other way stay.
		/// Clearing the list makes BuildColumns start a fresh one.
		/// </summary>
		private void RemoveGeneratedColumns() {
			if (addedColumns != null) {
				foreach (DataGridColumn column in addedColumns) {
					FileGrid.Columns.Remove(column);
				}
				addedColumns = null;
			}
		}

		/// <summary>
		/// Columns are added in a fixed order: an optional blank column, the BOX column, an
		/// optional lookup column, then one column per model column. If Model().Columns is null,
		/// nothing is built.
		/// </summary>
		private void BuildColumns() {
			if (Model().Columns != null) {
				if (addedColumns == null) {
					addedColumns = new List<DataGridColumn>();
				}
				// Looks up the style registered by InitializeComponent. FindResource throws if
				// that key cannot be found.
				Style headerStyle = ((FrameworkElement)FileGrid).FindResource("HeaderLabelBold") as Style;
				if (Model().ShowAll) {
					DataGridColumn allColumn = ColumnFactory.CreateTextColumn("", 50, "", headerStyle);
					FileGrid.Columns.Add(allColumn);
					addedColumns.Add(allColumn);
				}
				DataGridColumn boxColumn = ColumnFactory.CreateTextColumn("BOX_", 50, "BOX", headerStyle);
				FileGrid.Columns.Add(boxColumn);
				addedColumns.Add(boxColumn);
				if (Model().ShowHidden) {
					DataGridColumn lookupColumn = ColumnFactory.CreateLookupColumn();
					FileGrid.Columns.Add(lookupColumn);
					addedColumns.Add(lookupColumn);
				}
				// Model columns whose value type has no factory return null and are skipped.
				foreach (BoxCADColumn boxCadColumn in Model().Columns) {
					DataGridColumn propertyColumn = CreatePropertyColumn(boxCadColumn);
					if (propertyColumn == null) {
						continue;
					}
					FileGrid.Columns.Add(propertyColumn);
					addedColumns.Add(propertyColumn);
				}
			}
		}

		private DataGridColumn CreatePropertyColumn(BoxCADColumn column) {
			ColumnBinding binding = new ColumnBinding();
			binding.Column = column;
			// Single throws unless exactly one model property matches the column. The property's
			// index is passed on as the column's propertyIndex.
			BoxCADProperty boxCADProperty = Model().Properties.Single(new Func<BoxCADProperty, bool>(binding.MatchesProperty));
			int num = Model().Properties.IndexOf(boxCADProperty);
			PropertyTypeEnum valueType = binding.Column.ValueType;
			switch (valueType) {
			case PropertyTypeEnum.Text:
			case PropertyTypeEnum.Note:
				return ColumnFactory.CreateTextColumn(binding.Column, num, OnMappingComboBoxLoaded, OnMappingSelectionChanged);
			case PropertyTypeEnum.Date:
				return ColumnFactory.CreateDateColumn(binding.Column, num, OnMappingComboBoxLoaded, OnMappingSelectionChanged);
			default:
				if (valueType == PropertyTypeEnum.Enum) {
					return ColumnFactory.CreateComboColumn(binding.Column, num, OnMappingComboBoxLoaded, OnMappingSelectionChanged);
				}
				break;
			}
			// Value types other than text, note, date and choice produce no column, and
			// BuildColumns skips them.
			return null;
		}

		/// <summary>
		/// The componentLoaded guard makes repeated calls do nothing, so the grid, its handlers and
		/// its keyed resources are created only once. Adding a resource key twice would throw.
		/// </summary>
		public void InitializeComponent() {
			if (componentLoaded) {
				return;
			}
			componentLoaded = true;
			FileGrid = new DataGrid();
			FileGrid.TargetUpdated += RestoreMappingSelections;
			FileGrid.SelectionChanged += OnFileSelectionChanged;

			Style headerLabelStyle = new Style(typeof(TextBlock));
			headerLabelStyle.Setters.Add(new Setter(TextBlock.FontWeightProperty, FontWeights.Bold));
			FileGrid.Resources.Add("HeaderLabelBold", headerLabelStyle);

			Style mappingComboBoxStyle = new Style(typeof(ComboBox));
			mappingComboBoxStyle.Setters.Add(new EventSetter(FrameworkElement.LoadedEvent, new RoutedEventHandler(OnMappingComboBoxLoaded)));
			mappingComboBoxStyle.Setters.Add(new EventSetter(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(OnMappingSelectionChanged)));
			FileGrid.Resources.Add("MappingComboBoxStyle", mappingComboBoxStyle);

			Style selectFolderButtonStyle = new Style(typeof(Button));
			selectFolderButtonStyle.Setters.Add(new EventSetter(ButtonBase.ClickEvent, new RoutedEventHandler(OnSelectFolderClick)));
			FileGrid.Resources.Add("SelectFolderButtonStyle", selectFolderButtonStyle);

			Content = FileGrid;
		}

		/// <summary>
		/// If the dialog returns no folder, nothing changes. Otherwise only rows marked NewToBox
		/// get the chosen folder's ID and path.
		/// </summary>
		private void OnSelectFolderClick(object sender, RoutedEventArgs e) {
			FolderSelectWindow dialog = new FolderSelectWindow(this.Model().Folders);
			DialogService.Instance().ShowDialog(dialog, null, null);
			if (dialog.SelectedFolder() == null) {
				return;
			}
			string path = dialog.SelectedFolderPath();
			FolderKey? folderId = dialog.SelectedFolder()?.ID;
			foreach (ColumnPickerModel.ColumnItem file in Files.Where(item => item.NewToBox)) {
				file.FolderId = folderId;
				file.Path = path;
			}
		}

		/// <summary>
		/// Returns true only for model files where the filter's predicate is false for every
		/// allowed model extension. If the allowed list is empty, every model file counts as
		/// disallowed.
		/// </summary>
		private bool HasDisallowedModelExtension(BoxCADFile file) {
			FileNameFilter filter = new FileNameFilter();
			filter.SourceFile = file;
			return filter.SourceFile.ModelFile && !Enumerable.Any<string>(Model().Options.Settings.AllowedModelExtension, new Func<string, bool>(filter.EndsWithName));
		}

		/// <summary>
		/// Mirrors the model check for non-model (drawing) files, using the allowed drawing
		/// extensions.
		/// </summary>
		private bool HasDisallowedDrawingExtension(BoxCADFile file) {
			ExtensionFilter filter = new ExtensionFilter();
			filter.File = file;
			return !filter.File.ModelFile && !Enumerable.Any<string>(Model().Options.Settings.AllowedDrawingExtension, new Func<string, bool>(filter.NameEndsWith));
		}

		/// <summary>
		/// Removal must come first; otherwise a rebuild would add a second set of columns beside
		/// the first.
		/// </summary>
		private void RefreshColumns() {
			RemoveGeneratedColumns();
			BuildColumns();
		}

		public static partial class ColumnFactory {
			/// <summary>
			/// The column is always read-only, and its binding updates on every property change.
			/// The header uses the plain template without a combo box.
			/// </summary>
			public static DataGridColumn CreateTextColumn(string header, int width, string bindingPath, Style elementStyle) {
				DataGridTextColumn column = new DataGridTextColumn();
				((DataGridColumn)column).HeaderTemplate = CreateHeaderTemplate(header, width, (FolderKey)0L, false, null, null, 0, 0);
				((DataGridColumn)column).Width = (DataGridLength)((double)width);
				if (elementStyle != null) {
					((DataGridBoundColumn)column).ElementStyle = elementStyle;
				}
				((DataGridColumn)column).IsReadOnly = true;
				((DataGridBoundColumn)column).Binding = new Binding {
					Path = new PropertyPath(bindingPath, new object[0]),
					UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
				};
				return column;
			}

			/// <summary>
			/// The header is 56 units high. The top row is either the mapping combo box or an empty
			/// TextBlock with a larger top margin, so both kinds of header line up. Below it come a
			/// separator and the header text. When withComboBox is true, both handlers must be
			/// non-null, because their Invoke methods are bound when the handlers are added.
			/// </summary>
			public static DataTemplate CreateHeaderTemplate(string header, int width, FolderKey key, bool withComboBox, RoutedEventHandler loadedHandler, SelectionChangedEventHandler selectionChangedHandler, int propertyIndex, int valueKind) {
				FrameworkElementFactory stackPanel = new FrameworkElementFactory(typeof(StackPanel));
				stackPanel.SetValue(StackPanel.OrientationProperty, Orientation.Vertical);
				stackPanel.SetValue(FrameworkElement.HeightProperty, 56.0);
				stackPanel.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
				if (withComboBox) {
					FrameworkElementFactory frameworkElementFactory = new FrameworkElementFactory(typeof(ComboBox));
					frameworkElementFactory.SetValue(FrameworkElement.MarginProperty, new Thickness(0.0, 1.0, 0.0, 0.0));
					// The Tag encodes the property index and value kind, for example "3-1" for
					// property 3 holding a date.
					frameworkElementFactory.SetValue(FrameworkElement.TagProperty, propertyIndex.ToString() + "-" + valueKind.ToString());
					frameworkElementFactory.SetValue(FrameworkElement.NameProperty, "ComboboxHeader" + key.ToString());
					RelativeSource ancestorType = new RelativeSource(RelativeSourceMode.FindAncestor);
					ancestorType.AncestorType = typeof(DataGrid);
					// The binding path is resolved against the enclosing DataGrid found by the
					// relative source.
					frameworkElementFactory.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("HeaderItemSource") {
						RelativeSource = ancestorType
					});
					// OneWayToSource only pushes the chosen index out to HeaderItemIndex; it never
					// sets the selection from it.
					frameworkElementFactory.SetBinding(Selector.SelectedIndexProperty, new Binding("HeaderItemIndex") {
						Mode = BindingMode.OneWayToSource,
						RelativeSource = ancestorType
					});
					frameworkElementFactory.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(selectionChangedHandler.Invoke));
					frameworkElementFactory.AddHandler(FrameworkElement.LoadedEvent, new RoutedEventHandler(loadedHandler.Invoke));
					stackPanel.AppendChild(frameworkElementFactory);
				} else {
					FrameworkElementFactory frameworkElementFactory2 = new FrameworkElementFactory(typeof(TextBlock));
					frameworkElementFactory2.SetValue(FrameworkElement.MarginProperty, new Thickness(0.0, 7.0, 0.0, 0.0));
					stackPanel.AppendChild(frameworkElementFactory2);
				}
				FrameworkElementFactory frameworkElementFactory3 = new FrameworkElementFactory(typeof(Separator));
				// The large negative side margins stretch the separator past the column's edges,
				// drawing one continuous line across the headers.
				frameworkElementFactory3.SetValue(FrameworkElement.MarginProperty, new Thickness(-5000.0, 6.0, -5000.0, 6.0));
				frameworkElementFactory3.SetValue(Control.BackgroundProperty, new SolidColorBrush(Colors.LightGray));
				FrameworkElementFactory frameworkElementFactory4 = new FrameworkElementFactory(typeof(TextBlock));
				frameworkElementFactory4.SetValue(FrameworkElement.WidthProperty, (double)width);
				frameworkElementFactory4.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Left);
				frameworkElementFactory4.SetValue(TextBlock.TextProperty, header);
				stackPanel.AppendChild(frameworkElementFactory3);
				stackPanel.AppendChild(frameworkElementFactory4);
				return new DataTemplate {
					VisualTree = stackPanel
				};
			}

			/// <summary>
			/// Each cell is a Grid that overlays a bound TextBlock with a 23-unit "..." button
			/// aligned right. The given click handler is attached to every such button. The header
			/// text is laid out at least 100 units wide.
			/// </summary>
			public static DataGridColumn CreateButtonColumn(RoutedEventHandler clickHandler) {
				DataGridTemplateColumn dataGridTemplateColumn = new DataGridTemplateColumn();
				((DataGridColumn)dataGridTemplateColumn).HeaderTemplate = CreateHeaderTemplate("エレメントの数", Math.Max(100, (int)((DataGridColumn)dataGridTemplateColumn).Width.Value), (FolderKey)0L, false, null, null, 0, 0);
				((DataGridColumn)dataGridTemplateColumn).Width = 250.0;
				DataTemplate dataTemplate = new DataTemplate();
				FrameworkElementFactory frameworkElementFactory = new FrameworkElementFactory(typeof(Grid));
				FrameworkElementFactory frameworkElementFactory2 = new FrameworkElementFactory(typeof(TextBlock));
				frameworkElementFactory2.SetBinding(TextBlock.TextProperty, new Binding {
					Path = new PropertyPath("エレメントの数", new object[0]),
					UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
				});
				FrameworkElementFactory frameworkElementFactory3 = new FrameworkElementFactory(typeof(Button));
				frameworkElementFactory3.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right);
				frameworkElementFactory3.SetValue(FrameworkElement.WidthProperty, 23.0);
				frameworkElementFactory3.SetValue(ContentControl.ContentProperty, "...");
				frameworkElementFactory3.AddHandler(ButtonBase.ClickEvent, clickHandler);
				frameworkElementFactory.AppendChild(frameworkElementFactory2);
				frameworkElementFactory.AppendChild(frameworkElementFactory3);
				dataTemplate.VisualTree = frameworkElementFactory;
				dataGridTemplateColumn.CellTemplate = dataTemplate;
				return dataGridTemplateColumn;
			}
		}
	}
}
