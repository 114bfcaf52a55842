/*
 * Adapts the CAD plugins client the same way: a positive timeout replaces the default, three
 * result codes map to typed exceptions, and requests go through ServiceCallWithRetry.Send with an
 * attempt limit of 2.
 */
using System;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Client.Shared;
using Calbedex.Plugins.Core.Client.Shared.Exceptions;

namespace Calbedex.Plugins.Core.Client.Bim.GeneratedClients
{
    internal class ExtendedCadPluginsClient : CadPluginsClient.CadPluginsClient
    {
        public ExtendedCadPluginsClient(string auth, string serviceUrl, TimeSpan? timeout = null)
            : base(auth, serviceUrl)
        {
            // Only a timeout longer than zero is applied; for example, 2 minutes sets it to
            // 120000.
            if (timeout != null)
                if (timeout.Value.TotalMinutes > 0)
                    TimeoutMilliseconds = (int)timeout.Value.TotalMilliseconds;
        }

        /// <summary>
        /// Unlike the CAD client, no known-server-exception check runs first; the three listed
        /// codes throw, and any other code returns false.
        /// </summary>
        public override bool ValidateResponse(string result, string message, XElement command, string url, string correlationID, string errorTrackingID)
        {
            switch (result)
            {
                case "UnknownAuthentication":
                    throw new UnknownAuthenticationException(message, command, url);
                case "InvalidInput":
                    throw new InvalidInputException(message, command, url);
                case "InvalidUserInput":
                    throw new InvalidUserInputException(message, command, url);
                default:
                    return false;
            }
}

        protected override XElement ExecuteRequest(RequestBuilder command)
        {
            const int maxNrOfAttempts = 2;
            return ServiceCallWithRetry.Send(base.ExecuteRequest, command, maxNrOfAttempts);
        }        
        
    }
}
