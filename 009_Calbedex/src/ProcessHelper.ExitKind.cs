internal partial class ProcessHelper
{
    /// <summary>
    /// Status of a watched process: 0 = killed for memory, 1 = killed for timeout, 2 = still running
    /// or finished. MemoryExceeded and TimedOut are the names ToolRunner reads the kills by.
    /// </summary>
    public enum ExitKind
    {
        KilledMemory = 0,
        KilledTimeout = 1,
        Exited = 2,
        MemoryExceeded = KilledMemory,
        TimedOut = KilledTimeout
    }
}
