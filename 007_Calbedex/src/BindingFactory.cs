using System;
using System.ServiceModel;
using System.Text;

/// <summary>
/// Container for having easy access to building basic WCF-related objects
/// </summary>
public sealed class BindingFactory {
  /// <summary>
  /// Creates a default BasicHttpBinding
  /// </summary>
  /// <param name="uri">
  /// the URI to create an endpoint from
  /// </param>
  /// <returns>
  /// a <see cref="BasicHttpBinding"/>-object
  /// </returns>
  public static BasicHttpBinding CreateBufferedHttpBinding(string uri) {
    // The security mode follows the URI, so the same binding serves plain and secured endpoints.
    BasicHttpBinding binding = new BasicHttpBinding(GetSecurityMode(uri)) {
      TextEncoding = Encoding.UTF8,
      MaxBufferSize = 20971520, // 20MB
      MaxBufferPoolSize = 20971520, // 20MB
      MessageEncoding = WSMessageEncoding.Text,
      TransferMode = TransferMode.Buffered,
      MaxReceivedMessageSize = 20971520, // 20MB
    };

    // The reader quotas match the 20 MB buffer; with the smaller default quotas, large arrays or
    // strings would be rejected even though the message fits.
    binding.ReaderQuotas.MaxArrayLength = 20971520; // 20MB
    binding.ReaderQuotas.MaxStringContentLength = 20971520; // 20MB
    return binding;
  }

  private static BasicHttpSecurityMode GetSecurityMode(string uri) {
    // Transport security is chosen only when the URI contains the looked-up marker; any other URI
    // gets no security.
    return uri.Contains(ResourceStringLoader.LookupString(1372484509))
      ? BasicHttpSecurityMode.Transport
      : BasicHttpSecurityMode.None;
  }

  /// <summary>
  /// Builds a NetTCP-binding
  /// </summary>
  /// <returns>
  /// a NetTCP-binding without security
  /// </returns>
  public static NetTcpBinding CreateNetTcpBinding() {
    // Messages of up to int.MaxValue bytes are accepted while only 1 MB is pooled, and every
    // timeout is one minute.
    return new NetTcpBinding {
      Security = {
        Mode = SecurityMode.None
      },
      TransferMode = TransferMode.Buffered,
      MaxBufferSize = int.MaxValue,
      MaxBufferPoolSize = 1048576, // 1MB
      MaxReceivedMessageSize = 2147483647, // 2048MB
      ReaderQuotas = {
        MaxArrayLength = int.MaxValue,
        MaxStringContentLength = int.MaxValue,
      },
      TransactionProtocol = TransactionProtocol.OleTransactions,
      TransactionFlow = false,
      ReceiveTimeout = new TimeSpan(0, 1, 0),
      SendTimeout = new TimeSpan(0, 1, 0),
      OpenTimeout = new TimeSpan(0, 1, 0),
      CloseTimeout = new TimeSpan(0, 1, 0)
    };
  }

  /// <summary>
  /// Builds a basic http-binding
  /// </summary>
  /// <param name="uri">
  /// The URI to create an endpoint from. This is used to determine which protocol
  /// to use (http or https)
  /// </param>
  /// <returns>
  /// A <see cref="BasicHttpBinding"/>-object
  /// </returns>
  public static BasicHttpBinding CreateStreamedHttpBinding(string uri) {
    // In streamed mode the 170 MB limit (170 × 1,048,576 = 178,257,920) caps the incoming message,
    // and the long send and receive timeouts allow slow large transfers.
    return new BasicHttpBinding(GetSecurityMode(uri)) {
      TextEncoding = Encoding.UTF8,
      MessageEncoding = WSMessageEncoding.Text,
      TransferMode = TransferMode.Streamed,
      MaxReceivedMessageSize = 178257920, // 170 MB
      ReaderQuotas = {
        MaxArrayLength = 178257920, // 170 MB
        MaxStringContentLength = 178257920 // 170 MB
      },
      Name = ResourceStringLoader.LookupString(1372484494),
      ReceiveTimeout = new TimeSpan(0, 22, 0),
      SendTimeout = new TimeSpan(0, 25, 0)
    };
  }

  /// <summary>
  /// Builds a basic http-binding for upload with streaming
  /// </summary>
  /// <returns>
  /// A <see cref="BasicHttpBinding"/>-object
  /// </returns>
  public static BasicHttpBinding CreateMtomBinding() {
    // Only the request is streamed; replies still use the MTOM encoding and this size limit.
    return new BasicHttpBinding {
      Name = ResourceStringLoader.LookupString(1372484435),
      MessageEncoding = WSMessageEncoding.Mtom,
      TransferMode = TransferMode.StreamedRequest,
      MaxReceivedMessageSize = 10067108864L
    };
  }

  /// <summary>
  /// build a default <see cref="EndpointAddress"/>
  /// </summary>
  /// <returns>
  /// an endpoint address with the default service url
  /// </returns>
  public static EndpointAddress CreateEndpointAddress() {
    return new EndpointAddress(ResourceStringLoader.LookupString(1372484401));
  }
}
