/*
 * BimApiClient that can take a custom timeout and access token, sends single-line messages whose
 * reply is dropped, and turns three specific response codes into typed exceptions. Every request
 * it executes goes through ExceptionChecks.Run. ValidateResponse returns false for any other code,
 * letting the response through.
 */
using System;
using System.Xml.Linq;

internal sealed class TimedCadProgram : BimApiClient
{
    public TimedCadProgram(string serviceUrl, BimApiClient.CadProgramEnum cadProgram, string sessionId, TimeSpan? timeout = null)
        : base(serviceUrl, cadProgram, sessionId)
    {
        // A null, zero or negative timeout leaves the base client's timeout unchanged; for
        // example, 90 seconds is 1.5 minutes, so TimeoutMilliseconds becomes 90000.
        if (timeout.HasValue && timeout.Value.TotalMinutes > 0d)
        {
            TimeoutMilliseconds = (int)timeout.Value.TotalMilliseconds;
        }
    }

    public void SetAccessToken(string token)
    {
        AccessToken = token;
    }

    /// <summary>
    /// Sends one line to the document service and ignores the reply (the command and key of the
    /// older document client's SendMessage).
    /// </summary>
    public void SendMessage(string message)
    {
        ExecuteRequest(CreateRequest(ash.lkz(1842201858)).AddAttribute(ash.lkz(1842201887), message));
    }

    public override bool ValidateResponse(string code, string message, XElement response, string request, string detail, string source)
    {
        // Each matched code throws at once, so at most one branch runs and false is reached only
        // when none match.
        if (code == StringTable.kjf(1874117730))
        {
            throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownAuthenticationException(message, response, request);
        }
        if (code == StringTable.kjf(1874117638))
        {
            throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.InvalidInputException(message, response, request);
        }
        if (code == StringTable.kjf(1874117683))
        {
            throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.InvalidUserInputException(message, response, request);
        }
        return false;
    }

    protected override XElement ExecuteRequest(XmlApiClientBase.RequestBuilder request)
    {
        // Wraps every request in ExceptionChecks.Run with an argument of 2.
        return ExceptionChecks.Run(() => base.ExecuteRequest(request), 2);
    }
}
