/*
 * Builds the rows of an upload page from the pending model changes and the upload data returned by
 * the uploader, and fills the combo box lists from the open Revit document's parameters.
 * UploadFiles drives the flow. It uses the passed dispatcher to fill the combo lists on the UI
 * thread, then collects the changes and their names and builds a title. It then asks the uploader
 * for files, folders, columns and packages, and maps each file into a BoxFileEntry. Finally it
 * selects a combo box entry on the UI thread. Any failure during the fetch or mapping is shown in
 * a message box, and NextEnabled stays false.
 */
using Calbedex.Plugins.Core.RPC;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

#nullable disable
namespace App.Cad.Api
{
  public sealed partial class BoxUploadPage : UserControl, IUploadPage
  {
    public sealed partial class ItemModels : INotifyPropertyChanged
    {
      public string LogMessage
      {
        get => this.logMessage;
        set
        {
          // The change event is raised only when the value really changes, so assigning the same
          // message twice notifies bindings once.
          if (this.logMessage == value)
            return;
          this.logMessage = value;
          this.OnPropertyChanged(Resources2.ResolveString(-1736879515));
        }
      }

      public bool ShowPackages
      {
        get => this.showPackages;
        set
        {
          // Unlike LogMessage, there is no equality check here, so every assignment raises the
          // change event, even with the same value.
          this.showPackages = value;
          this.OnPropertyChanged(Resources2.ResolveString(-1736879498));
        }
      }

      public Visibility ShowPackagesBoxVisibility
      {
        // This property has no setter or field of its own; it is derived from showPackages each
        // time it is read.
        get => !this.showPackages ? Visibility.Collapsed : Visibility.Visible;
      }

      /// <summary>
      /// The argument must be a Dispatcher, or the cast throws before any work starts. Invoke runs
      /// the delegate on that dispatcher's thread and waits for it. So the combo lists exist before
      /// the upload data is fetched, and the selection sync runs only after List has been replaced.
      /// </summary>
      public void UploadFiles(object dispatcher)
      {
        // Next stays disabled for the whole fetch and is enabled again only at the end of a
        // successful pass.
        this.NextEnabled = false;
        this.uploader = new BoxUploader(this.Options.ProjectId, this.Options.CadSettings.ProjectID, RevitBridge.GetUserIdentifier(), CADProgramEnum.Revit);
        ((Dispatcher) dispatcher).Invoke((Delegate) new System.Windows.Forms.MethodInvoker(this.PopulateComboBoxItems));
        List<ItemModels.BoxFileEntry> bqqList = new List<ItemModels.BoxFileEntry>();
        List<KeyValueStringString> keyValueStringStringList = new List<KeyValueStringString>();
        // Committed changes come first and pending ones after, so the pair list keeps that order.
        foreach (ModelUploadJob.ChangeRecord andValuesItemRpc in this.Options.Changes.Concat<ModelUploadJob.ChangeRecord>(this.Options.PendingChanges))
        {
          // Only changes whose Kind is the enum's zero value or Update are passed on. Any other
          // kind gets no name and no entry in the lookup below.
          if (andValuesItemRpc.Kind == default(ModelUploadJob.ChangeRecord.ChangeKind) || andValuesItemRpc.Kind == ModelUploadJob.ChangeRecord.ChangeKind.Update)
            keyValueStringStringList.Add(new KeyValueStringString()
            {
              Key = andValuesItemRpc.Author,
              Value = NameBuilder.BuildName(andValuesItemRpc.Comment, andValuesItemRpc.Hash, this.Options.Version)
            });
        }
        // The file name has every occurrence of a resolved fragment removed before it is used as
        // the base title.
        string title = Path.GetFileName(this.sourceFilePath).Replace(Resources2.ResolveString(-1736875752), string.Empty);
        if (!string.IsNullOrWhiteSpace(this.Options.Checksum))
        {
          string input = Resources2.ResolveString(-1736879530);
          // Every match of the resolved pattern is stripped from the checksum and the rest is
          // trimmed. The result is appended to the title after a resolved separator.
          string str = new Regex(input).Replace(this.Options.Checksum, string.Empty).Trim();
          title = title + Resources2.ResolveString(-1736862769) + str;
        }
        else
          title += Resources2.ResolveString(-1736879701);
        bool nextEnabled = true;
        try
        {
          // Keys are change authors, so two changes with the same author make ToDictionary throw an
          // ArgumentException. This line runs inside the try, so that exception is turned into a
          // message box.
          Dictionary<string, string> fetch = keyValueStringStringList.ToDictionary<KeyValueStringString, string, string>((Func<KeyValueStringString, string>) (vp => vp.Key), (Func<KeyValueStringString, string>) (vp => vp.Value));
          // A failed count of 0 is sent as null rather than 0, while the uploaded count is always
          // sent as is.
          BoxCADUploadData boxCadUploadResponse = this.uploader.GetUploadData(keyValueStringStringList, this.Options.IsDirty, title, this.Options.FailedCount != 0 ? new int?(this.Options.FailedCount) : new int?(), this.Options.UploadedCount);
          this.folders = boxCadUploadResponse.Folders;
          this.columns = boxCadUploadResponse.Columns;
          foreach (BoxCADFile file in boxCadUploadResponse.Files)
          {
            ItemModels.PropertyMapper flatDataLocalClass = new ItemModels.PropertyMapper();
            flatDataLocalClass.BoxFile = file;
            // A missing status list is replaced by an empty one, so the lookups and the Select
            // below never run on null.
            flatDataLocalClass.BoxFile.SelectableStatusKeyValues = flatDataLocalClass.BoxFile.SelectableStatusKeyValues ?? new List<KeyValueRPC_IDString>();
            // SingleOrDefault throws if two statuses share the selected ID, and that is caught
            // below. With no match, the first status is used. With an empty list the result is
            // null, so SelectedStatus becomes null.
            KeyValueRPC_IDString keyValueRpcIdString = flatDataLocalClass.BoxFile.SelectableStatusKeyValues.SingleOrDefault<KeyValueRPC_IDString>(new Func<KeyValueRPC_IDString, bool>(flatDataLocalClass.MatchesSelectedStatus)) ?? flatDataLocalClass.BoxFile.SelectableStatusKeyValues.FirstOrDefault<KeyValueRPC_IDString>();
            ObservableList<ItemModels.StatusOption> selectableStatuses = new ObservableList<ItemModels.StatusOption>(flatDataLocalClass.BoxFile.SelectableStatusKeyValues.Select<KeyValueRPC_IDString, ItemModels.StatusOption>((Func<KeyValueRPC_IDString, ItemModels.StatusOption>) (pair => new ItemModels.StatusOption()
            {
              Key = pair.Key,
              Value = pair.Value
            })).ToList<ItemModels.StatusOption>());
            // Model files all share the page title. Other files look up their title by ExternalID
            // in the author-keyed dictionary. An ID with no matching author throws
            // KeyNotFoundException, which the catch turns into a message box.
            if (flatDataLocalClass.BoxFile.ModelFile)
              bqqList.Add(new ItemModels.BoxFileEntry()
              {
                Title = title,
                FileName = flatDataLocalClass.BoxFile.Name,
                BoxFileName = file.ExistingBoxName,
                ExternalId = flatDataLocalClass.BoxFile.ExternalID,
                Path = flatDataLocalClass.BoxFile.Path,
                Version = flatDataLocalClass.BoxFile.Version,
                FolderId = flatDataLocalClass.BoxFile.FolderID,
                MasterId = flatDataLocalClass.BoxFile.MasterID,
                AreaFileId = flatDataLocalClass.BoxFile.AreaFileID,
                ModelFile = flatDataLocalClass.BoxFile.ModelFile,
                Properties = new ObservableList<ItemModels.PropertyItem>(flatDataLocalClass.BoxFile.Properties.Select<BoxCADProperty, ItemModels.PropertyItem>(new Func<BoxCADProperty, ItemModels.PropertyItem>(flatDataLocalClass.ToPropertyItem)).ToList<ItemModels.PropertyItem>()),
                AssetType = flatDataLocalClass.BoxFile.AssetTypeName,
                StatusCodeRequired = flatDataLocalClass.BoxFile.StatusCodeRequired,
                SelectableStatuses = selectableStatuses,
                SelectedStatus = keyValueRpcIdString?.Key
              });
            else
              bqqList.Add(new ItemModels.BoxFileEntry()
              {
                Title = fetch[file.ExternalID],
                FileName = flatDataLocalClass.BoxFile.Name,
                BoxFileName = file.ExistingBoxName,
                ExternalId = flatDataLocalClass.BoxFile.ExternalID,
                Path = flatDataLocalClass.BoxFile.Path,
                Version = flatDataLocalClass.BoxFile.Version,
                FolderId = flatDataLocalClass.BoxFile.FolderID,
                MasterId = flatDataLocalClass.BoxFile.MasterID,
                AreaFileId = flatDataLocalClass.BoxFile.AreaFileID,
                ModelFile = flatDataLocalClass.BoxFile.ModelFile,
                Properties = new ObservableList<ItemModels.PropertyItem>(flatDataLocalClass.BoxFile.Properties.Select<BoxCADProperty, ItemModels.PropertyItem>(new Func<BoxCADProperty, ItemModels.PropertyItem>(flatDataLocalClass.MapToItem)).ToList<ItemModels.PropertyItem>()),
                AssetType = flatDataLocalClass.BoxFile.AssetTypeName,
                StatusCodeRequired = flatDataLocalClass.BoxFile.StatusCodeRequired,
                SelectableStatuses = selectableStatuses,
                SelectedStatus = keyValueRpcIdString?.Key
              });
          }
          this.SelectedPackage = null;
          List<BoxCADPackageUploadItem> packageUploadItems = boxCadUploadResponse.PackageUploadItems;
          // The converter delegate is created once and cached in a static field for later calls.
          // When the response has no package list, SelectablePackages becomes null rather than
          // empty.
          List<ItemModels.PackageItem> bquList = packageUploadItems != null ? packageUploadItems.Select<BoxCADPackageUploadItem, ItemModels.PackageItem>(ItemModels.PackageConverters.ToPackageItem ?? (ItemModels.PackageConverters.ToPackageItem = new Func<BoxCADPackageUploadItem, ItemModels.PackageItem>(ItemModels.PackageConverters.Instance.ToPackage))).ToList<ItemModels.PackageItem>() : null;
          this.SelectablePackages = bquList;
          this.PackagesRequired = boxCadUploadResponse.PackageRequired;
          this.LogMessage = null;
          this.ShowUploadLogTextBox = this.Options.CadSettings.ShowUploadLogTextBox;
          this.ShowPackages = this.Options.CadSettings.ShowPackages;
          // First throws when the response has no files; the exception is caught and shown like
          // any other failure.
          this.fileProperties = boxCadUploadResponse.Files.First<BoxCADFile>().Properties;
          // This is true as soon as one file has a non-blank Version.
          this.hasVersionedFiles = boxCadUploadResponse.Files.Any<BoxCADFile>((Func<BoxCADFile, bool>) (toa => !string.IsNullOrWhiteSpace(toa.Version)));
          this.showStatusColumn = boxCadUploadResponse.ShowStatusColumn;
        }
        catch (Exception ex)
        {
          // Only the access exception gets a fixed resource message; the other two branches show
          // the exception's own text.
          if (ex is BoxUploader.UploadFailedException)
            MessageBox.Show(ex.Message);
          else if (ex is BoxUploader.UploadAccessException)
            MessageBox.Show(Resources2.ResolveString(-1736840057));
          else
            MessageBox.Show(ex.Message);
          nextEnabled = false;
          this.NextEnabled = nextEnabled;
          return;
        }
        // An empty property name tells WPF bindings that every property may have changed, so the
        // page refreshes all bound values at once.
        if (this.propertyChanged != null)
          this.propertyChanged(this, new PropertyChangedEventArgs(string.Empty));
        ObservableList<ItemModels.BoxFileEntry> list = this.List;
        if (list != null)
          list.Clear();
        // When no entries were built, List keeps its old instance, which was just cleared, or
        // stays null.
        if (bqqList != null && bqqList.Any<ItemModels.BoxFileEntry>())
          this.List = new ObservableList<ItemModels.BoxFileEntry>(bqqList);
        this.NextEnabled = nextEnabled;
        ((Dispatcher) dispatcher).Invoke((Delegate) new System.Windows.Forms.MethodInvoker(this.SyncComboBoxSelection));
      }

      private void PopulateComboBoxItems()
      {
        // Project information parameter keys and the parameter names found on the returned views
        // are merged into one list.
        IEnumerable<Autodesk.Revit.DB.View> views = RevitHelper.GetViews(this.Options.GetDocument(), true, true);
        List<string> list = new List<string>();
        Autodesk.Revit.DB.ParameterMapIterator parameterMapIterator = this.Options.GetDocument().ProjectInformation.ParametersMap.ForwardIterator();
        while (parameterMapIterator.MoveNext())
          list.Add(parameterMapIterator.Key);
        // Distinct removes names that appear in both sources, and Sort orders the merged names
        // with the default string comparer.
        List<string> comboBoxItems1 = list.Concat<string>(ParameterCollector.GetParameterNames(views, false, false)).Distinct<string>().ToList<string>();
        comboBoxItems1.Sort();
        // The fixed resolved entries stay at the top, unsorted, ahead of the parameter names. They
        // are not checked against those names, so a parameter with the same text appears twice.
        // The three lists share some fixed entries in different orders.
        this.ComboBoxItems = new List<string>()
        {
          Resources2.ResolveString(-1736891560),
          Resources2.ResolveString(-1736879687),
          Resources2.ResolveString(-1736879733),
          Resources2.ResolveString(-1736879720),
          Resources2.ResolveString(-1736879633),
          Resources2.ResolveString(-1736879627)
        };
        this.ComboBoxItems.AddRange(comboBoxItems1);
        this.ComboBoxItems2 = new List<string>()
        {
          Resources2.ResolveString(-1736891560),
          Resources2.ResolveString(-1736879687)
        };
        this.ComboBoxItems2.AddRange(comboBoxItems1);
        this.ComboBoxItems3 = new List<string>()
        {
          Resources2.ResolveString(-1736879733),
          Resources2.ResolveString(-1736879720),
          Resources2.ResolveString(-1736879633),
          Resources2.ResolveString(-1736879627),
          Resources2.ResolveString(-1736879687)
        };
        this.ComboBoxItems3.AddRange(comboBoxItems1);
      }

      private void SyncComboBoxSelection()
      {
        // The stored value is matched against ComboBoxItems only, by exact string equality.
        if (this.ComboBoxItems.IndexOf(BoxUploadPage.primaryComboBoxValue) != -1)
        {
          // WPF raises no change when SelectedIndex is set to its current value, so resetting to
          // -1 first makes the next line a real change and lets selection handlers run again.
          BoxUploadPage.primaryComboBox.SelectedIndex = -1;
          BoxUploadPage.primaryComboBox.SelectedIndex = this.ComboBoxItems.IndexOf(BoxUploadPage.primaryComboBoxValue);
        }
        else
          BoxUploadPage.primaryComboBox.SelectedIndex = 0;
      }

      internal sealed partial class PropertyMapper
      {
        /// <summary>
        /// The field must be set before either method below is used as a delegate, since both read
        /// it.
        /// </summary>
        public BoxCADFile BoxFile;

        internal bool MatchesSelectedStatus(KeyValueRPC_IDString status)
        {
          StatusIdentifier? selectedStatusId = this.BoxFile.SelectedStatusID;
          // The selected status ID is widened to long. When it is absent, the comparison below is
          // with null and is always false, so the caller falls back to the first status.
          long? selected = selectedStatusId.HasValue ? new long?((long) selectedStatusId.GetValueOrDefault()) : new long?();
          return (long) status.Key == selected;
        }

        internal ItemModels.PropertyItem ToPropertyItem(BoxCADProperty property)
        {
          // The flag is the negation of ModelFile. In the model-file branch above, where this
          // method is used, it is therefore always false.
          return ItemModels.PropertyItem.FromProperty(property, !this.BoxFile.ModelFile);
        }
      }
    }
  }
}
#nullable restore
