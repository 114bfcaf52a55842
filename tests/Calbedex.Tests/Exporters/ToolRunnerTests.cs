using System.Diagnostics;
using Xunit;

namespace Calbedex.Tests.Exporters
{
    public class ToolRunnerTests
    {
        private static Process Start(string file, string args)
        {
            return Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, CreateNoWindow = true });
        }

        [Fact]
        public void WaitForProcess_ReturnsTrueWhenTheToolFinishesInTime()
        {
            using var process = Start("/bin/sh", "-c \"exit 0\"");
            bool exited = ProcessHelper.WaitForProcess(process, 30, 1e12, out var status);
            Assert.True(exited);
            Assert.Equal(ProcessHelper.ExitKind.Exited, status);
        }

        [Fact]
        public void WaitForProcess_KillsAToolThatRunsPastItsTimeout()
        {
            using var process = Start("/bin/sleep", "30");
            bool exited = ProcessHelper.WaitForProcess(process, 1, 1e12, out var status);
            Assert.False(exited);
            Assert.Equal(ProcessHelper.ExitKind.KilledTimeout, status);
            Assert.True(process.WaitForExit(5000));
        }
    }
}
