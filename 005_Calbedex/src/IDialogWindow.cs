/*
 * Wraps a WPF dialog window behind getters and setters so callers can size it, show it modally,
 * read or set the nullable result, and hook closing through CancelEventHandler, whose handlers can
 * cancel the close; ComVisible(false) hides it from COM.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;

[ComVisible(false)]
public interface IDialogWindow
{
    string Title { get; set; }
    double GetHeight();
    void SetHeight(double height);
    SizeToContent GetSizeToContent();
    void SetSizeToContent(SizeToContent sizeToContent);
    double Width { get; set; }
    void AddClosing(CancelEventHandler handler);
    void RemoveClosing(CancelEventHandler handler);
    bool? ShowDialog();
    bool? GetAcceptResult();
    void SetDialogResult(bool? result);
    void Close();
    DialogContent GetContent();
}
