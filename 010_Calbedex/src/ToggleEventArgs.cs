/*
 * Event data telling handlers whether something is enabled and whether that state changed.
 */
using System;

internal sealed class ToggleEventArgs : EventArgs
{
    public bool IsEnabled;
    public bool IsChanged;
}
