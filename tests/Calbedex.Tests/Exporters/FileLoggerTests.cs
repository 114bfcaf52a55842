using System;
using Xunit;

namespace Calbedex.Tests.Exporters
{
    public class FileLoggerTests
    {
        // The log folder's name is hidden (null here), so no file is written: the line is still
        // made and logging goes on without throwing.
        [Fact]
        public void TheFileLoggerMakesTheLine_ABlankMessageTakingTheExceptions()
        {
            Assert.Equal("disk full", FileLogger.Error(" ", new InvalidOperationException("disk full")).Message);
            Assert.EndsWith(" | Warn | sheet skipped" + Environment.NewLine, FileLogger.Warn("sheet skipped", null).Format(false));
        }
    }
}
