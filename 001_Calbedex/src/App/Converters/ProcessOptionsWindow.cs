/*
 * Shows a modal dialog that lets the user pick one of four radio choices and exposes the pick as a
 * number from 1 to 4. The constructor sets the default pick to 1 and binds two enable flags
 * through a ProcessOptions object used as the data context. The confirm handler reads the radio
 * buttons, stores the matching number, sets DialogResult to true and closes the window. Callers
 * read the result through GetSelectedIndex after the dialog returns.
 */
namespace App.Converters
{
    using System.Windows;

    /// <summary>
    /// Interaction logic for ProcessOptionsWindow.xaml.
    /// </summary>
    public sealed partial class ProcessOptionsWindow : Window
    {
        private int selectedIndex;

        private ProcessOptions options = new ProcessOptions();

        public ProcessOptionsWindow(bool waitEnabled, bool publishEnabled)
        {
            // Defaults to 1, so a dialog closed without confirming still reports 1.
            SetSelectedIndex(1);
            options.ProcessPublishEnabled = publishEnabled;
            options.ProcessWaitEnabled = waitEnabled;
            // DataContext is assigned before InitializeComponent, so the flags are already in
            // place when the XAML bindings are first evaluated.
            this.DataContext = options;
            InitializeComponent();
        }

        public int GetSelectedIndex()
        {
            return selectedIndex;
        }

        public void SetSelectedIndex(int index)
        {
            selectedIndex = index;
        }

        private void ConfirmButton_Click(object sender, RoutedEventArgs e)
        {
            // The checks run in order without else, so if several radios were checked the last
            // matching one, 4 being the highest, would win. With none checked the earlier index
            // stays.
            if (NewRadio.IsChecked.Value)
            {
                SetSelectedIndex(1);
            }
            if (UpdateRadio.IsChecked.Value)
            {
                SetSelectedIndex(2);
            }
            if (DeleteRadio.IsChecked.Value)
            {
                SetSelectedIndex(3);
            }
            if (InvalidRadio.IsChecked.Value)
            {
                SetSelectedIndex(4);
            }
            // Setting DialogResult closes a dialog opened with ShowDialog and makes ShowDialog
            // return true, and the Close call that follows closes the window either way.
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Plain properties with no change notification, so changing them after the window binds
        /// does not update the UI.
        /// </summary>
        public sealed class ProcessOptions
        {
            private bool publishEnabled;

            private bool waitEnabled;

            public bool ProcessPublishEnabled
            {
                get
                {
                    return publishEnabled;
                }

                set
                {
                    publishEnabled = value;
                }
            }

            public bool ProcessWaitEnabled
            {
                get
                {
                    return waitEnabled;
                }

                set
                {
                    waitEnabled = value;
                }
            }
        }
    }
}
