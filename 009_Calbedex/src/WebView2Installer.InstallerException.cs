using System;

public static partial class WebView2Installer
{
    /// <summary>
    /// A failed download or run of the runtime installer; InstallWebView2 reports it with its inner
    /// exception's message and opens the download page.
    /// </summary>
    private sealed class InstallerException : Exception
    {
        public InstallerException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
