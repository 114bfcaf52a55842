/*
 * Shows a combo box of parameter names and reports the index the user chose. OK stores the combo's
 * current index and Cancel stores -1. HasSelection then tells the caller whether a valid index was
 * chosen after the window closes.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace App.Assets.Columns {
    /// <summary>
    /// Interaction logic for ParameterSelectionWindow.xaml
    /// </summary>
    public sealed partial class ParameterSelectionWindow : Window {
        private List<string> parameters;

        /// <summary>
        /// -1 means no choice. This value remains if the window is closed without using either
        /// button.
        /// </summary>
        private int selectedIndex = -1;

        public ParameterSelectionWindow(List<string> parameters) {
            Parameters = parameters;
            // Makes the window its own DataContext before InitializeComponent runs, with
            // Parameters already assigned.
            DataContext = this;
            SetSelectedIndex(-1);
            InitializeComponent();

            // Preselects the first entry, so pressing OK right away yields index 0.
            itemCombo.SelectedIndex = 0;
        }

        public List<string> Parameters {
            get { return parameters; }
            set { parameters = value; }
        }

        public int GetSelectedIndex() {
            return selectedIndex;
        }

        public void SetSelectedIndex(int index) {
            selectedIndex = index;
        }

        public bool HasSelection() {
            // True only when OK was clicked while the combo had an item selected.
            return GetSelectedIndex() >= 0;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e) {
            SetSelectedIndex(itemCombo.SelectedIndex);
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e) {
            SetSelectedIndex(-1);
            Close();
        }
    }
}
