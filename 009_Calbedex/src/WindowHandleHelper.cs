using System;
using System.Runtime.InteropServices;

/// <summary>
/// Tells whether a native handle names an existing window (checked before a window is given an
/// owner).
/// </summary>
internal static class WindowHandleHelper
{
    [DllImport("user32.dll", EntryPoint = "IsWindow")]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool NativeIsWindow(IntPtr hWnd);

    public static bool IsWindow(IntPtr handle)
    {
        return handle != IntPtr.Zero && NativeIsWindow(handle);
    }
}
