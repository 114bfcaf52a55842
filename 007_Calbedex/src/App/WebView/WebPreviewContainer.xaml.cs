/*
 * A user control that hosts arbitrary elements in webPreviewGrid and owns their cleanup: clearing
 * disposes every child that implements IDisposable before removing them all, and disposing the
 * control performs that clearing once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace App.WebView
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public partial class WebPreviewContainer : UserControl, IDisposable
    {
        
        private bool isDisposed;
        
        public WebPreviewContainer()
        {
            XamlLoader.LoadEmbeddedXaml(this, ResourceStringLoader.LookupString(1372567712));
        }
        
        public void AddElement(UIElement element)
        {
            this.webPreviewGrid.Children.Add(element);
        }
        
        public void ClearElements()
        {
            foreach (var child in webPreviewGrid.Children)
                if (child is IDisposable disposable)
                    disposable.Dispose();
            
            // Clear runs after the loop because removing children while enumerating them would
            // break the enumeration.
            webPreviewGrid.Children.Clear();
        }

        protected virtual void Dispose(bool disposeManagedResourcesAlso)
        {
            if (!isDisposed)
            {
                if (disposeManagedResourcesAlso)
                {
                    ClearElements();
                }

                // Set even without managed cleanup, so later Dispose calls do nothing.
                isDisposed = true;
            }
        }

        #region IDisposable members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
