using System.ComponentModel;
using ActiveViewSize = BridgeWebView;

/// <summary>
/// ComVisible(false) keeps this interface out of COM even when the assembly is exposed to COM.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
public interface IDialogWindow
{
    string Title { get; set; }

    double GetHeight();

    void SetHeight(double height);

    System.Windows.SizeToContent GetSizeToContent();

    void SetSizeToContent(System.Windows.SizeToContent value);

    double Width { get; set; }

    /// <summary>
    /// A handler may set Cancel on the CancelEventArgs to stop the close. Each AddClosing needs a
    /// matching RemoveClosing to detach it.
    /// </summary>
    void AddClosing(CancelEventHandler handler);

    void RemoveClosing(CancelEventHandler handler);

    /// <summary>
    /// With bool?, null is a third state beside true and false.
    /// </summary>
    bool? GetDialogResult();

    bool? GetIsResizable();

    void SetDialogResult(bool? value);

    void Close();

    ActiveViewSize GetViewSize();
}
