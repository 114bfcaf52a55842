/*
 * Builds the upload page's view model state for a Revit export. It reads parameter names from the
 * open document on the dispatcher to fill three combo-box lists, turns the parameter rows marked
 * New or Update into key/value pairs, builds a title, and sends them through an UploadClient call.
 * Each file in the response becomes an UploadEntry with its status choices, and packages and
 * display flags are copied across. A failure shows a message box and leaves Next disabled, while
 * success raises UploadCompleted, replaces List, enables Next and reselects the default combo
 * item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core.RPC;

namespace Box.FileSelection {
  public sealed partial class UploadControl : UserControl, IWizardPage, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector {
    public sealed partial class UploadViewModel : INotifyPropertyChanged {
      public void StartUpload(object dispatcherObject) {
        // Next stays disabled for the whole call and is only turned back on at the end of a
        // successful or failed attempt.
        NextEnabled = false;
        // A new client is created on every call, replacing any earlier one in Client.
        Client = new UploadClient(Options.sie, Options.sih.ProjectID, SessionInfo.dik(), CADProgramEnum.Revit);
        (dispatcherObject as Dispatcher).Invoke(() => {
          var views = RevitViews.grl(Options.ski(), true, true);

          var parameterNames = new List<string>();
          var iterator = Options.ski().ProjectInformation.ParametersMap.ForwardIterator();
          while (iterator.MoveNext())
          parameterNames.Add(iterator.Key);

          // Distinct only removes repeats among parameter names, so a name equal to one of the
          // fixed labels below still appears twice.
          var allNames = parameterNames
          .Concat(ParameterHelper.nfh(views, false, false))
          .Distinct()
          .ToList();

          allNames.Sort();

          // The fixed labels stay in this order ahead of the sorted names, so "click to select" is
          // index 0, which SelectDefaultComboItem falls back to.
          var items = new List<string> { "click to select", "Project number", "Project name", "(Project) client name", "Message", "Volume" };

          items.AddRange(allNames);
          ComboBoxItems = items;

          var items2 = new List<string> { "click to select", "Project number" };
          items2.AddRange(allNames);
          ComboBoxItems2 = items2;

          // This list has no placeholder entry, unlike the other two.
          var items3 = new List<string> { "Project name", "(Project) client name", "Message", "Volume", "Project number" };
          items3.AddRange(allNames);
          ComboBoxItems3 = items3;
        });

        var entries = new List<UploadEntry>();
        var keyValues = new List<KeyValueStringString>();
        // Rows from sjm come before rows from sjn, and any row not marked New or Update is
        // skipped.
        foreach (var row in Options.sjm.Concat(Options.sjn)) {
          if (row.skz != UploadOptions.ParameterRow.dje_qGWA9KGK97C63J36HPSUXRV9EB9KR4NQ5QSGR8BRBRDHA8MCB4AUA_dortatix.New && row.skz != UploadOptions.ParameterRow.dje_qGWA9KGK97C63J36HPSUXRV9EB9KR4NQ5QSGR8BRBRDHA8MCB4AUA_dortatix.Update) continue;

          keyValues.Add(new KeyValueStringString {
            Key = row.slc,
            Value = dje_q4R3M3GQGG2PQNZ2E8RNXQ5H57VVYYWMHHY6URS8KMCW7VJA8552D5UTACK5SLT3AULSK6JHT2LGGZ5ATFUHK3XREGFEKQTZ6F4W3TTA_dortatix.qkm(row.sld, row.sle, Options.sjx)
          });
        }

        // Built outside the try, so a repeated key makes ToDictionary throw out of StartUpload
        // without the message box.
        var keyValueMap = keyValues.ToDictionary(item => item.Key, item => item.Value);

        // Every ".ifc" in the name is removed, case-sensitively, so "Tower.ifc" becomes "Tower".
        var title = Path.GetFileName(FilePath).Replace(".ifc", string.Empty);

        if (!string.IsNullOrWhiteSpace(Options.ske)) {
          const string pattern = @"[^\w\.@-]";
          // Any character other than letters, digits, underscore, dot, @ or hyphen is dropped, so
          // "Rev A/2" gives "RevA2" and the title "Tower ___ RevA2".
          var suffix = Regex.Replace(Options.ske, pattern, string.Empty).Trim();
          title = title + " ___ " + suffix;
        } else {
          title += " (Revit)";
        }

        var success = true;
        try {
          // A zero sik is sent as a null int?.
          var uploadData = Client.enc(keyValues, Options.sit, title, Options.sik == 0 ? new int?() : Options.sik, Options.sij);

          red = uploadData.Folders;
          Columns = uploadData.Columns;
          foreach (var file in uploadData.Files) {
            var fileRow = new FileRow();
            fileRow.rfr = file;

            fileRow.rfr.SelectableStatusKeyValues = fileRow.rfr.SelectableStatusKeyValues ?? new List<KeyValueRPC_IDString>();
            // SingleOrDefault throws if more than one status matches, and that is caught below.
            // With no match it falls back to the first status, or to null when the list is empty.
            var selectedStatus = fileRow.rfr.SelectableStatusKeyValues.SingleOrDefault(fileRow.rfs) ?? fileRow.rfr.SelectableStatusKeyValues.FirstOrDefault();
            var statuses = new ObservableList<StatusItem>(fileRow.rfr.SelectableStatusKeyValues.Select(x => new StatusItem { Key = x.Key, Value = x.Value }).ToList());

            if (fileRow.rfr.ModelFile) {
              entries.Add(new UploadEntry {
                Title = title,
                FileName = fileRow.rfr.Name,
                BoxFileName = fileRow.rfr.ExistingBoxName,
                ExternalId = fileRow.rfr.ExternalID,
                Path = fileRow.rfr.Path,
                Version = fileRow.rfr.Version,
                FolderId = fileRow.rfr.FolderID,
                MasterId = fileRow.rfr.MasterID,
                AreaFileId = fileRow.rfr.AreaFileID,
                ModelFile = fileRow.rfr.ModelFile,
                Properties = new ObservableList<PropertyRow>(fileRow.rfr.Properties.Select(fileRow.rft).ToList()),
                AssetType = fileRow.rfr.AssetTypeName,
                StatusCodeRequired = fileRow.rfr.StatusCodeRequired,
                SelectableStatuses = statuses,
                SelectedStatus = selectedStatus?.Key
              });
            } else {
              // Non-model files take their title from the key/value pairs by external ID, and a
              // missing key throws into the catch.
              entries.Add(new UploadEntry {
                Title = keyValueMap[fileRow.rfr.ExternalID],
                FileName = fileRow.rfr.Name,
                BoxFileName = fileRow.rfr.ExistingBoxName,
                ExternalId = fileRow.rfr.ExternalID,
                Path = fileRow.rfr.Path,
                Version = fileRow.rfr.Version,
                FolderId = fileRow.rfr.FolderID,
                MasterId = fileRow.rfr.MasterID,
                AreaFileId = fileRow.rfr.AreaFileID,
                ModelFile = fileRow.rfr.ModelFile,
                Properties = new ObservableList<PropertyRow>(fileRow.rfr.Properties.Select(fileRow.rfu).ToList()),
                AssetType = fileRow.rfr.AssetTypeName,
                StatusCodeRequired = fileRow.rfr.StatusCodeRequired,
                SelectableStatuses = statuses,
                SelectedStatus = selectedStatus?.Key
              });
            }
          }

          SelectedPackage = null;
          SelectablePackages = uploadData.PackageUploadItems?.Select(SharedSelectors.rgh.rgq).ToList();
          PackagesRequired = uploadData.PackageRequired;

          LogMessage = null;
          ShowUploadLogTextBox = Options.sih.ShowUploadLogTextBox;
          ShowPackages = Options.sih.ShowPackages;

          // An empty Files list makes First throw, which lands in the catch.
          reg = uploadData.Files.First().Properties;
          HasVersions = uploadData.Files.Any(item => !string.IsNullOrWhiteSpace(item.Version));
          ShowStatusColumn2 = uploadData.ShowStatusColumn;
        } catch (Exception ex) {
          // Unauthorized and general errors both show the exception text, while connection errors
          // show a fixed expiry message.
          if (ex is UploadClient.UnauthorizedException) {
            MessageBox.Show(ex.Message);
          } else if (ex is UploadClient.ConnectionException) {
            MessageBox.Show("Your BoxCAD session has expired - Please re-launch the plugin.");
          } else {
            MessageBox.Show(ex.Message);
          }
          success = false;
          NextEnabled = success;
          return;
        }

        // Subscribers run before List is replaced, so at that point they still see the previous
        // entries.
        UploadCompleted?.Invoke(this, null);

        // The old collection is cleared first, and when there are no entries List keeps that
        // emptied collection instead of getting a new one.
        List?.Clear();
        if (entries != null && entries.Any()) {
          List = new ObservableList<UploadEntry>(entries);
        }

        NextEnabled = success;

        (dispatcherObject as Dispatcher).Invoke(SelectDefaultComboItem);
      }

      private void SelectDefaultComboItem() {
        if (ComboBoxItems.IndexOf(rbz) != -1) {
          // Resetting to -1 first makes sure that setting the same index again still counts as a
          // selection change.
          rby.SelectedIndex = -1;
          rby.SelectedIndex = ComboBoxItems.IndexOf(rbz);
        } else {
          // When rbz is not among the items, the "click to select" placeholder is chosen.
          rby.SelectedIndex = 0;
        }
      }

      public sealed partial class UploadEntry : INotifyPropertyChanged {
        /// <summary>
        /// Backing delegate for PropertyChanged, which RaisePropertyChanged invokes with the
        /// changed property's name.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged;
        public string ExternalId;
        private string Title2;
        private string FileName2;
        private string BoxFileName2;
        private string Path2;
        private string Version2;
        private string AssetType2;
        private EntityId? CachedStatusId;
        public EntityId? FolderId;
        public EntityId? MasterId;
        public EntityId? AreaFileId;
        public bool ModelFile;
        public bool StatusCodeRequired;
        private bool IsDirty;
        private ObservableList<PropertyRow> Properties2;
        private ObservableList<StatusItem> SelectableStatuses2;

        private void RaisePropertyChanged(string propertyName) {
          if (propertyChanged != null) {
            propertyChanged(this, new PropertyChangedEventArgs(propertyName));
          }
        }
      }
    }
  }
}
