/*
 * Holds the row and panel state behind an upload picker: each BoxFileItem is one file row whose
 * setters raise PropertyChanged only when a value really changes, and whose File getter packs the
 * row into a BoxCADFile for sending. The enclosing ElementSet keeps panel flags whose setters
 * raise the name of the matching Visibility property, so bindings to the Visibility getters
 * refresh. It also builds the combo box lists from the active document's project parameters and
 * view folder names. SyncSelectedItem then selects the stored choice in ActiveComboBox.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core.RPC;

namespace AssetColumns
{
	public sealed partial class ColumnPickerView : UserControl, IUploadSession
	{
		public sealed partial class ElementSet : INotifyPropertyChanged
		{
			/// <summary>
			/// One file row; the underscore-prefixed properties read and write the backing fields
			/// without raising any event, while their public twins raise PropertyChanged.
			/// </summary>
			public sealed class BoxFileItem : INotifyPropertyChanged
			{
				public string ExternalId;

				private string storedFileName;

				private string storedRevitName;

				private string storedBoxFileName;

				private string storedVersion;

				private string storedPath;

				private string assetType;

				private StatusCode? selectedStatus;

				public StatusCode? FolderId;

				public StatusCode? MasterId;

				public StatusCode? AreaFileId;

				public bool IsModelFile;

				public bool StatusCodeRequired;

				private bool storedReadOnly;

				private ObservableList<ColumnEntry> properties;

				private ObservableList<StatusOption> selectableStatuses;

				public event PropertyChangedEventHandler PropertyChanged;

				private void RaisePropertyChanged(string propertyname)
				{
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
					}
				}

				public string _Name
				{
					get
					{
						return this.storedFileName;
					}
					set
					{
						this.storedFileName = value;
					}
				}

				public string FileName
				{
					get
					{
						return this._Name;
					}
					set
					{
						if (this._Name != value)
						{
							this._Name = value;
							this.RaisePropertyChanged("FileName");
						}
					}
				}

				public string _RevitName
				{
					get
					{
						return this.storedRevitName;
					}
					set
					{
						this.storedRevitName = value;
					}
				}

				public string Title
				{
					get
					{
						return this._RevitName;
					}
					set
					{
						if (this._RevitName != value)
						{
							this._RevitName = value;
							this.RaisePropertyChanged("Title");
						}
					}
				}

				public string _BoxFileName
				{
					get
					{
						return this.storedBoxFileName;
					}
					set
					{
						this.storedBoxFileName = value;
					}
				}

				public string BoxFileName
				{
					get
					{
						return this._BoxFileName;
					}
					set
					{
						if (this._BoxFileName != value)
						{
							this._BoxFileName = value;
							this.RaisePropertyChanged("BoxFileName");
						}
					}
				}

				public string _Version
				{
					get
					{
						return this.storedVersion;
					}
					set
					{
						this.storedVersion = value;
					}
				}

				public string Version
				{
					get
					{
						return this._Version;
					}
					set
					{
						if (this._Version != value)
						{
							this._Version = value;
							this.RaisePropertyChanged("Version");
						}
					}
				}

				public string _Path
				{
					get
					{
						return this.storedPath;
					}
					set
					{
						this.storedPath = value;
					}
				}

				public string Path
				{
					get
					{
						return this._Path;
					}
					set
					{
						if (this._Path != value)
						{
							this._Path = value;
							this.RaisePropertyChanged("Path");
						}
					}
				}

				private string ReadAssetType()
				{
					return this.assetType;
				}

				private void WriteAssetType(string value)
				{
					this.assetType = value;
				}

				public string AssetType
				{
					get
					{
						return this.ReadAssetType();
					}
					set
					{
						if (this.ReadAssetType() != value)
						{
							this.WriteAssetType(value);
							this.RaisePropertyChanged("AssetType");
						}
					}
				}

				private StatusCode? ReadSelectedStatus()
				{
					return this.selectedStatus;
				}

				private void WriteSelectedStatus(StatusCode? value)
				{
					this.selectedStatus = value;
				}

				public StatusCode? SelectedStatus
				{
					get
					{
						return this.ReadSelectedStatus();
					}
					set
					{
						// Compares through nullable long so that two nulls count as equal and a
						// null never equals a set value; no event fires when nothing changed.
						long? num = (long?)this.ReadSelectedStatus();
						long? num2 = (long?)value;
						if (!(num.GetValueOrDefault() == num2.GetValueOrDefault() & num.HasValue == num2.HasValue))
						{
							this.WriteSelectedStatus(value);
							this.RaisePropertyChanged("SelectedStatus");
						}
					}
				}

				/// <summary>
				/// Derived on each read from MasterId, so it raises no event of its own; a row with
				/// no MasterId counts as new.
				/// </summary>
				public bool NewToBox
				{
					get
					{
						return this.MasterId == null;
					}
				}

				/// <summary>
				/// Shares its storage with the public StatusCodeRequired field; writing that field
				/// directly bypasses this notification.
				/// </summary>
				public bool ShowStatusColumn
				{
					get
					{
						return this.StatusCodeRequired;
					}
					set
					{
						if (this.StatusCodeRequired != value)
						{
							this.StatusCodeRequired = value;
							this.RaisePropertyChanged("ShowStatusColumn");
						}
					}
				}

				public bool _IsReadOnly
				{
					get
					{
						return this.storedReadOnly;
					}
					set
					{
						this.storedReadOnly = value;
					}
				}

				public bool IsReadOnly
				{
					get
					{
						return this._IsReadOnly;
					}
					set
					{
						if (this._IsReadOnly != value)
						{
							this._IsReadOnly = value;
							this.RaisePropertyChanged("IsReadOnly");
						}
					}
				}

				/// <summary>
				/// Builds a fresh BoxCADFile on every read, so later row edits are not seen by an
				/// earlier result. Properties must be set first, since each entry is converted with
				/// toProperty and a null list cannot be enumerated.
				/// </summary>
				public BoxCADFile File
				{
					get
					{
						return new BoxCADFile
						{
							ExternalID = this.ExternalId,
							Name = this.FileName,
							MasterID = this.MasterId,
							AreaFileID = this.AreaFileId,
							FolderID = this.FolderId,
							ModelFile = this.IsModelFile,
							Properties = (from s in this.Properties
						select s.toProperty()).ToList<BoxCADProperty>(),
							SelectedStatusID = this.SelectedStatus,
							StatusCodeRequired = this.StatusCodeRequired,
							Path = this.Path
						};
					}
				}

				/// <summary>
				/// The setter always raises, even when the same list is assigned again.
				/// </summary>
				public ObservableList<ColumnEntry> Properties
				{
					get
					{
						return this.properties;
					}
					set
					{
						this.properties = value;
						this.RaisePropertyChanged("Properties2");
					}
				}

				/// <summary>
				/// The setter raises on every assignment, with no equality check.
				/// </summary>
				public ObservableList<StatusOption> SelectableStatuses
				{
					get
					{
						return this.selectableStatuses;
					}
					set
					{
						this.selectableStatuses = value;
						this.RaisePropertyChanged("SelectableStatuses");
					}
				}
			}

			/// <summary>
			/// Plain flag with no change notification, so bindings will not see updates to it.
			/// </summary>
			public bool PackagesRequired
			{
				get
				{
					return this.packagesRequiredFlag;
				}
				set
				{
					this.packagesRequiredFlag = value;
				}
			}

			/// <summary>
			/// Raises the Visibility property's name rather than its own, because that is what the
			/// view binds to.
			/// </summary>
			public bool ShowUploadLogTextBox
			{
				get
				{
					return this.uploadLogVisibleFlag;
				}
				set
				{
					this.uploadLogVisibleFlag = value;
					this.raisePropertyChanged("ShowUploadLogTextBoxVisibility");
				}
			}

			/// <summary>
			/// Maps the flag to Collapsed when false and to Visible when true, on every read.
			/// </summary>
			public Visibility ShowUploadLogTextBoxVisibility
			{
				get
				{
					if (!this.uploadLogVisibleFlag)
					{
						return Visibility.Collapsed;
					}
					return Visibility.Visible;
				}
			}

			public string LogMessage
			{
				get
				{
					return this.logMessageText;
				}
				set
				{
					if (this.logMessageText != value)
					{
						this.logMessageText = value;
						this.raisePropertyChanged("LogMessage");
					}
				}
			}

			/// <summary>
			/// Like ShowUploadLogTextBox, the setter raises the Visibility property's name and
			/// always fires.
			/// </summary>
			public bool ShowPackages
			{
				get
				{
					return this.showPackagesFlag;
				}
				set
				{
					this.showPackagesFlag = value;
					this.raisePropertyChanged("ShowPackagesBoxVisibility");
				}
			}

			public Visibility ShowPackagesBoxVisibility
			{
				get
				{
					if (!this.showPackagesFlag)
					{
						return Visibility.Collapsed;
					}
					return Visibility.Visible;
				}
			}

			/// <summary>
			/// Calls refreshHandler with null sender and args; the owner argument is not passed on.
			/// </summary>
			private void RaiseRefresh(object owner)
			{
				if (this.refreshHandler != null)
				{
					this.refreshHandler(null, null);
				}
			}

			/// <summary>
			/// Produces two lists: ComboBoxItems has an empty entry, "Name" and four localized
			/// entries before the collected names, while ComboBoxItems2 has only the empty entry
			/// and "Name" before them.
			/// </summary>
			private void LoadComboBoxItems()
			{
				IEnumerable<View> items = ViewCollector.GetItems2016(Options.document, true, true);
				List<string> list = new List<string>();
				// Reads every project-information parameter name from the document's parameter
				// map.
				ParameterMapIterator iterator = Options.document.ProjectInformation.ParametersMap.ForwardIterator();
				while (iterator.MoveNext())
				{
					list.Add(iterator.Key);
				}
				// Merges the parameter names with the folder names from the collected views, drops
				// duplicates and sorts. For example, keys B and A with folder names A and C give
				// A, B, C, so ComboBoxItems2 becomes "", "Name", A, B, C.
				list = (from s in list.Concat<string>(ParameterNameReader.getFolderNamesTree(items, false, false)).Distinct<string>()
					select s).ToList<string>();
				list.Sort();
				List<string> list2 = new List<string> { "", "Name", Localizer.iib(-1995029329), Localizer.iib(-1995029350), Localizer.iib(-1995029365), Localizer.iib(-1995029391) };
				foreach (string item2 in list)
				{
					list2.Add(item2);
				}
				this.ComboBoxItems = list2;
				this.ComboBoxItems2 = new List<string> { "", "Name" };
				foreach (string item3 in list)
				{
					this.ComboBoxItems2.Add(item3);
				}
			}

			/// <summary>
			/// Must run after ComboBoxItems is filled, since the index lookup depends on it.
			/// </summary>
			private void SyncSelectedItem()
			{
				// A stored selection missing from the list falls back to index 0, the empty entry.
				if (this.ComboBoxItems.IndexOf(_WorkSetSelected) == -1)
				{
					ActiveComboBox.SelectedIndex = 0;
					return;
				}
				// Clearing to -1 first makes the control see a change even when the index to set
				// is the same as the current one.
				ActiveComboBox.SelectedIndex = -1;
				ActiveComboBox.SelectedIndex = this.ComboBoxItems.IndexOf(_WorkSetSelected);
			}
		}
	}
}
