using System.IO;
using System.Text;

internal partial class ProcessRunner
{
    /// <summary>
    /// Why the wait for a converter process ended: killed for memory, killed for time, or not ended
    /// by a limit (still running or exited on its own).
    /// </summary>
    public enum ProcessWaitResult
    {
        MemoryExceeded = 0,
        TimedOut = 1,
        NotFinished = 2
    }

    public sealed partial class TempDirectoryReader
    {
        public TempDirectoryReader(string path, Encoding encoding) : base(path, encoding)
        {
        }
    }

    protected sealed partial class TempFileReader
    {
        public TempFileReader(string path, Encoding encoding) : base(path, encoding)
        {
        }
    }
}
