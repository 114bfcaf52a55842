/*
 * Lets the user narrow a list of buildings with a search box and pick one of them. The list is
 * shown in a data grid. A BuildingSelectionModel is set as the window's DataContext and holds the
 * current selection. Each key-up in the search box re-runs a case-insensitive filter over name,
 * location, estate and address, then feeds the result to the grid. The select button copies the
 * model's SelectedBuilding into the public ChosenBuilding field and closes the window, so callers
 * read ChosenBuilding once the window has closed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Calbedex.Plugins.Core.Client;
using Calbedex.Plugins.Core.RPC;

namespace App.Assets.Columns {
    public sealed partial class BuildingPickerWindow : Window {
        private readonly List<FmBuildingInfo> buildings;

        /// <summary>
        /// Stays null unless the select button is clicked, so closing the window any other way
        /// leaves it null.
        /// </summary>
        public FmBuildingInfo ChosenBuilding;

        public BuildingPickerWindow(List<FmBuildingInfo> buildings) {
            InitializeComponent();

            SetViewModel(new BuildingSelectionModel());
            this.buildings = buildings;

            // Calls the key-up handler directly with null arguments so the grid is filled when the
            // window opens. It must come after buildings is assigned, because the filter reads
            // Buildings; the handler never reads its arguments.
            SearchBox_KeyUp(null, null);
        }

        private void SelectButton_Click(object sender, RoutedEventArgs e)
        {
            var dataModel = GetViewModel();
            ChosenBuilding = dataModel.SelectedBuilding;
            Close();
        }

        private void BuildingGrid_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            // Hides the identifier columns that the grid generates automatically; every other
            // generated column stays visible.
            if (e.Column.Header.ToString() == "UniqueIdentifier" || e.Column.Header.ToString() == "InternalId")
                e.Column.Visibility = Visibility.Hidden;
        }

        public BuildingSelectionModel GetViewModel()
        {
            // A null DataContext returns null, while a DataContext of any other type throws
            // InvalidCastException.
            return (BuildingSelectionModel)DataContext;
        }

        public void SetViewModel(BuildingSelectionModel model)
        {
            DataContext = model;
        }

        public List<FmBuildingInfo> Buildings {
            get { return buildings; }
        }

        private void SearchBox_KeyUp(object sender, KeyEventArgs e)
        {
            // The Where query is deferred, so MatchesSearch runs when the grid enumerates its
            // ItemsSource.
            var filteredList = Buildings.Where(MatchesSearch);
            buildingGrid.ItemsSource = filteredList;
        }

        public sealed class BuildingSelectionModel : INotifyPropertyChanged
        {
            private FmBuildingInfo selectedBuilding;

            public FmBuildingInfo SelectedBuilding {
                get { return selectedBuilding; }
                set {
                    // Raises notifications only on a real change, and also notifies SelectEnabled
                    // because that value is derived from SelectedBuilding.
                    if (selectedBuilding != value) {
                        selectedBuilding = value;
                        OnPropertyChanged("SelectedBuilding");
                        OnPropertyChanged("SelectEnabled");
                    }
                }
            }

            public bool SelectEnabled {
                get { return SelectedBuilding != null; }
            }

            private PropertyChangedEventHandler propertyChanged;

            public event PropertyChangedEventHandler PropertyChanged {
                add {
                    // Retries the combine until no other thread has changed propertyChanged
                    // between the read and the swap, so concurrent subscriptions do not overwrite
                    // each other.
                    var handler = propertyChanged;
                    PropertyChangedEventHandler handler2;
                    do {
                        handler2 = handler;
                        PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(handler2, value);
                        handler = Interlocked.CompareExchange(ref propertyChanged, value2, handler2);
                    } while (handler != handler2);
                }
                remove {
                    var handler = propertyChanged;
                    PropertyChangedEventHandler handler2;
                    do {
                        handler2 = handler;
                        // Uses the same compare-exchange retry as add, so a concurrent add or
                        // remove is not lost.
                        PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(handler2, value);
                        handler = Interlocked.CompareExchange(ref propertyChanged, value2, handler2);
                    } while (handler != handler2);
                }
            }

            private void OnPropertyChanged(string propertyName) {
                if (propertyChanged != null) {
                    propertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }

        /// <summary>
        /// An empty search text matches every building, because Contains("") is true. For example,
        /// "oak" matches an Address of "12 Oak Street".
        /// </summary>
        private bool MatchesSearch(FmBuildingInfo building) {
            // The comparison ignores case; a null Location, Estate or Address counts as empty.
            return (building.Name.ToLower().Contains(searchBox.Text.ToLower()) || (building.Location ?? string.Empty).ToLower().Contains(searchBox.Text.ToLower()))
                   || (building.Estate ?? string.Empty).ToLower().Contains(searchBox.Text.ToLower()) ||
                   (building.Address ?? string.Empty).ToLower().Contains(searchBox.Text.ToLower());
        }
    }
}
