/*
 * Checks an upload set up in this options control and, once every check passes, copies the user's
 * choices into the view model's options and the upload job, then invokes the completion callback.
 * ImportFiles first runs the local checks in ValidateFiles, then the uploader's ValidateUpload,
 * then checks that applicable dropdown properties have values. Each failed check shows a
 * MessageBox and returns before any options or job state is written. LoadSavedValues separately
 * fills the upload job's Metadata from an XML fragment found inside a custom property string.
 */
using Calbedex.Plugins.Core.RPC;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace App.Cad.Api
{
    public sealed partial class IFCOptionsWindow : UserControl, IUploadPage
    {
        /// <summary>
        /// Does nothing unless completionCallback is set, so the callback is also the signal that
        /// the caller expects a result.
        /// </summary>
        public void ImportFiles()
        {
            if (completionCallback != null)
            {
                var filePaths = GetViewModel().List.Select(a => a.File).ToList();

                try
                {
                    // ValidateFiles shows its own message on failure, so returning here is enough.
                    if (!ValidateFiles(filePaths))
                    {
                        return;
                    }

                    // Committed and pending changes are combined so that labels marked for
                    // deletion in either set are passed to the uploader's check.
                    var changes = GetViewModel().Options.Changes.Concat(GetViewModel().Options.PendingChanges);
                    List<string> deletedItems = changes.Where(change => change.IsDelete).Select(change => change.Label).ToList();
                    ValidationResult validationResult = GetViewModel().uploader.ValidateUpload(filePaths, deletedItems, GetUploadJob().UploadedCount, false);
                    List<string> Errors = null;
                    if (validationResult != null)
                    {
                        Errors = validationResult.errors;
                        if (Errors != null && Errors.Any())
                        {
                            // Outside headless mode any error blocks the upload. In headless mode
                            // the upload goes on only when the sole error is the one specific
                            // resource string. For example, two errors, or one different error,
                            // still block it.
                            if (!GetUploadJob().Context.IsHeadless())
                            {
                                MessageBox.Show(string.Join(Resources2.ResolveString(-1736853736), Errors));
                                return;
                            }
                            else if (Errors.Count() > 1 || !Errors.Contains(Resources2.ResolveString(-1736879835)))
                            {
                                MessageBox.Show(string.Join(Resources2.ResolveString(-1736853736), Errors));
                                return;
                            }
                        }
                        // Warnings are shown but do not stop the upload; execution continues after
                        // the dialog.
                        List<string> warnings = validationResult.warnings;
                        if (warnings != null && warnings.Any())
                        {
                            MessageBox.Show(string.Join(Resources2.ResolveString(-1736853736), warnings));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Every exception from validation is logged and ends the import without
                    // touching options or the job.
                    Logger.Error(Resources2.ResolveString(-1736879858), ex);
                    if (ex is BoxUploader.UploadFailedException)
                    {
                        MessageBox.Show(ex.Message);
                    }
                    if (ex is BoxUploader.UploadAccessException)
                    {
                        MessageBox.Show(Resources2.ResolveString(-1736840057));
                    }
                    else
                    {
                        MessageBox.Show(Resources2.ResolveString(-1736879767));
                    }
                    return;
                }

                // A property blocks the upload when it offers dropdown choices, has no display
                // value, and its column applies to the entry's type: Model for model files and
                // Drawing for everything else.
                foreach (var entry in GetViewModel().List)
                {
                    if (entry.File.ModelFile)
                    {
                        foreach (var p in entry.Properties)
                        {
                            ItemModels.PropertyItem dropdpwnValue = p;
                            int index = GetViewModel().columns.FindIndex(
                                c => c.PropertyName == dropdpwnValue.BoxProperty.PropertyName);

                            // FindIndex returns -1 when no column matches the property name, so an
                            // unknown property counts as applicable. For example, a new property
                            // with dropdown values and no selection blocks the upload.
                            bool applicableOnModelColumns = index >= 0 ? GetViewModel().columns[index].Types.Contains(AssetTypeEnum.Model) : true;  //May be new property. Default to checked

                            if (p.DropdownValues.Count > 0 && p.DisplayValue == null && applicableOnModelColumns)
                            {
                                MessageBox.Show(Resources2.ResolveString(-1736879791) + p.BoxProperty.PropertyName + Resources2.ResolveString(-1736879988));
                                return;
                            }
                        }
                    }
                    else
                    {
                        foreach (var p in entry.Properties)
                        {
                            ItemModels.PropertyItem dropdpwnValue = p;
                            int index = GetViewModel().columns.FindIndex(
                                c => c.PropertyName == dropdpwnValue.BoxProperty.PropertyName);

                            bool applicableOnDrawingColumns = index >= 0 ? GetViewModel().columns[index].Types.Contains(AssetTypeEnum.Drawing) : true;  //May be new property. Default to checked

                            if (p.DropdownValues.Count > 0 && p.DisplayValue == null && applicableOnDrawingColumns)
                            {
                                MessageBox.Show(Resources2.ResolveString(-1736879791) + p.BoxProperty.PropertyName + Resources2.ResolveString(-1736879988));
                                return;
                            }
                        }
                    }
                }

                // Attributes are rebuilt from scratch so that values left over from an earlier
                // import do not survive. Combo boxes with no selection add no entry, and each
                // box's Name is the key.
                GetUploadJob().Attributes.Clear();
                foreach (var cb in comboBoxes)
                {
                    if (cb.SelectedItem != null)
                    {
                        GetUploadJob().Attributes.Add(cb.Name, cb.SelectedItem.ToString());
                    }
                }

                // Options are written only after all checks pass, so a rejected import leaves them
                // unchanged.
                GetViewModel().Options.Files = filePaths;

                GetViewModel().Options.EndLevel = null;
                GetViewModel().Options.Phase = GetViewModel().LogMessage;

                long? packageId = GetViewModel().SelectedPackage?.PackageId;
                // With no selected package, StartLevel becomes null; otherwise the package id is
                // cast to StatusIdentifier.
                GetViewModel().Options.StartLevel = packageId.HasValue ? (StatusIdentifier?)(StatusIdentifier)packageId.Value : null;

                // Runs last, after Files, levels, Phase and Attributes are set, so the callback
                // sees the final state.
                completionCallback();
            }

        }

        /// <summary>
        /// Runs the checks in a fixed order and stops at the first failure, shows that failure's
        /// message and returns false. Returns true only when every check passes.
        /// </summary>
        private bool ValidateFiles(List<BoxCADFile> paths)
        {
            if (paths.Any(BoxCADFile => string.IsNullOrWhiteSpace(BoxCADFile.Name)))
            {
                MessageBox.Show(Resources2.ResolveString(-1736879980));
                return false;
            }

            if (paths.Any(BoxCADFile => NameValidator.ContainsInvalidCharacters(BoxCADFile.Name)))
            {

                var innihalda = paths.Where(BoxCADFile => NameValidator.ContainsInvalidCharacters(BoxCADFile.Name))
                    .Select(BoxCADFile => BoxCADFile.Name)
                    .ToArray();

                MessageBox.Show(Resources2.ResolveString(-1736879883) + string.Join(Resources2.ResolveString(-1736837719), innihalda) + Resources2.ResolveString(-1736879905), Resources2.ResolveString(-1736880104));
                return false;
            }

            // A package is needed only when the view model marks packages as required.
            if (GetViewModel().PackagesRequired && GetViewModel().SelectedPackage == null)
            {
                MessageBox.Show(Resources2.ResolveString(-1736880011));
                return false;
            }

            // A file flagged as both a model and a drawing is rejected outright.
            if (paths.Any(BoxCADFile => BoxCADFile.ModelFile && BoxCADFile.Drawing))
            {
                MessageBox.Show(Resources2.ResolveString(-1736880047));
                return false;
            }

            if (paths.Any(BoxCADFile => HasDisallowedModelExtension(BoxCADFile)))
            {
                // With one allowed extension the message names it alone; with several they are
                // joined into one list.
                if (GetViewModel().Options.CadSettings.AllowedModelExtension.Count() == 1)
                {
                    MessageBox.Show(Resources2.ResolveString(-1736876158) + GetViewModel().Options.CadSettings.AllowedModelExtension.Single());
                }
                else
                {
                    MessageBox.Show(Resources2.ResolveString(-1736876046) + string.Join(Resources2.ResolveString(-1736837719), GetViewModel().Options.CadSettings.AllowedModelExtension));
                }
                return false;
            }

            if (paths.Any(BoxCADFile => HasDisallowedDrawingExtension(BoxCADFile)))
            {
                if (GetViewModel().Options.CadSettings.AllowedDrawingExtension.Count() == 1)
                {
                    MessageBox.Show(Resources2.ResolveString(-1736876229) + GetViewModel().Options.CadSettings.AllowedDrawingExtension.Single());
                }
                else
                {
                    MessageBox.Show(Resources2.ResolveString(-1736876184) + string.Join(Resources2.ResolveString(-1736837719), GetViewModel().Options.CadSettings.AllowedDrawingExtension));
                }
                return false;
            }

            if (paths.Any(@int =>
            {
                if (GetViewModel().Options.CadSettings.AllowedDrawingExtension.Contains(@int.Name))
                {
                    return true;
                }
                return GetViewModel().Options.CadSettings.AllowedModelExtension.Contains(@int.Name);
            }))
            {
                MessageBox.Show(Resources2.ResolveString(-1736879980));
                return false;
            }

            return true;
        }

        /// <summary>
        /// A null input is ignored. Otherwise the method looks for a start marker and parses
        /// everything from that marker to the end of the string as XML.
        /// </summary>
        private void LoadSavedValues(string customProperty)
        {
            if (customProperty == null)
            {
                return;
            }

            var start = customProperty.IndexOf(Resources2.ResolveString(-1736894139));

            // When the marker is missing, Metadata is left as it was.
            if (start >= 0)
            {
                // Parse runs before Clear, so malformed XML leaves Metadata untouched. If an
                // element lacks an expected attribute, the resulting exception is caught as well,
                // leaving Metadata partly filled.
                try
                {
                    string a = customProperty.Substring(start);

                    var doc = XDocument.Parse(a);
                    GetUploadJob().Metadata.Clear();
                    foreach (var node in doc.Root.Elements(Resources2.ResolveString(-1736898669)))
                    {
                        // For a repeated key the first element wins, and later duplicates are
                        // skipped rather than overwriting it.
                        if (!GetUploadJob().Metadata.ContainsKey(node.Attribute(Resources2.ResolveString(-1736851858)).Value))
                        {
                            GetUploadJob().Metadata.Add(node.Attribute(Resources2.ResolveString(-1736851858)).Value, node.Attribute(Resources2.ResolveString(-1736898562)).Value);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
