/*
 * Builds preset WCF bindings and one endpoint address for calling a web service. The two basic
 * HTTP factories take a URL and choose their security mode through CreateSecurityModeFrom, while
 * the TCP and streaming factories take no input. Each call returns a new binding that the caller
 * owns and may adjust further before use.
 */
using ServiceModel = System.ServiceModel;
using System;

/// <summary>
/// Defines convenience members for creating preset types of <see cref="ServiceModel.Channels.Binding"/> types
/// for WCF service.
/// </summary>
public sealed class ServiceBindings
{
    /// <summary>
    /// Creates a buffered basic HTTP binding
    /// </summary>
    /// <returns>A WCF binding</returns>
    public static ServiceModel.BasicHttpBinding CreateBasicBinding(string url)
    {
        ServiceModel.BasicHttpBinding binding =
          new ServiceModel.BasicHttpBinding(
              ServiceBindings.CreateSecurityModeFrom(url));

        binding.TextEncoding = System.Text.Encoding.UTF8;
        // 20971520 bytes is 20 × 1024 × 1024 (20 MB); in buffered mode MaxBufferSize must equal
        // MaxReceivedMessageSize, which is set to the same value below.
        binding.MaxBufferSize = 20971520;
        binding.MaxBufferPoolSize = 20971520;
        binding.MessageEncoding = ServiceModel.WSMessageEncoding.Text;
        binding.TransferMode = ServiceModel.TransferMode.Buffered;
        binding.MaxReceivedMessageSize = 20971520;
        // Reader quotas limit single arrays and strings inside a message; at their defaults they
        // would reject large payloads that still fit the 20 MB message limit.
        binding.ReaderQuotas.MaxArrayLength = 20971520;
        binding.ReaderQuotas.MaxStringContentLength = 20971520;

        return binding;
    }

    private static ServiceModel.BasicHttpSecurityMode CreateSecurityModeFrom(string url)
    {
        // Matches "https" anywhere in the URL with a case-sensitive comparison; a match selects
        // transport (SSL) security, anything else sends unsecured, and a null URL throws.
        if (url.Contains("https"))
        {
            return ServiceModel.BasicHttpSecurityMode.Transport;
        }
        return ServiceModel.BasicHttpSecurityMode.None;
    }

    public static ServiceModel.NetTcpBinding CreateNetTcpBinding()
    {
       // Buffered mode needs MaxBufferSize equal to MaxReceivedMessageSize, so both are int.MaxValue.
       ServiceModel.NetTcpBinding binding = new ServiceModel.NetTcpBinding
        {
            Security =
            {
                Mode = ServiceModel.SecurityMode.None
            },
            TransferMode = ServiceModel.TransferMode.Buffered,
            MaxBufferSize = int.MaxValue,
            MaxBufferPoolSize = 1024 * 1024,
            MaxReceivedMessageSize = int.MaxValue,
            ReaderQuotas =
            {
                MaxArrayLength = int.MaxValue,
                MaxStringContentLength = int.MaxValue
            }
        };
        // TimeSpan(hours, minutes, seconds), so all four timeouts are one minute.
        binding.ReceiveTimeout = new TimeSpan(0, 1, 0);
        binding.SendTimeout = new TimeSpan(0, 1, 0);
        binding.OpenTimeout = new TimeSpan(0, 1, 0);
        binding.CloseTimeout = new TimeSpan(0, 1, 0);

        return binding;
    }

    /// <summary>
    /// Used to create the <see cref="ServiceModel.Channels.Binding"/>
    /// for <see cref="ServiceModel.Description.ServiceEndpoint"/>
    /// </summary>
    /// <returns>A WCF binding</returns>
    public static ServiceModel.BasicHttpBinding CreateLargeBasicBinding(string url)
    {
        ServiceModel.BasicHttpBinding binding =
            new ServiceModel.BasicHttpBinding(
                ServiceBindings.CreateSecurityModeFrom(url));
        binding.TextEncoding = System.Text.Encoding.UTF8;
        binding.MessageEncoding = ServiceModel.WSMessageEncoding.Text;
        
        // Streamed transfer does not hold the whole message in memory, so MaxBufferSize stays at
        // its default and MaxReceivedMessageSize alone bounds the size; 178257920 is 170 × 1024 ×
        // 1024 bytes.
        binding.TransferMode = ServiceModel.TransferMode.Streamed;
        binding.MaxReceivedMessageSize = 178257920;
        binding.ReaderQuotas.MaxArrayLength = 178257920;
        binding.ReaderQuotas.MaxStringContentLength = 178257920;
        binding.Name = "Plugin_2013";
        binding.ReceiveTimeout = new TimeSpan(0, 22, 0); //kan ikke være kortere en den længste timeOut
        binding.SendTimeout = new TimeSpan(0, 25, 0); //kan ikke være kortere en den længste timeOut   

        return binding;
    }

    public static ServiceModel.BasicHttpBinding CreateStreamingBinding()
    {
        ServiceModel.BasicHttpBinding binding = new ServiceModel.BasicHttpBinding();
        binding.Name = "Plugin";
        binding.MessageEncoding = ServiceModel.WSMessageEncoding.Mtom;
        binding.TransferMode = ServiceModel.TransferMode.StreamedRequest;
        // StreamedRequest streams incoming requests only, responses stay buffered; the long-typed
        // MaxReceivedMessageSize accepts this value above int.MaxValue.
        binding.MaxReceivedMessageSize = 10067108864;
        return binding;
    }

    /// <summary>
    /// Used to create the <see cref="ServiceModel.EndpointAddress"/>.
    /// </summary>
    /// <returns></returns>
    public static ServiceModel.EndpointAddress CreateEndpointAddress()
    {
        // The address is fixed in code, so it ignores the URLs passed to the binding factories
        // above.
        String connectionString = "http://webservice.vendor.example/api.asmx";
        return new ServiceModel.EndpointAddress(connectionString);
    }
}
