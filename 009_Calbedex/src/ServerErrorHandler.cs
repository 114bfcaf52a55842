using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

public sealed partial class ServerErrorHandler : FmRpcClient
{
    public EventHandler ErrorOccurred;

    [Obsolete ("Use HandleServerError(result, msg, command, commandUrl, correlationID, errorTrackingID) instead")]
    public override bool ValidateResponse(string result, string errorMessage, XElement fields, string detaileddescription)
    {
        // Only these three result codes throw. Every other result returns false.
        if (result == StringTable.Get(1874117730))
        {
            throw new ServerException(errorMessage, fields, detaileddescription);
        }
        else if (result == StringTable.Get(1874117638))
        {
            throw new UnauthorizedException(errorMessage, fields, detaileddescription);
        }
        else if (result == StringTable.Get(1874117683))
        {
            throw new ForbiddenException(errorMessage, fields, detaileddescription);
        }

        return false;
    }

    public static RequestInfo CreateRequestInfo(string auth, string customerId)
    {
        RequestInfo requestInfo = new RequestInfo
        {
            Authentication = auth,
            ClientSoftwareName = StringTable.Get(1874107989),
            CustomerId = customerId
        };

        return requestInfo;
    }

    protected override XElement ExecuteRequest(XmlApiClientBase.RequestBuilder request)
    {
        // The base request runs through ExceptionChecks.Run with the argument 2.
        return ExceptionChecks.Run(() =>
        {
            return base.ExecuteRequest(request);
        }, 2);
    }
}
