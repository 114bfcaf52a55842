using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Utilities for running external processes.
/// </summary>
internal partial class ProcessHelper
{
    /// <summary>
    /// Directory for storing temporary files.
    /// </summary>
    public static string? TempDirectory;

    private static string GetActualTempDirectory()
    {
        // TempDirectory takes precedence over the system temp path whenever it is set.
        return TempDirectory ?? Path.GetTempPath();
    }

    /// <summary>
    /// Waits for a Process to complete or for a given amount of time to pass, whichever occurs first.
    /// If the process does not finish in time, kills it. An alternative to Process.WaitForExit.
    /// </summary>
    /// <param name="process">Process to wait for.</param>
    /// <param name="timeoutSeconds">Maximum number of seconds to wait for.</param>
    /// <param name="maxUsedBytes">Maximum number of allocated bytes used before the process should be killed.</param>
    /// <param name="status">
    ///     <para>Status of the process, which is one of:</para>
    ///     <para>0 = kill due to surpassing maximum memory usage,</para>
    ///     <para>1 = kill due to timeout,</para>
    ///     <para>2 = process finished before timeout (or already had).</para>
    /// </param>
    /// <returns>True if process exited normally, false if killed.</returns>
    public static bool WaitForProcess(Process process, int timeoutSeconds, double maxUsedBytes, out ExitKind status)
    {
        // Exited is the starting value, so a process that has already finished on the first pass
        // reports status 2 and returns true.
        status = ExitKind.Exited;
        DateTime start = DateTime.Now;
        DateTime timeout = start.AddSeconds(timeoutSeconds);

        while (true)
        {
            if (process.HasExited)
            {
                return true;
            }

            status = CheckProcessStatus(process, timeout, maxUsedBytes);
            if (status != ExitKind.Exited)
            {
                return false;
            }

            // The process is polled every 250 ms, so a kill can come up to a quarter second after
            // a limit is crossed.
            Thread.Sleep(250);
        }
    }

    /// <summary>
    /// Asynchronously waits for a Process to complete or for a given amount of time to pass, whichever occurs first.
    /// If the process does not finish in time, kills it. An alternative to Process.WaitForExit.
    /// </summary>
    /// <param name="process"><inheritdoc cref="WaitForProcess(Process, int, double, out ExitKind)" path="/param[@name='process']"/></param>
    /// <param name="timeoutSeconds"><inheritdoc cref="WaitForProcess(Process, int, double, out ExitKind)" path="/param[@name='timeoutSeconds']"/></param>
    /// <param name="maxUsedBytes"><inheritdoc cref="WaitForProcess(Process, int, double, out ExitKind)" path="/param[@name='maxUsedBytes']"/></param>
    /// <returns><inheritdoc cref="WaitForProcess(Process, int, double, out ExitKind)"/></returns>
    public static async Task<(bool Exited, ExitKind Status)> WaitForProcessAsync(Process process, int timeoutSeconds, double maxUsedBytes)
    {
        DateTime start = DateTime.Now;
        DateTime timeout = start.AddSeconds(timeoutSeconds);

        while (true)
        {
            if (process.HasExited)
            {
                return (true, ExitKind.Exited);
            }

            var status = CheckProcessStatus(process, timeout, maxUsedBytes);
            if (status != ExitKind.Exited)
            {
                return (false, status);
            }

            // Task.Delay frees the calling thread between polls; apart from that, the loop behaves
            // like WaitForProcess.
            await Task.Delay(250);
        }
    }

    /// <summary>
    /// Reads memory usage and checks the deadline once per call; it returns Exited when the process
    /// may keep running, so callers must keep polling.
    /// </summary>
    private static ExitKind CheckProcessStatus(Process process, DateTime timeout, double maxUsedBytes)
    {
        // If Refresh or the memory read throws (for example because the process has just exited),
        // the memory check is skipped and only the deadline is tested.
        try
        {
            process.Refresh();
            // The limit is compared against paged memory only, so memory the process holds in
            // other forms does not count towards it.
            if (process.PagedMemorySize64 > maxUsedBytes)
            {
                try
                {
                    process.Kill();
                }
                catch
                {
                    // do nothing
                }

                return ExitKind.KilledMemory;
            }
        }
        catch
        {
            // do nothing
        }

        // The deadline is wall-clock time taken from DateTime.Now, so a change to the system clock
        // can shorten or extend the wait.
        if (DateTime.Now >= timeout)
        {
            try
            {
                process.Kill();
            }
            catch
            {
                // do nothing
            }

            return ExitKind.KilledTimeout;
        }

        return ExitKind.Exited;
    }

    /// <summary>Builds an exception carrying the process output and the CPU time it used.</summary>
    /// <param name="process">Process to read the CPU time from.</param>
    /// <returns>Exception describing the process run.</returns>
    protected static ProcessException CreateProcessException(string context, string output, string tempFilePath, Process process)
    {
        // The temporary file path is passed in as the "arguments" text, so it appears in the
        // message after "Arguments used:".
        string processInfo = GetProcessInfo(tempFilePath, output);
        TimeSpan cpu = process.TotalProcessorTime;
        // This takes the whole-second total of the CPU time, so a run of 75.4 s of CPU gives 75.
        long milliseconds = (long)cpu.TotalSeconds;
        return new ProcessException(context + processInfo, milliseconds);
    }

    private static string GetProcessInfo(string arguments, string? output)
    {
        string message = "\n\nArguments used: '" + arguments + "'";
        var outputLine = "<no data>";
        if (output != null)
        {
            // Only the last non-empty output line that starts with "Handler" is kept; when there
            // is none, "<no data>" is appended.
            var lines = output.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var line in lines)
            {
                if (line.StartsWith("Handler"))
                {
                    outputLine = line;
                }
            }
        }
        // No separator is added between the closing quote and the output line, so both appear on
        // one line.
        message += outputLine;
        return message;
    }

    /// <summary>
    /// Initializes a ProcessStartInfo.
    /// </summary>
    /// <returns>ProcessStartInfo targeting the given file located in the application's base directory.</returns>
    protected static ProcessStartInfo CreateStartInfo(string argumetns, string filename, string verb)
    {
        ProcessStartInfo process = new ProcessStartInfo()
        {
            CreateNoWindow = true,
            UseShellExecute = false,
            FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, filename),
            WindowStyle = ProcessWindowStyle.Hidden,
            Arguments = argumetns,
            Verb = verb,

            RedirectStandardOutput = true
        };
        return process;
    }

    /// <summary>
    /// <para>Starts a process and appends its output to a StringBuilder.</para>
    /// </summary>
    /// <param name="process">Process to get output from.</param>
    /// <returns>StringBuilder to be appended via process OutputDataReceived.</returns>
    protected static StringBuilder StartCapturingOutput(Process process)
    {
        StringBuilder outputStringBuilder = new StringBuilder();
        // The handler must be attached before Start and BeginOutputReadLine so that no early lines
        // are lost; a null Data marks the end of the stream.
        process.OutputDataReceived += (sender, e) =>
        {
            if (e.Data != null)
            {
                outputStringBuilder.AppendLine(e.Data);
            }
        };
        process.Start();

        // Send output to the outputStringBuilder once ready. When called, pretty much ensures that the data is captured from the start.
        process.BeginOutputReadLine();
        return outputStringBuilder;
    }

    /// <summary>
    /// Handles the exit code of the process, if it is known to be an error.
    /// </summary>
    /// <param name="exitCode">Exit code of the process.</param>
    /// <param name="description">Description of the exit code.</param>
    /// <param name="nameAndArguments">The filename and arguments used with the process.</param>
    /// <param name="stdOut">stdOut produced by the process.</param>
    protected static void ThrowOnExitCode(int exitCode, string description, string nameAndArguments, string stdOut)
    {
        // Codes 10 and 11 and 0xC0000005 each get their own message; any other non-zero code falls
        // through to the generic message with process info.
        if (exitCode == 0)
        {
            return;
        }

        else if (exitCode == 10)
        {
            throw new Exception(description + "\n\nProcess was terminated by an access violation.");
        }

        else if (exitCode == 11)
        {
            throw new Exception(description + "\n\nProcess was terminated by an error in program design or program logic.");
        }

        else if (exitCode == -1073741819) //0xC0000005 
        {
            throw new NotSupportedException("\n\nAccess violation/memory corruption error.\nLikely caused by a multi-threaded undo/redo stack and process spawn order issue.");
        }

        string message;

        try
        {
            message = description + "\n\nProcess exited with code: " + exitCode.ToString();
        }
        catch
        {
            message = description + "\n\nProcess exited with code: " + exitCode.ToString();
        }

        message += GetProcessInfo(nameAndArguments, stdOut);

        throw new Exception(message);
    }

    /// <summary>
    /// Initializes a Process, executing it immediately .
    /// </summary>
    protected static void RunProcess(ProcessStartInfo processStartInfo, int timeout, double maxMemoryBytes, string context)
    {
        try
        {
            var process = new Process();
            process.StartInfo = processStartInfo;
            // Only the first space-separated token of the arguments is kept as "nameAndArguments".
            string nameAndArguments = processStartInfo.Arguments.Split()[0];
            StringBuilder outSb = StartCapturingOutput(process);

            string output = string.Empty;
            // After a kill, WaitForExit lets the output and exit state settle before the exception
            // is built from them.
            if (!WaitForProcess(process, timeout, maxMemoryBytes, out var status))
            {
                process.WaitForExit();
                if (status == ExitKind.KilledMemory)
                {
                    // The memory figure uses decimal megabytes: 500000000 bytes shows as 500MB.
                    output = context + ": Successfully extracted across " + (maxMemoryBytes / 1000000).ToString() + "MB of memory in ";
                }

                if (status == ExitKind.KilledTimeout)
                {
                    output = context + ": Extracting took too long. Timed out at " + timeout.ToString() + " seconds";
                }

                throw CreateProcessException(output, outSb.ToString(), nameAndArguments, process);
            }

            //WaitForExit forces the process and its startinfo to run and finish synchronously.
            process.WaitForExit();
            ThrowOnExitCode(process.ExitCode, context, nameAndArguments, outSb.ToString());
        }
        catch (Exception e)
        {
            throw e;
        }
    }

    /// <summary>
    /// Starts a Process from the given start info.
    /// </summary>
    protected static Process? StartProcess(ProcessStartInfo processStartInfo)
    {
        Process? process = null;
        try
        {
            process = Process.Start(processStartInfo);
        }
        catch (Exception e)
        {
            throw e;
        }

        return process;
    }

    /// <summary>
    /// Wraps a file name in double quotes for use as a process parameter.
    /// </summary>
    /// <param name="str">File name to wrap.</param>
    protected static string Quote(string str)
    {
        const string EXTERNAL_QUOTES = "\"";
        return EXTERNAL_QUOTES + str + EXTERNAL_QUOTES;
    }

    /// <summary>
    /// Creates a temporary directory with a random name and returns the path of a file inside it.
    /// </summary>
    /// <returns>Path of the temporary file.</returns>
    protected static string CreateTempFilePath()
    {
        string tempDir = string.Empty;

        // Up to 10 random names are tried; if every attempt throws, tempDir stays empty and the
        // relative name "tempZipFile.7z" is returned.
        for (int counter = 0; counter < 10; counter++)
        {
            try
            {
                tempDir = Path.Combine(GetActualTempDirectory(), Path.GetRandomFileName());
                Directory.CreateDirectory(tempDir);
                break;
            }
            catch
            {
                // do nothing
            }
        }

        return Path.Combine(tempDir, "tempZipFile.7z");
    }

    /// <summary>
    /// Generates an empty temporary directory and returns its path.
    /// The path has an unknown random name.
    /// </summary>
    /// <returns>Path of the empty temporary directory.</returns>
    protected static string CreateTempDirectory()
    {
        string tempDir = string.Empty;

        // Up to 10 random names are tried; if every attempt throws, an empty string is returned.
        for (int counter = 0; counter < 10; counter++)
        {
            try
            {
                tempDir = Path.Combine(GetActualTempDirectory(), Path.GetRandomFileName());
                Directory.CreateDirectory(tempDir);
                break;
            }
            catch
            {
                // do nothing
            }
        }
        return tempDir;
    }

    /// <summary>
    /// StreamReader that deletes its source when closed.
    /// </summary>
    protected sealed partial class FileDeletingReader : StreamReader
    {
        /// <inheritdoc cref="StreamReader.Close"/>
        public override void Close()
        {
            // The file name is read before base.Close, because the stream is disposed after that.
            string name = (BaseStream as FileStream).Name;

            // A failed delete is ignored, so the file may stay on disk.
            base.Close();

            try
            {
                File.Delete(name);
            }
            catch
            {
                // do nothing.
            }
        }
    }

    /// <summary>
    /// StreamReader that deletes its source and the directory that holds it when closed.
    /// </summary>
    public sealed partial class DirectoryDeletingReader : StreamReader
    {
        /// <inheritdoc cref="StreamReader.Close"/>
        public override void Close()
        {
            string name = (BaseStream as FileStream).Name;

            base.Close();

            try
            {
                // Deletes the whole containing directory recursively, so the file must sit in its
                // own directory, as CreateTempFilePath arranges.
                Directory.Delete(Path.GetDirectoryName(name), true);
            }
            catch
            {
                // do nothing.
            }
        }
    }

    /// <summary>
    /// Exception that contains the CPU time used by a process.
    /// </summary>
    public sealed class ProcessException : Exception
    {
        /// <summary>
        /// CPU time used by the process.
        /// </summary>
        public long CpuSeconds;

        /// <summary>
        /// Initializes a ProcessException with a message and CPU time.
        /// </summary>
        /// <param name="message">Exception message.</param>
        /// <param name="usage">The CPU time used.</param>
        public ProcessException(string message, long usage) : base(message)
        {
            this.CpuSeconds = usage;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // The value comes from CreateProcessException in whole seconds, even though the label
            // says milliseconds.
            return "CPU Usage: " + CpuSeconds.ToString() + " milliseconds\n\n" + base.ToString();
        }
    }
}
