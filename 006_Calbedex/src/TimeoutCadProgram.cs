/*
 * Adds an optional millisecond limit to a CAD program entry, turns three response error codes into
 * thrown exceptions, and runs the inherited XML builder through awi.Run.
 */
using System;
using System.Xml.Linq;

internal sealed class TimeoutCadProgram : uo
{
    public TimeoutCadProgram(string name, CadProgramEnum program, string path, TimeSpan? timeout = null)
        : base(name, program, path)
    {
        // Only a positive duration is stored: 30 seconds gives 0.5 minutes, so fue becomes 30000;
        // null, zero or negative leave fue unchanged.
        if (timeout.HasValue && timeout.Value.TotalMinutes > 0)
        {
            this.fue = (int)timeout.Value.TotalMilliseconds;
        }
    }
    public override bool ValidateResponse(string errorCode, string message, XElement element, string details, string source, string target)
    {
        if (errorCode == ResourceStrings.lvj(-1597454801)) throw new cr(message, element, details);
        if (errorCode == ResourceStrings.lvj(-1597454773)) throw new cdj(message, element, details);
        if (errorCode == ResourceStrings.lvj(-1597454722)) throw new bsa(message, element, details);
        // Any other code returns false without throwing.
        return false;
    }
    protected override XElement CreateXml(pa.pf e)
    {
        // The delegate calls the base builder through CreateBaseXml, so it does not re-enter this
        // override.
        return awi.Run(() => this.CreateBaseXml(e), 2);
    }
    private XElement CreateBaseXml(pa.pf e)
    {
        return base.CreateXml(e);
    }
}
