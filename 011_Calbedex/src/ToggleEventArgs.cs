/*
 * Event data carrying an enabled flag and a selected flag.
 */
using System;

internal sealed class ToggleEventArgs : EventArgs
{
    public bool IsEnabled;
    public bool IsSelected;
}
