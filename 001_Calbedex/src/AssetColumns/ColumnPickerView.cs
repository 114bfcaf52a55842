/*
 * Drives a grid of rows whose columns are filled from per-column combo boxes. Each combo is tagged
 * with a column index and value type, and changing its selection fills, restores or unlocks that
 * column in the rows of GetModel().List. Combos are collected as they load. Once the grid has
 * rows, ConfirmComboSelections sets each combo from the ozi map that LoadLookupXml fills, or to a
 * default. Until that pass ends, confirmPending is false, so problems found by
 * OnComboSelectionChanged are queued in pendingWarning and pendingComboBoxes and shown together
 * afterwards; ClearRowValue, ApplyRowValue and ComposeValue write single cells.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Xml;
using System.Xml.Linq;
using Autodesk.Revit.DB;

namespace AssetColumns
{
	public sealed partial class ColumnPickerView : UserControl, IUploadSession
	{
		/// <summary>
		/// Rebuilds the ozi map of combo name to saved selection from XML embedded in xmlText. A
		/// null text, or a text without the marker, leaves ozi as it was.
		/// </summary>
		private void LoadLookupXml(string xmlText)
		{
			bool hasText = xmlText != null;
			if (hasText)
			{
				// The checked context makes any integer overflow in this block throw instead of
				// wrapping.
				checked
				{
					// Parsing starts at the marker, so any text before it is ignored.
					int start = xmlText.IndexOf(Localizer.iib(-1995042188));
					bool found = start >= 0;
					if (found)
					{
						try
						{
							bool pending = true;
							while (pending)
							{
								// A parse failure or a missing attribute throws, and the empty
								// catch below ends the load quietly; entries added before the
								// failure stay in ozi.
								string xml = xmlText.Substring(start);
								System.Xml.Linq.XDocument xdocument = System.Xml.Linq.XDocument.Parse(xml);
								// ozi is cleared only after the parse succeeds, so malformed XML
								// leaves the previous entries intact.
								this.GetOptions().ozi.Clear();
								foreach (System.Xml.Linq.XElement xelement in ((System.Xml.Linq.XContainer)xdocument.Root).Elements((System.Xml.Linq.XName)Localizer.iib(-1995042546)))
								{
									// If a key repeats, its first element wins and later
									// duplicates are skipped rather than making Add throw.
									bool isNewKey = !this.GetOptions().ozi.ContainsKey(xelement.Attribute((System.Xml.Linq.XName)Localizer.iib(-1995003155)).Value);
									if (isNewKey)
									{
										this.GetOptions().ozi.Add(xelement.Attribute((System.Xml.Linq.XName)Localizer.iib(-1995003155)).Value, xelement.Attribute((System.Xml.Linq.XName)Localizer.iib(-1995042573)).Value);
									}
								}
								pending = false;
							}
						}
						catch (Exception)
						{
						}
					}
				}
			}
		}

		/// <summary>
		/// Mirrors the grid's selected items into SelectedRows, which OpenElementPicker later
		/// reads.
		/// </summary>
		private void OnGridSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			object originalSource = e.OriginalSource;
			object source = sender;
			// SelectionChanged is a bubbling routed event, so combo boxes inside the grid also
			// reach this handler; comparing OriginalSource with sender keeps only the grid's own
			// changes.
			bool isGridEvent = originalSource == source;
			if (isGridEvent)
			{
				this.SelectedRows.Clear();
				foreach (object selectedItem in ParameterGrid.SelectedItems)
				{
					// The as cast adds null for any selected item that is not a BoxFileItem.
					this.SelectedRows.Add(selectedItem as ColumnPickerView.ElementSet.BoxFileItem);
				}
			}
		}

		/// <summary>
		/// Runs once the grid has items and applies the initial combo selections. Each
		/// SelectedIndex assignment raises OnComboSelectionChanged while confirmPending is still
		/// false, so warnings are queued instead of shown.
		/// </summary>
		private void ConfirmComboSelections(object sender, RoutedEventArgs e)
		{
			bool hasItems = ((DataGrid)sender).Items.Count > 0;
			if (hasItems)
			{
				foreach (ComboBox comboBox in this.comboBoxes)
				{
					bool hasSavedValue = this.GetOptions().ozi.ContainsKey(comboBox.Name);
					int index;
					if (hasSavedValue)
					{
						int savedIndex = comboBox.Items.IndexOf(this.GetOptions().ozi[comboBox.Name]);
						// A saved value that is no longer among the combo's items falls back to
						// index 0.
						index = (savedIndex == -1) ? 0 : savedIndex;
						comboBox.SelectedIndex = index;
					}
					else
					{
						// Without a saved value, the combo whose name matches the marker starts at
						// index 2 and all others start at 0.
						bool isActiveCombo = comboBox.Name.Equals(Localizer.iib(-1995044746));
						if (isActiveCombo)
						{
							index = 2;
							comboBox.SelectedIndex = index;
						}
						else
						{
							index = 0;
							comboBox.SelectedIndex = index;
						}
					}
				}
				bool hasWarning = !string.IsNullOrEmpty(this.pendingWarning);
				if (hasWarning)
				{
					// All warnings queued during the pass above are shown in one dialog.
					MessageBoxResult messageBoxResult = MessageBox.Show(this.pendingWarning + Localizer.iib(-1995023920), Localizer.iib(-1995024019), MessageBoxButton.OKCancel);
					bool declined = messageBoxResult != MessageBoxResult.OK;
					if (declined)
					{
						// On Cancel, every combo that caused a warning is set to index 1, which
						// takes the restore path of OnComboSelectionChanged.
						foreach (ComboBox pendingComboBox in this.pendingComboBoxes)
						{
							pendingComboBox.SelectedIndex = 1;
						}
					}
				}
				// The queue is emptied before confirmPending is set, so later changes ask the user
				// directly instead of adding to a list that is never shown.
				this.pendingWarning = string.Empty;
				this.pendingComboBoxes.Clear();
				this.confirmPending = true;
			}
		}

		/// <summary>
		/// Setting SelectedIndex to -1 leaves AddedItems empty, so OnComboSelectionChanged makes no
		/// change to the rows.
		/// </summary>
		private void ClearComboSelections()
		{
			foreach (ComboBox comboBox in this.comboBoxes)
			{
				comboBox.SelectedIndex = -1;
			}
		}

		/// <summary>
		/// Loaded handler for each combo. It records the combo in comboBoxes so
		/// ConfirmComboSelections and ClearComboSelections can reach it.
		/// </summary>
		private void RegisterComboBox(object sender, RoutedEventArgs e)
		{
			ColumnPickerView.ComboBoxBinding binding = new ColumnPickerView.ComboBoxBinding();
			binding.Combo = (sender as ComboBox);
			// The combo is added only when the NameMatches predicate finds no entry already in
			// comboBoxes, so reloading the same combo does not add it twice.
			bool isNew = this.comboBoxes.FirstOrDefault(new Func<ComboBox, bool>(binding.NameMatches)) == null;
			if (isNew)
			{
				this.comboBoxes.Add(binding.Combo);
			}
			bool isActiveCombo = binding.Combo.Name.Equals(Localizer.iib(-1995044746));
			if (isActiveCombo)
			{
				// ActiveComboBox is static, so the most recently loaded combo with this name
				// replaces any earlier one, across all instances.
				ColumnPickerView.ActiveComboBox = binding.Combo;
			}
		}

		/// <summary>
		/// Asks the user for a target folder and assigns it to selected rows.
		/// </summary>
		private void OpenElementPicker(object sender, RoutedEventArgs e)
		{
			PickerRequest request = new PickerRequest(this.GetModel().pvx);
			ApplicationHost.GetInstance().ShowDialog(request, null, null);
			// A null selected folder is treated as cancel, and no row is changed.
			bool cancelled = request.GetSelectedFolder() == null;
			if (!cancelled)
			{
				string path = request.GetSelectedPath();
				StatusCode? folderId = request.GetSelectedFolder()?.ID;
				IEnumerable<ColumnPickerView.ElementSet.BoxFileItem> rows = this.SelectedRows;
				Func<ColumnPickerView.ElementSet.BoxFileItem, bool> func;
				// The filter delegate is created once and cached in FileFilterCache.EntryHasFile
				// for later calls.
				if ((func = ColumnPickerView.FileFilterCache.EntryHasFile) == null)
				{
					func = (ColumnPickerView.ElementSet.BoxFileItem y) => y.NewToBox;
					ColumnPickerView.FileFilterCache.EntryHasFile = func;
				}
				// Only selected rows whose NewToBox is true get the folder id and path; the others
				// keep their values.
				foreach (ColumnPickerView.ElementSet.BoxFileItem current in 
					from x in rows
					where func(x)
					select x)
				{
					current.FolderId = folderId;
					current.Path = path;
				}
			}
		}

		/// <summary>
		/// Applies one combo's choice to its column across all rows. After the index shift below, 0
		/// unlocks the column for editing, 1 restores stored values, 2 to 5 compose names, and
		/// above 5 read a parameter.
		/// </summary>
		private void OnComboSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			bool suppressed = this.suppressSelectionChange;
			checked
			{
				// suppressSelectionChange is set just before this handler resets a combo itself.
				// That single call is consumed here and ignored unless the reset landed on index
				// 0, which still unlocks the column.
				if (suppressed)
				{
					this.suppressSelectionChange = false;
					bool notManual = this.GetModel().ComboBoxSelectedIndex != 0;
					if (notManual)
					{
						return;
					}
				}
				ComboBox comboBox = (ComboBox)sender;
				bool nextEnabled = this.GetModel().NextEnabled;
				if (nextEnabled)
				{
					bool hasSelection = e.AddedItems.Count > 0 && this.GetModel().ComboBoxSelectedIndex >= 0;
					if (hasSelection)
					{
						// The Tag has the form column_type; for example "3_2" gives column 3 with
						// type 2. Column -1 stands for the file name, and types 0, 1 and 2 are
						// written as text, parsed dates and dropdown values.
						string[] tagParts = comboBox.Tag.ToString().Split(new char[]
						{
							'_'
						});
						int columnIndex = Convert.ToInt32(tagParts[0]);
						int valueType = Convert.ToInt32(tagParts[1]);
						// Dropdown values are captured before any change, in List order, so a
						// declined warning can put them back row by row.
						List<string> previousValues = new List<string>();
						bool isDropdown = valueType == 2;
						if (isDropdown)
						{
							foreach (ColumnPickerView.ElementSet.BoxFileItem row in this.GetModel().List)
							{
								previousValues.Add(row.Properties[columnIndex].DisplayValue);
							}
						}
						// Combos other than the marker-named one skip the name modes: their index
						// 2 becomes 6, which takes the parameter branch.
						bool shiftIndex = !comboBox.Name.Equals(Localizer.iib(-1995044746)) && this.GetModel().ComboBoxSelectedIndex > 1;
						if (shiftIndex)
						{
							this.GetModel().ComboBoxSelectedIndex += 4;
						}
						Regex invalidChars = new Regex(Localizer.iib(-1995024067));
						// Index 0 only unlocks the cells and keeps their current values.
						bool isManual = this.GetModel().ComboBoxSelectedIndex == 0;
						if (isManual)
						{
							bool isPropertyColumn = columnIndex != -1;
							if (isPropertyColumn)
							{
								foreach (ColumnPickerView.ElementSet.BoxFileItem row in this.GetModel().List)
								{
									row.Properties[columnIndex].IsReadOnly = false;
								}
							}
							else
							{
								foreach (ColumnPickerView.ElementSet.BoxFileItem row in this.GetModel().List)
								{
									row.IsReadOnly = false;
								}
							}
						}
						else
						{
							bool isRestore = this.GetModel().ComboBoxSelectedIndex == 1;
							if (isRestore)
							{
								// Asks for confirmation only after the initial pass; during
								// ConfirmComboSelections a restore runs without prompting.
								bool askFirst = this.confirmPending;
								if (askFirst)
								{
									string msg = (columnIndex == -1) ? Localizer.iib(-1995024081) : this.GetModel().pvz[columnIndex].PropertyName;
									MessageBoxResult messageBoxResult = MessageBox.Show(Localizer.iib(-1995024097) + msg + Localizer.iib(-1995024116), Localizer.iib(-1995024150), MessageBoxButton.OKCancel);
									bool declined = messageBoxResult != MessageBoxResult.OK;
									if (declined)
									{
										// Re-selecting the previous item raises this handler
										// again, and the flag makes that call a no-op unless the
										// item lands on index 0.
										this.suppressSelectionChange = true;
										int previousIndex = comboBox.Items.IndexOf(e.RemovedItems[0].ToString());
										int restoredIndex = (previousIndex == -1) ? 0 : previousIndex;
										comboBox.SelectedIndex = restoredIndex;
										return;
									}
								}
								// Restored values are written with read set to false, so the cells
								// stay editable. Dates are copied from BoxDate directly, and a
								// missing stored text becomes an empty string.
								bool isPropertyColumn = columnIndex != -1;
								if (isPropertyColumn)
								{
									foreach (ColumnPickerView.ElementSet.BoxFileItem row in this.GetModel().List)
									{
										bool isDate = valueType == 1;
										if (isDate)
										{
											row.Properties[columnIndex].Date = row.Properties[columnIndex].BoxDate;
											row.Properties[columnIndex].IsReadOnly = false;
										}
										else
										{
											bool noStoredValue = row.Properties[columnIndex].BoxDisplayValue == null;
											if (noStoredValue)
											{
												this.ApplyRowValue(row, columnIndex, valueType, string.Empty, invalidChars, false);
											}
											else
											{
												this.ApplyRowValue(row, columnIndex, valueType, row.Properties[columnIndex].BoxDisplayValue, invalidChars, false);
											}
										}
									}
								}
								else
								{
									foreach (ColumnPickerView.ElementSet.BoxFileItem row in this.GetModel().List)
									{
										bool hasStoredName = row.BoxFileName != null;
										if (hasStoredName)
										{
											row.FileName = row.BoxFileName;
										}
										else
										{
											row.FileName = string.Empty;
										}
									}
								}
							}
							else
							{
								// Indices 2 to 5 map to ComposeValue modes 0 to 3.
								bool isNameSource = this.GetModel().ComboBoxSelectedIndex <= 5;
								if (isNameSource)
								{
									IEnumerable<ExportOptions.ModelOption> models = this.GetOptions().oyu.Concat(this.GetOptions().oyv);
									using (IEnumerator<ColumnPickerView.ElementSet.BoxFileItem> enumerator = this.GetModel().List.GetEnumerator())
									{
										while (enumerator.MoveNext())
										{
											// Each row is cleared and locked first, so a row with
											// no usable source ends up empty rather than keeping
											// its old value.
											ColumnPickerView.ElementAssignment assignment = new ColumnPickerView.ElementAssignment();
											assignment.pyr = enumerator.Current;
											this.ClearRowValue(assignment.pyr, columnIndex, valueType);
											string prefix = string.Empty;
											string name = string.Empty;
											// The pys predicate picks the matching option from oyu
											// and oyv. Its pam value is used as the prefix only
											// when non-empty, and its pal value is used as the
											// name.
											ExportOptions.ModelOption model = Enumerable.FirstOrDefault<ExportOptions.ModelOption>(models, new Func<ExportOptions.ModelOption, bool>(assignment.pys));
											bool hasModel = model != null;
											if (hasModel)
											{
												bool hasPrefix = !string.IsNullOrEmpty(model.pam);
												if (hasPrefix)
												{
													prefix = model.pam;
												}
												name = model.pal;
											}
											// Rows that are model files use their own Title as the
											// name, whether or not an option matched.
											bool isModelFile = assignment.pyr.IsModelFile;
											if (isModelFile)
											{
												name = assignment.pyr.Title;
											}
											// Example: index 4 gives mode 2, so the row gets
											// prefix, separator and name in that order.
											string filename = ComposeValue(name, prefix, this.GetModel().ComboBoxSelectedIndex - 2);
											bool hasFilename = !string.IsNullOrEmpty(filename);
											if (hasFilename)
											{
												this.ApplyRowValue(assignment.pyr, columnIndex, valueType, filename, invalidChars, true);
											}
										}
									}
								}
								else
								{
									IEnumerable<ExportOptions.ModelOption> models = this.GetOptions().oyu.Concat(this.GetOptions().oyv);
									using (IEnumerator<ColumnPickerView.ElementSet.BoxFileItem> enumerator = this.GetModel().List.GetEnumerator())
									{
										while (enumerator.MoveNext())
										{
											ColumnPickerView.ParameterAssignment assignment = new ColumnPickerView.ParameterAssignment();
											assignment.pva = enumerator.Current;
											this.ClearRowValue(assignment.pva, columnIndex, valueType);
											// View rows read the parameter from the View whose id
											// comes from the matched option's paf value.
											// Model-file rows read it from the document's
											// ProjectInformation. In both cases the parameter is
											// named by ComboBoxItems at the shifted index.
											bool isViewFile = !assignment.pva.IsModelFile;
											if (isViewFile)
											{
												ExportOptions.ModelOption model = Enumerable.FirstOrDefault<ExportOptions.ModelOption>(models, new Func<ExportOptions.ModelOption, bool>(assignment.pvb));
												bool hasModel = model != null;
												if (hasModel)
												{
													View view = this.GetModel().Options.GetDocument().GetElement(IdConverter.Create(model.paf)) as View;
													bool hasParameter = view != null && view.ParametersMap.Contains(this.GetModel().ComboBoxItems[this.GetModel().ComboBoxSelectedIndex]);
													if (hasParameter)
													{
														string viewValue = ViewCollector.FromParameter(view.ParametersMap[this.GetModel().ComboBoxItems[this.GetModel().ComboBoxSelectedIndex].ToString()], this.GetModel().Options.GetDocument());
														bool hasValue = viewValue != null && viewValue != string.Empty;
														if (hasValue)
														{
															this.ApplyRowValue(assignment.pva, columnIndex, valueType, viewValue, invalidChars, true);
														}
													}
												}
											}
											else
											{
												ParameterMap parametersMap = this.GetModel().Options.GetDocument().ProjectInformation.ParametersMap;
												bool hasParameter = parametersMap.Contains(this.GetModel().ComboBoxItems[this.GetModel().ComboBoxSelectedIndex]);
												if (hasParameter)
												{
													string projectValue = parametersMap[this.GetModel().ComboBoxItems[this.GetModel().ComboBoxSelectedIndex]].AsString();
													bool hasValue = projectValue != null && projectValue != string.Empty;
													if (hasValue)
													{
														this.ApplyRowValue(assignment.pva, columnIndex, valueType, projectValue, invalidChars, true);
													}
												}
											}
										}
									}
								}
							}
						}
						// Dropdown columns can be left with null cells, because ApplyRowValue only
						// accepts values listed in DropdownValues. The first row found with a null
						// cell is named in the warning.
						bool checkMissing = valueType == 2 && this.GetModel().ComboBoxSelectedIndex > 1;
						if (checkMissing)
						{
							bool hasMissing = false;
							string missingProperty = string.Empty;
							foreach (ColumnPickerView.ElementSet.BoxFileItem row in this.GetModel().List)
							{
								bool isMissing = row.Properties[columnIndex].DisplayValue == null;
								if (isMissing)
								{
									hasMissing = true;
									missingProperty = row.Properties[columnIndex].pye.PropertyName;
									break;
								}
							}
							if (hasMissing)
							{
								string selectedText = (comboBox.SelectedItem == null) ? Localizer.iib(-1995024166) : comboBox.SelectedItem.ToString();
								bool askFirst = this.confirmPending;
								if (askFirst)
								{
									MessageBoxResult messageBoxResult2 = MessageBox.Show(Localizer.iib(-1995006340) + selectedText + Localizer.iib(-1995024184) + missingProperty + Localizer.iib(-1995024214), Localizer.iib(-1995024019), MessageBoxButton.OKCancel);
									bool accepted = messageBoxResult2 == MessageBoxResult.OK;
									if (!accepted)
									{
										// On Cancel, the captured dropdown values are written back
										// in List order and the combo returns to its previous
										// item.
										int valueIndex = 0;
										foreach (ColumnPickerView.ElementSet.BoxFileItem row in this.GetModel().List)
										{
											row.Properties[columnIndex].DisplayValue = previousValues[valueIndex];
											valueIndex++;
										}
										this.suppressSelectionChange = true;
										int previousIndex = comboBox.Items.IndexOf(e.RemovedItems[0].ToString());
										comboBox.SelectedIndex = (previousIndex == -1) ? 0 : previousIndex;
										return;
									}
									// On OK, the combo is switched to index 0, which raises this
									// handler again and unlocks the column; the values already
									// filled are kept.
									comboBox.SelectedIndex = 0;
									return;
								}
								else
								{
									// Before confirmation is enabled, the combo is still moved to
									// index 0, and the warning is queued for
									// ConfirmComboSelections to show.
									comboBox.SelectedIndex = 0;
									this.pendingComboBoxes.Add(comboBox);
									this.pendingWarning = this.pendingWarning + Localizer.iib(-1995006340) + selectedText + Localizer.iib(-1995024184) + missingProperty + Localizer.iib(-1995024306);
								}
							}
						}
						else
						{
							bool isRestore = this.GetModel().ComboBoxSelectedIndex == 1;
							if (isRestore)
							{
								// After a restore, the combo moves back to index 0, so restoring
								// acts once and then leaves the column unlocked.
								comboBox.SelectedIndex = 0;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Empties one cell and locks it before a new value is derived. For column -1 it clears the
		/// file name and locks the whole row.
		/// </summary>
		private void ClearRowValue(ColumnPickerView.ElementSet.BoxFileItem item, int columnIndex, int valueType)
		{
			checked
			{
				bool isFileName = columnIndex == -1;
				if (isFileName)
				{
					item.FileName = string.Empty;
					item.IsReadOnly = true;
				}
				else
				{
					item.Properties[columnIndex].DisplayValue = null;
					item.Properties[columnIndex].IsReadOnly = true;
					bool isDate = valueType == 1;
					if (isDate)
					{
						item.Properties[columnIndex].Date = null;
					}
				}
			}
		}

		/// <summary>
		/// Writes value into one cell. read becomes the cell's IsReadOnly, so filled values are
		/// locked and restored ones stay editable. A value that fails its type check leaves the
		/// cell as it was.
		/// </summary>
		private void ApplyRowValue(ColumnPickerView.ElementSet.BoxFileItem item, int columnIndex, int valueType, string value, Regex invalidChars, bool read)
		{
			// File names have characters matched by invalidChars replaced. A suffix is then
			// appended, and model files get a different suffix from other rows.
			bool isModelFileName = item.IsModelFile && columnIndex == -1;
			if (isModelFileName)
			{
				value = invalidChars.Replace(value, Localizer.iib(-1995032762));
				item.FileName = value + Localizer.iib(-1994987701);
				item.IsReadOnly = read;
			}
			else
			{
				bool isFileName = columnIndex == -1;
				if (isFileName)
				{
					value = invalidChars.Replace(value, Localizer.iib(-1995032762));
					item.FileName = value + Localizer.iib(-1994987557);
					item.IsReadOnly = read;
				}
				else
				{
					checked
					{
						if (valueType != 0)
						{
							if (valueType != 1)
							{
								if (valueType == 2)
								{
									// A dropdown value is stored only if it is one of the cell's
									// DropdownValues; otherwise the cell stays null.
									bool isAllowed = item.Properties[columnIndex].DropdownValues.Contains(value);
									if (isAllowed)
									{
										item.Properties[columnIndex].DisplayValue = value;
										item.Properties[columnIndex].IsReadOnly = read;
									}
								}
							}
							else
							{
								DateTime date;
								// A date must match the exact format under the current culture;
								// unparsable text leaves Date unchanged.
								bool parsed = DateTime.TryParseExact(value, Localizer.iib(-1995024359), CultureInfo.CurrentCulture, DateTimeStyles.None, out date);
								if (parsed)
								{
									item.Properties[columnIndex].Date = new DateTime?(date);
									item.Properties[columnIndex].IsReadOnly = read;
								}
							}
						}
						else
						{
							item.Properties[columnIndex].DisplayValue = value;
							item.Properties[columnIndex].IsReadOnly = read;
						}
					}
				}
			}
		}

		/// <summary>
		/// Combines name and prefix according to mode: 0 gives the name, 1 the prefix, 2 the
		/// prefix, separator and name, and 3 the name, separator and prefix. Any other mode returns
		/// the name.
		/// </summary>
		private static string ComposeValue(string name, string prefix, int mode)
		{
			string result;
			checked
			{
				// An empty or null prefix returns the name whatever the mode, so mode 1 gives the
				// name rather than an empty string.
				bool noPrefix = string.IsNullOrEmpty(prefix);
				if (noPrefix)
				{
					result = name;
				}
				else
				{
					if (mode != 0)
					{
						if (mode != 1)
						{
							if (mode != 2)
							{
								if (mode != 3)
								{
									result = name;
								}
								else
								{
									result = name + Localizer.iib(-1994994932) + prefix;
								}
							}
							else
							{
								result = prefix + Localizer.iib(-1994994932) + name;
							}
						}
						else
						{
							result = prefix;
						}
					}
					else
					{
						result = name;
					}
				}
			}
			return result;
		}

		private void RefreshColumnsDeferred(object sender, EventArgs e)
		{
			// Dispatcher.Invoke runs pup on the UI thread and waits for it to finish.
			this.Dispatcher.Invoke(new Action(this.pup));
		}

		/// <summary>
		/// Removes the columns recorded in trackedColumns from ParameterGrid.
		/// </summary>
		private void RemoveTrackedColumns()
		{
			bool hasColumns = this.trackedColumns != null;
			if (hasColumns)
			{
				foreach (DataGridColumn dataGridColumn in this.trackedColumns)
				{
					this.ParameterGrid.Columns.Remove(dataGridColumn);
				}
				// Setting the list to null makes a second call do nothing.
				this.trackedColumns = null;
			}
		}
	}
}
