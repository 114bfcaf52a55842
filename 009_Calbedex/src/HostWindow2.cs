using System;
using EntryDialogs;

/// <summary>
/// The collaboration pages' window (shared models, delivery): a web window owned by the host's main
/// window.
/// </summary>
public sealed class HostWindow2 : BrowserWindow
{
    public HostWindow2(IntPtr ownerHandle)
        : base(new GridSettings { Handle = ownerHandle })
    {
    }
}
