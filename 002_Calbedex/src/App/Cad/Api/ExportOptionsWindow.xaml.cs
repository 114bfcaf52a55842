/*
 * Provides a binding converter that inverts a boolean and a dialog window that collects export
 * options. The window binds to itself: the constructor sets DataContext to the window and fills
 * ModelName, Surroundings and HasNoSheets before InitializeComponent, and the XAML bindings read
 * those properties and the derived SheetToolTip. The OK handler reports acceptance through
 * DialogResult, while Cancel closes without setting it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace App.Cad.Api
{
    /// <summary>
    /// Both directions negate, so a two-way binding round-trips. A null value fails the unboxing
    /// with NullReferenceException, and a non-bool value throws InvalidCastException.
    /// </summary>
    internal sealed class InverseBooleanConverter : System.Windows.Data.IValueConverter
        {
            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                if ((bool) value)
                    return false;
                return true;
            }

            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                if ((bool) value)
                    return false;
                return true;
            }
        }
    /// <summary>
        /// Interaction logic for ExportOptionsWindow.xaml
        /// </summary>
        public sealed partial class ExportOptionsWindow : System.Windows.Window
        {
            private string _modelName;
            private System.Nullable<int> _sheetNumber;
            private System.Nullable<int> _revisionNumber;
            private System.ServiceModel.Channels.Binding _serviceBinding;
            private System.ServiceModel.EndpointAddress _serviceEndpointAddress;
            public int SheetCount;
            private string _revitModelName;
            private bool _surroundings;
            private bool _hasNoSheets;

            public ExportOptionsWindow(System.Windows.Window owner, string revitModelName, bool surroundings, bool hasSheets)
            {
                // The flag is stored inverted, so HasNoSheets is true exactly when hasSheets is
                // false.
                HasNoSheets = !hasSheets;
                this.DataContext = this;
                this.Owner = owner;
                this.ModelName = revitModelName;
                this.Surroundings = surroundings;
                // These properties raise no change notification, so they are given their values
                // before InitializeComponent creates the bindings that read them; values assigned
                // later would not reach those bindings.
                this.InitializeComponent();
                this.Title = StringResolver.ResolveString(-1736901205);
            }

            public string ModelName
            {
                get { return _revitModelName; }
                set { _revitModelName = value; }
            }

            public bool Surroundings
            {
                get { return _surroundings; }
                set { _surroundings = value; }
            }

            public bool HasNoSheets
            {
                get { return _hasNoSheets; }
                set { _hasNoSheets = value; }
            }

            public string SheetToolTip
            {
                get
                {
                    // Returns null when there are no sheets and the resolved text otherwise.
                    if (HasNoSheets)
                        return null;
                    return StringResolver.ResolveString(-1736901186);
                }
            }

            private void CloseWithResultTrue(object sender, RoutedEventArgs routedEventArgs)
            {
                // On a window shown with ShowDialog, setting DialogResult closes it and makes
                // ShowDialog return true; on a window that was not shown modally it throws
                // InvalidOperationException.
                this.DialogResult = true;
                this.Close();
            }

        private void Cancel(object sender, RoutedEventArgs routedEventArgs)
            {
                // DialogResult is left unset, so ShowDialog returns false.
                this.Close();
            }
    }
}
