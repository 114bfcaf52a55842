/*
 * Wraps the CAD service client so that a positive timeout replaces the default, three server
 * result codes become typed exceptions, and every request is sent through
 * ServiceCallWithRetry.Send. The constructor hands null to the base for the timeout and sets
 * TimeoutMilliseconds itself afterwards.
 */
using System;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Client.Shared;
using Calbedex.Plugins.Core.Client.Shared.Exceptions;

namespace Calbedex.Plugins.Core.Client.Bim.GeneratedClients
{
    internal class ExtendedCadClient : CADClient
    {
        internal ExtendedCadClient(string auth, CADClient.CADServiceCommandsCADProgramEnum cadProgram, string serviceUrl, TimeSpan? timeout = null)
            : base(auth, cadProgram, serviceUrl, null)
        {
            // A null or non-positive timeout keeps the base timeout; for example, 90 seconds gives
            // TotalMinutes 1.5, so the timeout is set to 90000.
            if (timeout != null)
                if (timeout.Value.TotalMinutes > 0)
                    TimeoutMilliseconds = (int)timeout.Value.TotalMilliseconds;
        }

        [Obsolete("Use HandleServerError(result, msg, command, commandUrl, correlationID, errorTrackingID) instead")]
        public override bool ValidateResponse(string result, string message, XElement command, string commandUrl)
        {
            // This check runs before the switch, so any exception it raises takes precedence over
            // the result-code mapping.
            KnownServerException.CheckKnownServerException(message, command, commandUrl);
            switch(result)
            {
                case "UnknownAuthentication":
                throw new UnknownAuthenticationException(message, command, commandUrl);
            case "InvalidInput":
                throw new InvalidInputException(message, command, commandUrl);
            case "InvalidUserInput":
                throw new InvalidUserInputException(message, command, commandUrl);
            // Unrecognised result codes return false instead of throwing.
            default:
                return false;
            }
        }

        protected override XElement ExecuteRequest(RequestBuilder command)
        {
            const int maxNrOfAttempts = 2;
            // The base ExecuteRequest is passed in as the call to send, with an attempt limit of
            // 2.
            return ServiceCallWithRetry.Send(base.ExecuteRequest, command, maxNrOfAttempts);
        }
    }
}
