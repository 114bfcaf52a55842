/*
 * Server exception for invalid input, built with the fixed result code "InvalidInput" and no
 * further details.
 */
using ServerException = XmlApiClientBase.ValidationException2;

using System.Xml.Linq;

namespace Calbedex.Plugins.Core.Client.Shared.Exceptions
{
    public class InvalidInputException : ServerException
    {
        public InvalidInputException(string msg, XElement command, string url) : base("InvalidInput", msg, command, url, null, null) { }
    }
}
