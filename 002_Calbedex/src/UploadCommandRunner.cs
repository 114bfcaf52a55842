/*
 * Runs a fixed series of service calls for one CAD file through CommentLogger and writes console
 * progress around them. RunUploadCommands calls ConsumeRESTService eight times, each with a
 * command type and a name string, in a set order. RunClientUpload makes a single
 * ConsumeClientService call. Both methods share the same error handling: they log the message, the
 * inner message, a line number and the stack trace, and then rethrow.
 */
using System;
using System.Diagnostics;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.ClientServices;

#pragma warning disable CS1591

internal sealed class UploadCommandRunner
{
    /// <summary>
    /// cad_file is passed unchanged to every call and echoed in each progress line.
    /// </summary>
    public static void RunUploadCommands(string cad_file)
    {
        Console.WriteLine("---Test_PartialUploadworkflow_UploadModelCADCommands--UP-TO-date");

        // The calls run one after another in a single try block, so the first one to throw stops
        // all later calls.
        try
        {
            Console.WriteLine("Running Olio for IFC");
            Console.WriteLine("**************UploadCommandRunner.UploadOlio.ConsumeRESTService.Question.Commands.GetModelUploadsCommand.CADFiles: Olio filename: " + cad_file);
            CommentLogger.ConsumeRESTService<UploadServiceCommands>("CADFiles", cad_file);
            Console.WriteLine("**************UploadCommandRunner.UploadOlio.ConsumeRESTService.Question.Commands.GetModelUploadsCommand.Properties: Olio filename: " + cad_file);
            CommentLogger.ConsumeRESTService<BuildingSelectorCommands>("BuildingSelectorOkay", cad_file);            
            Console.WriteLine("**************UploadCommandRunner.UploadOlio.ConsumeRESTService.Question.Commands.GetModelUploadsCommand.Properties: Olio filename: " + cad_file);
            CommentLogger.ConsumeRESTService<BuildingSelectorFMCommands>("BuildingSelectorOkayFM", cad_file);

            Console.WriteLine("**************UploadCommandRunner.UploadOlio.ConsumeRESTService.BIMMode_BIM360_CAD_MappingCommands.BIMModeCheckCommand.Properties: Bim360Mapping filename: " + cad_file);
            // Calls from here down pair each command type with a name ending in "CAD".
            CommentLogger.ConsumeRESTService<IFCConfigurationServiceCommands>("ConfigurationCAD", cad_file);
            Console.WriteLine("**************UploadCommandRunner.UploadOlio.ConsumeRESTService.BIMMode_BIM360_CAD_MappingCommands.BIMModeDisciplineMappingCommand.Properties: Bim360Mapping filename: " + cad_file);
            CommentLogger.ConsumeRESTService<DisciplineMappingServiceCommands>("ConfigurationMappingCAD", cad_file);
            Console.WriteLine("**************UploadCommandRunner.UploadOlio.ConsumeRESTService.BIMMode_BIM360_CAD_MappingCommands.BIMModePropertyMappingCommand.Properties: Bim360Mapping filename: " + cad_file);
            CommentLogger.ConsumeRESTService<PropertyMappingServiceCommands>("ConfigurationPropertyMappingCAD", cad_file);
            Console.WriteLine("**************UploadCommandRunner.UploadOlio.ConsumeRESTService.BIMMode_BIM360_CAD_MappingCommands.BIMModeLevelsMappingCommand.Properties: Bim360Mapping filename: " + cad_file);
            CommentLogger.ConsumeRESTService<LevelMappingServiceCommands>("ConfigurationLevelsMappingCAD", cad_file);
            Console.WriteLine("**************UploadCommandRunner.UploadOlio.ConsumeRESTService.Question.Commands.GetModelUploadsCommand.CADFiles: Olio filename: " + cad_file);
            CommentLogger.ConsumeRESTService<LocalFileMappingServiceCommands>("ConfigurationMappingFileLocalCAD", cad_file);
        }
        catch (Exception x)
        {
            // The trace is built from the caught exception, so its frames are those of the
            // failure, not of this catch block.
            StackTrace exceptionStackTrace = new StackTrace(x);
            Console.WriteLine("[UploadCommandRunner.UploadOlio] Error Message: " + x.Message + Environment.NewLine);
            // The inner-message line is printed only when an inner exception exists; otherwise an
            // empty line is written.
            Console.WriteLine((x.InnerException != null ?
                "[UploadCommandRunner.UploadOlio] Inner Error message: " + x.InnerException.Message + Environment.NewLine : string.Empty));
            // Frame 1 is the second frame of the exception's trace. If the trace has fewer frames,
            // GetFrame gives null, and the ?. operator leaves the value after the label empty.
            Console.WriteLine("[UploadCommandRunner.UploadOlioUploadOlio] Trace (Line Number): " + exceptionStackTrace.GetFrame(1)?.GetFileLineNumber());
            Console.WriteLine("[UploadCommandRunner.UploadOlio] Stack Trace: " + x.StackTrace);
            // A bare throw keeps the original stack trace, so callers still see the failure after
            // it has been logged here.
            throw;
        }
    }

    public static void RunClientUpload(string cad_file)
    {
        try
        {
            Console.WriteLine();
            Console.WriteLine("---Test_PartialUploadworkflow_UploadModelCADCommands--UP-TO-date");
            Console.WriteLine("Enter workflow check for CAD/BIM upload: " + cad_file);
            // One client-service call, under the name "CheckBlockTasks", covers the whole check
            // for this file.
            CommentLogger.ConsumeClientService<UploadClientService>("CheckBlockTasks", cad_file);
        }
        catch (Exception x)
        {
            // This is the same logging as in RunUploadCommands, and it also ends by rethrowing.
            StackTrace exceptionStackTrace = new StackTrace(x);
            Console.WriteLine("[UploadCommandRunner.UploadOlio] Error Message: " + x.Message + Environment.NewLine);
            Console.WriteLine((x.InnerException != null ?
                "[UploadCommandRunner.UploadOlio] Inner Error message: " + x.InnerException.Message + Environment.NewLine : string.Empty));
            Console.WriteLine("[UploadCommandRunner.UploadOlioUploadOlio] Trace (Line Number): " + exceptionStackTrace.GetFrame(1)?.GetFileLineNumber());
            Console.WriteLine("[UploadCommandRunner.UploadOlio] Stack Trace: " + x.StackTrace);
            throw;
        }
    }
}
