/*
 * Starts the named-pipe endpoints for the plugin's RPC command services from the console host. One
 * method registers a receiver for each of ten command types. Each receiver gets its own service
 * label but shares the pipe name passed in. The other method registers a single upload client
 * sender. Both methods write progress lines to the console. On any failure they print the
 * exception message, the inner message, a line number and the stack trace, then rethrow.
 */
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.ClientServices;
using System;
using System.Diagnostics;

internal static class CommandRunner
{
    /// <summary>
    /// Starts the pipe receivers of all command services on the given pipe.
    /// </summary>
    public static void RunAllCommands(string pipeName)
    {
        Console.WriteLine("PipeServer starting up...");
        try
        {
            Console.WriteLine(StringTable.Get(-1170367152));
            Console.WriteLine("PipeServer using pipe: " + pipeName);
            // Receivers start one after another. If one throws, the later ones are never started,
            // and this method does nothing to stop the ones already running.
            PipeServiceHost.StartPipeReceiver<UploadServiceCommands>(
            "UploadService-pipe", pipeName);
            Console.WriteLine("PipeServer using pipe: " + pipeName);
            PipeServiceHost.StartPipeReceiver<BuildingSelectorCommands>(
            "BuildingSelectorService-pipe", pipeName);
            Console.WriteLine("PipeServer using pipe: " + pipeName);
            PipeServiceHost.StartPipeReceiver<BuildingSelectorFMCommands>(
            "BuildingSelectorFMService-pipe", pipeName);
            Console.WriteLine("PipeServer using pipe: " + pipeName);
            PipeServiceHost.StartPipeReceiver<IFCConfigurationServiceCommands>(
            "IFCConfigurationService-pipe", pipeName);
            Console.WriteLine("PipeServer using pipe: " + pipeName);
            PipeServiceHost.StartPipeReceiver<DisciplineMappingServiceCommands>(
            "DisciplineMappingService-pipe", pipeName);
            Console.WriteLine("PipeServer using pipe: " + pipeName);
            PipeServiceHost.StartPipeReceiver<PropertyMappingServiceCommands>(
            "PropertyMappingService-pipe", pipeName);
            Console.WriteLine("PipeServer using pipe: " + pipeName);
            PipeServiceHost.StartPipeReceiver<LevelMappingServiceCommands>(
            "LevelMappingService-pipe", pipeName);
            Console.WriteLine("PipeServer using pipe: " + pipeName);
            PipeServiceHost.StartPipeReceiver<FileMappingServiceCommands>(
            "FileMappingService-pipe", pipeName);
            Console.WriteLine("PipeServer using pipe: " + pipeName);
            PipeServiceHost.StartPipeReceiver<LevelCreationServiceCommands>(
            "LevelCreationService-pipe", pipeName);
            Console.WriteLine("PipeServer using pipe: " + pipeName);
            PipeServiceHost.StartPipeReceiver<BasepointSelectorCommands>(
            "BasepointSelectorService-pipe", pipeName);
        }
        catch (Exception ex)
        {
            // The trace is built from the exception itself. GetFrame(1) takes its second frame, so
            // the line number is null when there are fewer than two frames and 0 when no debug
            // symbols are available.
            StackTrace exceptionTrace = new(ex);
            int? exceptionLineNumber = exceptionTrace.GetFrame(1)?.GetFileLineNumber();
            Console.WriteLine("System Exception: " + ex.Message + Environment.NewLine);
            Console.WriteLine(ex.InnerException != null ? "Inner Exception: " + ex.InnerException.Message + Environment.NewLine : string.Empty);
            Console.WriteLine("Line: " + exceptionLineNumber);
            Console.WriteLine("Source: " + ex.StackTrace);
            // A bare throw rethrows with the original stack trace, so the caller still sees the
            // failure after it has been logged here.
            throw;
        }
    }

    public static void RunUploadClientCommand(string pipeName)
    {
        try
        {
            Console.WriteLine();
            Console.WriteLine(StringTable.Get(-1170366716));
            Console.WriteLine("PipeClient using pipe: " + pipeName);
            // This sender uses the same "UploadService-pipe" label as the upload receiver started
            // by RunAllCommands.
            PipeServiceHost.StartPipeSender<UploadClientService>("UploadService-pipe", pipeName);
        }
        catch (Exception ex)
        {
            // The reporting is identical to RunAllCommands: message, inner message, frame line
            // number and stack trace, then rethrow.
            StackTrace exceptionTrace = new(ex);
            int? exceptionLineNumber = exceptionTrace.GetFrame(1)?.GetFileLineNumber();
            Console.WriteLine("System Exception: " + ex.Message + Environment.NewLine);
            Console.WriteLine(ex.InnerException != null ? "Inner Exception: " + ex.InnerException.Message + Environment.NewLine : string.Empty);
            Console.WriteLine("Line: " + exceptionLineNumber);
            Console.WriteLine("Source: " + ex.StackTrace);
            throw;
        }
    }
}
