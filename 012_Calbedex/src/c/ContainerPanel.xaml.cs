/*
 * A grid-backed panel that owns whatever elements are added to it. Clearing or disposing the panel
 * disposes each child that implements IDisposable before removing all of them from the grid.
 */
namespace c {
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public partial class ContainerPanel : UserControl, IDisposable {

        private bool _disposed;

        public ContainerPanel() {
            XamlLoader.LoadEmbeddedXaml(this, StringTable.gfn(-1738784003));
        }

        public void AddChild(UIElement element) {
            RootGrid.Children.Add(element);
        }

        public void ClearChildren() {
            foreach (object child in RootGrid.Children) {
                if (child is IDisposable disposable) {
                    disposable.Dispose();
                }
            }
            RootGrid.Children.Clear();
        }

        protected virtual void Dispose(bool disposing) {
            if (!_disposed) {
                if (disposing) {
                    // Only the first Dispose clears the children. Later calls see _disposed and
                    // return.
                    ClearChildren();
                }
                _disposed = true;
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
