using System;
using System.ServiceModel;
using Xunit;

namespace Calbedex.Tests.Folder007
{
    // 007's WCF endpoint: the bindings that the service clients open their channels with.
    public class WcfBindingTests
    {
        [Fact]
        public void TcpBindingIsUnsecuredBufferedAndTimesOutAfterOneMinute()
        {
            NetTcpBinding binding = BindingFactory.CreateNetTcpBinding();

            Assert.Equal(SecurityMode.None, binding.Security.Mode);
            Assert.Equal(TransferMode.Buffered, binding.TransferMode);
            Assert.Equal(int.MaxValue, binding.MaxReceivedMessageSize);
            Assert.Equal(TimeSpan.FromMinutes(1), binding.SendTimeout);
            Assert.Equal(TimeSpan.FromMinutes(1), binding.ReceiveTimeout);
        }
    }
}
