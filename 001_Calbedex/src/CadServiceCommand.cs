/*
 * Wraps a CAD service request for a given host, program and command, with an optional timeout, and
 * maps error result codes in a response to typed exceptions.
 */
using System;
using System.Xml.Linq;
using App.Assets.Columns;
using Calbedex.Plugins.Core.Client.Shared.Exceptions;

/// <summary>
/// Command sent to the CAD service
/// </summary>
internal sealed class CadServiceCommand : CadModelClient
{
    internal CadServiceCommand(string host, CadModelClient.CADServiceCommandsCADProgramEnum program, string command, TimeSpan? timeout = default)
        : base(host, program, command, null)
    {
        if (timeout.HasValue)
        {
            TimeSpan value = timeout.Value;
            // Only a positive timeout overrides the inherited Timeout, which is stored in
            // milliseconds; zero, negative or absent values leave the base default in place.
            if (value.TotalMinutes > 0d)
            {
                Timeout = (int)value.TotalMilliseconds;
            }
        }
    }

    [Obsolete("Use HandleServerError(result, msg, command, commandUrl, correlationID, errorTrackingID) instead")]
    public override bool ValidateResponse(string result, string message, XElement response, string command)
    {
        // Known server errors are checked first, so they take precedence over the result-code
        // checks below; if no code matches, the method returns false without throwing.
        KnownServerException.CheckKnownServerException(message, response, command);
        if (result == StringResolver.Resolve(539591865))
        {
            throw new MissingAttributeException(message, response, command);
        }

        if (result == StringResolver.Resolve(539592012))
        {
            throw new AuthException(message, response, command);
        }

        if (result == StringResolver.Resolve(539591837))
        {
            throw new ApiFailure(message, response, command);
        }

        return false;
    }
}
