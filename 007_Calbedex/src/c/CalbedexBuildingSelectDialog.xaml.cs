/*
 * Shows a list of buildings in a grid, narrowed by the text in a filter box, and lets the user
 * pick one. The grid's selection is tracked in a view model that also exposes whether selecting is
 * allowed. On select, the chosen building is copied to a public field and the window closes, so
 * callers read SelectedBuilding after the dialog ends.
 */
using Calbedex.Plugins.Core.RPC;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace c
{
  public sealed partial class CalbedexBuildingSelectDialog : Window
  {
    /// <summary>
    /// Stays null unless the select handler runs before the window closes.
    /// </summary>
    public FmBuildingInfo SelectedBuilding;

    private readonly List<FmBuildingInfo> _buildings;

    public List<FmBuildingInfo> Buildings
    {
      get { return _buildings; }
    }

    public sealed class CalbedexBuildingSelectViewModel : INotifyPropertyChanged
    {
      private FmBuildingInfo _selectedBuilding;

      public FmBuildingInfo SelectedBuilding
      {
        get { return _selectedBuilding; }
        set
        {
          // Reassigning the same object raises no notifications; SelectEnabled is raised alongside
          // because it is derived from this value.
          if (!ReferenceEquals(_selectedBuilding, value))
          {
            _selectedBuilding = value;
            Changed("SelectedBuilding");
            Changed("SelectEnabled");
          }
        }
      }

      public Boolean SelectEnabled { get { return SelectedBuilding != null; } }

      public event PropertyChangedEventHandler PropertyChanged;

      private void Changed(String propertyName)
      {
        if (PropertyChanged != null)
        {
          PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
      }
    }

    public CalbedexBuildingSelectDialog(List<FmBuildingInfo> buildings)
    {
      InitializeComponent();
      DataContext = new CalbedexBuildingSelectViewModel();
      _buildings = buildings;
      // Must follow the _buildings assignment because the filter reads Buildings. With empty
      // filter text every building matches, since Contains("") is true.
      SearchTextChanged(null, null);
    }

    private void SelectCalbedexBuilding(object sender, RoutedEventArgs e)
    {
      // Reads whichever view model is the current DataContext, including one installed through
      // SetSelectedItem.
      SelectedBuilding = SelectedItem().SelectedBuilding;
      this.Close();
    }

    public CalbedexBuildingSelectViewModel SelectedItem()
    {
      return (CalbedexBuildingSelectViewModel)DataContext;
    }

    public void SetSelectedItem(CalbedexBuildingSelectViewModel selectedItem)
    {
      DataContext = selectedItem;
    }

    void SearchTextChanged(object sender, System.Windows.Input.KeyEventArgs e)
    {
      // Case-insensitive substring match on any of four fields, with null fields treated as empty;
      // "MAIN" matches an address "12 main st".
      var list = Buildings
        .Where(x =>
               (x.Name ?? "").ToLower().Contains(this.FltrTxtBx.Text.ToLower()) ||
               (x.Location ?? "").ToLower().Contains(this.FltrTxtBx.Text.ToLower()) ||
               (x.Estate ?? "").ToLower().Contains(this.FltrTxtBx.Text.ToLower()) ||
               (x.Address ?? "").ToLower().Contains(this.FltrTxtBx.Text.ToLower()));

      this.Buildings_list.ItemsSource = list;
    }

    private void BuildingsListAutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
    {
      if (e.Column.Header.ToString() == "" || e.Column.Header.ToString() == "")
      {
        e.Column.Visibility = Visibility.Hidden;
      }
    }
  }
}
