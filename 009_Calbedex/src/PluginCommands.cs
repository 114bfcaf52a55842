using System;
using System.Collections.Generic;

/// <summary>
/// Base for a set of plugin commands; each subclass supplies the namespace its commands are
/// registered under.
/// </summary>
public abstract class PluginCommands
{
    public abstract string CommandsNamespace { get; }
}
