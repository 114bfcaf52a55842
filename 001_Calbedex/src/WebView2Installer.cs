/*
 * Detects and installs the WebView2 runtime. IsWebView2Installed checks the machine registry key,
 * then the user key, then asks the WebView2 loader for a browser version. InstallWebView2
 * downloads the installer to a temp file, runs it, waits for it and deletes the file. It then
 * judges success by IsWebView2Installed rather than the exit code, reporting failures through the
 * warning callback and sometimes opening the download page.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

/// <summary>
/// Helper class for configuring WebView runtime
/// </summary>
[ComVisible(false)]
public static partial class WebView2Installer
{
	/// <summary>
	/// The same client key is read under HKLM and HKCU; registry lookups ignore case.
	/// </summary>
	private static string edgeRegistryKey64 = "SOFTWARE\\Microsoft\\EdgeUpdate\\Clients\\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}";
	private static string edgeRegistryKeyUserInstall = "Software\\Microsoft\\EdgeUpdate\\Clients\\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}";

	/// <summary>
	/// Check if the registry hive for WebView is installed
	/// </summary>
	/// <returns>True if WebView 2 is installed</returns>
	public static bool IsWebView2Installed()
	{
		bool isEdgeInstalled;

		using (RegistryKey baseKey64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
		using (RegistryKey subKey64 = baseKey64.OpenSubKey(edgeRegistryKey64))
		{
			// A missing key, a missing "pv" value or an empty "pv" value all count as not
			// installed.
			isEdgeInstalled = !(subKey64 == null || subKey64.GetValue("pv") == null || subKey64.GetValue("pv").ToString() == string.Empty);
		}

		if (!isEdgeInstalled)
		{
			// Check HKCU in case of user scope install:
			using (var baseKey64 = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64))
			using (var subKey64 = baseKey64.OpenSubKey(edgeRegistryKeyUserInstall))
			{
				isEdgeInstalled = !(subKey64 == null || subKey64.GetValue("pv") == null || subKey64.GetValue("pv").ToString() == string.Empty);
			}
		}

		if (!isEdgeInstalled)
		{
			try
			{
				// This call throws when no runtime can be found, so any exception here means not
				// installed.
				var versionInfoString = Microsoft.Web.WebView2.Core.CoreWebView2Environment.GetAvailableBrowserVersionString();
				isEdgeInstalled = true;
			}
			catch (Exception)
			{
				isEdgeInstalled = false;
			}
		}

		return isEdgeInstalled;
	}

	/// <summary>
	/// Install the Edge Runtime
	/// </summary>
	/// <returns>True if the machine is succesfully installed</returns>
	public static bool InstallWebView2(Action<string, Exception> warning)
	{
		try
		{
			var tempPath = System.IO.Path.GetTempPath();
			var fileName = "WebView2Runtime";
			Random getrandom = new Random();
			// The upper bound of Next is exclusive, so the suffix runs from 100000 to 999998,
			// giving names such as WebView2Runtime123456.exe in the temp folder.
			int fileID = getrandom.Next(100000, 999999);
			var extenstion = ".exe";
			string runtimeFile = tempPath + fileName + fileID.ToString() + extenstion;

			int exitCode;

			using (var webClient = new System.Net.WebClient())
			{
				try
				{
					try
					{
						// Note: at each new release, this URL should be updated with the latest available.
						var runtimeLink = "https://go.microsoft.com/fwlink/p/?LinkId=2124703";
						webClient.DownloadFile(new Uri(runtimeLink), runtimeFile);

						var process = System.Diagnostics.Process.Start(
							new System.Diagnostics.ProcessStartInfo
							{
								UseShellExecute = true,
								FileName = runtimeFile
							});

						process.WaitForExit();

						exitCode = process.ExitCode;
					}
					catch (Exception error)
					{
						// Wrapping every download or launch failure sends it to the catch below,
						// which also opens the download page.
						throw new WebView2InstallException("Failed to install Edge runtime support.", error);
					}
				}
				finally
				{
					// Runs whether the install succeeded or threw, so no installer is left in the
					// temp folder.
					if (System.IO.File.Exists(runtimeFile))
					{
						System.IO.File.Delete(runtimeFile);
					}
				}
			}

			// The exit code only appears in the message; success is judged by checking again.
			if (!IsWebView2Installed())
			{
				OpenEdgeRuntimeSite();

				var warningString = string.Format(
					"Could not install the Microsoft Edge runtime for Microsoft Web View 2, accepting the Microsoft product license. Exit Code {0}. \n\n" + "A popup might have appeared requiring you to accept the EULA or continue the installation."
					, exitCode);
				warning("Installation failure" + warningString, null);
				return false;
			}
		}
		catch (WebView2InstallException error)
		{
			warning("Failed to install Microsoft Web View 2 support Inner Exception: " + error.InnerException?.Message + ". Revit may need to be restarted", error);
			OpenEdgeRuntimeSite();
			return false;
		}
		catch (Exception error)
		{
			warning("Failed to install Microsoft Web View 2 support" + error.Message, error);
			return false;
		}

		return true;
	}

	private static void OpenEdgeRuntimeSite()
	{
		var process = System.Diagnostics.Process.Start(
			new System.Diagnostics.ProcessStartInfo
			{
				FileName = "https://go.microsoft.com/fwlink/p/?LinkId=2124703",
				UseShellExecute = true
			});
	}
}
