/*
 * Server exception for an unrecognised authentication failure, built with the result code
 * "UnknownAuthentication" and no further details.
 */
using ServerException = XmlApiClientBase.ValidationException2;

using System.Xml.Linq;

namespace Calbedex.Plugins.Core.Client.Shared.Exceptions
{
    public class UnknownAuthenticationException : ServerException
    {
        public UnknownAuthenticationException(string msg, XElement command, string url) : base("UnknownAuthentication", msg, command, url, null, null) { }
    }
}
