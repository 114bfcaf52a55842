using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Client.Shared;
using Calbedex.Plugins.Core.Client.Shared.Exceptions;
using Xunit;

namespace Calbedex.Tests.ClientLibraries
{
    public class ServiceCallWithRetryTests
    {
        // Plays back one outcome per call: an exception to throw, or null for a reply.
        private static Func<string, XElement> Calls(List<string> log, params Exception[] outcomes)
        {
            return command =>
            {
                Exception outcome = outcomes[log.Count];
                log.Add(command);
                if (outcome != null)
                {
                    throw outcome;
                }

                return new XElement("reply");
            };
        }

        private static Exception Network(string m) => new XmlApiClientBase.NetworkFault(m, null, null);
        private static Exception Protocol(string m) => new XmlApiClientBase.CancelError(m, null, null);
        private static Exception Server() => new XmlApiClientBase.ValidationException2("Failed", "no", null, null);

        [Fact]
        public void RetriesAfterAFaultAndReturnsTheReply()
        {
            var log = new List<string>();
            XElement reply = ServiceCallWithRetry.Send(Calls(log, Network("a"), null), "cmd");
            Assert.Equal("reply", reply.Name.LocalName);
            Assert.Equal(new[] { "cmd", "cmd" }, log);
        }

        [Theory]
        [InlineData(2, 3)]
        [InlineData(1, 2)]
        public void GathersEveryFailureInOrderOnceTheRetriesRunOut(int retries, int calls)
        {
            var log = new List<string>();
            var faults = new[] { Network("n0"), Protocol("p1"), Network("n2") };
            var ex = Assert.Throws<AggregatedConnectionErrorsException>(() => ServiceCallWithRetry.Send(Calls(log, faults), "cmd", retries));
            Assert.Equal(calls, log.Count);
            Assert.Equal(faults.Take(calls), ex.Exceptions);
            Assert.Equal(string.Join(Environment.NewLine, new[] { "n0", "p1", "n2" }.Take(calls)), ex.Message);
        }

        [Fact]
        public void AServerErrorIsNeverRetried()
        {
            var log = new List<string>();
            Exception server = Server();
            Assert.Same(server, Assert.Throws<XmlApiClientBase.ValidationException2>(() => ServiceCallWithRetry.Send(Calls(log, server, null), "cmd")));
            Assert.Single(log);

            log.Clear();
            Exception late = Server();
            Assert.Same(late, Assert.Throws<XmlApiClientBase.ValidationException2>(() => ServiceCallWithRetry.Send(Calls(log, Network("a"), late, null), "cmd")));
            Assert.Equal(2, log.Count);
        }

        [Fact]
        public void ZeroRetriesRethrowsTheFirstFaultUnwrapped()
        {
            var log = new List<string>();
            Exception fault = Protocol("p");
            Assert.Same(fault, Assert.Throws<XmlApiClientBase.CancelError>(() => ServiceCallWithRetry.Send(Calls(log, fault, null), "cmd", 0)));
            Assert.Single(log);
        }
    }
}
