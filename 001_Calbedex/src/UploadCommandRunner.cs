/*
 * Generates RPC client code from command and client-service types into a given output path,
 * writing a console progress line before each step. RunAll generates eight command sets in a fixed
 * sequence, and RunUploadService generates the upload client service on its own. In both, the
 * first exception stops any remaining generation, is printed by WriteError and is then rethrown to
 * the caller.
 */
using System;
using System.Diagnostics;
using Calbedex.Plugins.Core.Upload.RPC.ClientServices;
using Calbedex.Plugins.Core.Upload.RPC.Commands;

internal sealed class UploadCommandRunner
{
	public static void RunAll(string outputPath)
	{
		Console.WriteLine(StringResolver.Resolve(539577340));
		try
		{
			Console.WriteLine(StringResolver.Resolve(539597640));
			Console.WriteLine(StringResolver.Resolve(539577297) + outputPath);
			ClientCodeGenerator.GenerateCommands<UploadServiceCommands>(StringResolver.Resolve(539577118), outputPath);
			Console.WriteLine(StringResolver.Resolve(539577098) + outputPath);
			ClientCodeGenerator.GenerateCommands<BuildingSelectorCommands>(StringResolver.Resolve(539577172), outputPath);
			Console.WriteLine(StringResolver.Resolve(539577014) + outputPath);
			ClientCodeGenerator.GenerateCommands<BuildingSelectorFMCommands>(StringResolver.Resolve(539577086), outputPath);
			Console.WriteLine(StringResolver.Resolve(539577054) + outputPath);
			ClientCodeGenerator.GenerateCommands<IFCConfigurationServiceCommands>(StringResolver.Resolve(539576865), outputPath);
			Console.WriteLine(StringResolver.Resolve(539576842) + outputPath);
			ClientCodeGenerator.GenerateCommands<DisciplineMappingServiceCommands>(StringResolver.Resolve(539576908), outputPath);
			Console.WriteLine(StringResolver.Resolve(539576749) + outputPath);
			ClientCodeGenerator.GenerateCommands<PropertyMappingServiceCommands>(StringResolver.Resolve(539576817), outputPath);
			Console.WriteLine(StringResolver.Resolve(539576788) + outputPath);
			ClientCodeGenerator.GenerateCommands<LevelMappingServiceCommands>(StringResolver.Resolve(539576603), outputPath);
			Console.WriteLine(StringResolver.Resolve(539577297) + outputPath);
			ClientCodeGenerator.GenerateCommands<LocalFileMappingServiceCommands>(StringResolver.Resolve(539576577), outputPath);
		}
		catch (Exception ex)
		{
			WriteError(ex);
			// A bare throw keeps the original stack trace for the caller after the console report.
			throw;
		}
	}

	public static void RunUploadService(string outputPath)
	{
		try
		{
			Console.WriteLine();
			Console.WriteLine(StringResolver.Resolve(539597333));
			Console.WriteLine(StringResolver.Resolve(539576675) + outputPath);
			ClientCodeGenerator.GenerateClientService<UploadClientService>(StringResolver.Resolve(539576498), outputPath);
		}
		catch (Exception ex)
		{
			WriteError(ex);
			throw;
		}
	}

	private static void WriteError(Exception ex)
	{
		var trace = new StackTrace(ex);
		Console.WriteLine(StringResolver.Resolve(539597526) + ex.Message + Environment.NewLine);
		// A blank line is written when there is no inner exception, so the output keeps the same
		// number of lines.
		Console.WriteLine(ex.InnerException != null
			? StringResolver.Resolve(539597510) + ex.InnerException.Message + Environment.NewLine
			: string.Empty);
		// Frame 1 is the second frame of the exception's trace; if it does not exist, the
		// null-conditional leaves line null and only the label is printed.
		var frame = trace.GetFrame(1);
		int? line = frame?.GetFileLineNumber();
		Console.WriteLine(StringResolver.Resolve(539597368) + line.ToString());
		Console.WriteLine(StringResolver.Resolve(539597352) + ex.StackTrace);
	}
}
