/*
 * Event handlers and helpers for a WPF upload page where the user sets metadata for each file row
 * in a data grid, with one combo box per column choosing where that column's values come from.
 * Combo boxes register themselves into comboBoxes as they load, and the apply handler then sets
 * their selections from the job's stored metadata. Each selection change clears the column for
 * every row and refills it from the Box value, a change record, a view parameter or project
 * information. Missing-dropdown warnings are shown at once when hasPendingChanges is set, or else
 * collected in pendingWarning and comboBoxesToReset until apply shows them.
 */
namespace App.Cad.Api {
    
    
    public sealed partial class FileMetadataPage : System.Windows.Controls.UserControl, IUploadPage {

        /// <summary>
        /// Mirrors the grid selection into selectedRows, which the folder picker handler reads.
        /// SelectionChanged is a routed event, so combo boxes inside cells also raise it here; the
        /// OriginalSource check keeps those from rebuilding the list. An item that is not a
        /// BoxFileEntry is added as null by the as cast.
        /// </summary>
        private void OnSelectedRowsChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs args) {
            object row;
            if (args.OriginalSource == sender) {
                System.Collections.IList items = this.dataGrid.SelectedItems;
                this.selectedRows.Clear();
                foreach (object item in items) {
                    row = item;
                    this.selectedRows.Add(row as FileMetadataPage.ItemModels.BoxFileEntry);
                }
            }
        }
        
        /// <summary>
        /// Runs only when the sender, a DataGrid, has rows. Each assignment to SelectedIndex below
        /// raises OnComboBoxSelectionChanged, which may refill a column and append to
        /// pendingWarning. Only after every combo has been set is the combined warning shown.
        /// </summary>
        private void OnApplyClicked(object sender, System.Windows.RoutedEventArgs args) {
            System.Windows.Controls.ComboBox comboBox;
            int selectedIndex;
            if ((sender as System.Windows.Controls.DataGrid).Items.Count > 0) {
                foreach (System.Windows.Controls.ComboBox item in this.comboBoxes) {
                    comboBox = item;
                    // A stored value for this combo's name wins; IndexOf returns -1 when that
                    // value is not among the items, and the combo then falls back to index 0.
                    if (this.GetJob().Metadata.ContainsKey(comboBox.Name)) {
                        selectedIndex = comboBox.Items.IndexOf(this.GetJob().Metadata[comboBox.Name]);
                        comboBox.SelectedIndex = ((selectedIndex != -1) 
                                    ? selectedIndex
                                    : 0);
                        continue;
                    }
                    // With no stored value, the combo named by this resolved string starts at
                    // index 2 and every other combo starts at index 0.
                    if (comboBox.Name.Equals(StringResolver.ResolveString(-1736891665))) {
                        comboBox.SelectedIndex = 2;
                    }
                    else {
                        comboBox.SelectedIndex = 0;
                    }
                }
                // When the user cancels the collected warning, each combo that produced a warning
                // is moved to index 1, which raises the selection handler again.
                if ((string.IsNullOrEmpty(this.pendingWarning) == false)) {
                    if ((System.Windows.MessageBox.Show((this.pendingWarning + StringResolver.ResolveString(-1736876202)), StringResolver.ResolveString(-1736876343), System.Windows.MessageBoxButton.OKCancel) != System.Windows.MessageBoxResult.OK)) {
                        foreach (System.Windows.Controls.ComboBox resetBox in this.comboBoxesToReset) {
                            resetBox.SelectedIndex = 1;
                        }
                    }
                }
                // Clearing the queue and setting hasPendingChanges means later selection changes
                // show their confirmations at once instead of deferring them to this handler.
                this.pendingWarning = string.Empty;
                this.comboBoxesToReset.Clear();
                this.hasPendingChanges = true;
            }
        }
        
        /// <summary>
        /// Index -1 clears each registered combo; the resulting SelectionChanged carries no added
        /// items, so the selection handler does nothing for it.
        /// </summary>
        private void ResetComboBoxes() {
            foreach (System.Windows.Controls.ComboBox comboBox in this.comboBoxes) {
                comboBox.SelectedIndex = -1;
            }
        }
        
        /// <summary>
        /// Adds the combo only when the finder's NameMatches predicate finds no existing entry, so
        /// a combo that loads again is not registered twice.
        /// </summary>
        private void OnComboBoxLoaded(object sender, System.Windows.RoutedEventArgs args) {
            FileMetadataPage.ComboBoxFinder finder = new FileMetadataPage.ComboBoxFinder();
            finder.Combo = sender as System.Windows.Controls.ComboBox;
            if ((System.Linq.Enumerable.FirstOrDefault<System.Windows.Controls.ComboBox>(this.comboBoxes, new System.Func<System.Windows.Controls.ComboBox, bool>(finder.NameMatches)) == null)) {
                this.comboBoxes.Add(finder.Combo);
            }
            // primaryComboBox is static, so it is shared by every instance of the page and holds
            // whichever matching combo loaded last.
            if (finder.Combo.Name.Equals(StringResolver.ResolveString(-1736891665))) {
                FileMetadataPage.primaryComboBox = finder.Combo;
            }
        }
        
        /// <summary>
        /// Shows the folder picker modally with the item models' folders; when a folder is chosen,
        /// its ID and path are written to the selected rows.
        /// </summary>
        private void OnChooseSourceClicked(object sender, System.Windows.RoutedEventArgs args) {
            FolderPickerDialog dialog = new FolderPickerDialog(this.GetItemModels().folders);
            ServiceLocator.GetWindowService().ShowDialog(dialog);
            if ((dialog.GetSelectedFolder() != null)) {
                string path = dialog.GetSelectedPath();
                System.Nullable<StatusIdentifier> folderId = dialog.GetSelectedFolder()?.ID;
                System.Collections.Generic.List<FileMetadataPage.ItemModels.BoxFileEntry> rows = this.selectedRows;
                // The IsNewToBox delegate is created once and cached in a static field; later
                // calls reuse it. Rows that fail the filter keep their current folder and path.
                System.Func<FileMetadataPage.ItemModels.BoxFileEntry, bool> filter = FileMetadataPage.FileFilters.IsNewToBoxFilter;
                if ((filter == null)) {
                    filter = new System.Func<FileMetadataPage.ItemModels.BoxFileEntry, bool>(FileMetadataPage.FileFilters.Instance.IsNewToBox);
                    FileMetadataPage.FileFilters.IsNewToBoxFilter = filter;
                }
                foreach (FileMetadataPage.ItemModels.BoxFileEntry entry in System.Linq.Enumerable.Where<FileMetadataPage.ItemModels.BoxFileEntry>(rows, filter)) {
                    entry.FolderId = folderId;
                    entry.Path = path;
                }
            }
        }
        
        /// <summary>
        /// Refills one column for all rows according to the combo's new index. Index 0 unlocks the
        /// column for manual edit, 1 restores Box values, 2 to 5 build text from change records,
        /// and higher indexes read Revit parameters.
        /// </summary>
        private void OnComboBoxSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs args) {
            int columnIndex;
            // The flag is set just before a programmatic revert and is used up here on the next
            // call. If the model's index is 0 at that point, processing continues so the reverted
            // column is still unlocked; otherwise the event is ignored.
            if (this.suppressSelectionChange) {
                this.suppressSelectionChange = false;
                if ((this.GetItemModels().ComboBoxSelectedIndex != 0)) {
                    return;
                }
            }
            System.Windows.Controls.ComboBox comboBox = ((System.Windows.Controls.ComboBox)(sender));
            if (this.GetItemModels().NextEnabled) {
                if (((args.AddedItems.Count > 0) 
                            && (this.GetItemModels().ComboBoxSelectedIndex >= 0))) {
                    // The Tag has the form "column_type". For example, "3_2" gives columnIndex 3
                    // and valueType 2. A columnIndex of -1 stands for the file name column. Going
                    // by ApplyParameterValue, type 0 is a plain value, 1 a date and 2 a dropdown.
                    string[] tagParts = comboBox.Tag.ToString().Split(new char[] {
                                '_'});
                    columnIndex = System.Convert.ToInt32(tagParts[0]);
                    int valueType = System.Convert.ToInt32(tagParts[1]);
                    // The pattern is used by ApplyParameterValue to replace matching text in
                    // generated file names.
                    System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(StringResolver.ResolveString(-1736876487));
                    System.Collections.Generic.List<string> previousValues = new System.Collections.Generic.List<string>();
                    // Dropdown values are snapshotted before anything is cleared, so a cancelled
                    // warning below can put them back row by row in the same List order.
                    if ((valueType == 2)) {
                        foreach (FileMetadataPage.ItemModels.BoxFileEntry entry in this.GetItemModels().List) {
                            previousValues.Add(entry.Properties[columnIndex].DisplayValue);
                        }
                    }
                    // Non-primary combos with an index above 1 are shifted by 4. For example,
                    // index 2 becomes 6, so these combos skip the change-record range 2 to 5 and
                    // land in the parameter branch. The shifted value is then also used to index
                    // ComboBoxItems.
                    if (((comboBox.Name.Equals(StringResolver.ResolveString(-1736891665)) 
                                    == false) 
                                && (this.GetItemModels().ComboBoxSelectedIndex > 1))) {
                        this.GetItemModels().ComboBoxSelectedIndex += 4;
                    }
                    // Manual mode changes no values; it only lifts the read-only lock on the
                    // column or on the file names.
                    if ((this.GetItemModels().ComboBoxSelectedIndex == 0)) {
                        if ((columnIndex != -1)) {
                            foreach (FileMetadataPage.ItemModels.BoxFileEntry propertyEntry in this.GetItemModels().List) {
                                propertyEntry.Properties[columnIndex].IsReadOnly = false;
                            }
                        }
                        else {
                            foreach (FileMetadataPage.ItemModels.BoxFileEntry fileEntry in this.GetItemModels().List) {
                                fileEntry.IsReadOnly = false;
                            }
                        }
                    }
                    else {
                        // Restoring Box values may overwrite edits, so it is confirmed when
                        // hasPendingChanges is set. Cancel reverts the combo to the removed item,
                        // or to 0 if that item is not found.
                        if ((this.GetItemModels().ComboBoxSelectedIndex == 1)) {
                            if (this.hasPendingChanges) {
                                string propertyName = ((columnIndex == -1) ? StringResolver.ResolveString(-1736876533) : this.GetItemModels().fileProperties[columnIndex].PropertyName);
                                if ((System.Windows.MessageBox.Show((StringResolver.ResolveString(-1736876517) + (propertyName + StringResolver.ResolveString(-1736876438))), StringResolver.ResolveString(-1736876472), System.Windows.MessageBoxButton.OKCancel) != System.Windows.MessageBoxResult.OK)) {
                                    this.suppressSelectionChange = true;
                                    int previousIndex = comboBox.Items.IndexOf(args.RemovedItems[0].ToString());
                                    comboBox.SelectedIndex = ((previousIndex != -1) 
                                                ? previousIndex
                                                : 0);
                                    return;
                                }
                            }
                            // Dates copy BoxDate directly; other types go through
                            // ApplyParameterValue unlocked, with a null Box value treated as
                            // empty. File name rows take BoxFileName or an empty string.
                            if ((columnIndex != -1)) {
                                foreach (FileMetadataPage.ItemModels.BoxFileEntry entry in this.GetItemModels().List) {
                                    if ((valueType == 1)) {
                                        entry.Properties[columnIndex].Date = entry.Properties[columnIndex].BoxDate;
                                        entry.Properties[columnIndex].IsReadOnly = false;
                                    }
                                    else {
                                        if ((entry.Properties[columnIndex].BoxDisplayValue == null)) {
                                            this.ApplyParameterValue(entry, columnIndex, valueType, string.Empty, regex, false);
                                        }
                                        else {
                                            this.ApplyParameterValue(entry, columnIndex, valueType, entry.Properties[columnIndex].BoxDisplayValue, regex, false);
                                        }
                                    }
                                }
                            }
                            else {
                                foreach (FileMetadataPage.ItemModels.BoxFileEntry fileEntry in this.GetItemModels().List) {
                                    if ((fileEntry.BoxFileName != null)) {
                                        fileEntry.FileName = fileEntry.BoxFileName;
                                    }
                                    else {
                                        fileEntry.FileName = string.Empty;
                                    }
                                }
                            }
                        }
                        else {
                            if ((this.GetItemModels().ComboBoxSelectedIndex <= 5)) {
                                // Committed and pending change records are searched together, and
                                // the first record that context.Matches accepts for the row is
                                // used.
                                System.Collections.Generic.IEnumerable<ModelUploadJob.ChangeRecord> records = System.Linq.Enumerable.Concat<ModelUploadJob.ChangeRecord>(this.GetJob().Changes, this.GetJob().PendingChanges);
                                foreach (FileMetadataPage.ItemModels.BoxFileEntry entry in this.GetItemModels().List) {
                                    FileMetadataPage.ElementRowContext context = new FileMetadataPage.ElementRowContext();
                                    context.ItemRef = entry;
                                    // The row is cleared and locked first, so a row with no usable
                                    // value stays empty and read-only.
                                    this.ClearRowValue(context.ItemRef, columnIndex, valueType);
                                    string hash = string.Empty;
                                    string comment = string.Empty;
                                    ModelUploadJob.ChangeRecord record = System.Linq.Enumerable.FirstOrDefault<ModelUploadJob.ChangeRecord>(records, new System.Func<ModelUploadJob.ChangeRecord, bool>(context.Matches));
                                    if ((record != null)) {
                                        if ((string.IsNullOrEmpty(record.Hash) == false)) {
                                            hash = record.Hash;
                                        }
                                        comment = record.Comment;
                                    }
                                    // For a model file the row's Title replaces any record
                                    // comment, while a hash from a matching record is kept.
                                    if (context.ItemRef.ModelFile) {
                                        comment = context.ItemRef.Title;
                                    }
                                    // The mode is the index minus 2, so indexes 2 to 5 give modes
                                    // 0 to 3 in ComposeValue.
                                    string value = FileMetadataPage.ComposeValue(comment, hash, (this.GetItemModels().ComboBoxSelectedIndex - 2));
                                    if ((string.IsNullOrEmpty(value) == false)) {
                                        this.ApplyParameterValue(context.ItemRef, columnIndex, valueType, value, regex, true);
                                    }
                                }
                            }
                            else {
                                // Indexes above 5 take their value from a Revit parameter whose
                                // name is the ComboBoxItems entry at the current index.
                                System.Collections.Generic.IEnumerable<ModelUploadJob.ChangeRecord> allRecords = System.Linq.Enumerable.Concat<ModelUploadJob.ChangeRecord>(this.GetJob().Changes, this.GetJob().PendingChanges);
                                foreach (FileMetadataPage.ItemModels.BoxFileEntry entry in this.GetItemModels().List) {
                                    FileMetadataPage.InfoRowContext context = new FileMetadataPage.InfoRowContext();
                                    context.ItemRef = entry;
                                    this.ClearRowValue(context.ItemRef, columnIndex, valueType);
                                    // Non-model rows look up the related change record, resolve
                                    // its RecordId to an element, and read the parameter only when
                                    // that element is a View that has it. Model file rows read the
                                    // same parameter from the document's project information.
                                    if ((context.ItemRef.ModelFile == false)) {
                                        ModelUploadJob.ChangeRecord record = System.Linq.Enumerable.FirstOrDefault<ModelUploadJob.ChangeRecord>(allRecords, new System.Func<ModelUploadJob.ChangeRecord, bool>(context.MatchesRelated));
                                        if ((record != null)) {
                                            Autodesk.Revit.DB.View view = (this.GetItemModels().Options.GetDocument().GetElement(ElementIdConverter.ToElementId(record.RecordId)) as Autodesk.Revit.DB.View);
                                            if (((view != null) 
                                                        && view.ParametersMap.Contains(this.GetItemModels().ComboBoxItems[this.GetItemModels().ComboBoxSelectedIndex]))) {
                                                string parameterValue = RevitHelper.GetParameterText(view.ParametersMap[this.GetItemModels().ComboBoxItems[this.GetItemModels().ComboBoxSelectedIndex].ToString()], this.GetItemModels().Options.GetDocument());
                                                if (((parameterValue != null) 
                                                            && (parameterValue != string.Empty))) {
                                                    this.ApplyParameterValue(context.ItemRef, columnIndex, valueType, parameterValue, regex, true);
                                                }
                                            }
                                        }
                                    }
                                    else {
                                        Autodesk.Revit.DB.ParameterMap projectParameters = this.GetItemModels().Options.GetDocument().ProjectInformation.ParametersMap;
                                        if (projectParameters.Contains(this.GetItemModels().ComboBoxItems[this.GetItemModels().ComboBoxSelectedIndex])) {
                                            string projectValue = projectParameters[this.GetItemModels().ComboBoxItems[this.GetItemModels().ComboBoxSelectedIndex]].AsString();
                                            if (((projectValue != null) 
                                                        && (projectValue != string.Empty))) {
                                                this.ApplyParameterValue(context.ItemRef, columnIndex, valueType, projectValue, regex, true);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Dropdown columns filled from a source can end up with null values, because
                    // ApplyParameterValue rejects text not in DropdownValues. The first row with a
                    // null value supplies the property name for the warning.
                    if (((valueType == 2) 
                                && (this.GetItemModels().ComboBoxSelectedIndex > 1))) {
                        bool hasMissingValue = false;
                        string missingPropertyName = string.Empty;
                        foreach (FileMetadataPage.ItemModels.BoxFileEntry entry in this.GetItemModels().List) {
                            if ((entry.Properties[columnIndex].DisplayValue == null)) {
                                hasMissingValue = true;
                                missingPropertyName = entry.Properties[columnIndex].BoxProperty.PropertyName;
                                break;
                            }
                        }
                        if ((hasMissingValue == true)) {
                            string selectedText = ((comboBox.SelectedItem == null) 
                                        ? StringResolver.ResolveString(-1736876456)
                                        : comboBox.SelectedItem.ToString());
                            // With hasPendingChanges set, the user is asked at once. Cancel puts
                            // back the snapshot and reverts the combo. OK switches the combo to
                            // index 0 and keeps whatever values were filled.
                            if (this.hasPendingChanges) {
                                if ((System.Windows.MessageBox.Show(((StringResolver.ResolveString(-1736861782) 
                                                    + (selectedText + StringResolver.ResolveString(-1736876626))) 
                                                    + (missingPropertyName + StringResolver.ResolveString(-1736876664))), StringResolver.ResolveString(-1736876343), System.Windows.MessageBoxButton.OKCancel) != System.Windows.MessageBoxResult.OK)) {
                                    int valueIndex = 0;
                                    foreach (FileMetadataPage.ItemModels.BoxFileEntry entry in this.GetItemModels().List) {
                                        entry.Properties[columnIndex].DisplayValue = previousValues[valueIndex];
                                        valueIndex++;
                                    }
                                    this.suppressSelectionChange = true;
                                    int previousIndex = comboBox.Items.IndexOf(args.RemovedItems[0].ToString());
                                    comboBox.SelectedIndex = ((previousIndex != -1) 
                                                ? previousIndex
                                                : 0);
                                    return;
                                }
                                comboBox.SelectedIndex = 0;
                                return;
                            }
                            // Otherwise the warning is deferred: the combo goes to index 0, is
                            // queued for a possible reset, and the message text is appended for
                            // OnApplyClicked to show.
                            comboBox.SelectedIndex = 0;
                            this.comboBoxesToReset.Add(comboBox);
                            this.pendingWarning = (((this.pendingWarning + StringResolver.ResolveString(-1736861782)) 
                                            + (selectedText + StringResolver.ResolveString(-1736876626))) 
                                            + (missingPropertyName + StringResolver.ResolveString(-1736876764)));
                            return;
                        }
                    }
                    else {
                        // After Box values have been restored, the combo is set back to its first
                        // item, which raises this handler again.
                        if ((this.GetItemModels().ComboBoxSelectedIndex == 1)) {
                            comboBox.SelectedIndex = 0;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Blanks one row's target and locks it: a property column loses its display value (and its
        /// date for type 1), and column -1 clears the file name.
        /// </summary>
        private void ClearRowValue(FileMetadataPage.ItemModels.BoxFileEntry entry, int columnIndex, int valueType) {
            if ((columnIndex != -1)) {
                entry.Properties[columnIndex].DisplayValue = null;
                entry.Properties[columnIndex].IsReadOnly = true;
                if ((valueType == 1)) {
                    entry.Properties[columnIndex].Date = new System.Nullable<System.DateTime>();
                }
            }
            else {
                entry.FileName = string.Empty;
                entry.IsReadOnly = true;
            }
        }
        
        /// <summary>
        /// Writes a value into one row, and only unlocks it when isReadOnly is false. For the file
        /// name column, the regex replaces matching text and a resolved suffix is appended, with a
        /// different suffix for model files than for other rows.
        /// </summary>
        private void ApplyParameterValue(FileMetadataPage.ItemModels.BoxFileEntry entry, int columnIndex, int valueType, string value, System.Text.RegularExpressions.Regex regex, bool isReadOnly) {
            if ((entry.ModelFile 
                        && (columnIndex == -1))) {
                value = regex.Replace(value, StringResolver.ResolveString(-1736874836));
                entry.FileName = (value + StringResolver.ResolveString(-1736849996));
                entry.IsReadOnly = isReadOnly;
                return;
            }
            if ((columnIndex == -1)) {
                value = regex.Replace(value, StringResolver.ResolveString(-1736874836));
                entry.FileName = (value + StringResolver.ResolveString(-1736848579));
                entry.IsReadOnly = isReadOnly;
                return;
            }
            if ((valueType == 0)) {
                entry.Properties[columnIndex].DisplayValue = value;
                entry.Properties[columnIndex].IsReadOnly = isReadOnly;
                return;
            }
            // The date must match the resolved format exactly under the current culture. If
            // parsing fails, the row keeps the empty, locked state that ClearRowValue left.
            if ((valueType == 1)) {
                System.DateTime date;
                if (System.DateTime.TryParseExact(value, StringResolver.ResolveString(-1736876771), System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out date)) {
                    entry.Properties[columnIndex].Date = date;
                    entry.Properties[columnIndex].IsReadOnly = isReadOnly;
                    return;
                }
            }
            else {
                // Dropdown values are written only when present in DropdownValues; a rejected
                // value leaves DisplayValue null, and the missing-value check in the selection
                // handler looks for that null.
                if (((valueType == 2) 
                            && entry.Properties[columnIndex].DropdownValues.Contains(value))) {
                    entry.Properties[columnIndex].DisplayValue = value;
                    entry.Properties[columnIndex].IsReadOnly = isReadOnly;
                }
            }
        }
        
        /// <summary>
        /// Without a hash the comment is returned for any mode. Modes 2 and 3 join the two parts
        /// with the same resolved separator. For example, hash "h1", comment "A" and mode 2 give
        /// "h1" + separator + "A". Any mode outside 0 to 3 yields the comment.
        /// </summary>
        private static string ComposeValue(string comment, string hash, int mode) {
            if (string.IsNullOrEmpty(hash)) {
                return comment;
            }
            switch (mode) {
                case 0:
                    return comment;
                case 1:
                    return hash;
                case 2:
                    return (hash + (StringResolver.ResolveString(-1736838133) + comment));
                case 3:
                    return (comment + (StringResolver.ResolveString(-1736838133) + hash));
            }
            return comment;
        }
        
        /// <summary>
        /// Dispatcher.Invoke runs RefreshGrid synchronously on the control's UI thread.
        /// </summary>
        private void OnLoaded(object sender, System.EventArgs args) {
            this.Dispatcher.Invoke(new System.Action(this.RefreshGrid));
        }
        
        /// <summary>
        /// Removes only the columns that BuildColumns recorded, leaving the grid's other columns in
        /// place. Setting the list to null lets the next build start a new list.
        /// </summary>
        private void RemoveAddedColumns() {
            if ((this.addedColumns != null)) {
                foreach (System.Windows.Controls.DataGridColumn column in this.addedColumns) {
                    this.dataGrid.Columns.Remove(column);
                }
                this.addedColumns = null;
            }
        }
        
        /// <summary>
        /// Does nothing when the model has no column list. Columns are appended in a fixed order:
        /// an optional version column, a text column, an optional status column, then one column
        /// per BoxCADColumn. Each is recorded in addedColumns so that RemoveAddedColumns can take
        /// them out again.
        /// </summary>
        private void BuildColumns() {
            if ((this.GetItemModels().columns != null)) {
                if ((this.addedColumns == null)) {
                    this.addedColumns = new System.Collections.Generic.List<System.Windows.Controls.DataGridColumn>();
                }
                // The shared cell style is looked up by resolved key and passed to each text
                // column.
                System.Windows.Style cellStyle = (this.dataGrid.FindResource(StringResolver.ResolveString(-1736876692)) as System.Windows.Style);
                if (this.GetItemModels().hasVersionedFiles) {
                    System.Windows.Controls.DataGridColumn versionColumn = FileMetadataPage.ColumnFactory.CreateTextColumn(StringResolver.ResolveString(-1736859470), 50, StringResolver.ResolveString(-1736859470), cellStyle);
                    this.dataGrid.Columns.Add(versionColumn);
                    this.addedColumns.Add(versionColumn);
                }
                System.Windows.Controls.DataGridColumn textColumn = FileMetadataPage.ColumnFactory.CreateTextColumn(StringResolver.ResolveString(-1736859457), 50, StringResolver.ResolveString(-1736879331), cellStyle);
                this.dataGrid.Columns.Add(textColumn);
                this.addedColumns.Add(textColumn);
                if (this.GetItemModels().showStatusColumn) {
                    System.Windows.Controls.DataGridColumn statusColumn = FileMetadataPage.ColumnFactory.CreateStatusColumn();
                    this.dataGrid.Columns.Add(statusColumn);
                    this.addedColumns.Add(statusColumn);
                }
                // CreateColumn can return null for a BoxCADColumn; such a column is skipped and
                // not recorded.
                foreach (Calbedex.Plugins.Core.RPC.BoxCADColumn column in this.GetItemModels().columns) {
                    System.Windows.Controls.DataGridColumn gridColumn = this.CreateColumn(column);
                    if ((gridColumn == null)) {
                        continue;
                    }
                    this.dataGrid.Columns.Add(gridColumn);
                    this.addedColumns.Add(gridColumn);
                }
            }
        }
    }
}
