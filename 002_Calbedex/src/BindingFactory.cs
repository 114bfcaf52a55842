/*
 * Builds preconfigured WCF bindings and a fixed endpoint address. The two text HTTP factories
 * share GetSecurityMode, so the address string passed in decides whether Transport security is
 * used. The TCP binding sets no security explicitly, and the MTOM binding is left at the
 * BasicHttpBinding default of none. The buffered bindings cap messages at 20 MiB, the text
 * streamed one at 170 MiB.
 */
using System;
using System.ServiceModel;

public sealed class BindingFactory
{
    public static BasicHttpBinding CreateBufferedHttpBinding(string a)
    {
        // In buffered mode the whole message is held in memory, so MaxBufferSize must equal
        // MaxReceivedMessageSize. 20971520 is 20 × 1048576, which gives 20 MiB for messages,
        // buffers and reader quotas.
        var basicHttpBinding = new BasicHttpBinding(GetSecurityMode(a))
        {
            TextEncoding = System.Text.Encoding.UTF8,

            MaxBufferSize = 20971520, 
            MaxBufferPoolSize = 20971520,
            MessageEncoding = WSMessageEncoding.Text,
            TransferMode = TransferMode.Buffered,
            MaxReceivedMessageSize = 20971520,
            ReaderQuotas =
            {
                MaxArrayLength = 20971520,
                MaxStringContentLength = 20971520
            }
        };
        return basicHttpBinding;
    }

    private static BasicHttpSecurityMode GetSecurityMode(string a)
    {
        return a.Contains("https")
            ? BasicHttpSecurityMode.Transport
            : BasicHttpSecurityMode.None;
    }

    /// <summary>
    /// Received messages, the buffer and reader quotas are unbounded (int.MaxValue), while the buffer
    /// pool is 1 MiB (1048576 bytes). Every timeout is one minute.
    /// </summary>
    public static NetTcpBinding CreateNetTcpBinding()
    {
        var netTcpBinding = new NetTcpBinding
        {
            Security = {Mode = SecurityMode.None},
            TransferMode = TransferMode.Buffered,
            MaxBufferSize = int.MaxValue,
            MaxBufferPoolSize = 1048576,
            MaxReceivedMessageSize = int.MaxValue,
            ReaderQuotas =
            {
                MaxArrayLength = int.MaxValue,
                MaxStringContentLength = int.MaxValue
            },
            TransactionProtocol = TransactionProtocol.OleTransactions,
            TransactionFlow = false,
            ReceiveTimeout = TimeSpan.FromMinutes(1),
            SendTimeout = TimeSpan.FromMinutes(1),
            OpenTimeout = TimeSpan.FromMinutes(1),
            CloseTimeout = TimeSpan.FromMinutes(1),
        };
        return netTcpBinding;
    }

    public static BasicHttpBinding CreateStreamedHttpBinding(string a)
    {
        // In streamed mode only headers are buffered, so MaxBufferSize keeps its default while
        // bodies up to 178257920 bytes (170 MiB) are read from the stream. The 25-minute send and
        // 22-minute receive timeouts bound each transfer.
        var basicHttpBinding = new BasicHttpBinding(GetSecurityMode(a))
        {
            TextEncoding = System.Text.Encoding.UTF8,
            MessageEncoding = WSMessageEncoding.Text,
            TransferMode = TransferMode.Streamed,
            MaxReceivedMessageSize = 178257920L,
            ReaderQuotas =
            {
                MaxArrayLength = 178257920,
                MaxStringContentLength = 178257920
            },
            Name = "basicHttpEndpointStreaming",
            ReceiveTimeout = TimeSpan.FromMinutes(22),
            SendTimeout = TimeSpan.FromMinutes(25)
        };
        return basicHttpBinding;
    }

    public static BasicHttpBinding CreateMtomStreamingBinding()
    {
        // StreamedRequest streams incoming requests while responses stay buffered. The size limit
        // is a long above int.MaxValue, and omitting the security mode argument leaves it at None.
        var basicHttpBinding = new BasicHttpBinding
        {
            Name = "JobEndpointStreaming",
            MessageEncoding = WSMessageEncoding.Mtom,
            TransferMode = TransferMode.StreamedRequest,
            MaxReceivedMessageSize = 10067108864
        };
        return basicHttpBinding;
    }

    public static EndpointAddress CreateEndpoint()
    {
        // Each call returns a new instance pointing at the same hard-coded local service path.
        var endpointAddress = new EndpointAddress("http://localhost:7022/ScheduleServiceHost/Endpoint1");
        return endpointAddress;
    }
}
