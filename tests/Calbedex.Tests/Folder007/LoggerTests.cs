using System;
using System.Threading;
using Calbedex.Plugins.Core.Logging;
using Calbedex.Plugins.Core.Validation.VersionValidation;
using Xunit;

namespace Calbedex.Tests.Folder007
{
    // 007's Logger: session-log entries, written on the context that ThreadHelper captured.
    [Collection("CadSession")]
    public class LoggerTests
    {
        [Theory]
        [InlineData("text", "boom", "text")]
        [InlineData(" ", "boom", "boom")]
        [InlineData("", null, "")]
        public void ABlankMessageTakesTheExceptionsMessage(string message, string error, string expected)
        {
            // Trace is below both level filters, so the entry is made and nothing is written.
            Logger.LogEntry entry = Logger.LogTrace(message, error == null ? null : new InvalidOperationException(error));

            Assert.Equal(expected, entry.Message);
            Assert.Equal(LogLevel.Trace, entry.Level);
        }

        [Fact]
        public void AWriteThatFailsIsSwallowedAndLoggingGoesOn()
        {
            CadSession.Initialize(new CADVersion(BimSoftware.Revit, "Autodesk Revit 2021", "2021", "20210224_1515(x64)", "English_USA", null), new PluginVersion("6.7.1"));
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            ThreadHelper.CaptureSyncContext();
            SynchronizationContext.SetSynchronizationContext(previous);

            // With the session ready, each write reaches the log folder, whose name is a hidden
            // string (no text here), and fails: the failure is logged once and logging goes on.
            Logger.LogEntry first = Logger.LogError("first", null);
            Logger.LogEntry second = Logger.LogError("second", null);

            Assert.Equal("first", first.Message);
            Assert.Equal(string.Empty, Logger.ReadLogFile());
            Assert.Equal("second", second.Message);
            Assert.Equal(LogLevel.Error, second.Level);
        }
    }
}
