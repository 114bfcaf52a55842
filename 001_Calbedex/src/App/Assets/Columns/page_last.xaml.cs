/*
 * Summarizes the upload session's pending changes for a wizard page, sorting them into three text
 * panels: added, updated and deleted. The shared UploadSession in Options is read by
 * RefreshSummary and written by the checkbox and completion handlers. RefreshSummary clears the
 * panels, optionally maps box CAD files from external ID to full path, and appends bold headings
 * followed by comma-separated name lists. It then raises PropertyChanged for the three visibility
 * flags so bindings re-read them. Options must be set before RefreshSummary runs, because it is
 * dereferenced without a null check.
 */
#region Using Directives

using Calbedex.Plugins.Core.RPC;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

#endregion

namespace App.Assets.Columns
{
	public sealed partial class ChangeSummaryPage : UserControl, IWizardPage, INotifyPropertyChanged
	{
		#region Properties

		public UploadSession
			Options { get; set; }

		public string Title
			=> StringResolver.Resolve(539589155);

		public bool SkipPage => false;

		#endregion

		#region Click handler

		/// <summary>
		/// Multicast delegate built up by AddClickHandler and RemoveClickHandler; OnFileChangeClick
		/// forwards the button's event to whatever is attached here.
		/// </summary>
		private RoutedEventHandler btnFileChangeClick;

		public void AddClickHandler(RoutedEventHandler handler)
		{
			btnFileChangeClick += handler;
		}

		public void RemoveClickHandler(RoutedEventHandler handler)
		{
			btnFileChangeClick -= handler;
		}

		#endregion

		#region Completed

		public event VoidCallback Completed;

		#endregion

		#region Summary text

		/// <summary>
		/// Adds a Run, wrapped in Bold when isBold is set, then an optional LineBreak; every caller
		/// passes true for the break, so headings and lists each sit on their own line.
		/// </summary>
		private void AppendSummaryText(
			TextBlock textBlock,
			string str,
			bool addLineBreakAfter,
			bool isBold)
		{
			if (isBold)
				textBlock.Inlines.Add(new Bold(new Run(str)));
			else
				textBlock.Inlines.Add(new Run(str));

			if (addLineBreakAfter)
				textBlock.Inlines.Add(new LineBreak());
		}

		#endregion

		#region Property changed

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string name)
		{
			PropertyChangedEventHandler handler = PropertyChanged;

			handler?.Invoke(this, new PropertyChangedEventArgs(name));
		}

		#endregion

		#region Summary

		/// <summary>
		/// These flags are computed from inline counts and raise nothing themselves, so
		/// RefreshSummary notifies bindings explicitly once all panels are filled.
		/// </summary>
		public bool AddVisible => AddSummaryText.Inlines.Count > 0;

		public bool UpdateVisible => UpdateSummaryText.Inlines.Count > 0;

		public bool DeleteVisible => DeleteSummaryText.Inlines.Count > 0;

		public void RefreshSummary()
		{
			AddSummaryText.Inlines.Clear();
			UpdateSummaryText.Inlines.Clear();
			DeleteSummaryText.Inlines.Clear();

			// File paths are shown only when settings exist, HasBoxPage is set and there is at
			// least one box CAD file.
			bool boxPage = Options.boxCadSettings != null &&
				Options.boxCadSettings.HasBoxPage &&
				CollectionHelpers.HasItems<BoxCADFile>(Options.boxCadFiles);

			Dictionary<string, string> dictionary = new Dictionary<string, string>();

			if (boxPage)
			{
				// ToDictionary throws if two files share an ExternalID.
				dictionary =
					Options.boxCadFiles.ToDictionary(
						a => a.ExternalID,
						a => a.Path + "\\" + a.Name);
			}

			string fileName;

			if (Options.autoCreateFolders)
			{
				string revitLinkName =
					ViewSelectionPage.SelectionViewModel.FindSelectedViewName(Options);

				if (boxPage &&
					dictionary.ContainsKey(string.Empty))
				{
					fileName = StringResolver.Resolve(539589141) + dictionary[string.Empty];
				}
				else
				{
					fileName = string.Empty;
				}

				if (Options.lastModifiedId.HasValue)
				{
					string elementName =
						Options.GetDocument().GetElement(
							ElementIdExtensions.ToElementId(
								Options.lastModifiedId.Value)).Name;

					// With no selected view name the linked-model note goes to the add panel;
					// otherwise it goes to the update panel.
					var panel =
						revitLinkName == null ?
							AddSummaryText :
							UpdateSummaryText;

					AppendSummaryText(
						panel,
						"Model was linked but edited",
						true,
						true);

					AppendSummaryText(
						revitLinkName == null ?
							AddSummaryText :
							UpdateSummaryText,
						elementName + fileName,
						true,
						false);
				}
				else if (revitLinkName != null)
				{
					AppendSummaryText(
						DeleteSummaryText,
						"Unloaded model was linked",
						true,
						true);

					if (fileName != null)
					{
						AppendSummaryText(
							DeleteSummaryText,
							fileName,
							true,
							false);
					}
				}
			}

			// Each level without a name contributes "code, "; ToString(0, Length - 2) drops the
			// final separator, e.g. "L1, L3, " becomes "L1, L3".
			StringBuilder newEmptyElements = new StringBuilder();

			foreach (UploadSession.LevelInfo2
				element in Options.levels)
			{
				if (element.levelName == null)
				{
					newEmptyElements.Append(element.levelCode + ", ");
				}
			}

			if (newEmptyElements.Length > 0)
			{
				AppendSummaryText(
					AddSummaryText,
					"No matching SectionBox found",
					true,
					true);

				AppendSummaryText(
					AddSummaryText,
					newEmptyElements.ToString(0, newEmptyElements.Length - 2),
					true,
					false);
			}

			// Index i pairs each list with its heading: pendingChanges gets "Removed" and
			// itemChanges gets "Updated". Both lists are split by change type, so one panel can
			// receive a heading from each list.
			List<UploadSession.ExportItem>[] lists = new List<UploadSession.ExportItem>[]
			{
				Options.pendingChanges,
				Options.itemChanges
			};

			string[] actions = new[]
			{
				"Removed",
				"Updated"
			};

			for (int i = 0; i < 2;)
			{
				StringBuilder added = new StringBuilder();

				StringBuilder updated = new StringBuilder();

				StringBuilder deleted = new StringBuilder();

				foreach (UploadSession.ExportItem
					child in lists[i])
				{
					string fileName2;
					// A section box whose external ID maps to a file becomes "name + resolved text
					// + path, "; otherwise just "name, ".
					if (boxPage && dictionary.ContainsKey(child.SectionBoxExternalId))
					{
						fileName2 =
							child.SectionBoxName + StringResolver.Resolve(539589141) +
							dictionary[child.SectionBoxExternalId] + ", ";
					}
					else
					{
						fileName2 = child.SectionBoxName + ", ";
					}

					// Change types other than New, Update and Delete are not listed.
					switch (child.Type)
					{
						case UploadSession.ExportItem.ChangeType.New:
							added.Append(fileName2);
							break;
						case UploadSession.ExportItem.ChangeType.Update:
							updated.Append(fileName2);
							break;
						case UploadSession.ExportItem.ChangeType.Delete:
							deleted.Append(fileName2);
							break;
					}
				}

				if (added.Length > 0)
				{
					AppendSummaryText(
						AddSummaryText,
						actions[i],
						true,
						true);

					AppendSummaryText(
						AddSummaryText,
						added.ToString(0, added.Length - 2),
						true,
						false);
				}

				if (updated.Length > 0)
				{
					AppendSummaryText(
						UpdateSummaryText,
						actions[i],
						true,
						true);

					AppendSummaryText(
						UpdateSummaryText,
						updated.ToString(0, updated.Length - 2),
						true,
						false);
				}

				if (deleted.Length > 0)
				{
					AppendSummaryText(
						DeleteSummaryText,
						actions[i],
						true,
						true);

					AppendSummaryText(
						DeleteSummaryText,
						deleted.ToString(0, deleted.Length - 2),
						true,
						false);
				}

				i++;
			}

			// Notifying after all three panels are rebuilt lets bound elements show or hide each
			// section to match its new content.
			OnPropertyChanged("AddVisible");
			OnPropertyChanged("UpdateVisible");
			OnPropertyChanged("DeleteVisible");
		}

		#endregion

		public ChangeSummaryPage()
		{
			InitializeComponent();
			// Bindings in the markup resolve against this page's own properties.
			DataContext = this;
		}

		private void OnFileChangeClick(object sender, RoutedEventArgs e)
			=> btnFileChangeClick?.Invoke(sender, e);

		private void OnBackClick(object sender, RoutedEventArgs e)
			=> RaiseCompleted();

		private void visibilityChanged(object sender, RoutedEventArgs e)
		{
			if (Options != null)
			{
				// True and indeterminate (null) both enable export; only an explicit false
				// disables it.
				if ((sender as CheckBox)?.IsChecked != false)
				{
					Options.isExportEnabled = true;
				}
				else
				{
					Options.isExportEnabled = false;
				}
			}
		}

		/// <summary>
		/// isReadOnly is set only when Completed has a subscriber; with none, Options is left
		/// untouched.
		/// </summary>
		public void RaiseCompleted()
		{
			if (Completed != null)
			{
				Options.isReadOnly = true;
				Completed();
			}
		}

		/// <summary>
		/// Leaving the page rebuilds the summary from the current session state.
		/// </summary>
		void IWizardPage.OnLeave() => RefreshSummary();

		void IWizardPage.OnEnter() => RaiseCompleted();

		/// <summary>
		/// Always false, so this page never enables the wizard's Next step itself.
		/// </summary>
		public bool NextEnabled => false;
	}
} // End of namespace App.Assets.Columns
