/*
 * Validates a set of chosen files, loads a parameter mapping from XML text, and drives the
 * per-column mapping combo boxes that decide where each column's values come from. Combo boxes
 * register themselves in mappingComboBoxes as they load, and RestoreMappingSelections later sets
 * each one from AvailableParameters once the grid has rows. OnMappingSelectionChanged reads a
 * combo box's Tag as "column_type" and rewrites that column for every row in GetModel().List. The
 * suppressSelectionChange flag lets the handler ignore the selection change it causes when it
 * reverts a combo box. isDirty decides whether missing-value warnings are asked at once or
 * collected in pendingWarningText and pendingComboBoxes until RestoreMappingSelections shows them.
 */
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core.RPC;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace App.FolderPicker
{
    public sealed partial class ColumnSelectorPanel : UserControl, IFileListControl
    {
        /// <summary>
        /// Runs its checks in order and stops at the first one that fails, showing a message and
        /// returning false; it returns true only when all pass. With an empty list every Any is
        /// false, so only the package check can fail.
        /// </summary>
        private bool ValidateSelectedFiles(List<BoxCADFile> selectedFiles)
        {
            if (selectedFiles.Any((BoxCADFile dwgOrRvtFile) => !dwgOrRvtFile.FolderID.HasValue))
            {
                MessageBox.Show(StringDecoder.Decode(-1556166098));
                return false;
            }
            if (selectedFiles.Any((BoxCADFile dwgOrRvtFile) => !dwgOrRvtFile.FolderID.HasValue))
            {
                string[] array = (from dwgOrRvtFile in selectedFiles
                                  where !dwgOrRvtFile.FolderID.HasValue
                                  select dwgOrRvtFile.Name).ToArray();
                MessageBox.Show(StringDecoder.Decode(-1556166065) + string.Join(StringDecoder.Decode(-1556189413), array) + StringDecoder.Decode(-1556166027), StringDecoder.Decode(-1556165966));
                return false;
            }
            // A package must be chosen only when the model says packages are required.
            if (GetModel().PackagesRequired && GetModel().SelectedPackage == null)
            {
                MessageBox.Show(StringDecoder.Decode(-1556165937));
                return false;
            }
            if (selectedFiles.Any((BoxCADFile dwgOrRvtFile) => !dwgOrRvtFile.FolderID.HasValue))
            {
                MessageBox.Show(StringDecoder.Decode(-1556165909));
                return false;
            }
            if (selectedFiles.Any(HasDisallowedModelExtension))
            {
                // With exactly one allowed extension the message names it through Single();
                // otherwise every allowed extension is joined into one list, for example two
                // extensions give "a, b" using the shared separator string.
                if (GetModel().Options.Settings.AllowedModelExtension.Count() == 1)
                {
                    MessageBox.Show(StringDecoder.Decode(-1556167368) + GetModel().Options.Settings.AllowedModelExtension.Single());
                }
                else
                {
                    MessageBox.Show(StringDecoder.Decode(-1556167352) + string.Join(StringDecoder.Decode(-1556189413), GetModel().Options.Settings.AllowedModelExtension));
                }
                return false;
            }
            if (selectedFiles.Any(HasDisallowedDrawingExtension))
            {
                if (GetModel().Options.Settings.AllowedDrawingExtension.Count() == 1)
                {
                    MessageBox.Show(StringDecoder.Decode(-1556167279) + GetModel().Options.Settings.AllowedDrawingExtension.Single());
                }
                else
                {
                    MessageBox.Show(StringDecoder.Decode(-1556167262) + string.Join(StringDecoder.Decode(-1556189413), GetModel().Options.Settings.AllowedDrawingExtension));
                }
                return false;
            }
            if (selectedFiles.Any((BoxCADFile wrongExtensionFile) => GetModel().Options.Settings.AllowedDrawingExtension.Contains(wrongExtensionFile.Name) || GetModel().Options.Settings.AllowedModelExtension.Contains(wrongExtensionFile.Name)))
            {
                MessageBox.Show(StringDecoder.Decode(-1556166098));
                return false;
            }
            return true;
        }

        /// <summary>
        /// The argument is parsed as XML text with XDocument.Parse, not opened as a file.
        /// Everything before the first occurrence of the marker string is dropped. A null argument
        /// or a missing marker leaves AvailableParameters as it was, and any exception is
        /// swallowed.
        /// </summary>
        private void LoadMappingXml(string path)
        {
            if (path == null)
            {
                return;
            }
            int num = path.IndexOf(StringDecoder.Decode(-1556184095));
            if (num >= 0)
            {
                try
                {
                    path = path.Substring(num);
                    XDocument document = XDocument.Parse(path);
                    // The clear comes after a successful parse, so malformed text keeps the
                    // previous entries. An error inside the loop, such as a missing attribute,
                    // keeps only the entries added before it.
                    GetMappingData().AvailableParameters.Clear();
                    foreach (XElement xElement in document.Root.Elements(StringDecoder.Decode(-1556177589)))
                    {
                        // When a key appears more than once, the first element's value is kept.
                        if (!GetMappingData().AvailableParameters.ContainsKey(xElement.Attribute(StringDecoder.Decode(-1556208420)).Value))
                        {
                            GetMappingData().AvailableParameters.Add(xElement.Attribute(StringDecoder.Decode(-1556208420)).Value, xElement.Attribute(StringDecoder.Decode(-1556177546)).Value);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// SelectionChanged is a routed event, so it also bubbles up from combo boxes inside grid
        /// cells. The check keeps only changes raised by the grid itself.
        /// </summary>
        private void OnFileSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource == sender)
            {
                IList selectedItems = FileGrid.SelectedItems;
                // Files is rebuilt from the grid's current selection. Any item that is not a
                // ColumnItem is added as null by the as cast.
                Files.Clear();
                foreach (object current in selectedItems)
                {
                    Files.Add(current as ColumnPickerModel.ColumnItem);
                }
            }
        }

        /// <summary>
        /// Does nothing while the grid has no items. Each registered combo box whose name is not a
        /// key in AvailableParameters gets index 2 if it has the default name and index 0
        /// otherwise. A combo box with a stored value selects the matching item, or index 0 when
        /// the value is not among its items.
        /// </summary>
        private void RestoreMappingSelections(object sender, RoutedEventArgs e)
        {
            if ((sender as DataGrid).Items.Count > 0)
            {
                foreach (ComboBox comboBox in mappingComboBoxes)
                {
                    if (!GetMappingData().AvailableParameters.ContainsKey(comboBox.Name))
                    {
                        if (comboBox.Name.Equals(StringDecoder.Decode(-1556170681)))
                        {
                            // This is the same name that OnMappingComboBoxLoaded uses to pick
                            // DefaultComboBox.
                            comboBox.SelectedIndex = 2;
                        }
                        else
                        {
                            comboBox.SelectedIndex = 0;
                        }
                        continue;
                    }
                    int num = comboBox.Items.IndexOf(GetMappingData().AvailableParameters[comboBox.Name]);
                    comboBox.SelectedIndex = ((num != -1) ? num : 0);
                }
                // Warnings collected while isDirty was false are shown here as one OK/Cancel
                // prompt. On Cancel, each combo box that was deferred is set to index 1, which
                // raises OnMappingSelectionChanged for it.
                if (!string.IsNullOrEmpty(pendingWarningText) && MessageBox.Show(pendingWarningText + StringDecoder.Decode(-1556167188), StringDecoder.Decode(-1556167613), MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                {
                    foreach (ComboBox comboBox3 in pendingComboBoxes)
                    {
                        comboBox3.SelectedIndex = 1;
                    }
                }
                // The queue is emptied and isDirty is set whatever the user chose, so later
                // missing-value warnings are asked immediately instead of being queued.
                pendingWarningText = string.Empty;
                pendingComboBoxes.Clear();
                isDirty = true;
            }
        }

        /// <summary>
        /// Index -1 leaves no item selected. The resulting SelectionChanged has no added items, so
        /// OnMappingSelectionChanged skips its main work.
        /// </summary>
        private void ClearMappingSelections()
        {
            foreach (ComboBox comboBox in mappingComboBoxes)
            {
                comboBox.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Loaded can fire more than once for the same control, so combo boxes are registered only
        /// once, matched by Uid.
        /// </summary>
        private void OnMappingComboBoxLoaded(object sender, RoutedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (mappingComboBoxes.FirstOrDefault((ComboBox cmb) => cmb.Uid.Equals(comboBox.Uid)) == null)
            {
                mappingComboBoxes.Add(comboBox);
            }
            // If several loaded combo boxes share the default name, the last one to load becomes
            // DefaultComboBox.
            if (comboBox.Name.Equals(StringDecoder.Decode(-1556170681)))
            {
                DefaultComboBox = comboBox;
            }
        }

        /// <summary>
        /// suppressSelectionChange is a one-shot flag that is set just before this handler reverts
        /// a combo box. The next call consumes it and returns early unless the model's
        /// ComboBoxSelectedIndex is 0.
        /// </summary>
        private void OnMappingSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suppressSelectionChange)
            {
                suppressSelectionChange = false;
                if (GetModel().ComboBoxSelectedIndex != 0)
                {
                    return;
                }
            }
            ComboBox cmb = (ComboBox)sender;
            // The main work runs only when Next is enabled, an item was actually added, and the
            // model's index is not negative.
            if (GetModel().NextEnabled && e.AddedItems.Count > 0 && GetModel().ComboBoxSelectedIndex >= 0)
            {
                // The Tag is read as "index_type", for example "3_2" gives column 3 and type 2. An
                // index of -1 targets the file name instead of a property, type 1 is handled as a
                // date, and type 2 gets a snapshot for undo. A non-numeric part makes
                // Convert.ToInt32 throw.
                string[] source = cmb.Tag.ToString().Split('_');
                int index = Convert.ToInt32(source.First());
                int num = Convert.ToInt32(source[1]);
                Regex regex = new Regex(StringDecoder.Decode(-1556167533));
                List<string> list = new List<string>();
                // The type-2 snapshot keeps every row's value in list order so that a cancel at
                // the later prompt can put them back by position.
                if (num == 2)
                {
                    foreach (ColumnPickerModel.ColumnItem fileItem in GetModel().List)
                    {
                        list.Add(fileItem.Properties[index].DisplayValue);
                    }
                }
                // For any combo box except the default one, indices above 1 are shifted by 4 on
                // the model itself. For example, 2 becomes 6, so these combo boxes skip the
                // composing branch and go to the Revit parameter branch.
                if (!cmb.Name.Equals(StringDecoder.Decode(-1556170681)) && GetModel().ComboBoxSelectedIndex > 1)
                {
                    GetModel().ComboBoxSelectedIndex += 4;
                }
                // Index 0 only makes the column, or the whole row for the file name, editable
                // again and leaves current values untouched.
                if (GetModel().ComboBoxSelectedIndex == 0)
                {
                    if (index != -1)
                    {
                        foreach (ColumnPickerModel.ColumnItem fileItem in GetModel().List)
                        {
                            fileItem.Properties[index].IsReadOnly = false;
                        }
                    }
                    else
                    {
                        foreach (ColumnPickerModel.ColumnItem fileItem in GetModel().List)
                        {
                            fileItem.IsReadOnly = false;
                        }
                    }
                }
                else if (GetModel().ComboBoxSelectedIndex == 1)
                {
                    // Index 1 restores the values that came from Box. After
                    // RestoreMappingSelections has run, the user must confirm first. On Cancel the
                    // previous item is found by its text, with index 0 used when it is absent, and
                    // selected again.
                    if (isDirty)
                    {
                        string propertyName = ((index == -1) ? StringDecoder.Decode(-1556167551) : GetModel().Properties[index].PropertyName);
                        if (MessageBox.Show(StringDecoder.Decode(-1556167503) + propertyName + StringDecoder.Decode(-1556167520), StringDecoder.Decode(-1556167486), MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                        {
                            // Changing SelectedIndex re-enters this handler synchronously, and the
                            // flag tells that call to stand down.
                            suppressSelectionChange = true;
                            int index2 = cmb.Items.IndexOf(e.RemovedItems[0].ToString());
                            cmb.SelectedIndex = ((index2 != -1) ? index2 : 0);
                            return;
                        }
                    }
                    if (index != -1)
                    {
                        foreach (ColumnPickerModel.ColumnItem fileItem in GetModel().List)
                        {
                            // Date columns copy BoxDate back and unlock. Other columns go through
                            // ApplyPropertyValue with the Box value, or an empty string when there
                            // is none, and a false final argument.
                            if (num == 1)
                            {
                                fileItem.Properties[index].Date = fileItem.Properties[index].BoxDate;
                                fileItem.Properties[index].IsReadOnly = false;
                            }
                            else if (fileItem.Properties[index].BoxDisplayValue == null)
                            {
                                ApplyPropertyValue(fileItem, index, num, string.Empty, regex, false);
                            }
                            else
                            {
                                ApplyPropertyValue(fileItem, index, num, fileItem.Properties[index].BoxDisplayValue, regex, false);
                            }
                        }
                    }
                    else
                    {
                        // For the file name, each row gets BoxFileName back, or an empty string
                        // when it is null.
                        foreach (ColumnPickerModel.ColumnItem fileItem in GetModel().List)
                        {
                            if (fileItem.BoxFileName != null)
                            {
                                fileItem.FileName = fileItem.BoxFileName;
                            }
                            else
                            {
                                fileItem.FileName = string.Empty;
                            }
                        }
                    }
                }
                else if (GetModel().ComboBoxSelectedIndex <= 5)
                {
                    // Indices 2 to 5 are reached only by the default combo box, because the others
                    // were shifted past 5. Each row is cleared first, so a row whose composed text
                    // is empty stays cleared and locked.
                    var enumerable = GetMappingData().InstanceParameters.Concat(GetMappingData().TypeParameters);
                    foreach (ColumnPickerModel.ColumnItem dalSelectedFile in GetModel().List)
                    {
                        ClearFileProperty(dalSelectedFile, index, num);
                        string text = string.Empty;
                        string text2 = string.Empty;
                        // The whole Tag string, for example "3_2", is matched against
                        // ParameterName for every row.
                        var parameterData = enumerable.FirstOrDefault(paramData => paramData.ParameterName == (string)cmb.Tag);
                        if (parameterData != null)
                        {
                            if (!string.IsNullOrEmpty(parameterData.UnitType))
                            {
                                text = parameterData.UnitType;
                            }
                            text2 = parameterData.ParameterType;
                        }
                        // For model files the row's Title replaces the parameter type. ComposeText
                        // then gets an offset of 0 to 3, so index 4, for example, gives 2.
                        if (dalSelectedFile.IsModelFile)
                        {
                            text2 = dalSelectedFile.Title;
                        }
                        // ComposeText receives the type text, the unit text, and that offset. A
                        // null or empty result leaves the row cleared.
                        string text3 = ComposeText(text2, text, GetModel().ComboBoxSelectedIndex - 2);
                        if (!string.IsNullOrEmpty(text3))
                        {
                            ApplyPropertyValue(dalSelectedFile, index, num, text3, regex, true);
                        }
                    }
                }
                else
                {
                    // For indices above 5, the parameter named by ComboBoxItems at the shifted
                    // index is read from Revit. Model files read it from ProjectInformation. Other
                    // files read it from the View found through the matching entry's
                    // ElementIdValue. A null or empty value leaves the row cleared.
                    var enumerable2 = GetMappingData().InstanceParameters.Concat(GetMappingData().TypeParameters);
                    foreach (ColumnPickerModel.ColumnItem dalSelectedFile in GetModel().List)
                    {
                        ClearFileProperty(dalSelectedFile, index, num);
                        if (!dalSelectedFile.IsModelFile)
                        {
                            var projectProperty = enumerable2.FirstOrDefault(prData => prData.ParameterName == (string)cmb.Tag);
                            // With no matching entry, the row stays cleared and locked.
                            if (projectProperty == null)
                            {
                                continue;
                            }
                            Autodesk.Revit.DB.View view = GetModel().Options.GetDocument().GetElement(RevitIdConverter.ToElementId(projectProperty.ElementIdValue)) as Autodesk.Revit.DB.View;
                            // The element must be a View and must carry the parameter, or the row
                            // stays cleared.
                            if (view != null && view.ParametersMap.Contains(GetModel().ComboBoxItems[GetModel().ComboBoxSelectedIndex]))
                            {
                                string text4 = ParameterValueReader.GetValueAsString(view.ParametersMap[GetModel().ComboBoxItems[GetModel().ComboBoxSelectedIndex].ToString()], GetModel().Options.GetDocument());
                                if (text4 != null && text4 != string.Empty)
                                {
                                    ApplyPropertyValue(dalSelectedFile, index, num, text4, regex, true);
                                }
                            }
                            continue;
                        }
                        ParameterMap parametersMap = GetModel().Options.GetDocument().ProjectInformation.ParametersMap;
                        if (parametersMap.Contains(GetModel().ComboBoxItems[GetModel().ComboBoxSelectedIndex]))
                        {
                            string text5 = parametersMap[GetModel().ComboBoxItems[GetModel().ComboBoxSelectedIndex]].AsString();
                            if (text5 != null && text5 != string.Empty)
                            {
                                ApplyPropertyValue(dalSelectedFile, index, num, text5, regex, true);
                            }
                        }
                    }
                }
                // After a type-2 column is filled from the combo box, the first row still holding
                // a null value triggers a warning that names the selection and that row's
                // property.
                if (num == 2 && GetModel().ComboBoxSelectedIndex > 1)
                {
                    bool flag = false;
                    string text6 = string.Empty;
                    foreach (ColumnPickerModel.ColumnItem fileItem in GetModel().List)
                    {
                        if (fileItem.Properties[index].DisplayValue == null)
                        {
                            flag = true;
                            text6 = fileItem.Properties[index].Property.PropertyName;
                            break;
                        }
                    }
                    if (flag)
                    {
                        string text7 = ((cmb.SelectedItem != null) ? cmb.SelectedItem.ToString() : StringDecoder.Decode(-1556167438));
                        // Once isDirty is set, the user is asked right away. Cancel puts the
                        // snapshot back by position and reverts the combo box. OK sets index 0,
                        // which re-enters this handler.
                        if (isDirty)
                        {
                            if (MessageBox.Show(StringDecoder.Decode(-1556204969) + text7 + StringDecoder.Decode(-1556167452) + text6 + StringDecoder.Decode(-1556166910), StringDecoder.Decode(-1556167613), MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                            {
                                int num4 = 0;
                                foreach (ColumnPickerModel.ColumnItem fileItem in GetModel().List)
                                {
                                    // This assumes GetModel().List still has the same rows in the
                                    // same order as when the snapshot was taken.
                                    fileItem.Properties[index].DisplayValue = list[num4];
                                    num4++;
                                }
                                suppressSelectionChange = true;
                                int index3 = cmb.Items.IndexOf(e.RemovedItems[0].ToString());
                                cmb.SelectedIndex = ((index3 != -1) ? index3 : 0);
                                return;
                            }
                            cmb.SelectedIndex = 0;
                            return;
                        }
                        // Before RestoreMappingSelections has run, the combo box falls back to
                        // index 0. It is queued, and its warning is appended so that the single
                        // later prompt covers all of them.
                        cmb.SelectedIndex = 0;
                        pendingComboBoxes.Add(cmb);
                        pendingWarningText = pendingWarningText + StringDecoder.Decode(-1556204969) + text7 + StringDecoder.Decode(-1556167452) + text6 + StringDecoder.Decode(-1556166754);
                        return;
                    }
                }
                else if (GetModel().ComboBoxSelectedIndex == 1)
                {
                    // After restoring Box values, the combo box is set back to index 0, which
                    // raises another selection change for it.
                    cmb.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Empties the target and locks it. Index -1 clears the file name and locks the row;
        /// otherwise the property's value is cleared and locked, and a type-1 property also loses
        /// its Date.
        /// </summary>
        private void ClearFileProperty(ColumnPickerModel.ColumnItem dalSelectedFile, int propParamIndex, int selectedPropertyType)
        {
            if (propParamIndex == -1)
            {
                dalSelectedFile.FileName = string.Empty;
                dalSelectedFile.IsReadOnly = true;
                return;
            }
            dalSelectedFile.Properties[propParamIndex].DisplayValue = null;
            dalSelectedFile.Properties[propParamIndex].IsReadOnly = true;
            if (selectedPropertyType == 1)
            {
                dalSelectedFile.Properties[propParamIndex].Date = null;
            }
        }
    }
}
