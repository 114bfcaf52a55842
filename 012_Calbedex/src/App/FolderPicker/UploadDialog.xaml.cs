/*
 * Runs the data side of a column and upload picker: it asks a server to synchronize the chosen
 * data columns and turns the reply into rows, status choices and package choices that the view
 * binds to. StartUpload is the main path. It disables Next, builds a column payload and a sync
 * identifier from Options and SearchText, calls Settings.Synchronize, and fills List,
 * SelectablePackages and the display flags. It then re-enables Next and hands UI work to the
 * dispatcher it is given. Property setters raise PropertyChanged so WPF bindings refresh. Two
 * external handler lists are kept with lock-free add and remove.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using Calbedex.Plugins.Core.RPC;
using MessageBox = System.Windows.MessageBox;

namespace App.FolderPicker
{
    public sealed partial class ColumnSelectorPanel : System.Windows.Controls.UserControl, IFileListControl
    {
        public sealed partial class ColumnPickerModel : INotifyPropertyChanged
        {
            #region INotifyPropertyChanged Implementation

            /// <summary>
            /// Add and remove never lock. Each pass reads the current delegate, builds the combined
            /// or reduced delegate, and uses CompareExchange to store it only if the field still
            /// holds what was read. If another thread changed the field in between, the loop
            /// retries with the newer value, so no subscription is lost.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged
            {
                add
                {
                    var copyValue = propertyChanged;
                    PropertyChangedEventHandler _;
                    do
                    {
                        _ = copyValue;
                        PropertyChangedEventHandler handlerForThisIteration = (PropertyChangedEventHandler)Delegate.Combine(_, value);
                        copyValue = Interlocked.CompareExchange(ref propertyChanged, handlerForThisIteration, _);
                    }
                    while (!ReferenceEquals(copyValue, _));
                }
                remove
                {
                    var copyValue = propertyChanged;
                    PropertyChangedEventHandler _;
                    do
                    {
                        _ = copyValue;
                        PropertyChangedEventHandler handlerForThisIteration = (PropertyChangedEventHandler)Delegate.Remove(_, value);
                        copyValue = Interlocked.CompareExchange(ref propertyChanged, handlerForThisIteration, _);
                    }
                    while (!ReferenceEquals(copyValue, _));
                }
            }

            /// <summary>
            /// Tells bound views that a property changed. When nobody is subscribed, it does
            /// nothing.
            /// </summary>
            private void RaisePropertyChanged(string propertyName)
            {
                if (!(propertyChanged is null))
                {
                    propertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }

            #endregion

            #region EXTERNAL EVENTS

            /// <summary>
            /// Adds a handler to changedHandler with the same compare-and-retry loop as the
            /// PropertyChanged accessors, so concurrent callers cannot overwrite each other.
            /// </summary>
            public void AddSelectionChanged(EventHandler handler)
            {
                var copyValue = changedHandler;
                EventHandler _;
                do
                {
                    _ = copyValue;
                    EventHandler handlerForThisIteration = (EventHandler)Delegate.Combine(_, handler);
                    copyValue = Interlocked.CompareExchange(ref changedHandler, handlerForThisIteration, _);
                }
                while (!ReferenceEquals(copyValue, _));
            }

            public void RemoveSelectionChanged(EventHandler handler)
            {
                var copyValue = changedHandler;
                EventHandler _;
                do
                {
                    _ = copyValue;
                    EventHandler handlerForThisIteration = (EventHandler)Delegate.Remove(_, handler);
                    copyValue = Interlocked.CompareExchange(ref changedHandler, handlerForThisIteration, _);
                }
                while (!ReferenceEquals(copyValue, _));
            }

            /// <summary>
            /// These handlers are stored in cancelRequested. StartUpload invokes that delegate only
            /// after Synchronize succeeds and the rows are built.
            /// </summary>
            public void AddUploadCompleted(EventHandler handler)
            {
                var copyValue = cancelRequested;
                EventHandler _;
                do
                {
                    _ = copyValue;
                    EventHandler handlerForThisIteration = (EventHandler)Delegate.Combine(_, handler);
                    copyValue = Interlocked.CompareExchange(ref cancelRequested, handlerForThisIteration, _);
                }
                while (!ReferenceEquals(copyValue, _));
            }

            public void RemoveUploadCompleted(EventHandler handler)
            {
                var copyValue = cancelRequested;
                EventHandler _;
                do
                {
                    _ = copyValue;
                    EventHandler handlerForThisIteration = (EventHandler)Delegate.Remove(_, handler);
                    copyValue = Interlocked.CompareExchange(ref cancelRequested, handlerForThisIteration, _);
                }
                while (!ReferenceEquals(copyValue, _));
            }

            #endregion

            #region PUBLIC PROPERTIES

            /// <summary>
            /// Setting the same value returns early, so no notification and no RaiseChanged post
            /// happen. A real change raises PropertyChanged and then queues RaiseChanged through
            /// asyncOperation instead of calling it directly.
            /// </summary>
            public bool NextEnabled
            {
                get { return isLoading; }
                set
                {
                    if (isLoading == value)
                    {
                        return;
                    }
                    isLoading = value;
                    RaisePropertyChanged(nameof(NextEnabled));
                    asyncOperation.Post(RaiseChanged, null);
                }
            }

            /// <summary>
            /// Notifies on every assignment, even when the index is unchanged.
            /// </summary>
            public int ComboBoxSelectedIndex
            {
                get { return selectedIndex; }
                set
                {
                    selectedIndex = value;
                    RaisePropertyChanged(nameof(ComboBoxSelectedIndex));
                }
            }

            public List<string> ComboBoxItems
            {
                get { return pendingNames; }
                set { pendingNames = value; RaisePropertyChanged(nameof(ComboBoxItems)); }
            }

            public List<string> ComboBoxItems2
            {
                get { return excludedNames; }
                set
                {
                    excludedNames = value;
                    RaisePropertyChanged(nameof(ComboBoxItems2));
                }

            }

            public List<string> ComboBoxItems3
            {
                get { return includedNames; }
                set
                {
                    includedNames = value;
                    RaisePropertyChanged(nameof(ComboBoxItems3));
                }

            }

            /// <summary>
            /// Has no change notification, so a view bound to Options will not see a replaced
            /// instance.
            /// </summary>
            public Options Options
            {
                get { return selection; }
                set { selection = value; }
            }

            public ObservableList<ColumnItem> List
            {
                get { return entries; }
                set { entries = value; RaisePropertyChanged(nameof(List)); }
            }

            public List<FolderGroup> SelectablePackages
            {
                get { return groups; }
                set { groups = value; RaisePropertyChanged(nameof(SelectablePackages)); }
            }


            /// <summary>
            /// HasPackageSelected is derived from this value, so both names are raised to keep
            /// bindings on either one current.
            /// </summary>
            public FolderGroup SelectedPackage
            {
                get { return selectedGroup; }
                set
                {
                    selectedGroup = value;
                    RaisePropertyChanged(nameof(SelectedPackage));
                    RaisePropertyChanged(nameof(HasPackageSelected));
                }
            }

            public bool HasPackageSelected
            {
                get { return SelectedPackage != null; }
            }

            /// <summary>
            /// Has no change notification. StartUpload fills it from the server's PackageRequired
            /// flag.
            /// </summary>
            public bool PackagesRequired
            {
                get { return isDirty; }
                set { isDirty = value; }
            }

            /// <summary>
            /// Raises both the bool and the derived Visibility, so XAML bound to either one updates
            /// together.
            /// </summary>
            public bool ShowUploadLogTextBox
            {
                get { return isBusy; }
                set { isBusy = value; RaisePropertyChanged(nameof(ShowUploadLogTextBox)); RaisePropertyChanged(nameof(ShowUploadLogTextBoxVisibility)); }
            }

            public Visibility ShowUploadLogTextBoxVisibility
            {
                get { return isBusy ? Visibility.Visible : Visibility.Collapsed; }
            }

            /// <summary>
            /// Uses string value equality, so assigning equal text raises nothing.
            /// </summary>
            public string LogMessage
            {
                get { return placeholder; }
                set
                {
                    if (placeholder != value)
                    {
                        placeholder = value;
                        RaisePropertyChanged(nameof(LogMessage));
                    }
                }
            }

            public bool ShowPackages
            {
                get { return isReady; }
                set { isReady = value; RaisePropertyChanged(nameof(ShowPackages)); RaisePropertyChanged(nameof(ShowPackagesBoxVisibility)); }
            }

            public Visibility ShowPackagesBoxVisibility
            {
                get { return isReady ? Visibility.Visible : Visibility.Collapsed; }
            }

            #endregion



            /// <summary>
            /// state must be a Dispatcher, because the cast throws otherwise. Both Invoke calls run
            /// synchronously on that dispatcher's thread. Options and Options.Project must be
            /// non-null before the first line can build Settings.
            /// </summary>
            public void StartUpload(object state)
            {
                NextEnabled = false;

                Settings = new ColumnSettings(Options.WebApiBaseUrl, Options.Project.ProjectID, AppContext.GetTokenGenerator(), CADProgramEnum.Revit);

                ((Dispatcher)state).Invoke((MethodInvoker)LoadComboBoxItems);

                // Dispatcher.Invoke on the previous line blocks until LoadComboBoxItems has run,
                // so combo contents are ready before the server call.
                var uploadableList = new List<ColumnItem>();

                var systemDataViewCols = new List<KeyValueStringString>();

                // New columns come before existing ones. Only columns whose NoDataAction is Create
                // or Update are sent; all others are skipped.
                foreach (var dataColumn in Options.NewSystemDataColumns.Concat(Options.ExistingSystemDataColumns))
                {
                    if (dataColumn.NoDataAction != Options.MappedParameter.ChangeKind.Create && dataColumn.NoDataAction != Options.MappedParameter.ChangeKind.Update)
                        continue;

                    // Flattens the column data to one line, using the column's DataType and
                    // Options.DataColumnSeparator.
                    var calbedex100DataString = ValueFormatter.ToSingleLine(dataColumn.Data, dataColumn.DataType, Options.DataColumnSeparator);

                    systemDataViewCols.Add(new KeyValueStringString { Key = dataColumn.ID, Value = calbedex100DataString });
                }

                // Maps column ID to its flattened value for titling the non-model rows.
                // ToDictionary throws on a duplicate ID, and because this runs before the try,
                // that exception leaves StartUpload.
                var externalIdToFileName = systemDataViewCols.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

                // Replace removes every occurrence of FileNameAppendType in the file name, not
                // only a trailing one.
                var synchronizeId = Path.GetFileName(SearchText).Replace(PluginConstants.FileNameAppendType, string.Empty);

                if (!String.IsNullOrWhiteSpace(Options.BatchNumber))
                {
                    // Keeps only ASCII letters, digits and hyphens. For example, BatchNumber "Lot
                    // 12/A-3" becomes "Lot12A-3", giving an id such as "Model_Lot12A-3".
                    var expression = "[^A-Za-z0-9-]";
                    string txt = Regex.Replace(Options.BatchNumber, expression, string.Empty).Trim();
                    
                    synchronizeId = synchronizeId + "_" + txt;
                }
                else
                {
                    // With no usable batch number, a fixed suffix is appended instead.
                    synchronizeId = synchronizeId + "_BOXCAD";
                }

                try
                {
                    // An upload folder ID of 0 means no folder and is sent as null. Any failure
                    // from here to the end of the try goes to the message-box handler below.
                    var uploadData = Settings.Synchronize(
                        systemDataViewCols,
                        Options.SetAsMainFileRevision,
                        synchronizeId,
                        Options.UploadFolderRPC_ID != 0 ? Options.UploadFolderRPC_ID : (int?)null,
                        Options.EmailColumnID);

                    // These two results are stored before any rows are built, so they stay set
                    // even if building a row throws later.
                    Folders = uploadData.Folders;
                    Columns = uploadData.Columns;

                    foreach (var item in uploadData.Files)
                    {
                        // A null status list becomes empty so the LINQ calls below do not fail on
                        // null.
                        item.SelectableStatusKeyValues = item.SelectableStatusKeyValues ?? new List<KeyValueRPC_IDString>();

                        // Preselect default if existing
                        var preselectedDefaultValue = item.SelectableStatusKeyValues.SingleOrDefault(xx => xx.Key == item.DefaultedSelectableStatusRPC_ID) ?? item.SelectableStatusKeyValues.FirstOrDefault();

                        // The preselected status is the entry matching
                        // DefaultedSelectableStatusRPC_ID, otherwise the first entry, otherwise
                        // null. SingleOrDefault throws if more than one entry matches, and the
                        // catch below handles that.
                        var itemArr = new ObservableList<KeyValueItem>(item.SelectableStatusKeyValues.Select(xx => new KeyValueItem
                        {
                            KeyValueStringString = xx
                        }).ToList());
                        
                        // Model-file rows are titled with the sync identifier. Other rows take as
                        // title the flattened data of the column whose ID equals the file's
                        // ExternalID. A missing key throws KeyNotFoundException, which the catch
                        // below handles. Apart from Title, both branches copy the same fields.
                        if (item.ModelFile)
                        {
                            uploadableList.Add(new ColumnItem()
                            {
                                Title = synchronizeId,
                                FileName = item.Name,
                                BoxFileName = item.ExistingBoxName,
                                externalId = item.ExternalID,
                                Path = item.Path,
                                Version = item.Version,
                                folderId = item.FolderID,
                                masterId = item.MasterID,
                                areaFileId = item.AreaFileID,
                                isModelFile = item.ModelFile,
                                Properties = new ObservableList<PropertyHolder>(item.Properties.Select(xx => new PropertyHolder { BoxCADProperty = xx }).ToList()),
                                AssetType = item.AssetTypeName,
                                showStatusColumn = item.StatusCodeRequired,
                                SelectableStatuses = itemArr,
                                SelectedStatus = preselectedDefaultValue != null ? preselectedDefaultValue.Key : null
                            });
                        }
                        else
                        {
                            uploadableList.Add(new ColumnItem()
                            {
                                Title = externalIdToFileName[item.ExternalID],
                                FileName = item.Name,
                                BoxFileName = item.ExistingBoxName,
                                externalId = item.ExternalID,
                                Path = item.Path,
                                Version = item.Version,
                                folderId = item.FolderID,
                                masterId = item.MasterID,
                                areaFileId = item.AreaFileID,
                                isModelFile = item.ModelFile,
                                Properties = new ObservableList<PropertyHolder>(item.Properties.Select(xx => new PropertyHolder { BoxCADProperty = xx }).ToList()),
                                AssetType = item.AssetTypeName,
                                showStatusColumn = item.StatusCodeRequired,
                                SelectableStatuses = itemArr,
                                SelectedStatus = preselectedDefaultValue != null ? preselectedDefaultValue.Key : null
                            });
                        }
                    }
                            

                    // CLEAR PACKING SELECTION
                    SelectedPackage = null;

                    // PACKAGES DATA
                    SelectablePackages = uploadData.PackageUploadItems?.Select(pu => new FolderGroup { Package = pu.Package }).ToList();
                    // SelectablePackages above stays null when the reply has no
                    // PackageUploadItems.
                    PackagesRequired = uploadData.PackageRequired;
                    
                    // LOG TEXT
                    LogMessage = null;
                    // Visibility of the log box and the package box comes from project settings,
                    // not from the server reply.
                    ShowUploadLogTextBox = Options.Project.ShowUploadLogTextBox;
                    ShowPackages = Options.Project.ShowPackages;

                    // PROPERTIES
                    Properties = uploadData.Files.First().Properties;

                    // CAN WE DISPLAY STATUS COLUMN
                    ShowAll = uploadData.Files.Any(a => !string.IsNullOrWhiteSpace(a.StatusCode));
                    // The First() call just above throws when the reply has no files, so an empty
                    // file list ends in the catch. ShowAll is true when any file has a non-blank
                    // StatusCode.
                    ShowHidden = uploadData.ShowStatusColumn;
                }
                catch (Exception exception)
                {
                    // A client error shows the server's message. A login error shows the
                    // authorization-denied resource text. Any other error shows its own message.
                    if (exception is ColumnSettings.ClientException)
                    {
                        MessageBox.Show(exception.Message);
                    }
                    else if (exception is ColumnSettings.LoginException)
                    {
                        MessageBox.Show(Resources.ServiceAuthorizationDenied);
                    }
                    else 
                    {
                        MessageBox.Show(exception.Message);
                    }
                    // On failure, the method leaves List, the completion handlers and the
                    // dispatcher untouched, and Next stays disabled.
                    NextEnabled = false;
                    return;
                }

                // Runs the handlers added through AddUploadCompleted with null event args, before
                // List is replaced.
                cancelRequested?.Invoke(this, null);

                // If no rows were built, List stays the same cleared instance and no List
                // notification is raised. Otherwise a new collection is assigned, and that does
                // raise one.
                List?.Clear();
                if (uploadableList != null && uploadableList.Any())
                {
                    List = new ObservableList<ColumnItem>(uploadableList);
                }

                // Next is re-enabled before ResetSelection runs synchronously on the dispatcher
                // thread.
                NextEnabled = true;
                ((Dispatcher)state).Invoke((MethodInvoker)ResetSelection);
            }

        }
    }
}
