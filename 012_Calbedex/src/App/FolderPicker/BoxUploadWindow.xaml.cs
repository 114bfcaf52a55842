/*
 * Shows a confirmation dialog for uploading a model, exposing the model name and flags as
 * properties that the XAML binds to, since the window is its own data context. The constructor
 * must assign the properties before the markup loads. One button confirms and the other cancels.
 */
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core.RPC;
using System.Windows;
using System.Windows.Controls;

namespace App.FolderPicker
{
    /// <summary>
    /// Interaction logic for BoxUploadWindow.xaml
    /// </summary>
    public sealed partial class BoxUploadWindow
    {
        public int pageCount;
        string modelName;
        bool surroundings;
        bool hasNoSheets;
        public BoxUploadWindow(Window owner, string modelName, bool underUnderlays, bool hasSheets)
        {
            HasNoSheets = !hasSheets;
            // Set before InitializeComponent so bindings find this window's properties when the
            // markup loads.
            DataContext = this;
            Owner = owner;
            ModelName = modelName;
            this.Surroundings = underUnderlays;
            InitializeComponent();
            Title = "Upload to Calbedex";
        }

        public string ModelName
        {
            get => modelName; set => modelName = value;
        }
        public bool Surroundings { get => surroundings; set => surroundings = value; }
        public bool HasNoSheets { get => hasNoSheets; set => hasNoSheets = value; }
        public string SheetToolTip => HasNoSheets ? null : "No sheets were found in the Revit model";
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to true makes ShowDialog return true.
            DialogResult = true;
            Close();
        }
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Closing without setting DialogResult makes ShowDialog return false.
            Close();
        }
    }
}
