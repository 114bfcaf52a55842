/*
 * Builds and cleans per-process temporary folders. GetTempRoot picks a user-level environment
 * variable or the system temp path. GetSessionFolder nests the app folder name, the current CAD
 * program and the process id under that root and creates the folder on demand.
 * CreateRandomTempFile places an empty file there. CleanStaleSessionFolders compares session
 * folder names with the ids of running processes whose names contain a program-specific fragment,
 * and deletes folders according to that comparison.
 */
using CadProgram = BimSoftware;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Calbedex.Plugins.Core.Client.Shared.Models;

internal static class TempFolders
{
  private static string appFolderName = ResourceStringLoader.LookupString(1372469514);

  public static string GetTempRoot()
  {
    // Variables are read only from the user scope and the first non-null one wins; the looked-up
    // suffix is appended to it, while the Path.GetTempPath fallback is returned as is.
    string root = Environment.GetEnvironmentVariable(ResourceStringLoader.LookupString(1372469499), EnvironmentVariableTarget.User) ?? Environment.GetEnvironmentVariable(ResourceStringLoader.LookupString(1372469473), EnvironmentVariableTarget.User) ?? Environment.GetEnvironmentVariable(ResourceStringLoader.LookupString(1372469486), EnvironmentVariableTarget.User) ?? Environment.GetEnvironmentVariable(ResourceStringLoader.LookupString(1372469468), EnvironmentVariableTarget.User);
    if (root == null)
      return Path.GetTempPath();
    return root + ResourceStringLoader.LookupString(1372535021);
  }

  public static string CreateRandomTempFile()
  {
    string folder = TempFolders.GetSessionFolder();
    string fileName = Path.GetRandomFileName();
    string path = Path.Combine(folder, fileName);
    // Dispose closes the handle at once, so an empty file is left on disk for the caller to open.
    File.Create(path).Dispose();
    return path;
  }

  private static string GetSessionFolder()
  {
    CadProgram cadProgram = CadSessionState.GetCadProgram();
    // Example layout: root/app/ProgramName/1234, where 1234 is this process's id, so each process
    // gets its own folder.
    string path = Path.Combine(TempFolders.GetTempRoot(), TempFolders.appFolderName, cadProgram.ToString(), Process.GetCurrentProcess().Id.ToString());
    if (!Directory.Exists(path))
      Directory.CreateDirectory(path);
    return path;
  }

  /// <summary>
  /// A GUID is Base64-encoded, three looked-up substrings are removed from it, and the result is
  /// appended directly to the root with no separator added. When extension is not null, it follows
  /// a looked-up prefix. Nothing is created on disk.
  /// </summary>
  public static string CreateUniqueTempName(string extension) => TempFolders.GetTempRoot() + Convert.ToBase64String(Guid.NewGuid().ToByteArray()).Replace(ResourceStringLoader.LookupString(1372469455), string.Empty).Replace(ResourceStringLoader.LookupString(1372469431), string.Empty).Replace(ResourceStringLoader.LookupString(1372536304), string.Empty) + (extension == null ? string.Empty : ResourceStringLoader.LookupString(1372527539) + extension);

  public static void CleanStaleSessionFolders()
  {
    string programName = CadSessionState.GetCadProgram().ToString();
    Logger.LogDebug(ResourceStringLoader.LookupString(1372469439) + programName + ResourceStringLoader.LookupString(1372469403), null);
    string programFolder = Path.Combine(TempFolders.GetTempRoot(), TempFolders.appFolderName, programName);
    if (!Directory.Exists(programFolder))
      return;
    string[] directories = Directory.GetDirectories(programFolder);
    string nameFragment = TempFolders.GetProcessNameFragment();
    Process[] processes = Process.GetProcesses();
    IEnumerable<int> runningIds;
    // If no process list is available, runningIds stays null and every session folder is treated
    // as deletable.
    if (processes == null)
    {
      runningIds = null;
    }
    else
    {
      // The query is lazy, so it is evaluated again for each folder checked below.
      runningIds = processes.Where<Process>(process => process.ProcessName.Contains(nameFragment)).Select<Process, int>(process => process.Id);
    }
    int currentId = Process.GetCurrentProcess().Id;
    foreach (string directory in directories)
    {
      int result;
      // A folder name that is not an integer maps to id 0, which is then compared like any other
      // id.
      int folderId = int.TryParse(new DirectoryInfo(directory).Name, out result) ? result : 0;
      // A folder is deleted when there is no process list, when its id matches no running process
      // with the name fragment, or when it is this process's own id.
      if (runningIds == null || !runningIds.Contains<int>(folderId) || currentId == folderId)
      {
        try
        {
          Directory.Delete(directory, true);
        }
        catch (Exception ex)
        {
          // A failed delete is logged as a warning, and the loop goes on to the next folder.
          Logger.LogWarning(ResourceStringLoader.LookupString(1372469381) + directory + ResourceStringLoader.LookupString(1372531557), ex);
        }
      }
    }
  }

  private static string GetProcessNameFragment()
  {
    // Navisworks processes are matched by a looked-up fragment; every other program is matched by
    // its enum name.
    if (CadSessionState.GetCadProgram() == CadProgram.Navisworks)
      return ResourceStringLoader.LookupString(1372469330);
    return CadSessionState.GetCadProgram().ToString();
  }
}
