/*
 * A user control whose XAML is loaded from an embedded resource. It hosts added elements in a grid
 * and disposes every disposable child when disconnected or disposed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace App.Assets.Columns
{
    /// <summary>
    /// Interaction logic for PreviewWebView.xaml
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public partial class PreviewWebView : UserControl, IDisposable
    {
        private bool _disposed;

        public PreviewWebView()
        {
            XamlLoader.LoadEmbeddedXaml(this, "PreviewWebView.xaml");
        }

        public void AddControl(UIElement c) => _grid.Children.Add(c);

        /// <summary>
        /// Children that are not IDisposable are only removed. The grid is cleared after the loop
        /// because a foreach must not change the collection it walks.
        /// </summary>
        public void Disconnect()
        {
            foreach (var c in _grid.Children)
            {
                var d = c as IDisposable;
                d?.Dispose();
            }

            _grid.Children.Clear();
        }

        /// <summary>
        /// _disposed makes repeated calls do nothing. With disposing false, only the flag is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                    Disconnect();

                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
