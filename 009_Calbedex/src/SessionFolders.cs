/*
 * Builds temporary paths under a per-user base folder. The no-argument CreateTempFile makes empty
 * random-named files in a folder nested as base, plugin folder, host name and process id. The
 * extension overload only returns a path directly in the base folder and creates nothing.
 * CleanupStaleSessions removes process-id folders whose matching host process is gone, and the
 * current process's own folder too.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

internal static class SessionFolders
{
    private static string pluginFolder = StringTable.Get(1874186030);

    public static string GetBaseFolder()
    {
        // Reads user-scope variables in the order TEMP, TMP, USERPROFILE, HOME; the first one set
        // wins, and only when none is set does the process temp path serve.
        string text = (Environment.GetEnvironmentVariable("TEMP", EnvironmentVariableTarget.User) ??
                       Environment.GetEnvironmentVariable("TMP", EnvironmentVariableTarget.User)) ??
                      Environment.GetEnvironmentVariable("USERPROFILE", EnvironmentVariableTarget.User) ??
                      Environment.GetEnvironmentVariable("HOME", EnvironmentVariableTarget.User);
        if (text == null)
        {
            return Path.GetTempPath();
        }
        return text + "\\";
    }

    public static string CreateTempFile()
    {
        string directory = GetTempDirectory();
        string path = Path.GetRandomFileName();
        string text = Path.Combine(directory, path);
        // The stream is disposed at once, so an empty file is left and no handle stays open.
        File.Create(text).Dispose();
        return text;
    }

    private static string GetTempDirectory()
    {
        BimSoftware host = CadSession.GetProgramType();
        string text = host.ToString();
        string tempPath = GetBaseFolder();
        string pxPath = pluginFolder;
        string text2 = text;
        int id = Process.GetCurrentProcess().Id;
        // Example: process 4321 gives <base>\<plugin folder>\<host>\4321; CreateDirectory also
        // makes any missing parents.
        string text3 = Path.Combine(new[]
            { tempPath, pxPath, text2, id.ToString() });
        if (Directory.Exists(text3) == false)
        {
            Directory.CreateDirectory(text3);
        }

        return text3;
    }

    public static string CreateTempFile(string extension)
    {
        string text;
        if (extension == null)
        {
            text = string.Empty;
        }
        else
        {
            text = "." + extension;
        }

        string tempPath = GetBaseFolder();
        Guid guid = Guid.NewGuid();
        // A 16-byte Guid encodes to 24 Base64 characters ending in "=="; dropping '=', '+' and '/'
        // leaves at most 22, then e.g. ".dwg" for "dwg".
        string text3 = tempPath + Convert.ToBase64String(guid.ToByteArray())
            .Replace("=", string.Empty).Replace("+", string.Empty)
            .Replace("/", string.Empty) + text;
        return text3;
    }

    public static void CleanupStaleSessions()
    {
        BimSoftware host = CadSession.GetProgramType();
        string hostName = host.ToString();
        FileLogger.Debug("cleaning up plugin temp directory for session " + hostName + StringTable.Get(1874185919), null);
        string path = Path.Combine(GetBaseFolder(), pluginFolder, hostName);
        if (Directory.Exists(path) == false)
        {
            return;
        }
        string[] directories = Directory.GetDirectories(path);
        string text = HostProductKeyword();
        // The process list is read once here; the filter runs again over that snapshot on each
        // Contains call below.
        IEnumerable<int> enumerable =
            from p in Process.GetProcesses()
            where p.ProcessName.Contains(text)
            select p.Id;

        int currentProcessId = Process.GetCurrentProcess().Id;
        foreach (string path2 in directories)
        {
            int num2;
            // A folder name that is not a number leaves num2 at 0.
            int.TryParse(new DirectoryInfo(path2).Name, out num2);
            if (enumerable == null || enumerable.Contains(num2) == false || currentProcessId == num2)
            {
                try
                {
                    Directory.Delete(path2, true);
                }
                catch (Exception ex)
                {
                    FileLogger.Warn("failed to delete temp directory '" + path2 + "'", ex);
                }
            }
        }
    }

    private static string HostProductKeyword()
    {
        if (CadSession.GetProgramType() == BimSoftware.Navisworks)
        {
            return "Anzeigen";
        }

        return CadSession.GetProgramType().ToString();
    }
}
