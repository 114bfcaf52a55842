/*
 * Exports generated service code to outputPath. RunAllCollabCommands exports four command classes
 * in turn, each after a console progress line, and RunClientServiceCommand exports the client
 * service. Both methods print the exception's message, inner message, a line number and the stack
 * trace, then rethrow it.
 */
using System;
using System.Diagnostics;
using Calbedex.Plugins.Core.Collab.Delivery.Frontend;
using Calbedex.Plugins.Core.Collab.Infrastructure;
using Calbedex.Plugins.Core.Collab.Share.Frontend;
using Calbedex.Plugins.Core.Collab.SharedModels.Download.Frontend;
using Calbedex.Plugins.Core.Collab.SharedModels.Frontend;

internal static class CollabCommandRunner {
    /// <summary>
    /// The exports run in a fixed order inside one try, so a failure skips every later export.
    /// </summary>
    public static void RunAllCollabCommands(string outputPath) {
        Console.WriteLine(StringTable.Get(1874123659));
        try {
            Console.WriteLine(StringTable.Get(1874123680));
            Console.WriteLine(StringTable.Get(1874123639) + outputPath);
            ServiceCodeExporter.ExportCommands<CollabDeliveryCommands>(StringTable.Get(1874123523), outputPath);
            Console.WriteLine(StringTable.Get(1874123559) + outputPath);
            ServiceCodeExporter.ExportCommands<CollabDownloadCommands>(StringTable.Get(1874123507), outputPath);
            Console.WriteLine(StringTable.Get(1874123415) + outputPath);
            ServiceCodeExporter.ExportCommands<CollabSharedModelsCommands>(StringTable.Get(1874123359), outputPath);
            Console.WriteLine(StringTable.Get(1874123391) + outputPath);
            ServiceCodeExporter.ExportCommands<CollabShareCommands>(StringTable.Get(1874123278), outputPath);
        } catch (Exception ex) {
            StackTrace trace = new StackTrace(ex);
            Console.WriteLine(StringTable.Get(1874123317) + ex.Message + Environment.NewLine);
            Console.WriteLine(ex.InnerException != null ? StringTable.Get(1874123301) + ex.InnerException.Message + Environment.NewLine : string.Empty);
            // Frame 1 is the second frame of the exception's trace. If there is no such frame,
            // frame is null, lineNumber has no value and ToString prints an empty string.
            StackFrame frame = trace.GetFrame(1);
            int? lineNumber = frame?.GetFileLineNumber();
            Console.WriteLine(StringTable.Get(1874123223) + lineNumber.ToString());
            Console.WriteLine(StringTable.Get(1874123207) + ex.StackTrace);
            // A bare throw keeps the original stack trace for the caller.
            throw;
        }
    }

    /// <summary>
    /// Uses the same error reporting as RunAllCollabCommands for a single export, after a blank
    /// line that separates it from earlier output.
    /// </summary>
    public static void RunClientServiceCommand(string outputPath) {
        try {
            Console.WriteLine();
            Console.WriteLine(StringTable.Get(1874123252));
            Console.WriteLine(StringTable.Get(1874123147) + outputPath);
            ServiceCodeExporter.ExportClientService<CollabClientService>(StringTable.Get(1874123098), outputPath);
        } catch (Exception ex) {
            StackTrace trace = new StackTrace(ex);
            Console.WriteLine(StringTable.Get(1874123317) + ex.Message + Environment.NewLine);
            Console.WriteLine(ex.InnerException != null ? StringTable.Get(1874123301) + ex.InnerException.Message + Environment.NewLine : string.Empty);
            StackFrame frame = trace.GetFrame(1);
            int? lineNumber = frame?.GetFileLineNumber();
            Console.WriteLine(StringTable.Get(1874123223) + lineNumber.ToString());
            Console.WriteLine(StringTable.Get(1874123207) + ex.StackTrace);
            throw;
        }
    }
}
