using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Calbedex.Plugins.Revit.Export;

/// <summary>
/// Ties the add-in's own windows to the host: the host's main window owns them (as the comments
/// pane's window is owned in BoxComments), and a window can be brought to the front.
/// </summary>
internal static class RevitNativeHelper
{
    [DllImport("user32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool SetForegroundWindow(IntPtr hWnd);

    public static void SetOwnerWindow(Window window)
    {
        new WindowInteropHelper(window).Owner = RevitAppManager.Process.ApplicationService.MainWindowHandle;
    }

    public static void SetForegroundWindow(Window window)
    {
        SetForegroundWindow(new WindowInteropHelper(window).Handle);
    }
}
