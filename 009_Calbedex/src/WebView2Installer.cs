/*
 * Detects whether the WebView2 runtime is present, and can download and run its installer when it
 * is not. InstallWebView2 fetches the installer into the temp folder, runs it and deletes it, then
 * calls IsWebView2Installed again to judge success instead of relying on the exit code. Failures
 * go to the caller's log delegate, and OpenDownloadPage is called when the installer cannot be run
 * or the runtime is still missing.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Cryptography;

public static partial class WebView2Installer
{
    private static string machineKeyPath = StringTable.Get(1874136480);
    private static string userKeyPath = StringTable.Get(1874136321);

    public static bool IsWebView2Installed()
    {
        bool installed = false;
        using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
        using (RegistryKey key = baseKey.OpenSubKey(machineKeyPath))
        {
            // The runtime counts as found only if the key exists and the named value is non-null
            // and not empty. The 64-bit LocalMachine view is tried before the CurrentUser one.
            installed = key != null && key.GetValue(StringTable.Get(1874136302)) != null && key.GetValue(StringTable.Get(1874136302)).ToString() != string.Empty;
        }

        if (!installed)
        {
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64))
            using (RegistryKey key = baseKey.OpenSubKey(userKeyPath))
            {
                installed = key != null && key.GetValue(StringTable.Get(1874136302)) != null && key.GetValue(StringTable.Get(1874136302)).ToString() != string.Empty;
            }
        }

        if (!installed)
        {
            try
            {
                // As a last fallback, the runtime is treated as installed if the WebView2 loader
                // can report an available browser version without throwing.
                CoreWebView2Environment.GetAvailableBrowserVersionString(null);
                installed = true;
            }
            catch (Exception)
            {
                installed = false;
            }
        }

        return installed;
    }

    public static bool InstallWebView2(Action<string, Exception> log)
    {
        try
        {
            // The suffix falls in 100000 to 999998 (100000 plus a remainder of 0 to 899998), which
            // gives a six-digit part in the temp file name.
            int suffix = 100000 + (int)(SecureRandom.NextUInt32() % 899999);
            string installerPath = Path.GetTempPath() + StringTable.Get(1874136293) + suffix.ToString() + StringTable.Get(1874136207);
            int exitCode;
            using (WebClient client = new WebClient())
            {
                try
                {
                    try
                    {
                        client.DownloadFile(new Uri(StringTable.Get(1874136196)), installerPath);
                        Process process = Process.Start(new ProcessStartInfo { UseShellExecute = true, FileName = installerPath });
                        process.WaitForExit();
                        exitCode = process.ExitCode;
                    }
                    catch (Exception ex)
                    {
                        // Download, start and wait failures are all wrapped, so the outer handler
                        // can tell them apart from other errors.
                        throw new InstallerException(StringTable.Get(1874136140), ex);
                    }
                }
                finally
                {
                    // This runs on success or failure, so the downloaded installer is removed
                    // whether or not it ran.
                    if (File.Exists(installerPath))
                    {
                        File.Delete(installerPath);
                    }
                }
            }

            if (!IsWebView2Installed())
            {
                OpenDownloadPage();
                string details = StringTable.Get(1874136172) + exitCode.ToString(StringTable.Get(1874136163));
                log(StringTable.Get(1874136091) + details, null);
                return false;
            }
        }
        catch (InstallerException ex)
        {
            log(StringTable.Get(1874136025) + ex.InnerException?.Message + StringTable.Get(1874136039), ex);
            OpenDownloadPage();
            return false;
        }
        catch (Exception ex)
        {
            // Other errors, such as a failing recheck, are logged without opening the download
            // page.
            log(StringTable.Get(1874135944) + ex.Message, ex);
            return false;
        }

        return true;
    }

    private static void OpenDownloadPage()
    {
        Process.Start(new ProcessStartInfo { FileName = StringTable.Get(1874135889), UseShellExecute = true });
    }
}
