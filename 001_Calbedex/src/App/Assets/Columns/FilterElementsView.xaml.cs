/*
 * Lets the user save chosen sheets as a named Revit view sheet set, either a new one or one
 * replacing an existing set with the same name. SetDocument fills the set list with a "<New...>"
 * entry at index 0 followed by the document's set names. The caller must fill SelectedSheetIds
 * before OK is clicked. The nested view model tracks the chosen index and the new-set text and
 * works out whether OK may be pressed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace App.Assets.Columns
{
    /// <summary>
    /// Interaction logic for FilterElementsView.xaml
    /// </summary>
    public sealed partial class FilterElementsView : Window
    {
        /// <summary>
        /// Filled by the caller. OK looks up each id in the document given to SetDocument, so both
        /// must be in place first.
        /// </summary>
        public long[] SelectedSheetIds;
        private Autodesk.Revit.DB.Document currentDoc;
        public FilterElementsView()
        {
            DataContext = new ViewModel();
            InitializeComponent();
        }
        public ViewModel GetViewModel() => (ViewModel)DataContext;
        public void SetViewModel(ViewModel newModel) => DataContext = newModel;

        public void SetDocument(Autodesk.Revit.DB.Document doc)
        {
            currentDoc = doc;
            var mylist = new List<string>();
            // Index 0 is the placeholder for a new set, which keeps the remaining list indices in
            // step with SelectedSet.
            mylist.Add("<New...>");
            mylist.AddRange(RevitDocumentHelpers.GetViewSheetSets(doc).Select(ss => ((Element)ss).Name));
            GetViewModel().CurrentSheetSets = mylist;
        }

        private void theBtnOK_Click(object sender, RoutedEventArgs e)
        {
            var selectedViews = new Autodesk.Revit.DB.ViewSet();
            foreach (long selectedSheetId in SelectedSheetIds)
            {
                // Each id becomes an ElementId and the element is cast to View, so every id must
                // name a view in the current document.
                selectedViews.Insert((Autodesk.Revit.DB.View)currentDoc.GetElement(ElementIdExtensions.ToElementId(selectedSheetId)));
            }
            // A negative index saves nothing and only closes the window.
            if (GetViewModel().SelectedSet >= 0)
            {
                // Example: with ["<New...>", "A", "B"], index 2 gives "B" and index 0 gives the
                // typed name.
                var sheetSetName = GetViewModel().SelectedSet == 0 ? GetViewModel().NewSetText : GetViewModel().CurrentSheetSets[GetViewModel().SelectedSet];
                // An existing set with that name is deleted first so SaveAs can store the new view
                // list under the same name. Only the first match is removed.
                foreach (Autodesk.Revit.DB.ViewSheetSet sheetSet in new Autodesk.Revit.DB.FilteredElementCollector(currentDoc).WhereElementIsNotElementType().WherePasses(new Autodesk.Revit.DB.ElementClassFilter(typeof(Autodesk.Revit.DB.ViewSheetSet))).OfType<Autodesk.Revit.DB.ViewSheetSet>())
                {
                    if (((Element)sheetSet).Name == sheetSetName)
                    {
                        currentDoc.Delete(((Element)sheetSet).Id);
                        break;
                    }
                }
                // The print range is set to Select, and the current view sheet set's views are
                // replaced with the chosen sheets before SaveAs stores them under the name.
                var printMan = currentDoc.PrintManager;
                printMan.PrintRange = Autodesk.Revit.DB.PrintRange.Select;
                var sheetSetting = printMan.ViewSheetSetting;
                sheetSetting.CurrentViewSheetSet.Views = selectedViews;
                sheetSetting.SaveAs(sheetSetName);
            }
            Close();
        }

        private void theBtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        public sealed class ViewModel : INotifyPropertyChanged
        {
            private List<string> currentSheetSets;
            private int selectedSet = 0;
            private string newSetText = string.Empty;
            public void NotifyPropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
            public event PropertyChangedEventHandler PropertyChanged;
            public List<string> CurrentSheetSets
            {
                get
                {
                    return currentSheetSets;
                }
                set
                {
                    currentSheetSets = value;
                    NotifyPropertyChanged("CurrentSheetSets");
                }
            }
            public int SelectedSet
            {
                get => selectedSet;
                // Changing the index also raises IsNewSet and IsOKEnabled, which are computed from
                // it and would not refresh in bindings otherwise.
                set
                {
                    if (selectedSet != value)
                    {
                        selectedSet = value;
                        NotifyPropertyChanged("SelectedSet");
                        NotifyPropertyChanged("IsNewSet");
                        NotifyPropertyChanged("IsOKEnabled");
                    }
                }
            }
            public bool IsNewSet => SelectedSet == 0;
            public string NewSetText
            {
                get => newSetText;
                set
                {
                    if (value != newSetText)
                    {
                        newSetText = value;
                        NotifyPropertyChanged("IsOKEnabled");
                    }
                }
            }
            /// <summary>
            /// A new set needs non-empty text, though whitespace-only text still counts. Choosing
            /// an existing set always enables OK.
            /// </summary>
            public bool IsOKEnabled => IsNewSet ? NewSetText != string.Empty : true;
        }
    }
}
