/*
 * Lets the user pick one building from a caller-supplied list, with a grid that shows only the
 * buildings whose text fields contain the search box text. The constructor binds a
 * BuildingPickerViewModel as the DataContext, stores the list and fills the grid. UpdateDataGrids
 * swaps the grid's items for a filtered sequence, and OnClickOk copies the view model's
 * SelectedBuilding into the public ChosenBuilding field before closing, so callers read that field
 * once the window has closed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Calbedex.Plugins.Core.RPC;

namespace App.Cad.Api
{
    /// <summary>
    /// Interaction logic for BuildingPickerWindow.xaml
    /// </summary>
    public sealed partial class BuildingPickerWindow : System.Windows.Window
    {
        /// <summary>
        /// Starts as null and is assigned only in OnClickOk, so closing the window any other way
        /// leaves it null.
        /// </summary>
        public FmBuildingInfo ChosenBuilding;
        private readonly System.Collections.Generic.List<FmBuildingInfo> m_buildings;

        public BuildingPickerWindow(System.Collections.Generic.List<FmBuildingInfo> buildings)
        {
            // InitializeComponent must run first, because UpdateDataGrids at the end reads
            // SearchBox and writes BuildingGrid, which exist only after it.
            InitializeComponent();
            SetViewModel(new BuildingPickerViewModel());
            // Assigned before UpdateDataGrids because the filter reads Buildings, which returns
            // this field; the caller's list is held by reference.
            m_buildings = buildings;
            // Called with null sender and args, which the handler never reads; while the search
            // text is empty every building matches, since Contains with an empty string is true.
            UpdateDataGrids(null, null);
        }

        private void OnClickOk(object sender, RoutedEventArgs routedEventArgs)
        {
            // Null if nothing is selected when OK is clicked.
            this.ChosenBuilding = GetViewModel().SelectedBuilding;
            this.Close();
        }

        private void OnAutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            // Compares each generated column's header text with two resolved names and hides the
            // columns that match; all other columns keep their default visibility.
            if (e.Column.Header.ToString() == StringResolver.ResolveString(-1736900692) || e.Column.Header.ToString() == StringResolver.ResolveString(-1736900684))
            {
                e.Column.Visibility = Visibility.Hidden;
            }
        }


        public BuildingPickerViewModel GetViewModel()
        {
            // A DataContext of another type throws InvalidCastException, and a null DataContext
            // yields null.
            return (BuildingPickerViewModel) this.DataContext;
        }

        public void SetViewModel(BuildingPickerViewModel viewModel)
        {
            this.DataContext = viewModel;
        }

        public System.Collections.Generic.List<FmBuildingInfo> Buildings
        {
            get { return m_buildings; }
        }

        /// <summary>
        /// Runs on every KeyUp in SearchBox. Matching is a case-insensitive substring test on Name,
        /// Location, Estate or Address. A null Location, Estate or Address counts as empty. The query is lazy, so
        /// the grid runs it again on each enumeration.
        /// </summary>
        private void UpdateDataGrids(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // SearchBox.Text is read inside the lambda, so each later enumeration filters with the
            // box's text at that moment rather than the text at this keystroke.
            var test = Buildings.Where(i => ((i.Name.ToLower().Contains(SearchBox.Text.ToLower()) ||
                                              (i.Location ?? string.Empty).ToLower().Contains(SearchBox.Text.ToLower()) ||
                                              (i.Estate ?? string.Empty).ToLower().Contains(SearchBox.Text.ToLower()) ||
                                              (i.Address ?? string.Empty).ToLower().Contains(SearchBox.Text.ToLower()))));

            BuildingGrid.ItemsSource = test;
        }


        /// <summary>
        /// Holds the picker's selection for binding; SelectEnabled is computed from it and is not
        /// stored.
        /// </summary>
        public sealed class BuildingPickerViewModel : System.ComponentModel.INotifyPropertyChanged
        {
            private FmBuildingInfo _selectedBuilding;

            public FmBuildingInfo SelectedBuilding
            {
                get { return _selectedBuilding; }
                set
                {
                    // Notifies only when the value differs by the type's != operator, so assigning
                    // the same building again raises nothing.
                    if (_selectedBuilding != value)
                    {
                        _selectedBuilding = value;
                        // Two notifications go out for each real change; SelectEnabled has no
                        // setter, so notifications raised here are the only way a binding to it
                        // can refresh.
                        OnPropertyChanged(StringResolver.ResolveString(-1736877223));
                        OnPropertyChanged(StringResolver.ResolveString(-1736904640));
                    }
                }
            }

            public bool SelectEnabled
            {
                get { return (SelectedBuilding != null); }
            }

            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

            private void OnPropertyChanged(string propertyName)
            {
                // The null-conditional invoke makes raising the event with no subscribers a no-op.
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
