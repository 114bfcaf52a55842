using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace App.Converters {
    public sealed partial class ColumnsPanel : UserControl, IColumnPanel, IComponentConnector, IStyleConnector {
        [System.Diagnostics.DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target) {
            if (connectionId == 1) {
                this.ParameterGrid = (System.Windows.Controls.DataGrid)target;
                this.ParameterGrid.TargetUpdated += this.ApplySavedMappings;
                this.ParameterGrid.SelectionChanged += this.OnSelectionChanged;
                return;
            }
            this.isInitialized = true;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IStyleConnector.Connect(int connectionId, object target) {
            switch (connectionId) {
                case 2:
                    {
                        ((System.Windows.Controls.ComboBox)target).Loaded += this.RegisterComboBox;
                        ((System.Windows.Controls.ComboBox)target).SelectionChanged += this.OnComboSelectionChanged;
                        return;
                    }
                case 3:
                    {
                        ((System.Windows.Controls.Button)target).Click += (object sender, System.Windows.RoutedEventArgs e) => {
                            FolderSelectionDialog folderDialog = new FolderSelectionDialog(this.GetViewModel().Folders);
                            DialogService.GetInstance().ShowDialog(folderDialog, null, null);
                            if (folderDialog.GetSelectedFolder() == null) {
                                return;
                            }
                            string path = folderDialog.GetSelectedPath();
                            ExportHandle? folderId = folderDialog.GetSelectedFolder()?.ID;
                            foreach (ColumnsPanel.ElementModel.ElementRow row in
                                     from item in this.ColumnMappings
                                     where item.NewToBox
                                     select item) {
                                row.FolderId = folderId;
                                row.Path = path;
                            }
                        };
                        return;
                    }
                default:
                    {
                        return;
                    }
            }
        }

        private bool IsUnsupportedDrawing(Calbedex.Plugins.Core.RPC.BoxCADFile file) {
            ColumnsPanel.FileExtensionContext context = new ColumnsPanel.FileExtensionContext();
            context.File = file;
            return !context.File.ModelFile && !this.GetViewModel().Options.FileTypes.AllowedDrawingExtension.Any(new Func<string, bool>(context.EndsWithExtension));
        }

        private bool IsAllowedFile(Calbedex.Plugins.Core.RPC.BoxCADFile file) {
            if (!this.GetViewModel().Options.FileTypes.AllowedDrawingExtension.Contains(file.Name)) {
                return this.GetViewModel().Options.FileTypes.AllowedModelExtension.Contains(file.Name);
            }
            return true;
        }

        private void RefreshDynamicColumns() {
            this.RemoveDynamicColumns();
            this.AddDynamicColumns();
        }

        private sealed class ElementContext {
            public ColumnsPanel.ElementModel.ElementRow Element2;

            internal bool Matches(ExportSettings.OptionItem item) {
                return item.ExternalId == this.Element2.ExternalId;
            }
        }

        private sealed class FileExtensionContext {
            public Calbedex.Plugins.Core.RPC.BoxCADFile File;

            internal bool EndsWithExtension(string extension) {
                return this.File.Name.EndsWith(extension);
            }
        }

        private sealed class ComboBoxContext {
            public System.Windows.Controls.ComboBox Combo;

            internal bool HasSameName(System.Windows.Controls.ComboBox comboBox) {
                return comboBox.Name == this.Combo.Name;
            }
        }

        private sealed class PropertyCheck {
            public ColumnsPanel.ElementModel.ElementProperty Property;

            internal bool Matches(Calbedex.Plugins.Core.RPC.BoxCADColumn column) {
                return (long)column.PropertyDefinitionMasterID == (long)this.Property.SourceProperty.PropertyDefinitionMasterID;
            }
        }

        public sealed partial class ElementModel : System.ComponentModel.INotifyPropertyChanged {
            private bool nextEnabled;
            private ExportSettings options;
            public string Title;
            private PropertyCollection<ColumnsPanel.ElementModel.ElementRow> list;
            private System.Collections.Generic.List<ColumnsPanel.ElementModel.PackageUpload> selectablePackages;
            private ColumnsPanel.ElementModel.PackageUpload selectedPackage;
            public bool ShowFileNameColumn;
            public bool ShowIdColumn;
            private bool packagesRequired;
            private bool showUploadLogTextBox;
            private bool showPackages;
            public System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.BoxCADFolder> Folders;
            public System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.BoxCADColumn> BoxCadColumns;
            public System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.BoxCADProperty> PropertyDefinitions;
            public RevitExporter Exporter;
            private System.ComponentModel.AsyncOperation asyncOperation = System.ComponentModel.AsyncOperationManager.CreateOperation(null);
            private int comboBoxSelectedIndex = -1;
            private System.Collections.Generic.List<string> comboBoxItems = new System.Collections.Generic.List<string>();
            private System.Collections.Generic.List<string> comboBoxItems2 = new System.Collections.Generic.List<string>();
            private string logMessage = string.Empty;

            public ElementModel() {
            }

            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

            private event System.EventHandler nextEnabledChanged;

            private event System.EventHandler statusChanged;

            private void OnPropertyChanged(string propertyName) {
                if (this.PropertyChanged != null) {
                    this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                }
            }

            public void AddNextEnabledChangedHandler(System.EventHandler handler) {
                this.nextEnabledChanged += handler;
            }

            public void RemoveNextEnabledChangedHandler(System.EventHandler handler) {
                this.nextEnabledChanged -= handler;
            }

            public void AddStatusChangedHandler(System.EventHandler handler) {
                this.statusChanged += handler;
            }

            public void RemoveStatusChangedHandler(System.EventHandler handler) {
                this.statusChanged -= handler;
            }

            public bool NextEnabled {
                get {
                    return this.nextEnabled;
                }
                set {
                    if (this.nextEnabled == value) {
                        return;
                    }
                    this.nextEnabled = value;
                    this.OnPropertyChanged(ResourceStrings.Get(874421741));
                    this.asyncOperation.Post(this.RaiseNextEnabledChanged, null);
                }
            }

            public int ComboBoxSelectedIndex {
                get {
                    return this.comboBoxSelectedIndex;
                }
                set {
                    this.comboBoxSelectedIndex = value;
                    this.OnPropertyChanged(ResourceStrings.Get(874421523));
                }
            }

            public System.Collections.Generic.List<string> ComboBoxItems {
                get {
                    return this.comboBoxItems;
                }
                set {
                    this.comboBoxItems = value;
                    this.OnPropertyChanged(ResourceStrings.Get(874421567));
                }
            }

            public System.Collections.Generic.List<string> ComboBoxItems2 {
                get {
                    return this.comboBoxItems2;
                }
                set {
                    this.comboBoxItems2 = value;
                    this.OnPropertyChanged(ResourceStrings.Get(874421539));
                }
            }

            public ExportSettings Options {
                get {
                    return this.options;
                }
                set {
                    this.options = value;
                }
            }

            public PropertyCollection<ColumnsPanel.ElementModel.ElementRow> List {
                get {
                    return this.list;
                }
                set {
                    this.list = value;
                    this.OnPropertyChanged(ResourceStrings.Get(874421588));
                }
            }

            public System.Collections.Generic.List<ColumnsPanel.ElementModel.PackageUpload> SelectablePackages {
                get {
                    return this.selectablePackages;
                }
                set {
                    this.selectablePackages = value;
                    this.OnPropertyChanged(ResourceStrings.Get(874421571));
                }
            }

            public ColumnsPanel.ElementModel.PackageUpload SelectedPackage {
                get {
                    return this.selectedPackage;
                }
                set {
                    this.selectedPackage = value;
                    this.OnPropertyChanged(ResourceStrings.Get(874421608));
                    this.OnPropertyChanged(ResourceStrings.Get(874420882));
                }
            }

            public bool HasPackageSelected {
                get {
                    return this.SelectedPackage != null;
                }
            }

            public bool PackagesRequired {
                get {
                    return this.packagesRequired;
                }
                set {
                    this.packagesRequired = value;
                }
            }

            public bool ShowUploadLogTextBox {
                get {
                    return this.showUploadLogTextBox;
                }
                set {
                    this.showUploadLogTextBox = value;
                    this.OnPropertyChanged(ResourceStrings.Get(874420923));
                }
            }

            public Visibility ShowUploadLogTextBoxVisibility {
                get {
                    if (!this.showUploadLogTextBox) {
                        return Visibility.Collapsed;
                    }
                    return Visibility.Visible;
                }
            }

            public string LogMessage {
                get {
                    return this.logMessage;
                }
                set {
                    if (this.logMessage != value) {
                        this.logMessage = value;
                        this.OnPropertyChanged(ResourceStrings.Get(874420956));
                    }
                }
            }

            public bool ShowPackages {
                get {
                    return this.showPackages;
                }
                set {
                    this.showPackages = value;
                    this.OnPropertyChanged(ResourceStrings.Get(874420941));
                }
            }

            public Visibility ShowPackagesBoxVisibility {
                get {
                    if (!this.showPackages) {
                        return Visibility.Collapsed;
                    }
                    return Visibility.Visible;
                }
            }

            private void RaiseNextEnabledChanged(object state) {
                if (this.nextEnabledChanged != null) {
                    this.nextEnabledChanged(null, null);
                }
            }

            private void FillComboBoxItems() {
                IEnumerable<Autodesk.Revit.DB.View> views3d = ElementHelper.GetViews3d(this.Options.GetDocument(), true, true);
                List<string> list = new List<string>();
                Autodesk.Revit.DB.ParameterMapIterator iterator = this.Options.GetDocument().ProjectInformation.ParametersMap.ForwardIterator();
                while (iterator.MoveNext()) {
                    list.Add(iterator.Key);
                }
                list = list.Concat(ElementHelper.GetElementParametersFromViews(views3d, false, false, true)).Distinct().ToList();
                list.Sort();
                List<string> collection = new List<string>() {
                    ResourceStrings.Get(874402392),
                    ResourceStrings.Get(874420744),
                    ResourceStrings.Get(874420798),
                    ResourceStrings.Get(874420779),
                    ResourceStrings.Get(874420826),
                    ResourceStrings.Get(874420812)
                };
                collection.AddRange(list);
                this.ComboBoxItems = collection;
                this.ComboBoxItems2 = new List<string>() {
                    ResourceStrings.Get(874402392),
                    ResourceStrings.Get(874420744)
                };
                this.ComboBoxItems2.AddRange(list);
            }
        }
    }
}
