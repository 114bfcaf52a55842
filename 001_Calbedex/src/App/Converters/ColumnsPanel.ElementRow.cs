/*
 * A bindable row for one file shown in a column panel. Each stored value has a plain
 * underscore-prefixed property that only reads or writes storage, plus a public counterpart that
 * compares first and then raises PropertyChanged under its own name. The File getter builds a new
 * BoxCADFile from the current values every time it is read. Handlers are added and removed with a
 * compare-exchange loop, so concurrent subscribers do not overwrite each other.
 */
namespace App.Converters
{
	using System;
	using System.Linq;

	public sealed partial class ColumnsPanel : global::System.Windows.Controls.UserControl, global::IColumnPanel, global::System.Windows.Markup.IComponentConnector, global::System.Windows.Markup.IStyleConnector
	{
		public sealed partial class ElementModel : global::System.ComponentModel.INotifyPropertyChanged
		{
			public sealed class ElementRow : global::System.ComponentModel.INotifyPropertyChanged
			{
				private global::System.ComponentModel.PropertyChangedEventHandler propertyChanged;
				public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged
				{
					add
					{
						// Builds the combined delegate from a snapshot and stores it only if the
						// field still holds that snapshot. Otherwise it retries with the value
						// CompareExchange returned, so a handler added by another thread is kept.
						var old = this.propertyChanged;
						global::System.ComponentModel.PropertyChangedEventHandler snapshot;
						do
						{
							snapshot = old;
							var value_ = (global::System.ComponentModel.PropertyChangedEventHandler)global::System.Delegate.Combine(snapshot, value);
							old = global::System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, value_, snapshot);
						}
						while (old != snapshot);
					}

					remove
					{
						var old = this.propertyChanged;
						global::System.ComponentModel.PropertyChangedEventHandler snapshot;
						do
						{
							snapshot = old;
							// If the handler was never added, Remove returns the snapshot
							// unchanged and the exchange leaves the field as it was.
							var value_ = (global::System.ComponentModel.PropertyChangedEventHandler)global::System.Delegate.Remove(snapshot, value);
							old = global::System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, value_, snapshot);
						}
						while (old != snapshot);
					}
				}

				/// <summary>
				/// These public fields raise no change notification, so bindings are not refreshed
				/// when they are written.
				/// </summary>
				public string ExternalId;
				private string storedName, storedRevitName, storedBoxFileName, storedVersion, storedPath, assetType;
				private global::System.Nullable<ExportHandle> selectedStatus;
				public global::System.Nullable<ExportHandle> FolderId, MasterId, AreaFileId;
				public bool ModelFile, showStatusColumn;
				private bool isReadOnly;
				private void RaisePropertyChanged(string a)
				{
					// Reads the field once into a local, so a remove on another thread between the
					// null check and the call cannot leave a null delegate to invoke.
					global::System.ComponentModel.PropertyChangedEventHandler h = this.propertyChanged;
					if ((null != h))
					{
						h.Invoke(this, new global::System.ComponentModel.PropertyChangedEventArgs(a));
					}
				}

				private string GetAssetType()
				{
					return assetType;
				}

				private void SetAssetType(string a)
				{
					assetType = a;
				}

				private global::System.Nullable<ExportHandle> GetSelectedStatus()
				{
					return selectedStatus;
				}

				private void SetSelectedStatus(global::System.Nullable<ExportHandle> a)
				{
					selectedStatus = a;
				}

				private global::PropertyCollection<global::App.Converters.ColumnsPanel.ElementModel.ElementProperty> properties;
				private global::PropertyCollection<global::App.Converters.ColumnsPanel.ElementModel.KeyValueItem> selectableStatuses;
				/// <summary>
				/// Writing _Name stores the value with no event; only the FileName setter notifies
				/// bindings.
				/// </summary>
				public string _Name
				{
					get
					{
						return storedName;
					}

					set
					{
						storedName = value;
					}
				}

				public string FileName
				{
					get
					{
						return _Name;
					}

					set
					{
						// String != compares by value, so writing the same text, or null over
						// null, raises nothing.
						if ((_Name != value))
						{
							_Name = value;
							RaisePropertyChanged("FileName");
						}
					}
				}

				public string _RevitName
				{
					get
					{
						return storedRevitName;
					}

					set
					{
						storedRevitName = value;
					}
				}

				/// <summary>
				/// Title is backed by _RevitName, and the event is raised under "Title".
				/// </summary>
				public string Title
				{
					get
					{
						return _RevitName;
					}

					set
					{
						if ((_RevitName != value))
						{
							_RevitName = value;
							RaisePropertyChanged("Title");
						}
					}
				}

				public string _BoxFileName
				{
					get
					{
						return storedBoxFileName;
					}

					set
					{
						storedBoxFileName = value;
					}
				}

				public string BoxFileName
				{
					get
					{
						return _BoxFileName;
					}

					set
					{
						if ((_BoxFileName != value))
						{
							_BoxFileName = value;
							RaisePropertyChanged("BoxFileName");
						}
					}
				}

				public string _Version
				{
					get
					{
						return storedVersion;
					}

					set
					{
						storedVersion = value;
					}
				}

				public string Version
				{
					get
					{
						return _Version;
					}

					set
					{
						if ((_Version != value))
						{
							_Version = value;
							RaisePropertyChanged("Version");
						}
					}
				}

				public string _Path
				{
					get
					{
						return storedPath;
					}

					set
					{
						storedPath = value;
					}
				}

				public string Path
				{
					get
					{
						return _Path;
					}

					set
					{
						if ((_Path != value))
						{
							_Path = value;
							RaisePropertyChanged("Path");
						}
					}
				}

				public string AssetType
				{
					get
					{
						return GetAssetType();
					}

					set
					{
						if ((GetAssetType() != value))
						{
							SetAssetType(value);
							RaisePropertyChanged("AssetType");
						}
					}
				}

				public global::System.Nullable<ExportHandle> SelectedStatus
				{
					get
					{
						return GetSelectedStatus();
					}

					set
					{
						global::System.Nullable<ExportHandle> current = GetSelectedStatus();
						// Both sides are compared as long values, so two handles that convert to
						// the same number count as unchanged. For example, null to null or 5 to 5
						// raises nothing, while null to 5 raises, because lifted != treats null
						// and a value as unequal.
						global::System.Nullable<long> currentValue = current.HasValue ? (long)current.Value : (global::System.Nullable<long>)null;
						global::System.Nullable<long> newValue = value.HasValue ? (long)value.Value : (global::System.Nullable<long>)null;
						if (currentValue != newValue)
						{
							SetSelectedStatus(value);
							RaisePropertyChanged("SelectedStatus");
						}
					}
				}

				/// <summary>
				/// NewToBox is read from the public MasterId field and raises no event when that
				/// field changes.
				/// </summary>
				public bool NewToBox
				{
					get
					{
						return !MasterId.HasValue;
					}
				}

				public bool ShowStatusColumn
				{
					get
					{
						return showStatusColumn;
					}

					set
					{
						// The public showStatusColumn field can also be written directly, which
						// skips this event; File reads that field for StatusCodeRequired.
						if ((showStatusColumn != value))
						{
							showStatusColumn = value;
							RaisePropertyChanged("ShowStatusColumn");
						}
					}
				}

				public bool _IsReadOnly
				{
					get
					{
						return isReadOnly;
					}

					set
					{
						isReadOnly = value;
					}
				}

				public bool IsReadOnly
				{
					get
					{
						return _IsReadOnly;
					}

					set
					{
						// Writing _IsReadOnly directly changes the value without notifying
						// bindings.
						if ((_IsReadOnly != value))
						{
							_IsReadOnly = value;
							RaisePropertyChanged("IsReadOnly");
						}
					}
				}

				public global::Calbedex.Plugins.Core.RPC.BoxCADFile File
				{
					get
					{
						// A new object is built on each read, with Name taken from FileName.
						// Title, BoxFileName, Version and AssetType are not copied. Select throws
						// if Properties is null.
						var result = new global::Calbedex.Plugins.Core.RPC.BoxCADFile
						{
							ExternalID = ExternalId, Name = FileName, MasterID = MasterId, AreaFileID = AreaFileId, FolderID = FolderId, ModelFile = ModelFile,
							Properties = Properties.Select(a => a.ToBoxProperty()).ToList(), SelectedStatusID = SelectedStatus,
							StatusCodeRequired = showStatusColumn, Path = Path
						};
						return result;
					}
				}

				public global::PropertyCollection<global::App.Converters.ColumnsPanel.ElementModel.ElementProperty> Properties
				{
					get
					{
						return properties;
					}

					set
					{
						// Raises the event on every set, even when the same collection reference
						// is assigned again.
						properties = value;
						RaisePropertyChanged("Properties");
					}
				}

				public global::PropertyCollection<global::App.Converters.ColumnsPanel.ElementModel.KeyValueItem> SelectableStatuses
				{
					get
					{
						return selectableStatuses;
					}

					set
					{
						// Like Properties, this replaces the whole collection and always notifies,
						// with no equality check.
						selectableStatuses = value;
						RaisePropertyChanged("SelectableStatuses");
					}
				}
			}
		}
	}
}
