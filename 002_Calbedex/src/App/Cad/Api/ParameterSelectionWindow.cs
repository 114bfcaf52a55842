/*
 * A window that lists parameter names, binding to itself as DataContext. It records which one the
 * user chose. The index stays -1 unless OK is pressed, so callers check HasSelection after the
 * window closes.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace App.Cad.Api
{
	public sealed partial class ParameterSelectionWindow : Window
	{
		private List<string> _parameters;

		private int _selectedIndex;

		public ParameterSelectionWindow(List<string> parameters)
		{
			this.Parameters = parameters;
			this.DataContext = this;
			// Set before the UI loads so closing the window by any route other than OK reports no
			// selection.
			this.SetSelectedIndex(-1);
			this.InitializeComponent();
			this.SelectionCombo.SelectedIndex = 0;
		}

		public List<string> Parameters
		{
			get
			{
				return this._parameters;
			}
			set
			{
				this._parameters = value;
			}
		}

		public int GetSelectedIndex()
		{
			return this._selectedIndex;
		}

		public void SetSelectedIndex(int index)
		{
			this._selectedIndex = index;
		}

		public bool HasSelection()
		{
			return this.GetSelectedIndex() >= 0;
		}

		private void OnOkClick(object sender, RoutedEventArgs e)
		{
			// An empty combo reports -1 here, so HasSelection stays false even after OK.
			this.SetSelectedIndex(this.SelectionCombo.SelectedIndex);
			base.Close();
		}

		private void OnCancelClick(object sender, RoutedEventArgs e)
		{
			this.SetSelectedIndex(-1);
			base.Close();
		}
	}
}
