/*
 * Writes generated client code for a set of RPC command and service types into an output path,
 * using ServiceCodeExporter. Console lines report progress. Each method runs its exports inside
 * one try block. On an exception it prints the message, the inner message, a frame line number and
 * the stack trace, then rethrows to the caller.
 */
using Calbedex.Plugins.Core.Upload.RPC.ClientServices;
using Calbedex.Plugins.Core.Upload.RPC.Commands;

using System;
using System.Diagnostics;

internal static class RpcCommandRunner
{
    #region public static methods

    /// <summary>
    /// Exports ten command types in a fixed order. The first failure stops the remaining exports,
    /// and files written before it are left in place.
    /// </summary>
    public static void RunAllCommands(string outputPath)
    {
        Console.WriteLine(StringTable.Get(1874077132));

        try
        {
            Console.WriteLine(StringTable.Get(1874123680));
            Console.WriteLine(StringTable.Get(1874077153) + outputPath);
            // Each export pairs a command type with a name string and writes into the same output
            // path as the others.
            ServiceCodeExporter.ExportCommands<UploadServiceCommands>(StringTable.Get(1874077102), outputPath);

            Console.WriteLine(StringTable.Get(1874077018) + outputPath);
            ServiceCodeExporter.ExportCommands<BuildingSelectorCommands>(StringTable.Get(1874077028), outputPath);

            Console.WriteLine(StringTable.Get(1874076934) + outputPath);
            ServiceCodeExporter.ExportCommands<BuildingSelectorFMCommands>(StringTable.Get(1874076878), outputPath);

            Console.WriteLine(StringTable.Get(1874076910) + outputPath);
            ServiceCodeExporter.ExportCommands<IFCConfigurationServiceCommands>(StringTable.Get(1874076849), outputPath);

            Console.WriteLine(StringTable.Get(1874076762) + outputPath);
            ServiceCodeExporter.ExportCommands<DisciplineMappingServiceCommands>(StringTable.Get(1874076700), outputPath);

            Console.WriteLine(StringTable.Get(1874076733) + outputPath);
            ServiceCodeExporter.ExportCommands<PropertyMappingServiceCommands>(StringTable.Get(1874076609), outputPath);

            Console.WriteLine(StringTable.Get(1874076644) + outputPath);
            ServiceCodeExporter.ExportCommands<LevelMappingServiceCommands>(StringTable.Get(1874076587), outputPath);

            Console.WriteLine(StringTable.Get(1874077153) + outputPath);
            ServiceCodeExporter.ExportCommands<FileMappingServiceCommands>(StringTable.Get(1874076497), outputPath);

            Console.WriteLine(StringTable.Get(1874076536) + outputPath);
            ServiceCodeExporter.ExportCommands<LevelCreationServiceCommands>(StringTable.Get(1874076478), outputPath);

            Console.WriteLine(StringTable.Get(1874076451) + outputPath);
            ServiceCodeExporter.ExportCommands<BasepointSelectorCommands>(StringTable.Get(1874076396), outputPath);
        }
        catch (Exception ex)
        {
            // StackTrace(ex) builds the frames of the exception's own trace, and frame 1 is the
            // second of those frames.
            StackTrace trace = new StackTrace(ex);
            Console.WriteLine($"Exception: {ex.Message}{Environment.NewLine}");
            Console.WriteLine(ex.InnerException != null ? $"Inner Exception: {ex.InnerException.Message}{Environment.NewLine}" : string.Empty);
            // The ?. operator prints nothing after the label when frame 1 doesn't exist.
            Console.WriteLine($"Exception line number: {trace.GetFrame(1)?.GetFileLineNumber()}");
            Console.WriteLine($"Exception stacktrace: {ex.StackTrace}");
            // Using throw; rethrows with the original stack trace kept.
            throw;
        }
    }

    /// <summary>
    /// Exports only the client service type, with the same console reporting and rethrow handling
    /// as RunAllCommands.
    /// </summary>
    public static void RunUploadClientService(string outputPath)
    {
        try
        {
            Console.WriteLine();
            Console.WriteLine(StringTable.Get(1874123252));
            Console.WriteLine(StringTable.Get(1874076301) + outputPath);
            // Unlike RunAllCommands, this uses ExportClientService rather than ExportCommands.
            ServiceCodeExporter.ExportClientService<UploadClientService>(StringTable.Get(1874076252), outputPath);
        }
        catch (Exception ex)
        {
            StackTrace trace = new StackTrace(ex);
            Console.WriteLine($"Exception: {ex.Message}{Environment.NewLine}");
            Console.WriteLine(ex.InnerException != null ? $"Inner Exception: {ex.InnerException.Message}{Environment.NewLine}" : string.Empty);
            Console.WriteLine($"Exception line number: {trace.GetFrame(1)?.GetFileLineNumber()}");
            Console.WriteLine($"Exception stacktrace: {ex.StackTrace}");
            throw;
        }
    }
    #endregion
}
