/*
 * A window lets the user pick one building from a supplied list, narrowing a grid by typed text.
 * The constructor keeps the list, sets a ViewModel as DataContext and fills the grid through
 * FilterBuildings. While the window is open, the current pick is read from the ViewModel's
 * SelectedBuilding. OnSelectClick copies that value into ChosenBuilding and closes the window, so
 * callers read ChosenBuilding once it has closed.
 */
using Calbedex.Plugins.Core.RPC;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel;

namespace Calbedex.AuthenticationHandler.UI {
    public sealed partial class SelectBuildingWindow : Window {

        /// <summary>
        /// Set only in OnSelectClick, so it stays null if the window is closed any other way.
        /// </summary>
        public FmBuildingInfo ChosenBuilding;

        private readonly List<FmBuildingInfo> buildings;


        public SelectBuildingWindow(List<FmBuildingInfo> buildingList) {
            // Must run before FilterBuildings, which reads filterTextBox and buildingsGrid.
            this.InitializeComponent();
            this.SetViewModel(new SelectBuildingWindow.ViewModel());
            // Assigned before the first filter call because Buildings returns this field.
            this.buildings = buildingList;
            // Called directly with null sender and args, which the handler never reads, to show
            // the initial list.
            this.FilterBuildings(null, null);
        }


        private void OnSelectClick(object sender, RoutedEventArgs e) {
            // This can be null if nothing is selected; SelectEnabled reports that case.
            this.ChosenBuilding = this.GetViewModel().SelectedBuilding;
            base.Close();
        }

        public SelectBuildingWindow.ViewModel GetViewModel() {
            // Returns null when DataContext is null and throws when it holds another type.
            return (SelectBuildingWindow.ViewModel) base.DataContext;
        }

        public void SetViewModel(SelectBuildingWindow.ViewModel viewModel) {
            base.DataContext = viewModel;
        }

        public List<FmBuildingInfo> Buildings {
            get {
                return this.buildings;
            }
        }

        /// <summary>
        /// Where is deferred, so the lambda reads filterTextBox.Text each time the grid enumerates
        /// the sequence, not when this method runs.
        /// </summary>
        private void FilterBuildings(object sender, KeyEventArgs e) {
            // The filter text is matched case-insensitively as a substring against four fields,
            // and an empty filter keeps every building. A null Location, Estate or Address counts
            // as empty.
            IEnumerable<FmBuildingInfo> filteredList = Buildings.Where(
                it => it.Name.ToLower().Contains(this.filterTextBox.Text.ToLower()) ||
                      (it.Location ?? string.Empty).ToLower().Contains(this.filterTextBox.Text.ToLower()) ||
                      (it.Estate ?? string.Empty).ToLower().Contains(this.filterTextBox.Text.ToLower()) ||
                      (it.Address ?? string.Empty).ToLower().Contains(this.filterTextBox.Text.ToLower())
            );

            // Assigning a new sequence replaces whatever rows the grid showed before.
            this.buildingsGrid.ItemsSource = filteredList;
        }

        private void OnAutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e) {
            if (e.Column.Header.ToString() == amk.kfk(-1297947659) || e.Column.Header.ToString() == amk.kfk(-1297947683))
            {
                e.Column.Visibility = Visibility.Hidden;
            }
        }

        public sealed class ViewModel : INotifyPropertyChanged {

            private FmBuildingInfo selectedBuilding;

            private PropertyChangedEventHandler propertyChanged;

            public FmBuildingInfo SelectedBuilding {
                get {
                    return this.selectedBuilding;
                }
                set {
                    // The comparison is by reference, so setting the same object again raises no
                    // notifications.
                    if (this.selectedBuilding != value) {
                        this.selectedBuilding = value;
                        // Each real change raises two notifications, one for each amk.kfk name.
                        this.OnPropertyChanged(amk.kfk(-1297933912));
                        this.OnPropertyChanged(amk.kfk(-1297947679));
                    }
                }
            }

            /// <summary>
            /// Computed on every read with no field of its own, so it is false until a building is
            /// chosen.
            /// </summary>
            public bool SelectEnabled {
                get {
                    return this.SelectedBuilding != null;
                }
            }

            /// <summary>
            /// Each pass combines the handler with the list it read, then swaps the result in only
            /// if the field still holds that list. Otherwise it retries with the newer list, so
            /// concurrent subscriptions are not lost.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged {
                add {
                    PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChanged;
                    PropertyChangedEventHandler propertyChangedEventHandler2;
                    do {
                        propertyChangedEventHandler2 = propertyChangedEventHandler;
                        PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)System.Delegate.Combine(propertyChangedEventHandler2, value);
                        propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, value2, propertyChangedEventHandler2);
                    } while ((object)propertyChangedEventHandler != propertyChangedEventHandler2);
                }
                // Removal uses the same compare-and-retry loop as add.
                remove {
                    PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChanged;
                    PropertyChangedEventHandler propertyChangedEventHandler2;
                    do {
                        propertyChangedEventHandler2 = propertyChangedEventHandler;
                        PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)System.Delegate.Remove(propertyChangedEventHandler2, value);
                        propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, value2, propertyChangedEventHandler2);
                    } while ((object)propertyChangedEventHandler != propertyChangedEventHandler2);
                }
            }

            private void OnPropertyChanged(string propertyName) {
                // With no subscribers the field is null and nothing is raised.
                if (this.propertyChanged != null) {
                    this.propertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }
    }
}
