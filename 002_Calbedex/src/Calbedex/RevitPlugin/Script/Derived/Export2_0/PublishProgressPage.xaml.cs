/*
 * Backs a wizard page where the user picks which Revit 3D view to publish, with all page state
 * held in an UploadState set as the DataContext. Entering the page queues a background job that
 * fills the view list. State changes surface as OnNavigateBack. On moving on, the chosen view's id
 * and name are copied into the shared export options before FlowRequestNext is raised.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Calbedex.RevitPlugin.Script.Derived.Export;

namespace Calbedex.RevitPlugin.Script.Derived.Export2_0
{
  /// <summary>
  /// Interaction logic for PublishProgressPage.xaml
  /// </summary>
  public partial class PublishProgressPage : UserControl, IExportFlowPage
  {
    public event FlowRequestHandler FlowRequestNext;

    public event System.Windows.RoutedEventHandler FlowRequestFinish;

    public PublishProgressPage()
    {
      InitializeComponent();

      // Skipped in the designer, so no UploadState and no asynchronous operation bound to the
      // current synchronization context is created there.
      if (!DesignerProperties.GetIsInDesignMode(this))
      {
        SetUploadState(new UploadState());
        GetUploadState().OnShowView += InvokeNavigateBack;
        GetUploadState().NextEnabled = false;
        GetUploadState().CurrentViewEnabled = true;
      }
    }
    public CalbedexExportOptions Options
    {
      set
      {
        GetUploadState().WrappedOptions = value;
      }
    }
    public string Title { get { return Properties.branding.PublishProgressPageTitle; } }

    /// <summary>
    /// Assumes Options was assigned first, since WrappedOptions is read directly.
    /// </summary>
    public bool SkipPage { get { return !GetUploadState().WrappedOptions.SelectView3D; } }

    public void EnterFlowPage()
    {
      // Clearing the list first leaves the bound view list empty until BeginUpload supplies a
      // fresh one.
      GetUploadState().SelectionObjects = null;
      // The Dispatcher is passed as the work item state so BeginUpload can run its Revit work back
      // on this control's thread.
      System.Threading.ThreadPool.QueueUserWorkItem(GetUploadState().BeginUpload, Dispatcher);
    }

    public UploadState GetUploadState() {
      return (UploadState)DataContext;
    }
    public void SetUploadState(UploadState value)
    {
      DataContext = value;
    }

    public event EventHandler OnNavigateBack;

    void InvokeNavigateBack(object sender, EventArgs e)
    {
      if (OnNavigateBack != null)
      {
        OnNavigateBack(sender, e);
      }
    }
    void InvokeNavigateForward(object sender, RoutedEventArgs e)
    {
      if (FlowRequestFinish != null)
      {
        FlowRequestFinish(sender, e);
      }
    }

    public bool NextEnabled { get { return GetUploadState().NextEnabled; } }

    public void OpenFlowPage()
    {
      if (FlowRequestNext != null)
      {
        // Index 0 is the "no view" entry and -1 means nothing chosen, so both leave the model id
        // and name null.
        UploadState.PublishedObject showObject = (GetUploadState().SelectedIndex > 0) ? GetUploadState().SelectionObjects[GetUploadState().SelectedIndex] : null;
        CalbedexExportOptions exportOptions = GetUploadState().WrappedOptions;
        exportOptions.ExportBuildingModelId = showObject == null ? null : showObject.OsId;
        exportOptions.ExportBuildingModelName = showObject == null ? null : showObject.Name;

        FlowRequestNext();
      }
    }
  }
}
