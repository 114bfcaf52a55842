/*
 * Finds and manages temp storage. The root is the first of four user-level environment variables
 * that is set, with a fixed suffix added, or the system temp path if none is set. Below the root,
 * each process gets its own directory, named root/fixed folder/program type/process id, where temp
 * files are created. CleanupStaleSessions deletes the process directories of the current program
 * type unless their process is still running under a matching name.
 */
using System;
using Calbedex.Plugins.Core.Client.Shared.Models;

internal static class TempFiles
{
    private static string _rootDirectory = StringResolver.Resolve(539581648);

    public static string GetTempRoot()
    {
        var root = Environment.GetEnvironmentVariable(StringResolver.Resolve(539581633), EnvironmentVariableTarget.User)
                   ?? Environment.GetEnvironmentVariable(StringResolver.Resolve(539581495), EnvironmentVariableTarget.User)
                   ?? Environment.GetEnvironmentVariable(StringResolver.Resolve(539581484), EnvironmentVariableTarget.User)
                   ?? Environment.GetEnvironmentVariable(StringResolver.Resolve(539581466), EnvironmentVariableTarget.User);
        // A variable set to an empty value is not null, so it is still used as the root.
        if (root == null)
        {
            return System.IO.Path.GetTempPath();
        }

        // The suffix is added only to roots taken from a variable. The system temp path is
        // returned as it is.
        return root + StringResolver.Resolve(539593455);
    }

    public static string CreateTempFile()
    {
        var directory = GetTempDirectory();
        var randomFileName = System.IO.Path.GetRandomFileName();
        var text = System.IO.Path.Combine(directory, randomFileName);
        // Disposing right away releases the handle, leaving an empty file the caller can open.
        System.IO.File.Create(text).Dispose();
        return text;
    }

    private static string GetTempDirectory()
    {
        var programID = PluginSession.GetProgramType().ToString();
        var basePath = GetTempRoot();
        var type = _rootDirectory;
        var pathPart = programID;
        var processId = System.Diagnostics.Process.GetCurrentProcess().Id;
        var text = System.IO.Path.Combine(basePath, type, pathPart, processId.ToString());
        if (!System.IO.Directory.Exists(text))
        {
            System.IO.Directory.CreateDirectory(text);
        }

        return text;
    }

    public static string CreateUniqueId(string suffix)
    {
        // For suffix "log", the id ends in "_log". A null suffix adds nothing.
        var suffixPart = suffix == null ? string.Empty : "_" + suffix;
        var basePath = GetTempRoot();
        var guid = Guid.NewGuid();
        // A GUID's 16 bytes give 24 Base64 characters, ending in "==". Removing "=" and "/" leaves
        // at most 22 characters. The id is appended to the root with no separator.
        var text = basePath + Convert.ToBase64String(guid.ToByteArray()).Replace("=", string.Empty)
            .Replace("\\", string.Empty).Replace("/", string.Empty) + suffixPart;
        return text;
    }

    public static void CleanupStaleSessions()
    {
        var programID = PluginSession.GetProgramType().ToString();
        FileLogger.Trace("Looking for old instances in " + programID + " folder: .", null);
        var path = System.IO.Path.Combine(GetTempRoot(), _rootDirectory, programID);
        if (!System.IO.Directory.Exists(path))
        {
            return;
        }

        var directories = System.IO.Directory.GetDirectories(path);
        var text = GetRevitProcessName();

        var processes = System.Diagnostics.Process.GetProcesses();
        var processIdsWhereNameContains = processes == null
            ? null
            : System.Linq.Enumerable.Select(
                System.Linq.Enumerable.Where(processes, a => a.ProcessName.Contains(text)),
                a => a.Id);

        var currentProcess = System.Diagnostics.Process.GetCurrentProcess().Id;
        foreach (var directory in directories)
        {
            // If the folder name is not a number, TryParse fails and leaves the id at 0.
            int.TryParse(new System.IO.DirectoryInfo(directory).Name, out var folderProcessId);
            // A folder is kept only if its id belongs to a running process whose name contains the
            // program name, and that process is not this one. The current process's own folder is
            // therefore deleted too.
            if (processIdsWhereNameContains != null &&
                System.Linq.Enumerable.Contains(processIdsWhereNameContains, folderProcessId) &&
                currentProcess != folderProcessId)
            {
                continue;
            }

            try
            {
                System.IO.Directory.Delete(directory, true);
            }
            catch (Exception ex)
            {
                // A folder that fails to delete, for example because it is still in use, is logged
                // and skipped, and the loop goes on with the next folder.
                FileLogger.Warn("Could not delete directory " + directory + ". Maybe it's in use.", ex);
            }
        }
    }

    /// <summary>
    /// One program type uses a fixed name. All other types use their enum name, which is matched as
    /// a substring of process names.
    /// </summary>
    private static string GetRevitProcessName()
    {
        if (PluginSession.GetProgramType() == CadProgram.Navisworks)
        {
            return "Navisworks";
        }

        return PluginSession.GetProgramType().ToString();
    }
}
