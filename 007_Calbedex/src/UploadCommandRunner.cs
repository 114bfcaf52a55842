/*
 * Writes contract files for upload-related RPC types to a given path, printing a console line
 * before each export. RunUploadCommands makes ten ContractExporter.ExportCommands calls in fixed
 * order, each with a file name looked up from resources; RunClientUpload makes one
 * ExportClientService call. Both share one failure path: print the message, any inner exception
 * message, a line number from the trace and the full stack trace, then rethrow.
 */
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.ClientServices;

using System;
using System.Diagnostics;

internal static class UploadCommandRunner
{

    public static void RunUploadCommands(string path)
    {
        Console.WriteLine(ResourceStringLoader.LookupString(1372574707));

        // An exception in any export skips all later ones, so the call order decides which files
        // are attempted.
        try
        {
            Console.WriteLine(ResourceStringLoader.LookupString(1372532108));
            Console.WriteLine(ResourceStringLoader.LookupString(1372574680) + path);
            // Each call passes its own resource-looked-up file name and the shared path; the
            // generic argument picks the command type.
            ContractExporter.ExportCommands<UploadServiceCommands>(ResourceStringLoader.LookupString(1372574637), path);
            Console.WriteLine(ResourceStringLoader.LookupString(1372574593) + path);
            ContractExporter.ExportCommands<BuildingSelectorCommands>(ResourceStringLoader.LookupString(1372574555), path);
            Console.WriteLine(ResourceStringLoader.LookupString(1372574517) + path);
            ContractExporter.ExportCommands<BuildingSelectorFMCommands>(ResourceStringLoader.LookupString(1372574477), path);
            Console.WriteLine(ResourceStringLoader.LookupString(1372574445) + path);
            ContractExporter.ExportCommands<IFCConfigurationServiceCommands>(ResourceStringLoader.LookupString(1372574376), path);
            Console.WriteLine(ResourceStringLoader.LookupString(1372574337) + path);
            ContractExporter.ExportCommands<DisciplineMappingServiceCommands>(ResourceStringLoader.LookupString(1372574275), path);
            Console.WriteLine(ResourceStringLoader.LookupString(1372574268) + path);
            ContractExporter.ExportCommands<PropertyMappingServiceCommands>(ResourceStringLoader.LookupString(1372575224), path);
            Console.WriteLine(ResourceStringLoader.LookupString(1372575195) + path);
            ContractExporter.ExportCommands<LevelMappingServiceCommands>(ResourceStringLoader.LookupString(1372575122), path);
            Console.WriteLine(ResourceStringLoader.LookupString(1372574680) + path);
            ContractExporter.ExportCommands<FileMappingServiceCommands>(ResourceStringLoader.LookupString(1372575112), path);
            Console.WriteLine(ResourceStringLoader.LookupString(1372575079) + path);
            ContractExporter.ExportCommands<LevelCreationServiceCommands>(ResourceStringLoader.LookupString(1372575037), path);
            Console.WriteLine(ResourceStringLoader.LookupString(1372575002) + path);
            ContractExporter.ExportCommands<BasepointSelectorCommands>(ResourceStringLoader.LookupString(1372574931), path);
        }
        catch (Exception ex)
        {
            // StackTrace(ex) walks the exception's own frames, not the current call stack;
            // GetFrame(1) picks the second of them, and ?. leaves the value empty when that frame
            // does not exist.
            StackTrace st = new StackTrace(ex);
            Console.WriteLine(ResourceStringLoader.LookupString(1372531737) + ex.Message + Environment.NewLine);
            // With no inner exception the string is empty, so a blank line is printed in its
            // place.
            var innerMessage = ex.InnerException != null ? ResourceStringLoader.LookupString(1372531721) + ex.InnerException.Message + Environment.NewLine : string.Empty;
            Console.WriteLine(innerMessage ?? string.Empty);

            Console.WriteLine(ResourceStringLoader.LookupString(1372532731) + st.GetFrame(1)?.GetFileLineNumber());
            Console.WriteLine(ResourceStringLoader.LookupString(1372532715) + ex.StackTrace);

            // A bare throw keeps the original stack trace, so callers still see the failure after
            // the diagnostics.
            throw;
        }
    }

    public static void RunClientUpload(string path)
    {
        try
        {
            // Blank line separates this run's output from whatever was printed before.
            Console.WriteLine();
            Console.WriteLine(ResourceStringLoader.LookupString(1372532696));
            Console.WriteLine(ResourceStringLoader.LookupString(1372574924) + path);

            // Uses a different ContractExporter entry point than the command exports above.
            ContractExporter.ExportClientService<UploadClientService>(ResourceStringLoader.LookupString(1372574851), path);
        }
        catch (Exception ex)
        {
            StackTrace st = new StackTrace(ex);
            Console.WriteLine(ResourceStringLoader.LookupString(1372531737) + ex.Message + Environment.NewLine);
            var innerMessage = ex.InnerException != null ? ResourceStringLoader.LookupString(1372531721) + ex.InnerException.Message + Environment.NewLine : string.Empty;
            Console.WriteLine(innerMessage ?? string.Empty);
            Console.WriteLine(ResourceStringLoader.LookupString(1372532731) + st.GetFrame(1)?.GetFileLineNumber());
            Console.WriteLine(ResourceStringLoader.LookupString(1372532715) + ex.StackTrace);

            throw;
        }
    }
}
