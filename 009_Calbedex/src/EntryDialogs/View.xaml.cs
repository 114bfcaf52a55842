/*
 * Grid host for child elements added through AddChild. When it is cleared or disposed, each child
 * that implements IDisposable is disposed before the grid is emptied. Dispose clears the children
 * only once; later calls return early.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace EntryDialogs;

/// <summary>
///     Hosts child elements in a grid and disposes them when they are cleared.
/// </summary>
[SuppressMessage("ReSharper", "RedundantNameQualifier")]
public partial class View : System.Windows.Controls.UserControl, IDisposable
{
    private bool isDisposed;

    #region Constructor

    public View()
    {
        this.InitializeComponent();
    }

    #endregion

    #region Exposed methods

    public void AddChild(UIElement element)
    {
        this.HostGrid.Children.Add(element);
    }

    public void ClearChildren()
    {
        foreach (object? childObject in this.HostGrid.Children)
        {
            // Children that do not implement IDisposable are only removed by the Clear below.
            if (childObject is not IDisposable wbview)
            {
                continue;
            }

            wbview.Dispose();
        }

        this.HostGrid.Children.Clear();
    }

    #endregion

    #region Disposable implementation

    protected virtual void Dispose(bool disposing)
    {
        // --
        if (this.isDisposed)
        {
            return;
        }

        // --
        if (disposing)
        {
            this.ClearChildren();
        }

        // Set even when disposing is false, so a second Dispose does not clear the grid again.
        this.isDisposed = true;
    }

    public void Dispose()
    {
        // --
        this.Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    #endregion
}
