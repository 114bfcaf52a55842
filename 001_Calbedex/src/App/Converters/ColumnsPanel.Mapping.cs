using Autodesk.Revit.DB;
using Calbedex.Plugins.Core;
using Calbedex.Plugins.Core.RPC;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;


namespace App.Converters
{
    public sealed partial class ColumnsPanel : UserControl, IColumnPanel
    {

        private void ApplySavedMappings(object sender, RoutedEventArgs e)
        {
            if (((DataGrid)sender).Items.Count > 0)
            {
                ComboBox box = null;
                int indexOfposibleMatch = -1;
                foreach (ComboBox cb in comboBoxes)
                {
                    if (GetOptions().namingMappings.ContainsKey(cb.Name))
                    {
                        box = cb;

                        int indexOfMapping = cb.Items.IndexOf(GetOptions().namingMappings[cb.Name]);
                        indexOfposibleMatch = indexOfMapping;

                        box.SelectedIndex = indexOfposibleMatch == -1 ? 0 : indexOfposibleMatch;
                    }
                    else if (cb.Name.Equals("masterGroup"))
                    {
                        cb.SelectedIndex = 2;
                    }
                    else
                    {
                        cb.SelectedIndex = 0;
                    }
                }

                if (!String.IsNullOrEmpty(pendingMessage) && !(MessageBox.Show(pendingMessage + LanguageResource.SelectionChangedMessage, LanguageResource.SelectionChangedTitle, MessageBoxButton.OKCancel) == MessageBoxResult.OK))
                {
                    foreach (ComboBox cb in pendingComboBoxes)
                    {
                        cb.SelectedIndex = 1; ;
                    }
                }

                pendingMessage = String.Empty;
                pendingComboBoxes.Clear();
                confirmChanges = true;
            }
        }

        private void ClearSelections(){

            foreach(ComboBox box in comboBoxes){
                box.SelectedIndex = -1;
            }

        }


		private void RegisterComboBox(object sender, RoutedEventArgs e)
        {
            ComboBoxContext context = new ComboBoxContext();
            context.Combo = sender as ComboBox;

            if (comboBoxes.FirstOrDefault(context.ContainsSame) == null)
                comboBoxes.Add(context.Combo);

            if (context.Combo.Name.Equals("masterGroup"))
            {
                DefaultComboBox = context.Combo;
            }
        }


        private void OnComboSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (suppressSelectionChange)
            {
                suppressSelectionChange = false;
                if (GetModel().ComboBoxSelectedIndex != 0) return;
            }

            int columnIndex = -1;
            int dataType = -1;

            ComboBox cb = (ComboBox)sender;

            if (GetModel().NextEnabled)
            {
                if (e.AddedItems.Count > 0 && GetModel().ComboBoxSelectedIndex >= 0)
                {
                    // The cell is flagged with the X (column) and the Y(datatype)
                    string[] rowInfo = cb.Tag.ToString().Split('_');
                    columnIndex = Convert.ToInt32(rowInfo[0]);
                    dataType = Convert.ToInt32(rowInfo[1]); // 0 = string, 1 = date, 2 = dropdown

                    Regex regularExp = new Regex(@"[^\{})(]+(?=[})])");

                    List<string> dropdownListValues = new List<string>();

                    if (dataType == 2)
                    {
                        foreach (ElementModel.ElementRow property in GetModel().List)
                        {
                            dropdownListValues.Add(property.Properties[columnIndex].DisplayValue);
                        }
                    }

                    if (!cb.Name.Equals("masterGroup") && GetModel().ComboBoxSelectedIndex > 1)
                    {
                        GetModel().ComboBoxSelectedIndex += 4;
                    }

                    if (GetModel().ComboBoxSelectedIndex == 0)
                    {
                        if (columnIndex != -1)
                        {
                            foreach (ElementModel.ElementRow item in GetModel().List)
                            {
                                item.Properties[columnIndex].IsReadOnly = false;
                            }
                        }
                        else
                        {
                            foreach (ElementModel.ElementRow item in GetModel().List)
                            {
                                item.IsReadOnly = false;
                            }
                        }
                    }
                    else if (GetModel().ComboBoxSelectedIndex == 1)
                    {
                        if (confirmChanges)
                        {
                            string colName = columnIndex == -1 ? "Filename" : GetModel().PropertyDefinitions[columnIndex].PropertyName;

                            if (!(MessageBox.Show(LanguageResource.MappCombostring1 + colName + LanguageResource.MappCombostring2, LanguageResource.MappCombostring3, MessageBoxButton.OKCancel) == MessageBoxResult.OK))
                            {
                                suppressSelectionChange = true;
                                int idx = cb.Items.IndexOf(e.RemovedItems[0].ToString());
                                cb.SelectedIndex = (idx != -1) ? idx : 0;
                                return; //this wil cancel the main method complete
                            }
                        }

                        if (columnIndex != -1)
                        {
                            foreach (ElementModel.ElementRow item in GetModel().List)
                            {
                                if (dataType == 1)
                                {
                                    item.Properties[columnIndex].Date = item.Properties[columnIndex].BoxDate;
                                    item.Properties[columnIndex].IsReadOnly = false;
                                }
                                else
                                {
                                    if (item.Properties[columnIndex].BoxDisplayValue == null)
                                    {
                                        ApplyValue(item, columnIndex, dataType, String.Empty, regularExp, false);
                                    }
                                    else
                                    {
                                        ApplyValue(item, columnIndex, dataType, item.Properties[columnIndex].BoxDisplayValue, regularExp, false);
                                    }
                                }
                            }
                        }
                        else
                        {
                            foreach (ElementModel.ElementRow item in GetModel().List)
                            {
                                if (item.BoxFileName != null)
                                {
                                    item.FileName = item.BoxFileName;
                                }
                                else
                                {
                                    item.FileName = string.Empty;
                                }
                            }
                        }
                    }
                    else if (GetModel().ComboBoxSelectedIndex <= 5)
                    {
                        var allPdfs = GetOptions().calbedexPdfCollectionList.Concat(GetOptions().calbedexMarkupCollectionList);

                        foreach (ElementModel.ElementRow item in GetModel().List)
                        {
                            string finalVal = null;
                            ClearElementProperty(item, columnIndex, dataType);

                            string idFileData = string.Empty;
                            string fileName = string.Empty;

                            ExportSettings.OptionItem pdfimportdata = allPdfs.FirstOrDefault(p => p.FolderId == item.FolderId);

                            if (pdfimportdata != null)
                            {
                                if (!string.IsNullOrEmpty(pdfimportdata.PdfName))
                                {
                                    idFileData = pdfimportdata.PdfName;
                                }

                                fileName = pdfimportdata.FileName;
                            }

                            if (item.IsProjectInformation)
                            {
                                fileName = item.Title;
                            }

                            finalVal = ComposeName(fileName, idFileData, GetModel().ComboBoxSelectedIndex - 2);

                            if (!String.IsNullOrEmpty(finalVal))
                            {
                                 ApplyValue(item, columnIndex, dataType, finalVal, regularExp, true);
                            }
                        }
                    }
                    else
                    {
                        var allPdfs = GetOptions().calbedexPdfCollectionList.Concat(GetOptions().calbedexMarkupCollectionList);

                        foreach (ElementModel.ElementRow item in GetModel().List)
                        {
                            ClearElementProperty(item, columnIndex, dataType);

                            if (item.IsProjectInformation)
                            {
                                ProjectInfo info = GetModel().Options.GetDocument().ProjectInformation;
                                ParameterMap infoParams = ((Element)info).ParametersMap;
                                if (!infoParams.Contains(GetModel().ComboBoxItems[GetModel().ComboBoxSelectedIndex]))
                                {
                                    continue;
                                }
                                string val = infoParams[GetModel().ComboBoxItems[GetModel().ComboBoxSelectedIndex]].AsString();
                                if (!(val == null || val == string.Empty))
                                {
                                    ApplyValue(item, columnIndex, dataType, val, regularExp, true);
                                }
                            }
                            else
                            {
                                ExportSettings.OptionItem pdfimportdata = allPdfs.FirstOrDefault(p => p.FolderId == item.FolderId);

                                if (pdfimportdata == null)
                                {
                                    continue;
                                }

                                View relatedView = GetModel().Options.GetDocument().GetElement(ElementIds.Create(pdfimportdata.ViewId)) as View;

                                if (relatedView != null && relatedView.ParametersMap.Contains(GetModel().ComboBoxItems[GetModel().ComboBoxSelectedIndex]))
                                {
                                    string valueFromRelatedView = ElementHelper.FromParameter(relatedView.ParametersMap[GetModel().ComboBoxItems[GetModel().ComboBoxSelectedIndex].ToString()], GetModel().Options.GetDocument());
                                    if (valueFromRelatedView != null && valueFromRelatedView != String.Empty)
                                    {
                                        ApplyValue(item, columnIndex, dataType, valueFromRelatedView, regularExp, true);
                                    }
                                }
                            }
                        }
                    }

                    // Check that SameAsDropdown didnt return null
                    if ((dataType == 2) && (GetModel().ComboBoxSelectedIndex > 1))
                    {
                        bool nullInDropdown = false;
                        string currentFieldName = String.Empty;
                        foreach (ElementModel.ElementRow item in GetModel().List)
                        {
                            if (item.Properties[columnIndex].DisplayValue == null)
                            {
                                nullInDropdown = true;
                                currentFieldName = item.Properties[columnIndex].Definition.PropertyName;
                                break;
                            }
                        }

                        if (nullInDropdown)
                        {
                            string controlItem = cb.SelectedItem == null ? " " : cb.SelectedItem.ToString();

                            if (confirmChanges)
                            {
                                if (!(MessageBox.Show(LanguageResource.MappCombostring4 + controlItem + LanguageResource.MappCombostring5 + currentFieldName + LanguageResource.MappCombostring6, LanguageResource.SelectionChangedTitle, MessageBoxButton.OKCancel) == MessageBoxResult.OK))
                                {
                                    int i = 0;
                                    foreach (ElementModel.ElementRow item in GetModel().List)
                                    {
                                        item.Properties[columnIndex].DisplayValue = dropdownListValues[i]; //Set to maintained value
                                        i++;
                                    }

                                    suppressSelectionChange = true;
                                    int idx = cb.Items.IndexOf(e.RemovedItems[0].ToString());
                                    cb.SelectedIndex = (idx != -1) ? idx : 0;
                                    return; //this wil cancel the main method complete
                                }
                                else
                                {
                                    cb.SelectedIndex = 0;
                                    return;
                                }
                            }
                            else
                            {
                                cb.SelectedIndex = 0;
                                pendingComboBoxes.Add(cb);
                                pendingMessage += LanguageResource.MappCombostring4 + controlItem + LanguageResource.MappCombostring5 + currentFieldName + LanguageResource.MappCombostring7;

                                return;
                            }

                        }
                    }
                    else if (GetModel().ComboBoxSelectedIndex == 1)
                    {
                        cb.SelectedIndex = 0;
                    }

                }
            }
        }

        private void LogException(Exception er)
        {
            errorCount++;
            LogManager.Instance().LogError(er.Message == null ? string.Empty : er.Message, null, false, true);
            if (er.InnerException != null)
            {
                LogManager.Instance().LogError(LanguageResource.InnerExceptionString + er.InnerException.Message, null, false, true);
            }
            LogManager.Instance().LogError(er.StackTrace, null, false, true);
            LogManager.Instance().LogError(LanguageResource.BoxVersionErrorString + Formatting.Merge(GetOptions().CalbedexURL) + LanguageResource.PluginVersionErrorString + GetOptions().PluginVersion.ToString() + LanguageResource.ServerVersionErrorString + GetOptions().ServerVersion.ToString() + LanguageResource.ServerNameErrorString + GetOptions().ServerName + LanguageResource.RevitYearErrorString + GetOptions().GetDocument().Application.VersionName + LanguageResource.RevitVersionErrorString + GetOptions().GetDocument().Application.VersionBuild, null, false, true);
            GetOptions().GetMessageHandler().HandleInformationMessage(LogManager.Instance().GetLogMessage());
        }


        private void ApplyValue(ElementModel.ElementRow item, int columnIndex, int dataType, String val, Regex regularExp, bool locked)
        {
            if (item.IsProjectInformation && columnIndex == -1)
            {
                val = regularExp.Replace(val, "");
                item.FileName = val + LanguageResource.PdfExtensionString;
                item.IsReadOnly = locked;
            }
            else
            {
                if (columnIndex == -1)
                {
                    val = regularExp.Replace(val, "");
                    item.FileName = val + LanguageResource.RvtExtensionString;
                    item.IsReadOnly = locked;
                }
                else
                {
                    if (dataType == 0) //string
                    {
                        item.Properties[columnIndex].DisplayValue = val;
                        item.Properties[columnIndex].IsReadOnly = locked;
                    }
                    else if (dataType == 1) //date)
                    {
                        DateTime date;
                        if (DateTime.TryParseExact(val, LanguageResource.DateString, CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
                        {
                            item.Properties[columnIndex].Date = date;
                            item.Properties[columnIndex].IsReadOnly = locked;
                        }
                    }
                    else if (dataType == 2)
                    {
                        if (item.Properties[columnIndex].DropdownValues.Contains(val))
                        {
                            item.Properties[columnIndex].DisplayValue = val;
                            item.Properties[columnIndex].IsReadOnly = locked;
                        }
                    }
                }
            }
        }

        private void ClearElementProperty(ElementModel.ElementRow item, int columnIndex, int dataType)
        {
            int cindex = columnIndex;

            if (cindex != -1)
            {
                item.Properties[columnIndex].DisplayValue = null;
                item.Properties[columnIndex].IsReadOnly = true;
                if (dataType == 1)
                {
                    item.Properties[columnIndex].Date = null;
                }
            }
            else
            {
                item.FileName = string.Empty;
                item.IsReadOnly = true;
            }
        }

        private static String ComposeName(String filename, string id, int index)
        {
            string id_exifs = id;

            if (string.IsNullOrEmpty(id_exifs))
            {
                return filename;
            }
            else
            {
                switch (index)
                {
                    case 0:
                        return filename;
                    case 1:
                        return id_exifs;
                    case 2:
                        return id_exifs + LanguageResource.EmptySpaceString + filename;
                    case 3:
                        return filename + LanguageResource.EmptySpaceString + id_exifs;
                }

                return filename;
            }
        }

        /// <summary>
        /// Provides UI headers
        /// </summary>
        private void AddDynamicColumns()
        {
            if (GetModel().BoxCadColumns != null)
            {
                if (dynamicColumns == null)
                {
                    dynamicColumns = new List<DataGridColumn>();
                }

                Style style = ParameterGrid.FindResource("DatagridHeader") as Style;

                if (GetModel().ShowFileNameColumn)
                {
                    DataGridColumn pdfNameColumn = ColumnFactory.PictureColumn(LanguageResource.RowPictureTitle, 50, LanguageResource.RowPictureTitle, style);
                    ParameterGrid.Columns.Add(pdfNameColumn);
                    dynamicColumns.Add(pdfNameColumn);
                }

                DataGridColumn discpColumn = ColumnFactory.PictureColumn(LanguageResource.TopicRowPictureTitle, 50, LanguageResource.TopicRowPictureHeaderElement, style);
                ParameterGrid.Columns.Add(discpColumn);
                dynamicColumns.Add(discpColumn);

                if (GetModel().ShowIdColumn)
                {
                    DataGridColumn idColumn = ColumnFactory.CreateComboColumn();
                    ParameterGrid.Columns.Add(idColumn);
                    dynamicColumns.Add(idColumn);
                }

                foreach (BoxCADColumn boxColumn in GetModel().BoxCadColumns)
                {
                    DataGridColumn dataGridColumn = CreateColumn(boxColumn);
                    if (dataGridColumn == null)
                    {
                        continue;
                    }
                    ParameterGrid.Columns.Add(dataGridColumn);
                    dynamicColumns.Add(dataGridColumn);
                }
            }
        }

        private DataGridColumn CreateColumn(BoxCADColumn boxColumn)
        {
            BoxCADColumn currentColumn = boxColumn;

            //Query box columns to find matches
            BoxCADProperty property = GetModel().PropertyDefinitions.Single(p => p.PropertyName.Equals(currentColumn.PropertyName));
            int indexOfPropertyName = GetModel().PropertyDefinitions.IndexOf(property);

            switch (currentColumn.ValueType)
            {
                case PropertyTypeEnum.Text:
                case PropertyTypeEnum.Note:
                    return ColumnFactory.TextColumn(currentColumn, indexOfPropertyName, RegisterComboBox, OnComboSelectionChanged);
                case PropertyTypeEnum.Date:
                    return ColumnFactory.DateColumn(currentColumn, indexOfPropertyName, RegisterComboBox, OnComboSelectionChanged);
                case PropertyTypeEnum.Enum:
                    return ColumnFactory.CreateAssetTypeColumn(currentColumn, indexOfPropertyName, RegisterComboBox, OnComboSelectionChanged);
            }
            return null;
        }

        #region Clean Up WPF elements

        private void RemoveDynamicColumns()
        {
            DataGridColumn col = null;

            if (dynamicColumns != null)
            {
                foreach (DataGridColumn col2 in dynamicColumns)
                {
                    col = col2;
                    ParameterGrid.Columns.Remove(col);
                }
                dynamicColumns = null;
            }
        }

        #endregion

        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (isInitialized) return;

            isInitialized = true;
            System.Uri xlmSource = new System.Uri(LanguageResource.BoxMappingXmlName, System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, xlmSource);
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate CreateEventDelegate(System.Type delegateType, string handler)
        {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }

    }

}
