/*
 * Checks whether the WebView2 runtime is present and, if not, tries to install it.
 * IsWebView2Installed reads a non-empty "pv" value under an EdgeUpdate client key in the 64-bit
 * registry view, first in LocalMachine and then in CurrentUser. If neither key has the value, it
 * asks the WebView2 loader for a browser version. TryInstallWebView2 downloads an installer to a
 * temp file, checks the written bytes, runs the installer and waits for it, deletes the file, and
 * then calls IsWebView2Installed again. Failures go to the caller's message callback and open a
 * browser page taken from a resource string.
 */
using System.Runtime.InteropServices;
using System;
using System.IO;
using System.Net;
using Microsoft.Win32;
using Microsoft.Web.WebView2.Core;

[ComVisible(false)]
public static partial class RegistryChecker
{
    /// <summary>
    /// The two paths differ only in letter case, and registry names are case-insensitive, so they
    /// differ only in which hive they are opened under.
    /// </summary>
    private static string VCR2017ResourcePath = 
        @"SOFTWARE\Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}";
    private static string VCR2020ResourcePath = 
        @"Software\Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}";
    public static bool IsWebView2Installed()
    {
        RegistryKey machineKey = null;
        bool vcToolExists = false;
        using (RegistryKey baseKey = RegistryKey.OpenBaseKey(
            RegistryHive.LocalMachine,
            RegistryView.Registry64))
        {
            machineKey = baseKey.OpenSubKey(VCR2017ResourcePath);
            try
            {
                // The runtime counts as installed only when "pv" exists and its string form is
                // non-empty.
                vcToolExists = ((machineKey != null) && (machineKey.GetValue("pv") != null) && (machineKey.GetValue("pv").ToString() != string.Empty));
            }
            finally { if (machineKey != null) machineKey.Dispose(); }
        }
        // CurrentUser is read only when the machine-wide check found nothing.
        if (false == vcToolExists)
        {
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(
                RegistryHive.CurrentUser,
                RegistryView.Registry64))
            using (RegistryKey machineKey2 = baseKey.OpenSubKey(VCR2020ResourcePath))
            {
                vcToolExists = ((machineKey2 != null) && (machineKey2.GetValue("pv") != null) && (machineKey2.GetValue("pv").ToString() != string.Empty));
            }
        }
        // A last check through the WebView2 loader: any exception it throws is taken to mean the
        // runtime is unavailable.
        if(!vcToolExists)
        {
            try
            {
                //This throws an error if it fails.
                //The error is then used to conclude that dependencies are missing.
                string browserVersion = CoreWebView2Environment.GetAvailableBrowserVersionString(null);
                vcToolExists = true;
            }
            catch (Exception)
            {
                vcToolExists = false;
            }
        }
        return vcToolExists;
    }

    public static bool TryInstallWebView2(Action<string, Exception> showMessageBoxAsError)
    {
        try
        {
            string tempFolder = Path.GetTempPath();
            string randomFileName = "Calbedex_ViewExtractor_Set_Up.";
            // The "N" format gives 32 hex digits with no dashes, so each call gets a fresh name.
            // CreateNew below throws rather than overwrite an existing file.
            string randomNumber = Guid.NewGuid().ToString("N");
            string downloadFile = tempFolder + randomFileName + randomNumber + ".exe";
            int exitCode;
            using (var wc = new WebClient())
            {
                try
                {
                    try
                    {
                        byte[] installer = wc.DownloadData(
                            new Uri("https://"));
                        using (var output = new FileStream(downloadFile, FileMode.CreateNew, FileAccess.Write, FileShare.None))
                        {
                            output.Write(installer, 0, installer.Length);
                        }
                        // The file is reopened with FileShare.Read, so no writer can change it
                        // between the byte check and the launch. The handle stays open while the
                        // installer runs.
                        using (var locked = new FileStream(downloadFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            if (!ContentMatches(locked, installer))
                            {
                                throw new InvalidDataException("The installer file does not match the downloaded data.");
                            }
                            var proc = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo()
                            {
                                UseShellExecute = true,
                                FileName = downloadFile
                            });
                            // This blocks until the installer exits. The exit code is used only in
                            // the failure message.
                            proc.WaitForExit();
                            exitCode = proc.ExitCode;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure while downloading, writing, checking or launching is wrapped,
                        // so the outer handler can show the install-specific message and open the
                        // browser.
                        throw new WebView2InstallException(ResourceStringLoader.LookupString(1372519914), ex);
                    }
                }
                finally
                {
                    // This runs on success and on failure, so the temp installer never outlives
                    // the call.
                    if (File.Exists(downloadFile))
                    {
                        File.Delete(downloadFile);
                    }
                }
            }

            // Success is judged by running detection again, not by the installer's exit code.
            if (!IsWebView2Installed())
            {
                OpenBrowserToDownloadVcrTool();
                string exitCodeMessage = string.Format(ResourceStringLoader.LookupString(1372519882), exitCode);
                showMessageBoxAsError("Install failed: " + exitCodeMessage, null);
                return false;
            }
        }
        catch (WebView2InstallException ex)
        {
            // The inner exception's message, if any, is placed between two resource strings.
            showMessageBoxAsError(
                ResourceStringLoader.LookupString(1372519802) + ex.InnerException?.Message + ResourceStringLoader.LookupString(1372519752),
                ex);
            OpenBrowserToDownloadVcrTool();
            return false;
        }
        catch (Exception ex)
        {
            // Any other exception only reports its message, and no browser page is opened.
            showMessageBoxAsError(ResourceStringLoader.LookupString(1372519721) + ex.Message, ex);
            return false;
        }
        return true;
    }

    private static bool ContentMatches(Stream stream, byte[] expected)
    {
        // A length mismatch returns false without reading. For example, a 10-byte file checked
        // against 12 expected bytes fails here.
        if (stream.Length != expected.Length)
        {
            return false;
        }
        byte[] actual = new byte[expected.Length];
        int read = 0;
        while (read < actual.Length)
        {
            // Read may return fewer bytes than requested, so the loop continues until the buffer
            // is full. A zero return means the stream ended early.
            int count = stream.Read(actual, read, actual.Length - read);
            if (count <= 0)
            {
                return false;
            }
            read += count;
        }
        for (int i = 0; i < actual.Length; i++)
        {
            if (actual[i] != expected[i])
            {
                return false;
            }
        }
        return true;
    }

    private static void OpenBrowserToDownloadVcrTool()
    {
        // The shell opens the resource string's target, such as a web page, in its default
        // handler.
        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
        {
            FileName = ResourceStringLoader.LookupString(1372519650),
            UseShellExecute = true
        });
    }
}
