/*
 * Hosts a Revit PreviewControl for one view of a document inside a window titled with the view's
 * name, and releases that control when the window closes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace App.Assets.Columns
{
    /// <summary>
    /// Interaction logic for ViewPreviewWindow.xaml
    /// </summary>
    public sealed partial class ViewPreviewWindow
    {
        private PreviewControl uiControl;

        public ViewPreviewWindow(Document doc, View view)
        {
            InitializeComponent();
            uiControl = new PreviewControl(doc, view.Id);
            this.rootGrid.Children.Add(this.uiControl);
            this.Title = view.Name;
            // On closing, clears the thumbnail image source and disposes the preview control. Any
            // exception from Dispose is swallowed so that closing still goes ahead.
            this.Closing += (object sender, System.ComponentModel.CancelEventArgs e) => {
                this.thumbnailImage.Source = null;
                try
                {
                    this.uiControl.Dispose();
                }
                catch
                {
                    //nothing we can do
                }
            };
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
