using System;
using Xunit;

namespace Calbedex.Tests.Exporters
{
    public class ServiceRetryTests
    {
        private static Func<string> FailingTimes(int failures, Func<Exception> error, Action count)
        {
            int calls = 0;
            return () =>
            {
                count();
                if (calls++ < failures) throw error();
                return "ok";
            };
        }

        [Fact]
        public void Run_SendsAgainAfterNetworkFaults_UpToTheRetryCount()
        {
            int calls = 0;
            string result = ExceptionChecks.Run(FailingTimes(2, () => new XmlApiClientBase.NetworkFault("down", null, "p"), () => calls++), 2);
            Assert.Equal("ok", result);
            Assert.Equal(3, calls);
        }

        [Fact]
        public void Run_GathersEveryFailureWhenNoCallSucceeds()
        {
            int calls = 0;
            var error = Assert.Throws<AggregateException>(() => ExceptionChecks.Run(FailingTimes(5, () => new XmlApiClientBase.CancelError("cut", null, "p"), () => calls++), 2));
            Assert.Equal(3, error.InnerExceptions.Count);
            Assert.Equal(3, calls);
        }

        [Fact]
        public void Run_ThrowsAnyOtherErrorAtOnce()
        {
            int calls = 0;
            Assert.Throws<InvalidOperationException>(() => ExceptionChecks.Run(FailingTimes(5, () => new InvalidOperationException(), () => calls++), 2));
            Assert.Equal(1, calls);
        }
    }
}
