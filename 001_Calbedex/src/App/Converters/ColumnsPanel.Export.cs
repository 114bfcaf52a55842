/*
 * Starts an export from this panel once the files and property values pass every check.
 * StartExport collects the view model's files and runs them through ValidateFiles and then the
 * view model's validator. It then makes sure each dropdown property that applies to a file's asset
 * type has a value. Only then does it copy combo-box choices, files, the log callback and the
 * package handle into the export options and raise optionsChangedHandler. A failed check shows a
 * message box and returns at once. LoadColumnDefinitions fills column definitions from an XML
 * fragment, and OnSelectionChanged copies the grid's selected rows into ColumnMappings.
 */
namespace App.Converters
{
    using Calbedex.Plugins.Core.RPC;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls;
    using System.Xml.Linq;

    public sealed partial class ColumnsPanel : System.Windows.Controls.UserControl, IColumnPanel
    {
        public void StartExport()
        {
            // With no handler attached the method does nothing at all, so no validation runs and
            // no message is shown.
            if (optionsChangedHandler != null)
            {
                // This one list is used for validation and is later stored as Options.Files, so
                // the files that are checked are the files that get exported.
                List<BoxCADFile> files = GetViewModel().List.Select(DelegateCache.Instance.SelectFile).ToList();

                try
                {
                    // ValidateFiles shows its own message, so a false result just ends the export
                    // here.
                    if (!ValidateFiles(files))
                        return;

                    // Names come from both model and drawing options, after filtering, so the
                    // validator sees every relevant option in one list.
                    var allOptions = GetViewModel().Options.ModelOptions.Concat(GetViewModel().Options.DrawingOptions);
                    var filteredOptions = allOptions.Where(DelegateCache.Instance.FilterOption);
                    List<string> optionNames = filteredOptions.Select(DelegateCache.Instance.SelectOptionName).ToList();

                    ValidationResult result;
                    // A null result means there is nothing to report, and the export goes on.
                    if ((result = GetViewModel().Validator.Validate(files, optionNames, GetOptions().ProjectId, false)) != null)
                    {
                        List<string> errors;
                        if ((errors = result.errors) != null && ListHelper.HasItems(errors))
                        {
                            // On an interactive host any error at all stops the export.
                            if (!GetOptions().Host.IsAutomated())
                            {
                                System.Windows.MessageBox.Show(string.Join(ResourceStrings.Get(874391086), errors));
                                return;
                            }
                            // On an automated host the export goes on only when the single error
                            // is the one tolerated message. For example, [that message] continues,
                            // but [that message, another] stops.
                            if (errors.Count() > 1 || !errors.Contains(ResourceStrings.Get(874421148)))
                            {
                                System.Windows.MessageBox.Show(string.Join(ResourceStrings.Get(874391086), errors));
                                return;
                            }
                        }

                        List<string> warnings;
                        // Warnings are shown but never stop the export.
                        if ((warnings = result.warnings) != null && ListHelper.HasItems(warnings))
                            System.Windows.MessageBox.Show(string.Join(ResourceStrings.Get(874391086), warnings));
                    }
                }
                catch (Exception exception)
                {
                    // Any exception during validation is logged and ends the export, after one or
                    // more messages.
                    LogManager.GetInstance().LogError(ResourceStrings.Get(874421125) + exception.Message, null, true, true);
                    // This check is separate from the next if, so a missing-model exception shows
                    // its own text and then, unless it is also an incompatible-model exception,
                    // the generic failure text too.
                    if (exception is RevitExporter.MissingModelException)
                        System.Windows.MessageBox.Show(exception.Message);

                    if (exception is RevitExporter.IncompatibleModelException)
                        System.Windows.MessageBox.Show(ResourceStrings.Get(874408807));
                    else
                        System.Windows.MessageBox.Show(ResourceStrings.Get(874421209));
                    return;
                }

                // Second pass over the rows. A property with dropdown choices but no chosen value
                // blocks the export when its column applies to the file's asset type.
                foreach (ElementModel.ElementRow row in GetViewModel().List)
                {
                    IEnumerator<ElementModel.ElementProperty> enumerator;
                    if (row.File.ModelFile)
                    {
                        enumerator = row.Properties.GetEnumerator();
                        try
                        {
                            while (enumerator.MoveNext())
                            {
                                ColumnIdMatcher matcher = new ColumnIdMatcher();
                                matcher.target = enumerator.Current;

                                // FindIndex returns -1 when no BoxCad column matches. The property
                                // then counts as applying to models and is still checked.
                                int columnIndex = GetViewModel().BoxCadColumns.FindIndex(matcher.Matches);
                                bool appliesToModel = columnIndex >= 0 ? GetViewModel().BoxCadColumns[columnIndex].Types.Contains(AssetTypeEnum.Model) : true;

                                // Example: a property with 3 dropdown values and a null
                                // DisplayValue, on a column typed Model, stops the export and
                                // names the property.
                                if ((matcher.target.DropdownValues.Count > 0 && matcher.target.DisplayValue == null) && appliesToModel)
                                {
                                    System.Windows.MessageBox.Show(ResourceStrings.Get(874421216) + matcher.target.SourceProperty.PropertyName + ResourceStrings.Get(874420999));
                                    return;
                                }
                            }
                            // Model rows skip the drawing pass below. The finally block still
                            // disposes the enumerator before the loop moves on.
                            continue;
                        }
                        finally
                        {
                            if (enumerator != null)
                                enumerator.Dispose();
                        }
                    }
                    // Rows for non-model files are checked against columns typed Drawing instead.
                    enumerator = row.Properties.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            PropertyCheck check = new PropertyCheck();
                            check.target = enumerator.Current;

                            int columnIndex = GetViewModel().BoxCadColumns.FindIndex(check.Matches);
                            bool appliesToDrawing = columnIndex >= 0 ? GetViewModel().BoxCadColumns[columnIndex].Types.Contains(AssetTypeEnum.Drawing) : true;

                            if ((check.target.DropdownValues.Count > 0 && check.target.DisplayValue == null) && appliesToDrawing)
                            {
                                System.Windows.MessageBox.Show(ResourceStrings.Get(874421216) + check.target.SourceProperty.PropertyName + ResourceStrings.Get(874420999));
                                return;
                            }
                        }
                    }
                    finally
                    {
                        if (enumerator != null)
                            enumerator.Dispose();
                    }
                }
                // Cleared first so that choices from an earlier export don't carry over. Only
                // combo boxes with a selection are recorded, keyed by control name.
                GetOptions().ComboSelections.Clear();
                foreach (System.Windows.Controls.ComboBox comboBox in comboBoxes)
                {
                    if (comboBox.SelectedItem != null)
                        GetOptions().ComboSelections.Add(comboBox.Name, comboBox.SelectedItem.ToString());
                }
                GetViewModel().Options.Files = files;
                // The previous handle is reset so each export starts without one.
                GetViewModel().Options.PreviousHandle = null;
                GetViewModel().Options.LogCallback = GetViewModel().LogMessage;
                ExportOptions options = GetViewModel().Options;
                // With no selected package the handle is null. For example, a PackageId of 42
                // becomes an ExportHandle cast from 42.
                long? packageId = GetViewModel().SelectedPackage?.PackageId;
                ExportHandle? handle;
                if (!packageId.HasValue)
                    handle = null;
                else
                    handle = (ExportHandle)packageId.GetValueOrDefault();
                options.PackageHandle = handle;
                // Raised last, after every option has been set, so the handler sees the complete
                // options.
                optionsChangedHandler?.Invoke();
            }
        }

        /// <summary>
        /// Runs the checks in a fixed order. The first one that fails shows its message and returns
        /// false, so only one problem is reported per attempt.
        /// </summary>
        private bool ValidateFiles(List<BoxCADFile> files)
        {
            // The same message is shown again by the last check, for unavailable files.
            if (files.Any(DelegateCache.Instance.IsFileMissing))
            {
                System.Windows.MessageBox.Show(ResourceStrings.Get(874421039));
                return false;
            }
            else if (files.Any(file => FileNameFilter.IsInvalid(file.Name)))
            {
                // Collects the names of every file with an invalid name, so one message lists them
                // all, joined by the separator string.
                string[] names = files.Where(DelegateCache.Instance.HasInvalidName).Select(DelegateCache.Instance.SelectFileName).ToArray();
                System.Windows.MessageBox.Show(ResourceStrings.Get(874421068) + string.Join(ResourceStrings.Get(874389341), names) + ResourceStrings.Get(874421098), ResourceStrings.Get(874420395));
                return false;
            }
            else if (GetViewModel().PackagesRequired && GetViewModel().SelectedPackage == null)
            {
                System.Windows.MessageBox.Show(ResourceStrings.Get(874420428));
                return false;
            }
            else if (files.Any(DelegateCache.Instance.IsFileUnsupported))
            {
                System.Windows.MessageBox.Show(ResourceStrings.Get(874420448));
                return false;
            }
            else if (files.Any(delegate (BoxCADFile file)
            {
                FileNameMatcher matcher = new FileNameMatcher();
                matcher.File = file;
                // Only model files are tested here. Such a file fails when its name ends with none
                // of the allowed model extensions; drawing files are tested by
                // HasDisallowedDrawingExtension below.
                return matcher.File.ModelFile && !GetViewModel().Options.Settings.AllowedModelExtension.Any(matcher.MatchesSuffix);
            }))
            {
                // With exactly one allowed extension the message names it alone. Otherwise it
                // lists them all, joined by the separator.
                if (GetViewModel().Options.Settings.AllowedModelExtension.Count() == 1)
                {
                    System.Windows.MessageBox.Show(ResourceStrings.Get(874420273) + GetViewModel().Options.Settings.AllowedModelExtension.Single());
                }
                else
                {
                    System.Windows.MessageBox.Show(ResourceStrings.Get(874420289) + string.Join(ResourceStrings.Get(874389341), GetViewModel().Options.Settings.AllowedModelExtension));
                }
                return false;
            }
            else if (files.Any(HasDisallowedDrawingExtension))
            {
                if (GetViewModel().Options.Settings.AllowedDrawingExtension.Count() == 1)
                {
                    System.Windows.MessageBox.Show(ResourceStrings.Get(874420622) + GetViewModel().Options.Settings.AllowedDrawingExtension.Single());
                }
                else
                {
                    System.Windows.MessageBox.Show(ResourceStrings.Get(874420699) + string.Join(ResourceStrings.Get(874389341), GetViewModel().Options.Settings.AllowedDrawingExtension));
                }
                return false;
            }
            else
            {
                // Reached only when every earlier check has passed.
                if (files.Any(IsFileUnavailable))
                {
                    System.Windows.MessageBox.Show(ResourceStrings.Get(874421039));
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Does nothing for null text, or when the marker string is absent, so the existing
        /// definitions are kept.
        /// </summary>
        private void LoadColumnDefinitions(string text)
        {
            if (text == null)
                return;

            int start = text.IndexOf(ResourceStrings.Get(874425487));
            if (start >= 0)
            {
                try
                {
                    // Text before the marker is dropped so that only the XML part is parsed.
                    text = text.Substring(start);
                    XDocument document = XDocument.Parse(text);
                    // Clearing happens after a successful parse, so malformed XML leaves the old
                    // definitions in place. An exception inside the loop, such as a missing
                    // attribute, is swallowed and leaves the definitions partly filled.
                    GetOptions().ColumnDefinitions.Clear();
                    IEnumerator<XElement> enumerator = document.Root.Elements(ResourceStrings.Get(874425829)).GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            XElement element = enumerator.Current;
                            // When two elements share a key, the first one wins and later ones are
                            // ignored, which avoids a duplicate-key exception from Add.
                            if (!GetOptions().ColumnDefinitions.ContainsKey(element.Attribute(ResourceStrings.Get(874396106)).Value))
                                GetOptions().ColumnDefinitions.Add(element.Attribute(ResourceStrings.Get(874396106)).Value, element.Attribute(ResourceStrings.Get(874425608)).Value);
                        }
                    }
                    finally
                    {
                        if (enumerator != null)
                            enumerator.Dispose();
                    }
                }
                catch (Exception) { }
            }
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reacts only to events raised by the grid itself, not to selection changes that
            // bubble up from controls inside it.
            if (e.OriginalSource == sender)
            {
                IList selectedItems = ParameterGrid.SelectedItems;
                // ColumnMappings is rebuilt from scratch, so it always mirrors the grid's current
                // selection in selection order.
                ColumnMappings.Clear();
                IEnumerator enumerator = selectedItems.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        object item = enumerator.Current;
                        ColumnMappings.Add(item as ElementModel.ElementRow);
                    }
                }
                finally
                {
                    System.IDisposable disposable = enumerator as System.IDisposable;
                    if (disposable != null)
                        disposable.Dispose();
                }
            }
        }
    }
}
