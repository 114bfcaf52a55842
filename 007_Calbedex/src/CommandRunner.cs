/*
 * Writes command contracts for several service types, and one client service, into a directory.
 * Each export prints a console progress line after it. Both methods run their exports in a fixed
 * order inside one try block, so a failure stops the exports still to come while earlier output
 * stays written. Both catch blocks print the same diagnostics and then rethrow, so the caller
 * decides how to handle the error.
 */
using Calbedex.Plugins.Core.Comments;
using TalbeZa.Core.SharedCommands;
using System;
using System.Diagnostics;

#nullable disable

internal static class CommandRunner
{
  /// <summary>
  /// Exports three command contract types one after another, each under a looked-up name. Each
  /// success line has directoryPath appended.
  /// </summary>
  public static void ExecuteServiceCommands(string directoryPath)
  {
    Console.WriteLine(ResourceStringLoader.LookupString(1372529180));
    try
    {
      Console.WriteLine(ResourceStringLoader.LookupString(1372532108));
      ContractExporter.ExportCommands<CommentServiceCommands>(ResourceStringLoader.LookupString(1372530159), directoryPath);
      Console.WriteLine(ResourceStringLoader.LookupString(1372530114) + directoryPath);
      ContractExporter.ExportCommands<ClashServiceCommands>(ResourceStringLoader.LookupString(1372530070), directoryPath);
      Console.WriteLine(ResourceStringLoader.LookupString(1372530035) + directoryPath);
      ContractExporter.ExportCommands<WebViewSharedCommands>(ResourceStringLoader.LookupString(1372529985), directoryPath);
      Console.WriteLine(ResourceStringLoader.LookupString(1372529982) + directoryPath);
    }
    catch (Exception ex)
    {
      StackTrace stackTrace = new StackTrace(ex);
      Console.WriteLine(ResourceStringLoader.LookupString(1372531737) + ex.Message + Environment.NewLine);
      string str;
      if (ex.InnerException == null)
      {
        str = (string) null;
      }
      else
      {
        string message = ex.InnerException.Message;
        string newLine = Environment.NewLine;
        str = ResourceStringLoader.LookupString(1372531721) + message + newLine;
      }
      // When there is no inner exception this prints an empty line, so the output has the same
      // number of lines either way.
      string str1 = str ?? string.Empty;
      Console.WriteLine(str1);
      // Frame 1 is the second frame of the exception's own trace. If that frame is missing, ?.
      // yields null and nothing is appended. Without debug symbols the line number reads 0.
      Console.WriteLine(ResourceStringLoader.LookupString(1372532731) + stackTrace.GetFrame(1)?.GetFileLineNumber().ToString());
      Console.WriteLine(ResourceStringLoader.LookupString(1372532715) + ex.StackTrace);
      // A bare throw keeps the original stack trace for the caller.
      throw;
    }
  }

  /// <summary>
  /// Prints a blank separator line, then exports the single client service type in the same way.
  /// </summary>
  public static void ExecuteClientCommands(string directoryPath)
  {
    try
    {
      Console.WriteLine();
      Console.WriteLine(ResourceStringLoader.LookupString(1372532696));
      ContractExporter.ExportClientService<CommentClientService>(ResourceStringLoader.LookupString(1372529907), directoryPath);
      Console.WriteLine(ResourceStringLoader.LookupString(1372529872) + directoryPath);
    }
    catch (Exception ex)
    {
      StackTrace stackTrace = new StackTrace(ex);
      Console.WriteLine(ResourceStringLoader.LookupString(1372531737) + ex.Message + Environment.NewLine);
      string str;
      if (ex.InnerException == null)
      {
        str = (string) null;
      }
      else
      {
        string message = ex.InnerException.Message;
        string newLine = Environment.NewLine;
        str = ResourceStringLoader.LookupString(1372531721) + message + newLine;
      }
      string str1 = str ?? string.Empty;
      Console.WriteLine(str1);
      Console.WriteLine(ResourceStringLoader.LookupString(1372532731) + stackTrace.GetFrame(1)?.GetFileLineNumber().ToString());
      Console.WriteLine(ResourceStringLoader.LookupString(1372532715) + ex.StackTrace);
      throw;
    }
  }
}
