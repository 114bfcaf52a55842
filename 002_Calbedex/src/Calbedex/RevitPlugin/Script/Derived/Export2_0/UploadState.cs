/*
 * Holds the bindable state of the view-selection page and builds its list of 3D views. BeginUpload
 * is called off the UI thread but runs the whole fill-in, including the Revit queries and the RPC
 * lookup of the previously published view, on the dispatcher it is given, ending by setting
 * SelectionObjects and SelectedIndex. Setting SelectedIndex recomputes NextEnabled, and each
 * NextEnabled change posts OnShowView through the synchronization context captured at
 * construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Threading;
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core.RPC;
using Calbedex.RevitPlugin.Script.Derived.Export;
using Calbedex.RevitPlugin.Script.Derived.Utilities;

namespace Calbedex.RevitPlugin.Script.Derived.Export2_0
{
  public partial class PublishProgressPage
  {
    public sealed class UploadState : INotifyPropertyChanged
    {
      public CalbedexExportOptions WrappedOptions;
      bool nextEnabled;
      bool currentViewEnabled;
      BindableList<PublishedObject> pushedSelectionObjects;
      PropertyChangedEventHandler PropertyChangedHandler;
      public object UserState;
      bool linkWarningVisible;
      int selectedIndex;
      /// <summary>
      /// Created with the object, so posts through it run on the synchronization context that was
      /// current when the state was constructed.
      /// </summary>
      AsyncOperation propertyChangedAsync = AsyncOperationManager.CreateOperation(null);

      #region INotifyPropertyChanged
      void InvokePropertyChanged(string propertyName)
      {
        if (PropertyChangedHandler != null)
        {
          PropertyChangedHandler(this, new PropertyChangedEventArgs(propertyName));
        }
      }
      public event PropertyChangedEventHandler PropertyChanged
      {
        add { PropertyChangedHandler = (PropertyChangedEventHandler)System.Delegate.Combine(PropertyChangedHandler, value); }
        remove { PropertyChangedHandler = (PropertyChangedEventHandler)System.Delegate.Remove(PropertyChangedHandler, value); }
      }
      #endregion INotifyPropertyChanged

      public event EventHandler OnShowView;

      public bool NextEnabled {
        get { return nextEnabled; }
        set {
          if (nextEnabled != value)
          {
            nextEnabled = value;
            InvokePropertyChanged("NextEnabled");
            // Posted rather than raised directly, so OnShowView handlers run later on the captured
            // context; this happens on every change, to true as well as to false.
            propertyChangedAsync.Post(InvokeShowView, null);
          }
        }
      }

      public bool CurrentViewEnabled
      {
        get { return currentViewEnabled; }
        set {
          if (currentViewEnabled != value)
          {
            currentViewEnabled = value;
            InvokePropertyChanged("CurrentViewEnabled");
          }
        }
      }

      public BindableList<PublishedObject> SelectionObjects
      {
        get { return pushedSelectionObjects; }
        set{
          if (pushedSelectionObjects != value) {
            pushedSelectionObjects = value;
            InvokePropertyChanged("SelectionObjects");
          }
        }
      }

      public bool FineWarningVisible
      {
        get {
          // Index 0 is the "no view" entry, so the warning shows only for a real view whose detail
          // level is not Fine.
          return selectedIndex > 0 && SelectionObjects != null && !SelectionObjects[selectedIndex].WithSource; 
        }
      }

      public bool LinkWarningVisible
      {
        get { return linkWarningVisible; }
        set {
          if (value != linkWarningVisible)
          {
            linkWarningVisible = value;
            InvokePropertyChanged("LinkWarningVisible");
          }
        }
      }

      public int SelectedIndex {
        get { return selectedIndex; }
        set {
          if (selectedIndex != value)
          {
            selectedIndex = value;

            // -1, left by BeginUpload when no view qualified, disables Next; index 0 enables it
            // although it publishes no view.
            NextEnabled = SelectionObjects != null && selectedIndex >= 0;

            // Raised even if NextEnabled did not change; FineWarningVisible is computed, so it
            // must be notified by hand.
            InvokePropertyChanged("NextEnabled");
            InvokePropertyChanged("SelectedIndex");
            InvokePropertyChanged("FineWarningVisible");
          }
        }
      }

      /// <summary>
      /// The argument must be a Dispatcher; it is typed object to match
      /// ThreadPool.QueueUserWorkItem.
      /// </summary>
      internal void BeginUpload(object view3dObject)
      {
        List<PublishedObject> selection = new List<PublishedObject>();
        PublishedObject noneObject = new PublishedObject();
        noneObject.Name = Properties.branding.PublishProgressNoViewName;
        noneObject.OsId = null;
        selection.Add(noneObject);
        int selected = -1;
        // Each view's id is compared to the published id both raw and hashed with this key, so
        // either stored form is recognised.
        byte[] hashKey = Encoding.UTF8.GetBytes(WrappedOptions.ViewIdHashKey);
        long activeViewId = 0L;

        ((Dispatcher)view3dObject).Invoke(new System.Windows.Forms.MethodInvoker(fillIn));

        void fillIn()
        {
          activeViewId = ElementIdUtils.ToLong(WrappedOptions.GetRevitDocument().ActiveView.Id);

          foreach (View3D view in ViewUtils.GetAllViews3D(WrappedOptions.GetRevitDocument()))
          {
            PublishedObject viewObject = new PublishedObject();
            viewObject.Name = view.Name;
            viewObject.OsId = ElementIdUtils.ToLong(view.Id);
            viewObject.UniqueId = view.UniqueId;
            viewObject.WithSource = view.DetailLevel == ViewDetailLevel.Fine;

            if (viewObject.OsId == activeViewId)
            {
              viewObject.Name = Properties.branding.PublishProgressActiveViewPrefix + viewObject.Name;
              // The active view always goes to index 1 and is preselected. Example: views A, B, C
              // with B active give [none, prefixed B, A, C] and selected 1.
              selection.Insert(1, viewObject);
              selected = 1;
              continue;
            }
            selection.Add(viewObject);
          }

          this.LinkWarningVisible = new FilteredElementCollector(WrappedOptions.GetRevitDocument())
            .OfCategory(BuiltInCategory.OST_RvtLinks)
            .OfClass(typeof(RevitLinkType)).Count() > 0;

          string publishedUniqueId = GetPublishedViewUniqueId(WrappedOptions);
          for (int i = 1; i < selection.Count; i++)
          {
            // The default-name view is only a fallback when no active 3D view was found; a
            // published-view match below overrides both. Continuing the example, if C was
            // published, selected becomes 3.
            if (selected == -1 && selection[i].Name == Properties.branding.PublishProgressDefaultViewName)
            {
              selected = i;
            }
            // Later matches replace earlier ones, so the last matching entry wins.
            if (selection[i].UniqueId == publishedUniqueId || ViewUtils.HashUniqueId(selection[i].UniqueId, hashKey) == publishedUniqueId)
            {
              selected = i;
            }
          }

          this.SelectionObjects = new BindableList<PublishedObject>(selection);
          // Set after the list so NextEnabled and FineWarningVisible are evaluated against the new
          // entries.
          this.SelectedIndex = selected;
        }
      }

      internal static string GetPublishedViewUniqueId(CalbedexExportOptions options)
      {
        // Finds the project's building model with the options' id; null results when it is absent
        // or has no main upload.
        ViewBuildingModel model = options.GetRpcClient().GetViewBuildingModels(options.ProjectId)
          .Where(buildingModel => buildingModel.ID == options.BuildingModelId)
          .FirstOrDefault();
        ViewFragment mainUpload = model == null ? null : model.MainUpload;
        if (mainUpload == null)
        {
          return null;
        }
        return GeometrySelectionUtils.GetViewUniqueId(mainUpload.GeometrySelection);
      }

      private void InvokeShowView(object state)
      {
        if (OnShowView != null)
          OnShowView(null, null);
      }

      public sealed class PublishedObject : INotifyPropertyChanged
      {
        private string name;
        public bool WithSource;
        public long? OsId;
        public string UniqueId;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name
        {
          get { return name; }
          set
          {
            if (name != value)
            {
              name = value;
              InvokePropertyChanged("Name");
            }
          }
        }

        private void InvokePropertyChanged(string propertyName)
        {
          if (PropertyChanged != null)
          {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
          }
        }
      }
    }
  }
}
