/*
 * Severity levels rise from Trace (0) to Fatal (5), with None last at 6.
 */
namespace Calbedex.Plugins.Core.Logging
{
    internal enum LogLevel
    {
        Trace, Debug, Info, Warn, Error, Fatal, None
    }
}
