/*
 * Hosts child elements in a grid loaded from embedded XAML and disposes them. ClearChildren
 * disposes every IDisposable child before removing all children, and Dispose runs that cleanup
 * once.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace App.FolderPicker
{
    public partial class HostControl : UserControl, IDisposable
    {
        private bool _disposedValue;

        public HostControl()
        {
            XamlLoader.LoadEmbeddedXaml(this, StringDecoder.huy(-1556198551));
        }
        public void AddChild(UIElement child)
        {

            HostGrid.Children.Add(child);
        }

        public void ClearChildren()
        {
            foreach (var x in HostGrid.Children)
            {
                // Children that are not IDisposable are simply removed by the Clear below.
                if (x is IDisposable disposable)
                    disposable.Dispose();
            }
            HostGrid.Children.Clear();
        }

        protected virtual void Dispose(bool disposing)
        {
            // _disposedValue turns repeat calls into no-ops; when disposing is false, the children
            // are left untouched.
            if (!_disposedValue)
            {
                if (disposing == true)
                {
                    ClearChildren();
                }
                _disposedValue = true;

            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
