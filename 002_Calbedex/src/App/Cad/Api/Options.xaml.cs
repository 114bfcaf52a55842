/*
 * Backs an upload options page: it builds typed grid columns for file properties, tests file names
 * against allowed model and drawing extensions, and turns a folder ID into a readable path by
 * walking parent IDs. ItemModels is the bindable state behind the page, holding file entries,
 * folders, columns, packages and combo box lists. Its setters raise PropertyChanged so bound
 * controls refresh. Subscriber lists for its three handler fields are updated with lock-free
 * compare-and-swap loops. Changing NextEnabled also queues the refreshed handlers onto the context
 * captured when the instance was created.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Calbedex.Plugins.Core.RPC;
using System.ComponentModel;

namespace App.Cad.Api
{
    public sealed partial class UploadOptionsView : UserControl, IUploadPage
    {
        /// <summary>
        /// Gets column prototype from definition.
        /// </summary>
        /// <param name="boxCADColumn">The column to get prototype for.</param>
        /// <remarks>
        /// See <see cref="Calbedex.Plugins.Core.RPC.PropertyTypeEnum"/>.
        /// </remarks>
        private DataGridColumn CreateColumn(BoxCADColumn boxCADColumn)
        {
            // Single throws if no file property or more than one has the column's master ID, so
            // each column must map to exactly one property.
            var boxCADProperty = GetViewModel().fileProperties.Single(
                property => property.ID == boxCADColumn.PropertyDefinitionMasterID);

            // The property's position in fileProperties is handed to the column factory instead of
            // the property object.
            var propertyIndex = GetViewModel().fileProperties.IndexOf(boxCADProperty);

            // Note and Text share the text column, Date gets a date column and Enum a combo
            // column, and all three receive the same loaded and selection-changed handlers; any
            // other value type falls through and returns null.
            switch (boxCADColumn.ValueType)
            {
                case PropertyTypeEnum.Note:
                case PropertyTypeEnum.Text:
                    return ColumnFactory.CreateTextColumn(boxCADColumn, propertyIndex, OnComboBoxLoaded,
                        OnComboBoxSelectionChanged);
                case PropertyTypeEnum.Date:
                    return ColumnFactory.CreateDateColumn(boxCADColumn, propertyIndex, OnComboBoxLoaded,
                        OnComboBoxSelectionChanged);
                case PropertyTypeEnum.Enum:
                    return ColumnFactory.CreateComboColumn(boxCADColumn, propertyIndex, OnComboBoxLoaded,
                        OnComboBoxSelectionChanged);
            }

            return null;
        }

        private bool HasDisallowedModelExtension(BoxCADFile boxCADFile)
        {
            // Applies only to model files; a drawing file always yields false here. Each allowed
            // extension is passed to string.EndsWith, which is case-sensitive, so "part.prt"
            // passes with ".prt" allowed but "PART.PRT" does not. An empty allowed list rejects
            // every model file.
            return boxCADFile.ModelFile &&
                   !GetViewModel().Options.CadSettings.AllowedModelExtension.Any(boxCADFile.Name.EndsWith);
        }

        private bool HasDisallowedDrawingExtension(BoxCADFile boxCADFile)
        {
            // Mirror of the model check for non-model files, using the allowed drawing extension
            // list with the same case-sensitive suffix match.
            return !boxCADFile.ModelFile &&
                   !GetViewModel().Options.CadSettings.AllowedDrawingExtension.Any(boxCADFile.Name.EndsWith);
        }

        /// <summary>
        /// Rebuild the property columns of the grid.
        /// </summary>
        private void Reload()
        {
            RemoveAddedColumns();
            BuildColumns();
        }

        /// <summary>
        /// Builds display paths from a flat folder list that can hold unrelated folders; only the
        /// chain of parent IDs from the chosen folder is used. First throws if the chosen folder or
        /// any parent ID in the chain is not in the list.
        /// </summary>
        public static class FolderPath
        {
            /// <summary>
            /// Create the folder path from the folder ID.
            /// </summary>
            /// <remarks>folders contains potentially more folders then is needed. The goal is to only include folders with correct parent IDs</remarks>
            public static string GetPath(int? uploadFolderID, List<BoxCADFolder> folders)
            {
                // Return empty string if no upload folder id is selected.
                if (!uploadFolderID.HasValue)
                    return string.Empty;

                // Get the folder with selected id.
                return GetPath(folders.First(folder => folder.ID == uploadFolderID), folders);
            }

            /// <summary>
            /// Create the folder path including parents
            /// </summary>
            public static string GetPath(BoxCADFolder folderSelected, IEnumerable<BoxCADFolder> folders)
            {
                // Create a list of folder names for the path.
                var folderNameList = GetFolderChain(folderSelected, folders);

                // The chain is collected child first, so it is reversed to read from the top
                // folder down. Example: "Sub" (parent 2) then "Project" (ID 2, no parent) becomes
                // "Project", "Sub".
                folderNameList.Reverse();

                // The names are joined with a separator from StringResolver; a single-folder chain
                // yields just that folder's name.
                return string.Join(StringResolver.ResolveString(-1736853764), folderNameList);
            }

            /// <summary>
            /// Get a list of folder names from the folderSelected up until the project folder.
            /// </summary>
            private static List<string> GetFolderChain(BoxCADFolder folderSelected, IEnumerable<BoxCADFolder> folders)
            {
                // Each call adds its own folder name first and then the names returned for its
                // parent, so the list ends with the folder that has no ParentID.
                List<string> stringList = new List<string>();

                // Add the folder name of selected
                stringList.Add(folderSelected.Name);

                // Continue as long as current folder has a parent (project is returned without parent).
                if (!folderSelected.ParentID.HasValue)
                    return stringList;

                // Get the presumable parent folder.
                BoxCADFolder parentFolder = folders.First(folder => folder.ID == folderSelected.ParentID);

                // Call itself recursively for the parent folder
                stringList.AddRange(GetFolderChain(parentFolder, folders));

                return stringList;
            }
        }

        public sealed partial class ItemModels : INotifyPropertyChanged
        {
            /// <summary>
            /// Holds the PropertyChanged subscribers; RaisePropertyChanged invokes it with this as
            /// sender.
            /// </summary>
            private PropertyChangedEventHandler propertyChangedHandler;
            public event PropertyChangedEventHandler PropertyChanged
            {
                // Compare-and-swap loop: combine onto the value just read, and store only if the
                // field still holds that value. If another thread changed it in between,
                // CompareExchange returns the newer value and the loop retries with it, so no
                // concurrent subscription is lost.
                add
                {
                    PropertyChangedEventHandler original;
                    PropertyChangedEventHandler handler = this.propertyChangedHandler;
                    do
                    {
                        original = handler;
                        PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(original, value);
                        handler = Interlocked.CompareExchange(ref this.propertyChangedHandler, combined, original);
                    }
                    while (handler != original);
                }
                // Same retry loop as add, with Delegate.Remove; removing a handler that was never
                // added leaves the list unchanged.
                remove
                {
                    PropertyChangedEventHandler original;
                    PropertyChangedEventHandler handler = this.propertyChangedHandler;
                    do
                    {
                        original = handler;
                        PropertyChangedEventHandler reduced = (PropertyChangedEventHandler)Delegate.Remove(original, value);
                        handler = Interlocked.CompareExchange(ref this.propertyChangedHandler, reduced, original);
                    }
                    while (handler != original);
                }
            }

            /// <summary>
            /// Adds to refreshedHandler with the same compare-and-swap retry loop, so these calls
            /// may run on any thread.
            /// </summary>
            public void AddRefreshed(EventHandler value)
            {
                EventHandler original;
                EventHandler handler = this.refreshedHandler;
                do
                {
                    original = handler;
                    EventHandler combined = (EventHandler)Delegate.Combine(original, value);
                    handler = Interlocked.CompareExchange(ref this.refreshedHandler, combined, original);
                }
                while (handler != original);
            }

            public void RemoveRefreshed(EventHandler value)
            {
                EventHandler original;
                EventHandler handler = this.refreshedHandler;
                do
                {
                    original = handler;
                    EventHandler reduced = (EventHandler)Delegate.Remove(original, value);
                    handler = Interlocked.CompareExchange(ref this.refreshedHandler, reduced, original);
                }
                while (handler != original);
            }
            /// <summary>
            /// Invoked only from the callback that the NextEnabled setter posts, with null sender
            /// and null arguments.
            /// </summary>
            private EventHandler refreshedHandler;
            /// <summary>
            /// Updates the propertyChanged EventHandler field, which is separate from the
            /// PropertyChanged event and its propertyChangedHandler field.
            /// </summary>
            public void AddChanged(EventHandler value)
            {
                EventHandler original;
                EventHandler handler = this.propertyChanged;
                do
                {
                    original = handler;
                    EventHandler combined = (EventHandler)Delegate.Combine(original, value);
                    handler = Interlocked.CompareExchange(ref this.propertyChanged, combined, original);
                }
                while (handler != original);
            }

            public void RemoveChanged(EventHandler value)
            {
                EventHandler original;
                EventHandler handler = this.propertyChanged;
                do
                {
                    original = handler;
                    EventHandler reduced = (EventHandler)Delegate.Remove(original, value);
                    handler = Interlocked.CompareExchange(ref this.propertyChanged, reduced, original);
                }
                while (handler != original);
            }
            private EventHandler propertyChanged;
            public bool NextEnabled
            {
                get
                {
                    return this.nextEnabled;
                }
                set
                {
                    // Notifies only on a real change, so setting the same value twice raises
                    // nothing and posts nothing.
                    if (this.nextEnabled != value)
                    {
                        this.nextEnabled = value;
                        RaisePropertyChanged(StringResolver.ResolveString(-1736879287));
                        // Post queues the callback on the SynchronizationContext captured when
                        // asyncOperation was created; with no context there, it runs on a
                        // thread-pool thread. refreshedHandler is read inside the callback, so
                        // whoever is subscribed when it runs gets called.
                        this.asyncOperation.Post(delegate (object _)
                        {
                            if (this.refreshedHandler != null)
                            {
                                this.refreshedHandler(null, null);
                            }
                        }, null);
                    }
                }
            }
            private bool nextEnabled;
            /// <summary>
            /// -1 is the usual WPF value for no selected item.
            /// </summary>
            private int selectedIndex = -1;
            public int ComboBoxSelectedIndex
            {
                get
                {
                    return this.selectedIndex;
                }
                // Unlike NextEnabled, this raises a notification on every set, even when the index
                // does not change.
                set
                {
                    this.selectedIndex = value;
                    RaisePropertyChanged(StringResolver.ResolveString(-1736879269));
                }
            }
            private List<string> comboBoxItems = new List<string>();
            public List<string> ComboBoxItems
            {
                get
                {
                    return this.comboBoxItems;
                }
                // Only replacing the list raises a notification; adding to or removing from the
                // current List<string> does not.
                set
                {
                    this.comboBoxItems = value;
                    RaisePropertyChanged(StringResolver.ResolveString(-1736879425));
                }
            }

            private List<string> comboBoxSecondaryItems = new List<string>();
            public List<string> ComboBoxItems2
            {
                get
                {
                    return this.comboBoxSecondaryItems;
                }
                set
                {
                    this.comboBoxSecondaryItems = value;
                    RaisePropertyChanged(StringResolver.ResolveString(-1736879477));
                }
            }

            private List<string> comboBoxTertiaryItems = new List<string>();
            public List<string> ComboBoxItems3
            {
                get
                {
                    return this.comboBoxTertiaryItems;
                }
                set
                {
                    this.comboBoxTertiaryItems = value;
                    RaisePropertyChanged(StringResolver.ResolveString(-1736879472));
                }
            }
            private string logMessage = string.Empty;
            /// <summary>
            /// The setter raises no notification, so bindings to Options do not update when the job
            /// object is replaced.
            /// </summary>
            public ModelUploadJob Options
            {
                get
                {
                    return this.options;
                }
                set
                {
                    this.options = value;
                }
            }
            private ModelUploadJob options;

            public string sourceFilePath;

            public ObservableList<BoxFileEntry> List
            {
                get
                {
                    return this.items;
                }
                set
                {
                    this.items = value;
                    RaisePropertyChanged(StringResolver.ResolveString(-1736879363));
                }
            }
            private ObservableList<BoxFileEntry> items;

            private List<PackageItem> selectablePackages;
            public List<PackageItem>
                SelectablePackages
            {
                get
                {
                    return this.selectablePackages;
                }
                set
                {
                    this.selectablePackages = value;
                    RaisePropertyChanged(StringResolver.ResolveString(-1736879376));
                }
            }
            private PackageItem selectedPackage;

            public PackageItem
                SelectedPackage
            {
                get
                {
                    return this.selectedPackage;
                }
                set
                {
                    this.selectedPackage = value;
                    // Two notifications are raised for one change. HasPackageSelected has no
                    // setter of its own, and its value follows SelectedPackage.
                    RaisePropertyChanged(StringResolver.ResolveString(-1736879399));
                    RaisePropertyChanged(StringResolver.ResolveString(-1736879577));
                }
            }
            /// <summary>
            /// True as soon as any package object is assigned; setting null makes it false.
            /// </summary>
            public bool HasPackageSelected => SelectedPackage != null;

            /// <summary>
            /// Plain storage with no notification on set.
            /// </summary>
            public bool PackagesRequired
            {
                get
                {
                    return this.packagesRequired;
                }
                set
                {
                    this.packagesRequired = value;
                }
            }
            private bool packagesRequired;

            public bool ShowUploadLogTextBox
            {
                get
                {
                    return this.showUploadLog;
                }
                set
                {
                    this.showUploadLog = value;
                    // Only this setter raises a notification; ShowUploadLogTextBoxVisibility has
                    // no setter and maps the flag to Visible or Collapsed.
                    RaisePropertyChanged(StringResolver.ResolveString(-1736879608));
                }
            }
            private bool showUploadLog;

            /// <summary>
            /// Collapsed, not Hidden, so the log text box takes no layout space while the flag is
            /// false.
            /// </summary>
            public Visibility ShowUploadLogTextBoxVisibility =>
                ShowUploadLogTextBox ? Visibility.Visible : Visibility.Collapsed;

            private void RaisePropertyChanged(string propertyName)
            {
                // Does nothing when there are no subscribers; otherwise each subscriber receives
                // the resolved property name.
                if (this.propertyChangedHandler != null)
                {
                    this.propertyChangedHandler(this, new PropertyChangedEventArgs(propertyName));
                }
            }

            public bool hasVersionedFiles;
            public bool showStatusColumn;
            private bool showPackages;
            public List<BoxCADFolder> folders;
            public List<BoxCADColumn> columns;
            public List<BoxCADProperty> fileProperties;
            public BoxUploader uploader;
            /// <summary>
            /// Created with null user state when ItemModels is constructed, so it captures the
            /// context of the constructing thread and fixes where NextEnabled's refresh callbacks
            /// run.
            /// </summary>
            private AsyncOperation asyncOperation = AsyncOperationManager.CreateOperation(null);
        }
    }
}
