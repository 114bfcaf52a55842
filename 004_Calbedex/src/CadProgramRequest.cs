/*
 * Specializes a CAD program connection in three ways: an optional wait-time override, three server
 * error names mapped to thrown exceptions, and request-to-XML conversion routed through a retry
 * policy.
 */
using System;
using System.Xml.Linq;

internal sealed class CadProgramRequest : CadProgramConnection
{
    public CadProgramRequest(string uri, CadProgramConnection.CadProgramEnum programEnum,
        string seoName, TimeSpan? overrideWaitTime = null) : base(uri, programEnum, seoName)
    {
        // Only a positive override replaces the inherited wait time; null, zero or negative keeps
        // the base value. For example, an override of 2 minutes stores 120000 milliseconds.
        if (overrideWaitTime.HasValue && overrideWaitTime.Value.TotalMinutes > 0d)
        {
            waitTimeInMilliseconds = (int)overrideWaitTime.Value.TotalMilliseconds;
        }
    }

    public override bool HandleErrorCode(string name, string expOriginalMessage,
        XElement xTransform, string overrideShowToUser, string overrideLogToConsole, string overrideLogToFile)
    {
        switch (name)
        {
            case "BadQueryException":
                throw new BadQueryException(expOriginalMessage, xTransform, overrideShowToUser);
            case "SystemRequirementsException":
                throw new SystemRequirementsException(expOriginalMessage, xTransform, overrideShowToUser);
            case "VersionMismatchException":
                throw new VersionMismatchException(expOriginalMessage, xTransform, overrideShowToUser);
        }
        // Unrecognised names return false and leave handling to the caller; the three known names
        // never return because they throw.
        return false;
    }

    protected override XElement ToXElement(StorageErrors.ServerRequest request)
    {
        // The base conversion runs through RetryPolicy.Execute, so that policy decides how a
        // failing conversion is handled.
        return RetryPolicy.Execute(() => base.ToXElement(request), 2);
    }
}
