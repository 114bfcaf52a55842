/*
 * Runs helper executables located beside the application, captures their standard output, and
 * enforces a wall-clock timeout and a paged-memory limit while they run. In RunProcess,
 * CreateStartInfo builds the settings and StartCapturedProcess starts the process and collects
 * lines. WaitForProcess then polls CheckLimits until the process exits or a limit kills it, and
 * BuildFailure or ThrowOnExitCode turns a failure into an exception carrying a summary line from
 * the output. Temporary files and directories go under TempRoot or the system temp path, and the
 * two reader classes delete what they read when closed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

internal partial class ProcessRunner {

    /// <summary>
    /// When set, this replaces the system temp path as the parent of every temp directory made
    /// here; it is read on each call, so a change affects only later calls.
    /// </summary>
    public static string TempRoot;

    private static string GetTempRoot() {
        string root = TempRoot;
        if (root == null) {
            root = Path.GetTempPath();
        }

        return root;
    }

    public sealed partial class TempDirectoryReader : StreamReader {
        /// <summary>
        /// The stream is closed first so the file is no longer open, and then the file's whole
        /// parent directory is deleted. A path from CreateTempFilePath has its own fresh directory,
        /// so that directory goes too. Delete errors are swallowed so that Close does not throw.
        /// </summary>
        public override void Close() {
            string fileName = (BaseStream as FileStream).Name;
            base.Close();
            try {
                Directory.Delete(Path.GetDirectoryName(fileName), recursive: true);
            }
            catch {
            }
        }
    }

    protected sealed partial class TempFileReader : StreamReader {
        /// <summary>
        /// Same pattern as above, but only the single file is deleted and its directory is left in
        /// place.
        /// </summary>
        public override void Close() {
            string path = (BaseStream as FileStream).Name;
            base.Close();
            try {
                File.Delete(path);
            }
            catch {
            }
        }
    }

    public sealed class ProcessException : Exception {
        /// <summary>
        /// Whole seconds of processor time used by the failed process, as filled in by
        /// BuildFailure.
        /// </summary>
        public long CpuSeconds;

        public ProcessException(string message, long cpuSeconds)
            : base(message) {
            this.CpuSeconds = cpuSeconds;
        }

        public override string ToString() {
            // The CPU seconds go ahead of the base exception text, which holds the message and the
            // stack trace.
            return ResourceStringLoader.LookupString(1372476882) + CpuSeconds.ToString() + ResourceStringLoader.LookupString(1372476865) + base.ToString();
        }
    }

    /// <summary>
    /// Polls every 250 ms. It returns true once the process has exited, leaving result as
    /// NotFinished, and returns false with MemoryExceeded or TimedOut after CheckLimits has killed
    /// the process. With timeoutSeconds 30, the deadline falls 30 s after the call, which is about
    /// 120 polls.
    /// </summary>
    public static bool WaitForProcess(Process process, int timeoutSeconds, double maxMemory, out ProcessWaitResult result) {
        result = ProcessWaitResult.NotFinished;
        DateTime deadline = DateTime.Now.AddSeconds(timeoutSeconds);
        while (true) {
            if (process.HasExited) {
                return true;
            }
            result = CheckLimits(process, deadline, maxMemory);
            if (result != ProcessWaitResult.NotFinished) {
                return false;
            }
            Thread.Sleep(250);
        }
    }

    /// <summary>
    /// The same loop as WaitForProcess, but it waits without blocking a thread; the tuple carries
    /// what the bool and the out parameter carry there.
    /// </summary>
    public static async Task<(bool Exited, ProcessWaitResult Result)> WaitForProcessAsync(Process process, int timeoutSeconds, double maxMemory) {
        DateTime deadline = DateTime.Now.AddSeconds(timeoutSeconds);
        while (true) {
            if (process.HasExited) {
                return (Exited: true, ProcessWaitResult.NotFinished);
            }
            ProcessWaitResult result = CheckLimits(process, deadline, maxMemory);
            if (result != ProcessWaitResult.NotFinished) {
                return (Exited: false, result);
            }
            await Task.Delay(250);
        }
    }

    private static ProcessWaitResult CheckLimits(Process process, DateTime deadline, double maxMemory) {
        try {
            // Refresh is needed because Process caches its memory figures. An error anywhere in
            // this block, such as the process having just exited, skips the memory check but still
            // lets the deadline check run.
            process.Refresh();
            // maxMemory is in bytes: with 2e9, a process whose paged memory passes 2,000,000,000
            // bytes is killed.
            if (process.PagedMemorySize64 > maxMemory) {
                // Kill can fail if the process has already ended; that failure is ignored and the
                // limit result is still returned.
                try {
                    process.Kill();
                }
                catch {
                }

                return ProcessWaitResult.MemoryExceeded;
            }
        }
        catch {
        }

        // This is checked after the memory test, so a process over both limits in the same poll
        // reports MemoryExceeded.
        if (DateTime.Now >= deadline) {
            try {
                process.Kill();
            }
            catch {
            }

            return ProcessWaitResult.TimedOut;
        }

        return ProcessWaitResult.NotFinished;
    }

    protected static ProcessException BuildFailure(string message, string output, string fileName, Process process) {
        // The output summary is appended directly after the message, with nothing between them.
        string text = FormatOutput(fileName, output);
        // The whole-second total of the processor time is kept, so 1 min 5 s gives 65.
        long cpuSeconds = (long)process.TotalProcessorTime.TotalSeconds;
        return new ProcessException(message + text, cpuSeconds);
    }

    private static string FormatOutput(string fileName, string output) {
        // The text starts with the file name between two fixed pieces, followed by one summary
        // line.
        string result = ResourceStringLoader.LookupString(1372476878) + fileName + ResourceStringLoader.LookupString(1372476837);
        string text = ResourceStringLoader.LookupString(1372476844);
        if (output != null) {
            // Output is split on '\n' with blank lines dropped, and the last line with the fixed
            // prefix wins, so if two lines match only the second is kept. If none match, or output
            // is null, the fixed default text stays.
            foreach (string line in output.Split(new char[1] { '\n' }, StringSplitOptions.RemoveEmptyEntries)) {
                if (line.StartsWith(ResourceStringLoader.LookupString(1372476809))) {
                    text = line;
                }
            }
        }

        result += text;
        return result;
    }

    protected static ProcessStartInfo CreateStartInfo(string arguments, string fileName, string verb) {
        // UseShellExecute must be false for RedirectStandardOutput to work. The executable path is
        // joined to the application's base directory, so fileName is relative to it.
        ProcessStartInfo processStartInfo = new ProcessStartInfo { CreateNoWindow = true, UseShellExecute = false };
        processStartInfo.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
        processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
        processStartInfo.Arguments = arguments;
        processStartInfo.Verb = verb;
        processStartInfo.RedirectStandardOutput = true;
        return processStartInfo;
    }

    protected static StringBuilder StartCapturedProcess(Process process) {
        var value = new { Output = new StringBuilder() };
        // The handler is attached before Start so that no line is missed; a null Data marks the
        // end of the stream and is skipped.
        process.OutputDataReceived += delegate (object source, DataReceivedEventArgs e) {
            if (e.Data != null) {
                value.Output.AppendLine(e.Data);
            }
        };
        process.Start();
        // BeginOutputReadLine requires a started process with redirected output, so it must come
        // after Start. The returned builder keeps filling on another thread until the process
        // exits.
        process.BeginOutputReadLine();
        return value.Output;
    }

    protected static void ThrowOnExitCode(int exitCode, string name, string fileName, string output) {
        string message;

        // Zero means success. Codes 10 and 11 and the AccessViolation code each throw their own
        // fixed message, and any other code throws a message naming the code followed by the
        // output summary.
        if (exitCode == 0)
        {
            return;
        }

        if (exitCode == 10)
        {
            throw new Exception(name + ResourceStringLoader.LookupString(1372476796));
        }

        if (exitCode == 11)
        {
            throw new Exception(name + ResourceStringLoader.LookupString(1372476730));
        }

        if (exitCode == (int)ExportErrorCode.AccessViolation)
        {
            throw new NotSupportedException(ResourceStringLoader.LookupString(1372476672));
        }

        try
        {
            message = name + ResourceStringLoader.LookupString(1372476627) + exitCode.ToString();
        }
        catch
        {
            message = name + ResourceStringLoader.LookupString(1372476627) + exitCode.ToString();
        }

        message += FormatOutput(fileName, output);
        throw new Exception(message);
    }

    protected static void RunProcess(ProcessStartInfo startInfo, int timeoutSeconds, double maxMemory, string name) {
        Process process = null;
        string fileName = null;
        StringBuilder output = null;
        try {
            Process newProcess = new Process();
            newProcess.StartInfo = startInfo;
            process = newProcess;
            // The first whitespace-separated token of the arguments is the file name used in
            // failure text; empty arguments give an empty name.
            fileName = startInfo.Arguments.Split()[0];
            output = StartCapturedProcess(process);
            string message = string.Empty;
            if (!WaitForProcess(process, timeoutSeconds, maxMemory, out var result)) {
                // After a limit kill, waiting for exit lets the output handler finish before
                // BuildFailure reads the output and the CPU time.
                process.WaitForExit();
                if (result == ProcessWaitResult.MemoryExceeded) {
                    // maxMemory is divided by 1,000,000 for display, so a limit of 2e9 shows as
                    // 2000.
                    message = name + ResourceStringLoader.LookupString(1372476612) + (maxMemory / 1000000.0).ToString() + ResourceStringLoader.LookupString(1372476573);
                }

                if (result == ProcessWaitResult.TimedOut) {
                    message = name + ResourceStringLoader.LookupString(1372476554) + timeoutSeconds.ToString() + ResourceStringLoader.LookupString(1372476509);
                }

                throw BuildFailure(message, output.ToString(), fileName, process);
            }

            // The parameterless WaitForExit also waits for the asynchronous output reading to
            // finish, so the output is complete before the exit code is checked.
            process.WaitForExit();
            ThrowOnExitCode(process.ExitCode, name, fileName, output.ToString());
        }
        catch (Exception ex) {
            throw ex;
        }
    }

    /// <summary>
    /// Start a process
    /// </summary>
    protected static Process StartProcess(ProcessStartInfo startInfo) {
        Process process = null;
        try {
            process = Process.Start(startInfo);
        }
        catch (Exception ex) {
            throw ex;
        }

        return process;
    }

    /// <summary>
    /// Wraps the value in the same fixed string on both sides.
    /// </summary>
    protected static string WrapValue(string value) {
        return ResourceStringLoader.LookupString(1372481396) + value + ResourceStringLoader.LookupString(1372481396);
    }

    protected static string CreateTempFilePath() {
        string text = string.Empty;
        // Up to ten random names are tried, and a failed CreateDirectory moves on to the next
        // name. If all ten fail, text stays empty and the result is just the bare file name.
        for (int i = 0; i < 10; i++) {
            try {
                text = Path.Combine(GetTempRoot(), Path.GetRandomFileName());
                Directory.CreateDirectory(text);
                break;
            }
            catch {
            }
        }

        // The file name is fixed, so each returned path differs only in its new directory.
        return Path.Combine(text, ResourceStringLoader.LookupString(1372476491));
    }

    protected static string CreateTempDirectory() {
        string text = string.Empty;
        // Same retry loop as above; it returns the new directory path, or an empty string if all
        // ten attempts throw.
        for (int i = 0; i < 10; i++) {
            try {
                text = Path.Combine(GetTempRoot(), Path.GetRandomFileName());
                Directory.CreateDirectory(text);
                break;
            }
            catch {
            }
        }

        return text;
    }
}
