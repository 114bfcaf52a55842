using System.Windows;

namespace Calbedex.Plugins.Revit.Components
{
    /// <summary>
    /// Additional grids are bound to separate data context proxies, in order to get around the logical and visual tree problem with binding.
    /// </summary>
    public class BindingProxy : Freezable
    {
        #region Overrides of Freezable

        /// <summary>
        /// Freezable subclasses must create new instances of their own type for cloning and
        /// freezing to work.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        #endregion

        /// <summary>
        /// Freezable objects inherit the DataContext even when they are resources outside the
        /// visual tree, so Data can pass a context to elements that cannot reach it otherwise.
        /// </summary>
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }
    }
}
