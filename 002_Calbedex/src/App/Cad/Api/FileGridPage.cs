using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Newtonsoft.Json;
using App.Cad.Api;

namespace App.Cad.Api
{
	public sealed partial class FileGridPage : Page
	{
		public FileGridPage()
		{
			// Loads the XAML, which wires the grid and the hyperlink Click handler.
			InitializeComponent();
		}

		private void OnHyperlinkClick(object sender, RoutedEventArgs e)
		{
			// Opens the link's address in the default browser; a link without one does nothing.
			if (sender is System.Windows.Documents.Hyperlink { NavigateUri: not null } link)
			{
				System.Diagnostics.Process.Start(link.NavigateUri.AbsoluteUri);
			}
		}
	}
}
