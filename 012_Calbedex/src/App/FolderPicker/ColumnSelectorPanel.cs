/*
 * Shows the selected files and their property columns, bound to a ColumnPickerModel that the
 * constructor installs as DataContext, and gates moving on from this step. BeginLoad resets
 * per-load state and hands loading to the model's StartUpload on a thread-pool thread. The model's
 * completion event is routed to OnLoaded, and its selection changes go to LogRequested
 * subscribers. Commit then runs local and server validation and checks that required dropdown
 * properties have values. Only after all checks pass does it write the choices into the shared
 * UploadOptions and raise Changed. The static DefaultComboBox and SelectedPath are shared by every
 * instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Calbedex.Plugins.Core;
using Calbedex.Plugins.Core.RPC;
using Calbedex.ShardDiscoveryService.ApiClient;
using System.Windows.Media;

namespace App.FolderPicker
{
	public sealed partial class ColumnSelectorPanel : UserControl, IFileListControl
	{
		public List<ColumnPickerModel.ColumnItem> Files = new List<ColumnPickerModel.ColumnItem>();

		private List<DataGridColumn> addedColumns;

		private bool isDirty;

		private bool suppressSelectionChange;

		/// <summary>
		/// Static and shared across instances; when set, BeginLoad adds it to mappingComboBoxes so
		/// Commit records its selection.
		/// </summary>
		public static ComboBox DefaultComboBox;

		/// <summary>
		/// Set by BeginLoad only when the stored values contain the key, so otherwise it keeps
		/// whatever an earlier load left.
		/// </summary>
		public static string SelectedPath;

		private int retryCount;

		/// <summary>
		/// Combo boxes whose current selections Commit saves into ComboSelections, keyed by each
		/// control's Name.
		/// </summary>
		private List<ComboBox> mappingComboBoxes = new List<ComboBox>();

		private string pendingWarningText = string.Empty;

		private List<ComboBox> pendingComboBoxes = new List<ComboBox>();

		/// <summary>
		/// Backs the Changed event; Commit does nothing at all while it has no subscriber.
		/// </summary>
		private FinishedHandler changeHandler;

		private EventHandler logHandler;

		internal DataGrid FileGrid;

		private bool componentLoaded;

		/// <summary>
		/// The model must be installed first, because every later GetContext call casts DataContext
		/// back to it.
		/// </summary>
		public ColumnSelectorPanel()
		{
			InitializeComponent();
			SetContext(new ColumnPickerModel());
			GetContext().AddSelectionChanged(delegate(object sender, EventArgs e)
			{
				// logHandler is read when the event fires, not when the lambda is made, so
				// handlers added after construction still receive it.
				if (logHandler != null)
				{
					logHandler(sender, e);
				}
			});
			GetContext().AddUploadCompleted(OnLoaded);
		}

		public UploadOptions GetOptions()
		{
			return GetContext().Options;
		}

		public UploadOptions Options
		{
			set
			{
				GetContext().Options = value;
			}
		}

		public string Title
		{
			get
			{
				return StringDecoder.Get(-1556165767);
			}
		}

		public bool NextEnabled
		{
			get
			{
				return GetContext().NextEnabled;
			}
		}

		/// <summary>
		/// With no project info, or a project without a box page, the step is skipped. Otherwise it
		/// is skipped only when no parameter or entity mapping passes its not-deleted check and
		/// AlwaysShowColumns is false. For example, one live parameter mapping makes this false.
		/// </summary>
		public bool SkipPage
		{
			get
			{
				if (GetContext().Options.ProjectInfo != null && GetContext().Options.ProjectInfo.HasBoxPage)
				{
					List<UploadOptions.MappedParameter> parameterMappings = GetContext().Options.ParameterMappings;
					Func<UploadOptions.MappedParameter, bool> predicate;
					// The delegate is built once and kept in a static field, so later reads reuse
					// it instead of allocating a new one.
					if ((predicate = PredicateCache.IsNotDeletedPredicate) == null)
					{
						predicate = (PredicateCache.IsNotDeletedPredicate = PredicateCache.Instance.IsNotDeleted);
					}
					if (!parameterMappings.Any(predicate))
					{
						List<UploadOptions.MappedParameter> entityMappings = GetContext().Options.EntityMappings;
						Func<UploadOptions.MappedParameter, bool> predicate2;
						if ((predicate2 = PredicateCache.IsNotDeletedEntityPredicate) == null)
						{
							predicate2 = (PredicateCache.IsNotDeletedEntityPredicate = PredicateCache.Instance.IsNotDeletedCached);
						}
						if (!entityMappings.Any(predicate2))
						{
							return !GetContext().Options.AlwaysShowColumns;
						}
					}
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Returns null if DataContext was cleared, and throws if it was replaced by another type.
		/// </summary>
		public ColumnPickerModel GetContext()
		{
			return (ColumnPickerModel)base.DataContext;
		}

		public void SetContext(ColumnPickerModel model)
		{
			base.DataContext = model;
		}

		public event FinishedHandler Changed
		{
			add
			{
				// The compare-exchange loop retries whenever another thread changed the field
				// between the read and the swap, so concurrent subscriptions are not lost.
				FinishedHandler handler = changeHandler;
				FinishedHandler previous;
				do
				{
					previous = handler;
					FinishedHandler combined = (FinishedHandler)Delegate.Combine(previous, value);
					handler = Interlocked.CompareExchange(ref changeHandler, combined, previous);
				}
				while (handler != previous);
			}
			remove
			{
				FinishedHandler handler = changeHandler;
				FinishedHandler previous;
				do
				{
					previous = handler;
					FinishedHandler combined = (FinishedHandler)Delegate.Remove(previous, value);
					handler = Interlocked.CompareExchange(ref changeHandler, combined, previous);
				}
				while (handler != previous);
			}
		}

		public event EventHandler LogRequested
		{
			add
			{
				EventHandler eventHandler = logHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange(ref logHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler eventHandler = logHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange(ref logHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}

		public void BeginLoad()
		{
			// The list is cleared before the background load starts so rows from a previous load
			// are not shown while it runs.
			GetContext().SearchText = AppContext.Lookup(GetContext().Options.GetCacheKey());
			GetContext().List = null;
			isDirty = false;
			mappingComboBoxes.Clear();
			if (DefaultComboBox != null)
			{
				mappingComboBoxes.Add(DefaultComboBox);
			}
			if (GetOptions().StoredValues.ContainsKey(StringDecoder.Get(-1556170681)))
			{
				SelectedPath = GetOptions().StoredValues[StringDecoder.Get(-1556170681)];
			}
			// The control's Dispatcher is passed as the work item's state, giving StartUpload a
			// way back to the UI thread.
			ThreadPool.QueueUserWorkItem(GetContext().StartUpload, base.Dispatcher);
		}

		public void Commit()
		{
			if (changeHandler != null)
			{
				List<BoxCADFile> list = (from ColumnPickerModel.ColumnItem p in GetContext().List
				select p.File).ToList<BoxCADFile>();
				try
				{
					// A false result aborts the commit with nothing written to the options.
					if (!ValidateSelectedFiles(list))
					{
						return;
					}
					// The external ids of mappings marked for deletion are sent along, so the
					// server validates with those deletions taken into account.
					IEnumerable<UploadOptions.MappedParameter> source = GetContext().Options.EntityMappings.Concat(GetContext().Options.ParameterMappings);
					Func<UploadOptions.MappedParameter, bool> predicate;
					if ((predicate = PredicateCache.IsNotDeletedFlagPredicate) == null)
					{
						predicate = (PredicateCache.IsNotDeletedFlagPredicate = PredicateCache.Instance.IsDeleteAction);
					}
					IEnumerable<UploadOptions.MappedParameter> source2 = source.Where(predicate);
					Func<UploadOptions.MappedParameter, string> selector;
					if ((selector = PredicateCache.EntityNameSelector) == null)
					{
						selector = (PredicateCache.EntityNameSelector = PredicateCache.Instance.GetEntityExternalId);
					}
					List<string> list2 = source2.Select(selector).ToList<string>();
					Calbedex.Plugins.Core.RPC.ValidationResult validationResult = GetContext().Settings.Validate(list, list2, GetOptions().ProjectId, false);
					if (validationResult != null)
					{
						List<string> errors = validationResult.errors;
						if (errors != null && errors.Any<string>())
						{
							// Users who cannot ignore errors are blocked by any error. Others go
							// on only when the list holds exactly that one specific message. For
							// example, two errors, or one different error, still block.
							if (!GetOptions().User.CanIgnoreErrors())
							{
								MessageBox.Show(string.Join(StringDecoder.Get(-1556206166), errors));
								return;
							}
							if (errors.Count<string>() > 1 || !errors.Contains(StringDecoder.Get(-1556165729)))
							{
								MessageBox.Show(string.Join(StringDecoder.Get(-1556206166), errors));
								return;
							}
						}
						// Warnings are shown but never stop the commit.
						List<string> warnings = validationResult.warnings;
						if (warnings != null && warnings.Any<string>())
						{
							MessageBox.Show(string.Join(StringDecoder.Get(-1556206166), warnings));
						}
					}
				}
				catch (Exception ex)
				{
					// Every failure ends the commit after a message; a login failure gets its own
					// message instead of the general one.
					Logger.Error(StringDecoder.Get(-1556165756), ex);
					if (ex is ColumnSettings.ClientException)
					{
						MessageBox.Show(ex.Message);
					}
					if (ex is ColumnSettings.LoginException)
					{
						MessageBox.Show(StringDecoder.Get(-1556187595));
						return;
					}
					MessageBox.Show(StringDecoder.Get(-1556165725));
					return;
				}
				using (IEnumerator<ColumnPickerModel.ColumnItem> enumerator = GetContext().List.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						ColumnPickerModel.ColumnItem item = enumerator.Current;
						// For a model file, a property counts when its column is not found or
						// applies to models; for other files the same test uses drawings. A
						// property with dropdown values but no DisplayValue stops the commit with
						// a message naming it.
						if (item.File.ModelFile)
						{
							using (IEnumerator<ColumnPickerModel.PropertyHolder> enumerator2 = item.Properties.GetEnumerator())
							{
								while (enumerator2.MoveNext())
								{
									ColumnMatcher matcher = new ColumnMatcher();
									matcher.property = enumerator2.Current;
									int num = GetContext().Columns.FindIndex(matcher.MatchesPropertyDefinition);
									bool flag2 = (num < 0) || GetContext().Columns[num].Types.Contains(AssetTypeEnum.Model);
									if (matcher.property.DropdownValues.Count > 0 && matcher.property.DisplayValue == null && flag2)
									{
										MessageBox.Show(StringDecoder.Get(-1556165653) + matcher.property.Property.PropertyName + StringDecoder.Get(-1556166138));
										return;
									}
								}
								// This skips the drawing check, so a model file is only tested
								// against model columns.
								continue;
							}
						}
						using (IEnumerator<ColumnPickerModel.PropertyHolder> enumerator2 = item.Properties.GetEnumerator())
						{
							while (enumerator2.MoveNext())
							{
								ColumnIdFilter filter = new ColumnIdFilter();
								filter.Source = enumerator2.Current;
								int num2 = GetContext().Columns.FindIndex(filter.MatchesColumn);
								bool flag3 = (num2 < 0) || GetContext().Columns[num2].Types.Contains(AssetTypeEnum.Drawing);
								if (filter.Source.DropdownValues.Count > 0 && filter.Source.DisplayValue == null && flag3)
								{
									MessageBox.Show(StringDecoder.Get(-1556165653) + filter.Source.Property.PropertyName + StringDecoder.Get(-1556166138));
									return;
								}
							}
						}
					}
				}
				// Cleared first so selections from an earlier commit do not linger; combo boxes
				// with nothing selected are left out.
				GetOptions().ComboSelections.Clear();
				foreach (ComboBox comboBox in mappingComboBoxes)
				{
					if (comboBox.SelectedItem != null)
					{
						GetOptions().ComboSelections.Add(comboBox.Name, comboBox.SelectedItem.ToString());
					}
				}
				GetContext().Options.SelectedFiles = list;
				GetContext().Options.TargetFolder = null;
				GetContext().Options.Log = GetContext().LogMessage;
				UploadOptions options = GetContext().Options;
				// The selected package id becomes the package folder key; with no package selected
				// the folder stays null.
				long? num3 = (GetContext().SelectedPackage != null) ? new long?(GetContext().SelectedPackage.PackageId) : null;
				options.PackageFolder = ((num3 != null) ? new FolderKey?((FolderKey)num3.GetValueOrDefault()) : null);
				// Raised last, once every option is written, so handlers see the completed
				// options.
				changeHandler();
			}
		}
	}
}
