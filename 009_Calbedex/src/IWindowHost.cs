using System.ComponentModel;
using System.Windows;

/// <summary>
/// Wraps a WPF window so views can size, title and close it without a direct dependency on the
/// Window type.
/// </summary>
public interface IWindowHost
{
    string GetTitle();
    void SetTitle(string title);
    double GetWidth();
    void SetWidth(double width);
    SizeToContent GetSizeToContent();
    void SetSizeToContent(SizeToContent sizeToContent);
    double GetHeight();
    void SetHeight(double height);
    /// <summary>
    /// Closing handlers receive a CancelEventArgs and can veto the close. Handlers added here
    /// should be removed with RemoveClosingHandler.
    /// </summary>
    void AddClosingHandler(CancelEventHandler handler);
    void RemoveClosingHandler(CancelEventHandler handler);
    bool? GetDialogResult();
    bool? GetIsResizable();
    void SetDialogResult(bool? result);
    void Close();
    BridgeWebView GetWebView();
}
