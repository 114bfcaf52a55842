/*
 * Two console routines that generate service code into outputPath. RunCommentServices exports
 * three command sets one after another and prints a line with the path after each.
 * RunClientService exports one client service. On any exception, both print the message, the inner
 * message if there is one, a frame's line number and the stack trace, then rethrow. Because the
 * exports run in sequence, a failure in a later export leaves the output of the earlier ones
 * already written.
 */
using System;
using System.Diagnostics;
using Calbedex.Plugins.Core.Comments;
using TalbeZa.Core.SharedCommands;

internal static class CommandRunner
{
    public static void RunCommentServices(string outputPath)
    {
        Console.WriteLine(StringTable.Get(1874121776));
        try
        {
            Console.WriteLine(StringTable.Get(1874123680));
            ServiceCodeExporter.ExportCommands<CommentServiceCommands>(StringTable.Get(1874121667), outputPath);
            Console.WriteLine(StringTable.Get(1874121710) + outputPath);
            ServiceCodeExporter.ExportCommands<ClashServiceCommands>(StringTable.Get(1874121658), outputPath);
            Console.WriteLine(StringTable.Get(1874121567) + outputPath);
            ServiceCodeExporter.ExportCommands<WebViewSharedCommands>(StringTable.Get(1874121581), outputPath);
            Console.WriteLine(StringTable.Get(1874121490) + outputPath);
        }
        catch (Exception e)
        {
            // GetFrame(1) is the trace's second frame and is null when the trace has fewer frames,
            // hence the ?.; without debug symbols GetFileLineNumber gives 0.
            StackTrace st = new StackTrace(e);
            Console.WriteLine(StringTable.Get(1874123317) + e.Message + Environment.NewLine);
            Console.WriteLine(e.InnerException != null ? "Inner Exception: " + e.InnerException.Message + Environment.NewLine : string.Empty);
            Console.WriteLine(StringTable.Get(1874123223) + st.GetFrame(1)?.GetFileLineNumber());
            Console.WriteLine(StringTable.Get(1874123207) + e.StackTrace);
            // A bare throw keeps the original stack trace for the caller after the details are
            // logged.
            throw;
        }
    }

    public static void RunClientService(string outputPath)
    {
        try
        {
            Console.WriteLine();
            Console.WriteLine(StringTable.Get(1874123252));
            ServiceCodeExporter.ExportClientService<CommentClientService>(StringTable.Get(1874121439), outputPath);
            Console.WriteLine(StringTable.Get(1874121468) + outputPath);
        }
        catch (Exception e)
        {
            StackTrace st = new StackTrace(e);
            Console.WriteLine(StringTable.Get(1874123317) + e.Message + Environment.NewLine);
            Console.WriteLine(e.InnerException != null ? "Inner Exception: " + e.InnerException.Message + Environment.NewLine : string.Empty);
            Console.WriteLine(StringTable.Get(1874123223) + st.GetFrame(1)?.GetFileLineNumber());
            Console.WriteLine(StringTable.Get(1874123207) + e.StackTrace);
            throw;
        }
    }
}
