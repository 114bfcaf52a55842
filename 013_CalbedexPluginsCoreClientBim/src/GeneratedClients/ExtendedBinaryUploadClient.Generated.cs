/*
 * Adds to the upload client an optional request timeout and a response check that turns an
 * InvalidInput result into an InvalidInputException.
 */
namespace Calbedex.Plugins.Core.Client.Bim.GeneratedClients
{
	#region using

	using System;
	using System.Xml.Linq;

	using Shared.Exceptions;

	#endregion

	internal class ExtendedBinaryUploadClient : BinaryUploadClient
	{
        public ExtendedBinaryUploadClient(string serviceUrl, TimeSpan? timeout)
            : base(serviceUrl)
        {
            // The timeout is set only when a value is given and it is positive; null or zero keeps
            // the inherited TimeoutMilliseconds. For example, 30 seconds becomes 30000.
            if(timeout.HasValue)
            { 
                if (timeout.Value.TotalMinutes > 0)
                {
                    TimeoutMilliseconds = (int)timeout.Value.TotalMilliseconds;
                }
            }
        }

        public override bool ValidateResponse(string result, string message, XElement command, string url)
        {
            if (result == "InvalidInput")
            {
                throw new InvalidInputException(message, command, url);
            }

            // Every other result, null included, returns false without throwing.
            return false;
        }
    }
}
