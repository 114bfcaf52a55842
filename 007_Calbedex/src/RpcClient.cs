/*
 * Turns server fault codes into typed exceptions and builds the request metadata for RPC calls,
 * routing each request through ExceptionClassifier.BubbleUp.
 */
using Calbedex.Plugins.Core.RPC;
using System;
using System.Xml.Linq;

public sealed partial class RpcClient : RpcClientBase
{
    public EventHandler ErrorRaised;

    [Obsolete("Use HandleServerError(result, msg, command, commandUrl, correlationID, errorTrackingID) instead")]
    public override bool HandleServerError(string fault, string message, XElement root, string correaltionId)
    {
        if (fault == ResourceStringLoader.LookupString(1372533326))
        {
            throw new AccessTokenExpiredException(message, root, correaltionId);
        }

        if (fault == ResourceStringLoader.LookupString(1372533290))
        {
            throw new InvalidRequestException(message, root, correaltionId);
        }

        if (fault == ResourceStringLoader.LookupString(1372533279))
        {
            throw new UploadRejectedException(message, root, correaltionId);
        }

        return false;
    }

    /// <summary>
    /// Helper method to build the request info object for an RPC.
    /// </summary>
    public static RequestInfo BuildRequestInfo(string pluginName, string cloudName)
    {
        var request = new RequestInfo();
        request.Authentication = pluginName;
        // Authentication receives the plugin name and CustomerId the cloud name, while the client
        // software name is a fixed looked-up string.
        request.ClientSoftwareName = ResourceStringLoader.LookupString(1372547169);
        request.CustomerId = cloudName;
        return request;
    }

    protected override XElement DoRequest(Errors.HttpRequest builder)
    {
        // The base request runs inside ExceptionClassifier.BubbleUp with the argument 2, and its
        // result is returned.
        return ExceptionClassifier.BubbleUp(() => base.DoRequest(builder), 2);
    }
}
