/*
 * Log levels numbered 0 to 6 in rising order, with None placed above Fatal.
 */
namespace Calbedex.Plugins.Core.Logging
{
    enum LogLevel
    {
        Trace = 0,
        Debug = 1,
        Info = 2,
        Warn = 3,
        Error = 4,
        Fatal = 5,
        None = 6
    }
}
