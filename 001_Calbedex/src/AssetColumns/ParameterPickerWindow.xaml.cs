/*
 * Lists parameter names for selection and records the chosen index when the window closes, with -1
 * meaning no choice.
 */
namespace AssetColumns
{
    using System.Collections.Generic;
    using System.Windows;

    public sealed partial class ParameterPickerWindow : Window
    {
        List<string> parameters;

        int selected = -1;

        public ParameterPickerWindow(List<string> parameters)
        {
            this.Parameters = parameters;
            // DataContext is set to the window itself before InitializeComponent so the XAML can
            // bind to Parameters.
            this.DataContext = this;
            this.SetSelectedIndex(-1);
            this.InitializeComponent();
            this.ParameterBox.SelectedIndex = 0;
        }

        public List<string> Parameters { get => this.parameters; set => this.parameters = value; }

        public int GetSelectedIndex() => this.selected;

        public void SetSelectedIndex(int value) => this.selected = value;

        public bool HasSelection() => this.GetSelectedIndex() > -1;

        void OkClick(object sender, RoutedEventArgs e)
        {
            // Copies the box's index as is, so an empty selection leaves -1 and HasSelection
            // returns false.
            this.SetSelectedIndex(this.ParameterBox.SelectedIndex);
            this.Close();
        }

        void CancelClick(object sender, RoutedEventArgs e)
        {
            this.SetSelectedIndex(-1);
            this.Close();
        }
    }
}
