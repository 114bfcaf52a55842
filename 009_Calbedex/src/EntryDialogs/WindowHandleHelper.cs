using System;
using System.Runtime.InteropServices;

namespace EntryDialogs
{
    /// <summary>
    /// Native window handle checks for the web window shells.
    /// </summary>
    internal static class WindowHandleHelper
    {
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool IsWindow(IntPtr hWnd);
    }
}
