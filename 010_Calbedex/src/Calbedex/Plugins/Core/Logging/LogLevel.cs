/*
 * Severities ordered from Trace at zero up to Fatal, then None at six.
 */
namespace Calbedex.Plugins.Core.Logging
{
    internal enum LogLevel : int
    {
        Trace = 0,
        Debug = 1,
        Info = 2,
        Warn = 3,
        Error = 4,
        Fatal = 5,
        None = 6,
    }
}
