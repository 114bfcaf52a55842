/// <summary>
/// Ensures WebView2 is present. It returns true if WebView2 is already installed and false if the
/// user answers No to the Yes/No warning shown through StoreGateway.QueryValue. Otherwise it
/// returns the installer's result.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
public static class ErrorReportingPolicy
{
    public static bool ConfirmReporting()
    {
        if (WebView2Installer.IsWebView2Installed())
        {
            return true;
        }

        // A missing reply becomes default(DialogResult2) through GetValueOrDefault and is then
        // compared with No like any other reply.
        if (StoreGateway.QueryValue(FileLogger.Warn(StringResolver.Resolve(539617044), null).csq, StringResolver.Resolve(539616940), MessageButtons.YesNo, MessageIcon.Asterisk).GetValueOrDefault() == DialogResult2.No)
        {
            return false;
        }

        // The installer's result is returned, and any install error is passed to FileLogger.Error.
        return WebView2Installer.InstallWebView2(delegate (string a, System.Exception b)
        {
            FileLogger.Error(a, b);
        });
    }
}
