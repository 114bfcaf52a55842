/*
 * Pairs a name with a Version in two public, writable fields.
 */
using System;

internal sealed class PluginInfo2 {
    public string Name;
    public Version Version;

    public PluginInfo2(string name, Version version) {
        Name = name;
        Version = version;
    }
}
