/*
 * Runs helper executables from the application's base directory with standard output captured. It
 * polls each one every 250 ms against a wall-clock deadline and a paged-memory limit, and kills it
 * when a limit is breached. RunProcess drives the flow: StartCapturingOutput starts the process,
 * WaitForExit polls through CheckLimits, and ThrowOnExitCode or BuildProcessError turns the result
 * into an exception carrying a summary taken from the output. Temporary directories get random
 * names under the override or the system temp path, and the two readers delete their file or
 * directory when closed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

internal partial class ProcessRunner
{
	public sealed class ProcessRunException : Exception
	{
		/// <summary>
		/// Processor time in whole seconds, truncated when the error is built.
		/// </summary>
		public long CpuSeconds;

		public ProcessRunException(string message, long cpuSeconds)
			: base(message)
		{
			CpuSeconds = cpuSeconds;
		}

		public override string ToString()
		{
			return StringResolver.ResolveString(-1736909628) + CpuSeconds.ToString() + StringResolver.ResolveString(-1736909611) + base.ToString();
		}
	}

	private sealed class OutputCollector
	{
		public StringBuilder Output;

		internal void OnOutputReceived(object sender, DataReceivedEventArgs args)
		{
			// A null Data marks the end of the stream, so it is not appended.
			if (args.Data != null)
			{
				Output.AppendLine(args.Data);
			}
		}
	}

	protected sealed partial class TempFileReader : StreamReader
	{
		public override void Close()
		{
			// The file name is read before base.Close releases the stream; a failed delete is
			// ignored.
			string path = (BaseStream as FileStream).Name;
			base.Close();
			try
			{
				File.Delete(path);
			}
			catch
			{
			}
		}
	}

	public sealed partial class TempDirectoryReader : StreamReader
	{
		public override void Close()
		{
			string path = (BaseStream as FileStream).Name;
			base.Close();
			try
			{
				// Deletes the file's whole parent directory, the fresh directory that
				// CreateTempWorkspace creates around its file.
				string directoryName = Path.GetDirectoryName(path);
				Directory.Delete(directoryName, true);
			}
			catch
			{
			}
		}
	}

	private const int AccessViolationExitCode = -1073741819;

	public static string TempDirectoryOverride;

	private static string GetTempRoot()
	{
		string text = TempDirectoryOverride;
		if (text == null)
		{
			text = Path.GetTempPath();
		}
		return text;
	}

	/// <summary>
	/// Returns true once the process exits by itself. Returns false after CheckLimits has killed
	/// it, with outcome naming the limit. HasExited is tested first on each pass, so a process that
	/// has already finished is not killed.
	/// </summary>
	public static bool WaitForExit(Process process, int timeoutSeconds, double maxMemory, out WaitOutcome outcome)
	{
		outcome = WaitOutcome.WithinLimits;
		DateTime now = DateTime.Now;
		DateTime deadline = now.AddSeconds(timeoutSeconds);
		while (true)
		{
			if (process.HasExited)
			{
				return true;
			}
			outcome = CheckLimits(process, deadline, maxMemory);
			if (outcome != WaitOutcome.WithinLimits)
			{
				break;
			}
			Thread.Sleep(250);
		}
		return false;
	}

	/// <summary>
	/// Polls like WaitForExit but awaits Task.Delay instead of blocking the thread, and returns the
	/// outcome in the tuple.
	/// </summary>
	public static async Task<(bool, WaitOutcome)> WaitForExitAsync(Process process, int timeoutSeconds, double maxMemory)
	{
		DateTime endTime = DateTime.Now.AddSeconds(timeoutSeconds);
		while (true)
		{
			if (process.HasExited)
			{
				return (true, WaitOutcome.WithinLimits);
			}
			WaitOutcome outcome = CheckLimits(process, endTime, maxMemory);
			if (outcome != WaitOutcome.WithinLimits)
			{
				return (false, outcome);
			}
			await Task.Delay(250);
		}
	}

	private static WaitOutcome CheckLimits(Process process, DateTime deadline, double maxMemory)
	{
		try
		{
			// Refresh drops cached figures so the memory reading is current. Memory is tested
			// before time, so a run over both limits reports MemoryExceeded. A failed reading
			// falls through to the deadline check.
			process.Refresh();
			if (process.PagedMemorySize64 > maxMemory)
			{
				try
				{
					process.Kill();
				}
				catch
				{
				}
				return WaitOutcome.MemoryExceeded;
			}
		}
		catch
		{
		}
		if (DateTime.Now >= deadline)
		{
			try
			{
				process.Kill();
			}
			catch
			{
			}
			return WaitOutcome.TimedOut;
		}
		return WaitOutcome.WithinLimits;
	}

	protected static ProcessRunException BuildProcessError(string message, string output, string firstArgument, Process process)
	{
		string text = FormatOutput(firstArgument, output);
		// CPU time is truncated, so 2.9 seconds is stored as 2.
		return new ProcessRunException(message + text, (long)process.TotalProcessorTime.TotalSeconds);
	}

	private static string FormatOutput(string firstArgument, string output)
	{
		// Builds a header around the first argument, then keeps the default text unless some
		// output line starts with the marker; the last such line wins, and null output keeps the
		// default.
		string text = StringResolver.ResolveString(-1736909784) + firstArgument + StringResolver.ResolveString(-1736909775);
		string text2 = StringResolver.ResolveString(-1736909814);
		string[] array = output?.Split(new char[1] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
		if (array != null)
		{
			foreach (string line in array)
			{
				if (line.StartsWith(StringResolver.ResolveString(-1736909715)))
				{
					text2 = line;
				}
			}
		}
		return text + text2;
	}

	protected static ProcessStartInfo CreateStartInfo(string arguments, string fileName, string verb)
	{
		ProcessStartInfo processStartInfo = new ProcessStartInfo
		{
			CreateNoWindow = true,
			UseShellExecute = false
		};
		// The path is resolved against the application's base directory, not the working
		// directory; UseShellExecute must be false for output redirection.
		processStartInfo.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
		processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
		processStartInfo.Arguments = arguments;
		processStartInfo.Verb = verb;
		processStartInfo.RedirectStandardOutput = true;
		return processStartInfo;
	}

	protected static StringBuilder StartCapturingOutput(Process process)
	{
		OutputCollector collector = new OutputCollector();
		collector.Output = new StringBuilder();
		// The handler is attached before Start, and BeginOutputReadLine must follow Start. The
		// builder fills asynchronously, so it is read only after the process has been waited on.
		process.OutputDataReceived += collector.OnOutputReceived;
		process.Start();
		process.BeginOutputReadLine();
		return collector.Output;
	}

	protected static void ThrowOnExitCode(int exitCode, string name, string firstArgument, string output)
	{
		if (exitCode == 0)
		{
			return;
		}
		// Codes 10 and 11 and the access-violation code get fixed messages; any other nonzero code
		// reports the code plus the output summary.
		if (exitCode == 10)
		{
			throw new Exception(name + StringResolver.ResolveString(-1736909702));
		}
		if (exitCode == 11)
		{
			throw new Exception(name + StringResolver.ResolveString(-1736909892));
		}
		if (exitCode == AccessViolationExitCode)
		{
			throw new NotSupportedException(StringResolver.ResolveString(-1736909930));
		}
		string message = name + StringResolver.ResolveString(-1736909877) + exitCode.ToString();
		message = message + FormatOutput(firstArgument, output);
		throw new Exception(message);
	}

	protected static void RunProcess(ProcessStartInfo startInfo, int timeoutSeconds, double maxMemory, string name)
	{
		try
		{
			Process process = new Process();
			process.StartInfo = startInfo;
			// An empty separator array splits on whitespace, so the arguments "convert in.txt"
			// give "convert".
			string firstArgument = startInfo.Arguments.Split(Array.Empty<char>())[0];
			StringBuilder output = StartCapturingOutput(process);
			string message = string.Empty;
			if (WaitForExit(process, timeoutSeconds, maxMemory, out WaitOutcome outcome))
			{
				// The parameterless WaitForExit also waits for redirected output to drain, so the
				// collected text is complete.
				process.WaitForExit();
				ThrowOnExitCode(process.ExitCode, name, firstArgument, output.ToString());
				return;
			}
			process.WaitForExit();
			if (outcome == WaitOutcome.MemoryExceeded)
			{
				// The byte limit is shown in megabytes, so 500000000 becomes 500.
				message = name + StringResolver.ResolveString(-1736909870) + (maxMemory / 1000000.0).ToString() + StringResolver.ResolveString(-1736910055);
			}
			if (outcome == WaitOutcome.TimedOut)
			{
				message = name + StringResolver.ResolveString(-1736909972) + timeoutSeconds.ToString() + StringResolver.ResolveString(-1736909991);
			}
			throw BuildProcessError(message, output.ToString(), firstArgument, process);
		}
		catch (Exception ex)
		{
			throw ex;
		}
	}

	protected static Process StartProcess(ProcessStartInfo startInfo)
	{
		try
		{
			return Process.Start(startInfo);
		}
		catch (Exception ex)
		{
			throw ex;
		}
	}

	protected static string WrapInQuotes(string value)
	{
		return StringResolver.ResolveString(-1736906155) + value + StringResolver.ResolveString(-1736906155);
	}

	protected static string CreateTempWorkspace()
	{
		string text = string.Empty;
		// Tries up to ten random names; if every attempt fails, the result is just the fixed file
		// name, relative to the current directory.
		for (int i = 0; i < 10; i++)
		{
			try
			{
				string candidate = Path.Combine(GetTempRoot(), Path.GetRandomFileName());
				text = candidate;
				Directory.CreateDirectory(text);
				break;
			}
			catch
			{
			}
		}
		return Path.Combine(text, StringResolver.ResolveString(-1736909997));
	}

	protected static string CreateTempDirectory()
	{
		string text = string.Empty;
		for (int i = 0; i < 10; i++)
		{
			try
			{
				string candidate = Path.Combine(GetTempRoot(), Path.GetRandomFileName());
				text = candidate;
				Directory.CreateDirectory(text);
				break;
			}
			catch
			{
			}
		}
		return text;
	}
}
