/*
 * A WPF page whose constructor builds its controls from the matching XAML markup.
 */
using System.Windows.Controls;

namespace UploadUi
{
    /// <summary>
    /// Interaction logic for LevelListPage.xaml
    /// </summary>
    public sealed partial class LevelListPage : Page
    {
        public LevelListPage()
        {
            // Creates the XAML-declared elements; named controls are null before this runs.
            InitializeComponent();
        }

        private void Hyperlink_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }
    }
}
