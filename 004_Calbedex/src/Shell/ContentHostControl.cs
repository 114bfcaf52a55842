/*
 * Hosts arbitrary WPF elements in a grid and owns them. ClearChildren, and Dispose through it,
 * dispose every child that implements IDisposable before emptying the grid. Disposal runs once,
 * guarded by a flag. AddChild does not check that flag, so elements can still be added after
 * disposal and are then never disposed by this control.
 */
namespace Shell
{
    public partial class ContentHostControl : System.Windows.Controls.UserControl, System.IDisposable
    {
        private bool _disposed;

        public ContentHostControl()
        {
            // Loads the embedded markup that defines RootGrid; AddChild and ClearChildren depend
            // on it.
            XamlLoader.LoadEmbeddedXaml(this, StringTable.qlt(-1170405276));
        }

        public void AddChild(System.Windows.UIElement element)
        {
            RootGrid.Children.Add(element);
        }

        /// <summary>
        /// Children that are not IDisposable are only removed from the grid, not cleaned up.
        /// </summary>
        public void ClearChildren()
        {
            foreach (object child in RootGrid.Children)
            {
                System.IDisposable disposable = child as System.IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            RootGrid.Children.Clear();
        }

        /// <summary>
        /// The guard makes repeated Dispose calls harmless. With disposing false, no children are
        /// touched.
        /// </summary>
        protected virtual void ReleaseResources(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    ClearChildren();
                }
                _disposed = true;
            }
        }

        public void Dispose()
        {
            ReleaseResources(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
