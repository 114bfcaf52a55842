/*
 * Checks the rows a user picked before an import is handed on, and reads saved selections back
 * from text that contains XML. ImportSelectedFiles turns the item model's rows into BoxCADFile
 * objects and runs the local checks in ValidateFiles. It then runs server validation through the
 * client, and finally checks that required dropdown properties have a value. Any failure shows a
 * message box and returns without calling onCompleted. Only when every stage passes does it copy
 * combo box choices into the session's exportProperties, fill the item model's Options and invoke
 * onCompleted. LoadSavedSelections fills the session's importedProperties from name/value
 * attributes of XML elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Calbedex.Plugins.Core.RPC;

namespace App.Assets.Columns
{
	/// <summary>
	/// Interaction logic for AssetColumnsView.xaml
	/// </summary>
	public sealed partial class AssetColumnsView : UserControl, IExportView
	{
		public void ImportSelectedFiles()
		{
			// Without a completion callback no checks run at all.
			if (onCompleted == null)
			{
				return;
			}
			ObservableList<ItemModel.FileRow> list = GetItemModel().List;
			// The converted list is built once, validated, and later stored in
			// Options.boxCadFiles, so the files that were checked are the ones passed on.
			var convertedFiles = list.Select<ItemModel.FileRow, BoxCADFile>(CachedDelegates.DelegateFactory.ToBoxCadFile).ToList<BoxCADFile>();
			try
			{
				if (!ValidateFiles(convertedFiles))
				{
					return;
				}
				// The property names of item and pending changes in the Delete state are sent with
				// the files and the session's retry limit.
				var allValidationRelevantColumns = Enumerable.Concat<UploadSession.ExportItem>(GetItemModel().Options.itemChanges, GetItemModel().Options.pendingChanges);
				var enumerable2 = Enumerable.Where<UploadSession.ExportItem>(allValidationRelevantColumns, x => x.State == UploadSession.ExportItem.ItemState.Delete);
				var allValidationColumns = enumerable2.Select<UploadSession.ExportItem, string>(CachedDelegates.DelegateFactory.GetPropertyName).ToList<string>();
				var validationResult = GetItemModel().Client.ValidateFilesWithCount(convertedFiles, allValidationColumns, GetSession().maxRetries, false);
				if (validationResult != null)
				{
					List<string> errors = validationResult.errors;
					if (errors != null && ListHelper.HasItems<string>(errors))
					{
						// Errors block the import unless the credentials allow an override, and
						// even then only when the sole error is one specific resolved message. For
						// example, [that message] passes, but [that message, another] is blocked.
						if (!GetSession().credentials.CanOverride())
						{
							MessageBox.Show(string.Join(Resources2.Resolve(539593483), errors));
							return;
						}
						if (Enumerable.Count<string>(errors) > 1 || !errors.Contains(Resources2.Resolve(539585846)))
						{
							MessageBox.Show(string.Join(Resources2.Resolve(539593483), errors));
							return;
						}
					}
					// Warnings are shown but never stop the import.
					List<string> warnings = validationResult.warnings;
					if (warnings != null && ListHelper.HasItems<string>(warnings))
					{
						MessageBox.Show(string.Join(Resources2.Resolve(539593483), warnings));
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception during validation, including one from the client call, is logged
				// and ends the import without calling onCompleted.
				FileLogger.Error(Resources2.Resolve(539585821), ex);
				if (ex is ImportErrors.ValidationError)
				{
					MessageBox.Show(ex.Message);
				}
				if (ex is ImportErrors.ProcessingError)
				{
					MessageBox.Show(Resources2.Resolve(539611284));
				}
				else
				{
					MessageBox.Show(Resources2.Resolve(539585914));
				}
				return;
			}
			// Each property is checked against its matching column: model files look for the Model
			// type and other files look for the Drawing type.
			foreach (var propertyRow in GetItemModel().List)
			{
				if (propertyRow.File.ModelFile)
				{
					var enumerator = propertyRow.Properties.GetEnumerator();
					try
					{
						while (enumerator.MoveNext())
						{
							var sel = new ModelColumnCheck();
							sel.Property = enumerator.Current;
							// FindIndex gives -1 when no column matches, which sets flag to true,
							// so an unmatched property is still checked.
							int num = GetItemModel().Columns.FindIndex(new Predicate<BoxCADColumn>(sel.Matches));
							bool flag;
							if (num >= 0)
							{
								flag = GetItemModel().Columns[num].Types.Contains(AssetTypeEnum.Model);
							}
							else
							{
								flag = true;
							}
							// A property fails when it has dropdown values but no DisplayValue and
							// its column applies to this file type. The first failure shows that
							// column's property name and stops.
							if (((sel.Property.DropdownValues.Count > 0 && sel.Property.DisplayValue == null) & flag))
							{
								MessageBox.Show(Resources2.Resolve(539585858) + sel.Property.Column.PropertyName + Resources2.Resolve(539585695));
								return;
							}
						}
					}
					finally
					{
						// Disposing in finally releases the enumerator even when the loop returns
						// early.
						if (enumerator != null)
						{
							enumerator.Dispose();
						}
					}
				}
				else
				{
					var enumerator2 = propertyRow.Properties.GetEnumerator();
					try
					{
						while (enumerator2.MoveNext())
						{
							var sel = new DrawingColumnCheck();
							sel.Property = enumerator2.Current;
							int num = GetItemModel().Columns.FindIndex(new Predicate<BoxCADColumn>(sel.Matches));
							bool flag;
							if (num >= 0)
							{
								flag = GetItemModel().Columns[num].Types.Contains(AssetTypeEnum.Drawing);
							}
							else
							{
								flag = true;
							}
							if (((sel.Property.DropdownValues.Count > 0 && sel.Property.DisplayValue == null) & flag))
							{
								MessageBox.Show(Resources2.Resolve(539585858) + sel.Property.Column.PropertyName + Resources2.Resolve(539585695));
								return;
							}
						}
					}
					finally
					{
						if (enumerator2 != null)
						{
							enumerator2.Dispose();
						}
					}
				}
			}
			// Clearing first drops selections from an earlier run. Combo boxes with nothing
			// selected are skipped, and the rest are keyed by control Name.
			GetSession().exportProperties.Clear();
			foreach (ComboBox comboBox in comboBoxes)
			{
				if (comboBox.SelectedItem != null)
				{
					GetSession().exportProperties.Add(comboBox.Name, comboBox.SelectedItem.ToString());
				}
			}
			GetItemModel().Options.boxCadFiles = convertedFiles;
			GetItemModel().Options.endDate = null;
			GetItemModel().Options.comment = GetItemModel().LogMessage;
			// Holds the selected package's Id, or null when no package is selected.
			GetItemModel().Options.startDate = (PackageKey?)GetItemModel().SelectedPackage?.Id;
			onCompleted();
		}

		/// <summary>
		/// Runs the local checks in a fixed order and stops at the first failure with one message
		/// and false. It returns true only when every check passes.
		/// </summary>
		private bool ValidateFiles(List<BoxCADFile> selectedFiles)
		{
			var convertedFiles = selectedFiles;
			if (Enumerable.Any<BoxCADFile>(convertedFiles, x => string.IsNullOrWhiteSpace(x.Name)))
			{
				MessageBox.Show(Resources2.Resolve(539585671));
				return false;
			}
			if (Enumerable.Any<BoxCADFile>(convertedFiles, CachedDelegates.DelegateFactory.HasInvalidName))
			{
				// The message lists the names of the files that contain a control character,
				// joined by a resolved separator.
				var array = Enumerable.Select<BoxCADFile, string>(Enumerable.Where<BoxCADFile>(convertedFiles, x => NameMatcher.ContainsControlChar(x.Name)), CachedDelegates.DelegateFactory.GetFileName).ToArray<string>();
				MessageBox.Show(Resources2.Resolve(539585766) + string.Join(Resources2.Resolve(539609530), array) + Resources2.Resolve(539585740), Resources2.Resolve(539585547));
				return false;
			}
			// A package must be chosen only when the item model says packages are required.
			if ((GetItemModel().PackagesRequired && GetItemModel().SelectedPackage == null))
			{
				MessageBox.Show(Resources2.Resolve(539585638));
				return false;
			}
			if (Enumerable.Any<BoxCADFile>(convertedFiles, CachedDelegates.DelegateFactory.IsMissingRequiredData))
			{
				MessageBox.Show(Resources2.Resolve(539585602));
				return false;
			}
			if (Enumerable.Any<BoxCADFile>(selectedFiles, new Func<BoxCADFile, bool>(HasInvalidModelExtension)))
			{
				// With exactly one allowed extension, the message names it through Single;
				// otherwise all allowed extensions are joined into the message.
				if ((Enumerable.Count<string>(GetItemModel().Options.boxCadSettings.AllowedModelExtension) == 1))
				{
					MessageBox.Show(Resources2.Resolve(539583377) + Enumerable.Single<string>(GetItemModel().Options.boxCadSettings.AllowedModelExtension));
					return false;
				}
				MessageBox.Show(Resources2.Resolve(539583457) + string.Join(Resources2.Resolve(539609530), GetItemModel().Options.boxCadSettings.AllowedModelExtension));
				return false;
			}
			else if (Enumerable.Any<BoxCADFile>(selectedFiles, new Func<BoxCADFile, bool>(HasInvalidDrawingExtension)))
			{
				if ((Enumerable.Count<string>(GetItemModel().Options.boxCadSettings.AllowedDrawingExtension) == 1))
				{
					MessageBox.Show(Resources2.Resolve(539583272) + Enumerable.Single<string>(GetItemModel().Options.boxCadSettings.AllowedDrawingExtension));
					return false;
				}
				MessageBox.Show(Resources2.Resolve(539583355) + string.Join(Resources2.Resolve(539609530), GetItemModel().Options.boxCadSettings.AllowedDrawingExtension));
				return false;
			}
			else
			{
				// Empty files are reported with the same message as blank names.
				if (Enumerable.Any<BoxCADFile>(selectedFiles, new Func<BoxCADFile, bool>(IsEmptyFile)))
				{
					MessageBox.Show(Resources2.Resolve(539585671));
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Drops any text before a resolved marker so that only the XML part is parsed. If the path
		/// is null or the marker is absent, nothing changes.
		/// </summary>
		private void LoadSavedSelections(string path)
		{
			if (path == null)
			{
				return;
			}
			int num = path.IndexOf(Resources2.Resolve(539567446));
			if (num >= 0)
			{
				try
				{
					path = path.Substring(num);
					var xml = XDocument.Parse(path);
					// The dictionary is cleared only after parsing succeeds, so malformed XML
					// leaves the earlier entries. A missing attribute throws inside the loop and
					// is swallowed, leaving only the entries added so far.
					GetSession().importedProperties.Clear();
					foreach (XElement element in xml.Root.Elements(Resources2.Resolve(539573120)))
					{
						string name = element.Attribute(Resources2.Resolve(539591293)).Value;
						// When a name appears more than once, the first value is kept.
						if (!GetSession().importedProperties.ContainsKey(name))
						{
							GetSession().importedProperties.Add(name, element.Attribute(Resources2.Resolve(539573229)).Value);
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
