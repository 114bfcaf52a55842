/*
 * Bundles a session, a host target and its command modules into one struct; copies of the struct
 * share the same Modules list.
 */
using HostTarget = WebViewOptions;
using System.Collections.Generic;

public struct CommandBundle
{
    public IClientSession Command;
    public HostTarget Target;
    public List<CommandModule> Modules;
}
