using System;
using System.Xml.Linq;
using Calbedex.Plugins.Core.RPC;

public sealed partial class ServerErrorHandler
{
    /// <summary>The form AccAuth.Policy builds the handler with: the request info and the endpoint.</summary>
    public ServerErrorHandler(RequestInfo info, string endPoint) : base(info, endPoint)
    {
    }

    /// <summary>
    /// An error result that the platform's server sent back (ServerErrorHandler.ValidateResponse), with
    /// the response fields and the server's detailed description.
    /// </summary>
    public class ServerException : Exception
    {
        public ServerException(string message, XElement fields, string detailedDescription) : base(message)
        {
            Fields = fields;
            DetailedDescription = detailedDescription;
        }

        public XElement Fields { get; }

        public string DetailedDescription { get; }
    }

    /// <summary>The server refused the request's credentials.</summary>
    public sealed class UnauthorizedException : ServerException
    {
        public UnauthorizedException(string message, XElement fields, string detailedDescription) : base(message, fields, detailedDescription)
        {
        }
    }

    /// <summary>The server refused the request for the signed-in user.</summary>
    public sealed class ForbiddenException : ServerException
    {
        public ForbiddenException(string message, XElement fields, string detailedDescription) : base(message, fields, detailedDescription)
        {
        }
    }
}
