using System;
using System.Collections.Generic;
using System.Windows;

/// <summary>
/// The add-in's one registry of shown tool windows: a window is shown as a dialog (Show returns
/// when it is closed or hidden), optionally over an owner and with a handler for its closing; a
/// window already shown is brought forward; Hide keeps it for the next Show, and a closed window
/// leaves the registry.
/// </summary>
public sealed class WindowManager
{
    private static readonly WindowManager instance = new WindowManager();

    private readonly List<Window> windows = new List<Window>();

    public static WindowManager GetInstance()
    {
        return instance;
    }

    public void Show(Window window, Window owner, EventHandler closed)
    {
        if (window == null)
        {
            return;
        }
        if (Register(window))
        {
            if (closed != null)
            {
                window.Closed += closed;
            }
        }
        if (window.IsVisible)
        {
            window.Activate();
            return;
        }
        if (owner != null)
        {
            window.Owner = owner;
        }
        window.ShowDialog();
    }

    /// <summary>
    /// Adds the window to the registry without showing it; false when it is already there.
    /// </summary>
    public bool Register(Window window)
    {
        if (windows.Contains(window))
        {
            return false;
        }
        windows.Add(window);
        window.Closed += (sender, args) => windows.Remove(window);
        return true;
    }

    public void Hide(Window window)
    {
        window?.Hide();
    }
}
