/*
 * A WPF control that hosts child elements in its PART_ViewBox panel and, when cleared or disposed,
 * disposes each child that implements IDisposable before removing all of them.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RenriZo.Bim360
{
    public partial class BcfCustomViewBox : UserControl, IDisposable
    {
        private bool _disposed;

        /// <summary>
        /// Loads the XAML, so PART_ViewBox is only usable after this call.
        /// </summary>
        public BcfCustomViewBox()
        {
            InitializeComponent();
        }

        public void AddContent(UIElement element)
        {
            PART_ViewBox.Children.Add(element);
        }

        public void ClearContent()
        {
            // Disposal runs over the live children before Clear, since after Clear they can no
            // longer be reached here.
            foreach (object child in PART_ViewBox.Children)
            {
                IDisposable disposable = child as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            PART_ViewBox.Children.Clear();
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes a second Dispose call do nothing, so children are not disposed twice.
            if (!_disposed)
            {
                if (disposing)
                {
                    ClearContent();
                }
                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
