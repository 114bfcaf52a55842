/*
 * Wizard page whose list rows each carry a chosen view port, plus one name format shared by all
 * rows. Leaving the page clears the list and reloads it on a thread-pool thread through
 * SelectionViewModel.LoadItems. LoadItems disables Next, fills rows on the UI dispatcher, sorts
 * them and enables Next again, and each NextEnabled change is forwarded as Completed. Entering the
 * page, when ApplyRequested has a handler, checks the export item names, copies each row's view
 * port and file store path onto the matching export items of the shared UploadSession, stores the
 * name format and raises ApplyRequested.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace App.Assets.Columns
{
	public sealed partial class SelectionPage : UserControl, IWizardPage
	{
		/// <summary>
		/// The view model lives in DataContext and GetViewModel casts it back; the NextEnabled
		/// subscription made here is the only source of Completed.
		/// </summary>
		public SelectionPage()
		{
			InitializeComponent();
			this.SetViewModel(new SelectionViewModel());
			this.GetViewModel().AddNextEnabledChanged(new EventHandler(this.OnNextEnabledChanged));
		}

		public UploadSession GetOptions()
		{
			return this.GetViewModel().Options2;
		}

		/// <summary>
		/// Write-only; SkipPage, OnEnter, LoadItems and the visibility getters all dereference
		/// Options2, so it must be set before they run.
		/// </summary>
		public UploadSession Options
		{
			set
			{
				this.GetViewModel().Options2 = value;
			}
		}

		public string Title
		{
			get
			{
				return StringResolver.Resolve(539587080);
			}
		}

		public bool SkipPage
		{
			get
			{
				// The page is shown only when views are included and at least one export item is
				// not a Delete; e.g. three items that are all Delete give a count of 0, so the
				// page is skipped, and a null itemChanges skips it too.
				if (this.GetViewModel().Options2.includeViews && this.GetViewModel().Options2.itemChanges != null)
				{
					List<UploadSession.ExportItem> items = this.GetViewModel().Options2.itemChanges;
					return items.Count((UploadSession.ExportItem item) => item.Action != UploadSession.ExportItem.ActionKind.Delete) == 0;
				}
				return true;
			}
		}

		public bool NextEnabled
		{
			get
			{
				return this.GetViewModel().NextEnabled;
			}
		}

		public SelectionViewModel GetViewModel()
		{
			return (SelectionViewModel)base.DataContext;
		}

		public void SetViewModel(SelectionViewModel model)
		{
			base.DataContext = model;
		}

		public void OnLeave()
		{
			// Clearing List first drops the old rows; LoadItems then runs on a pool thread and
			// receives this page's Dispatcher so it can marshal FillItems back to the UI thread.
			this.GetViewModel().List = null;
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.GetViewModel().LoadItems), this.Dispatcher);
		}

		public event EventHandler Completed;

		private void OnNextEnabledChanged(object sender, EventArgs e)
		{
			if (this.Completed != null)
			{
				this.Completed(sender, e);
			}
		}

		public event VoidCallback ApplyRequested;

		public void OnEnter()
		{
			// Nothing happens unless a handler is attached to ApplyRequested.
			if (this.ApplyRequested != null)
			{
				List<UploadSession.ExportItem> items = this.GetViewModel().Options2.itemChanges;
				foreach (string name in items.Select((UploadSession.ExportItem item) => item.Name))
				{
					// One name with a control character shows a message and aborts before any
					// export item is changed.
					if (PathUtils.ContainsControlChar(name))
					{
						MessageBox.Show(StringResolver.Resolve(539587190) + name + StringResolver.Resolve(539587167), StringResolver.Resolve(539586976));
						return;
					}
				}
				// Both maps are keyed by row Id: the first holds the chosen view port id, the
				// second the file store path.
				Dictionary<long, long> dictionary = new Dictionary<long, long>();
				Dictionary<long, string> dictionary2 = new Dictionary<long, string>();
				foreach (SelectionViewModel.ListItem listItem in this.GetViewModel().List)
				{
					// A row left at index -1 is mapped by Math.Max to its first view port.
					dictionary[listItem.Id] = listItem.ViewPortList[Math.Max(0, listItem.SelectedViewPortIndex)].ViewPortId;
					dictionary2[listItem.Id] = listItem.FileStorePath;
				}
				foreach (UploadSession.ExportItem item in this.GetViewModel().Options2.itemChanges)
				{
					// Export items whose SourceId has no matching row keep their existing
					// ViewPortId and FilePath.
					if (dictionary.ContainsKey(item.SourceId))
					{
						long value = dictionary[item.SourceId];
						// A view port id of 0 or less is stored as null; e.g. 42 stays 42, while 0
						// becomes null.
						item.ViewPortId = ((value > 0L) ? new long?(dictionary[item.SourceId]) : null);
						item.FilePath = dictionary2[item.SourceId];
					}
				}
				// The format index is saved in documentVersion, which LoadItems reads back into
				// NameFormatIndex on the next load.
				this.GetViewModel().Options2.documentVersion = this.GetViewModel().NameFormatIndex;
				this.ApplyRequested();
			}
		}

		private void OnViewPortSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			SelectionViewModel.ListItem listItem = ((ComboBox)sender).DataContext as SelectionViewModel.ListItem;
			int selectedIndex = ((ComboBox)sender).SelectedIndex;
			// A -1 from the combo is ignored when the row already has a view port, so index 2
			// stays 2; only a row that was itself at -1 falls back to index 0 and raises a change
			// notification.
			if (listItem.SelectedViewPortIndex >= 0 && selectedIndex < 0)
			{
				return;
			}
			listItem.SelectedViewPortIndex = selectedIndex;
			if (listItem.SelectedViewPortIndex >= 0)
			{
				// The row's level follows the chosen view port's LevelName2.
				listItem.LevelName = listItem.ViewPortList[listItem.SelectedViewPortIndex].LevelName2;
				return;
			}
			listItem.SelectedViewPortIndex = 0;
			listItem.NotifyPropertyChanged(StringResolver.Resolve(539587066));
		}

		private void OnShowTreeClick(object sender, RoutedEventArgs e)
		{
			string filterText = string.Empty;
			TrackedCollection<SelectionViewModel.ListItem> items = this.GetViewModel().List;
			// Select is lazy, so each TreeRecord is built when the tree page enumerates the
			// sequence and reads the row values at that moment.
			TreeViewPage viewsPage = new TreeViewPage(filterText, items.Select(delegate(SelectionViewModel.ListItem item)
			{
				TreeViewPage.TreeRecord record = new TreeViewPage.TreeRecord();
				record.Category = item.Discipline;
				record.Group = item.SubDiscipline;
				record.Label = item.CalbedexName;
				record.Subgroup = item.LevelName;
				return record;
			}));
			DialogHost.GetInstance().Navigate(viewsPage, default(int?), default(int?));
		}

		private void OnLevelComboSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// CalbedexName is refreshed only once loading has finished and a format is actually
			// selected. Before that, List may be null.
			if (this.GetViewModel().NextEnabled && e.AddedItems.Count > 0 && this.LevelCombo.SelectedIndex >= 0)
			{
				// Each row is told to re-read its formatted name, because CalbedexName is computed
				// from the static Owner's NameFormatIndex and is not stored.
				foreach (SelectionViewModel.ListItem listItem in this.GetViewModel().List)
				{
					listItem.NotifyPropertyChanged(StringResolver.Resolve(539587038));
				}
			}
		}

		/// <summary>
		/// A null number always gives the bare name. Otherwise format 1 gives the number alone, 2
		/// puts the number before the name, and 3 puts it after, both joined by the same resolved
		/// separator; 0 and any other value give the name. E.g. name "Plan", number "A1", format 3
		/// gives "Plan", the separator, then "A1".
		/// </summary>
		public static string FormatName(string name, string number, int format)
		{
			if (number == null)
			{
				return name;
			}
			int num = format;
			switch (num)
			{
			case 0:
				return name;
			case 1:
				return number;
			case 2:
				return number + StringResolver.Resolve(539609112) + name;
			case 3:
				return name + StringResolver.Resolve(539609112) + number;
			default:
				return name;
			}
		}

		public sealed partial class SelectionViewModel : INotifyPropertyChanged
		{
			/// <summary>
			/// Session shared by the page and this model.
			/// </summary>
			public UploadSession Options2;

			private TrackedCollection<SelectionViewModel.ListItem> list;

			private EventHandler nextEnabledChanged;

			private bool nextEnabled;

			private int nameFormatIndex;

			/// <summary>
			/// Four entries; FormatName handles indices 0 to 3 and treats any other index like 0.
			/// </summary>
			private string[] nameFormats = new string[]
			{
				StringResolver.Resolve(539593029),
				StringResolver.Resolve(539592890),
				StringResolver.Resolve(539587270),
				StringResolver.Resolve(539587122)
			};

			public bool SheetModeOff
			{
				get
				{
					return true;
				}
			}

			public TrackedCollection<SelectionViewModel.ListItem> List
			{
				get
				{
					return this.list;
				}
				set
				{
					this.list = value;
					this.OnPropertyChanged(StringResolver.Resolve(539586286));
				}
			}

			public bool DisciplineVisible
			{
				get
				{
					// True when either the discipline field or the discipline code field of
					// secondaryLink is neither null nor empty.
					return (this.Options2.secondaryLink.DisciplineField != string.Empty && this.Options2.secondaryLink.DisciplineField != null) || (this.Options2.secondaryLink.DisciplineCodeField != string.Empty && this.Options2.secondaryLink.DisciplineCodeField != null);
				}
			}

			public bool SubDisciplineVisible
			{
				get
				{
					return this.Options2.secondaryLink.SubDisciplineField != string.Empty && this.Options2.secondaryLink.SubDisciplineField != null;
				}
			}

			public bool FileStoreVisible
			{
				get
				{
					// Constant false, even though OnEnter still copies FileStorePath onto export
					// items.
					return false;
				}
			}

			public event PropertyChangedEventHandler PropertyChanged;

			public void AddNextEnabledChanged(EventHandler handler)
			{
				// Lock-free add: if another thread replaces the delegate between the read and the
				// CompareExchange, the loop retries with the newer value, so no handler is lost.
				EventHandler eventHandler = this.nextEnabledChanged;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value = (EventHandler)Delegate.Combine(eventHandler2, handler);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.nextEnabledChanged, value, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}

			public void RemoveNextEnabledChanged(EventHandler handler)
			{
				// Same retry loop as AddNextEnabledChanged, removing the handler instead of adding
				// it.
				EventHandler eventHandler = this.nextEnabledChanged;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value = (EventHandler)Delegate.Remove(eventHandler2, handler);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.nextEnabledChanged, value, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}

			public bool NextEnabled
			{
				get
				{
					return this.nextEnabled;
				}
				// Every assignment raises nextEnabledChanged with null event args, even when the
				// value is unchanged. LoadItems assigns this on its pool thread, so handlers such
				// as the page's Completed forwarding run on that thread.
				set
				{
					this.nextEnabled = value;
					if (this.nextEnabledChanged != null)
					{
						this.nextEnabledChanged(this, null);
					}
				}
			}

			public int NameFormatIndex
			{
				get
				{
					return this.nameFormatIndex;
				}
				set
				{
					this.nameFormatIndex = value;
					this.OnPropertyChanged(StringResolver.Resolve(539587102));
				}
			}

			public string[] NameFormats
			{
				get
				{
					return this.nameFormats;
				}
			}

			private void OnPropertyChanged(string propertyName)
			{
				if (this.PropertyChanged != null)
				{
					this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
				}
			}

			private void EnableNext()
			{
				this.NextEnabled = true;
			}

			/// <summary>
			/// Runs on a pool thread; the argument must be a Dispatcher, because it is cast to one
			/// without a check.
			/// </summary>
			public void LoadItems(object dispatcher)
			{
				SelectionViewModel.LoadContext context = new SelectionViewModel.LoadContext();
				context.Model = this;
				// Next stays disabled until the rebuilt list is published below.
				this.NextEnabled = false;
				context.ExistingItems = new Dictionary<string, DocumentInfo>();
				UploadSelection selection = this.Options2.CreateUploadRequest().FetchSelection(this.Options2.retryCount, new int?(this.Options2.chunkIndex));
				if (selection.GetFiles() != null)
				{
					foreach (DocumentInfo file in selection.GetFiles())
					{
						// Files with the same title overwrite earlier entries, so the last one
						// wins.
						context.ExistingItems[file.GetTitle()] = file;
					}
				}
				// Owner is static, so every ListItem formats CalbedexName with the NameFormatIndex of
				// the model that loaded last.
				SelectionViewModel.ListItem.Owner = this;
				// The saved format is restored before any row is created, so CalbedexName formats
				// with it from the start.
				this.NameFormatIndex = this.Options2.documentVersion;
				context.Items = new List<SelectionViewModel.ListItem>();
				((Dispatcher)dispatcher).Invoke(new System.Windows.Forms.MethodInvoker(context.FillItems), new object[0]);
				// Sorts by Name in descending order, e.g. "B" before "A".
				context.Items.Sort((SelectionViewModel.ListItem first, SelectionViewModel.ListItem second) => second.Name.CompareTo(first.Name));
				// List is set before EnableNext because OnLevelComboSelectionChanged iterates List
				// as soon as NextEnabled is true.
				this.List = new TrackedCollection<SelectionViewModel.ListItem>(context.Items);
				this.EnableNext();
			}

			/// <summary>
			/// Row of the selection list. Only LevelName and Discipline raise notifications, and
			/// only when the value actually changes; Name, Number, SubDiscipline and the view port
			/// fields notify nothing when set.
			/// </summary>
			public sealed class ListItem : INotifyPropertyChanged
			{
				private string name;

				private string number;

				private string levelName;

				private string discipline;

				private string subDiscipline;

				private List<SelectionViewModel.ViewPort> viewPortList;

				private int selectedViewPortIndex;

				private string fileStorePath;

				public string Tag;

				public long Id;

				public static SelectionViewModel Owner;

				public void NotifyPropertyChanged(string propertyName)
				{
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
					}
				}

				public event PropertyChangedEventHandler PropertyChanged;

				public string Name
				{
					get
					{
						return this.name;
					}
					set
					{
						this.name = value;
					}
				}

				public string Number
				{
					get
					{
						return this.number;
					}
					set
					{
						this.number = value;
					}
				}

				public string CalbedexName
				{
					get
					{
						// Recomputed on each read from Name, Number and the static Owner's format,
						// so rows must be notified when the format changes.
						return SelectionPage.FormatName(this.Name, this.Number, SelectionViewModel.ListItem.Owner.NameFormatIndex);
					}
				}

				public string LevelName
				{
					get
					{
						return this.levelName;
					}
					set
					{
						if (this.levelName != value)
						{
							this.levelName = value;
							this.NotifyPropertyChanged(StringResolver.Resolve(539587286));
						}
					}
				}

				public string Discipline
				{
					get
					{
						return this.discipline;
					}
					set
					{
						if (this.discipline != value)
						{
							this.discipline = value;
							this.NotifyPropertyChanged(StringResolver.Resolve(539570853));
						}
					}
				}

				public string SubDiscipline
				{
					get
					{
						return this.subDiscipline;
					}
					set
					{
						this.subDiscipline = value;
					}
				}

				public List<SelectionViewModel.ViewPort> ViewPortList
				{
					get
					{
						return this.viewPortList;
					}
					set
					{
						this.viewPortList = value;
					}
				}

				public int SelectedViewPortIndex
				{
					get
					{
						return this.selectedViewPortIndex;
					}
					set
					{
						this.selectedViewPortIndex = value;
					}
				}

				public Visibility ViewPortComboVisibility
				{
					get
					{
						// Hidden for zero or one view port, so the combo keeps its layout space;
						// it is visible from two view ports up.
						return (this.ViewPortList.Count <= 1) ? Visibility.Hidden : Visibility.Visible;
					}
				}

				public Visibility ViewPortTextVisibility
				{
					get
					{
						// Visible only with exactly one view port, the case where the combo is
						// hidden; e.g. 1 shows the text, while 0 or 3 collapse it.
						return (this.ViewPortList.Count != 1) ? Visibility.Collapsed : Visibility.Visible;
					}
				}

				public string ViewPortText
				{
					get
					{
						// Empty when there are no view ports; an index of -1 falls back to the
						// first view port's name.
						if (this.ViewPortList.Count <= 0)
						{
							return string.Empty;
						}
						return this.ViewPortList[(this.SelectedViewPortIndex >= 0) ? this.SelectedViewPortIndex : 0].Name;
					}
				}

				public string FileStorePath
				{
					get
					{
						return this.fileStorePath;
					}
					set
					{
						this.fileStorePath = value;
					}
				}
			}

			/// <summary>
			/// LevelName2 is copied into a row's LevelName when the view port is selected, and
			/// OnEnter writes ViewPortId to export items when it is above zero.
			/// </summary>
			public sealed class ViewPort
			{
				private string name;

				public string LevelName2;

				public long ViewPortId;

				public string Name
				{
					get
					{
						return this.name;
					}
					set
					{
						this.name = value;
					}
				}
			}

			internal sealed partial class LoadContext
			{
				/// <summary>
				/// LoadItems creates Items empty, has FillItems run with this context on the
				/// dispatcher, then sorts and publishes Items; ExistingItems holds the fetched
				/// files keyed by title.
				/// </summary>
				public SelectionViewModel Model;

				public Dictionary<string, DocumentInfo> ExistingItems;

				public List<SelectionViewModel.ListItem> Items;
			}
		}
	}
}
