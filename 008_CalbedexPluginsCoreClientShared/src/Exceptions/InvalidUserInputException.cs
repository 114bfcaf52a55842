/*
 * Server exception for invalid user input, built with the result code "InvalidUserInput" and no
 * further details.
 */
using ServerException = XmlApiClientBase.ValidationException2;

using System.Xml.Linq;

namespace Calbedex.Plugins.Core.Client.Shared.Exceptions
{
    public class InvalidUserInputException : ServerException
    {
        public InvalidUserInputException(string msg, XElement command, string url)
            : base("InvalidUserInput", msg, command, url, null, null) { }
    }
}
