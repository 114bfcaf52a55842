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
	}
}
