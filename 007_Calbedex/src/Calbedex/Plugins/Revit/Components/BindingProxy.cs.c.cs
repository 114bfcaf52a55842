/*
 * Keeps one bindable object in a Freezable, which WPF lets take bindings even when it sits in
 * resources outside the visual tree.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit.Components
{
    public class BindingProxy : Freezable
    {
        #region Overrides

        /// <summary>
        /// Freezable needs this to make new instances when it is cloned, so it must return a
        /// BindingProxy.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The default is null; the Data wrapper only forwards to GetValue and SetValue.
        /// </summary>
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data",
            typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

        public object Data { get { return GetValue(DataProperty); } set { SetValue(DataProperty, value); } }

        #endregion
    }
}
