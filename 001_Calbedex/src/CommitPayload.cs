/*
 * Bundles a server session, view settings and a list of commands into one struct.
 */
using System.Collections.Generic;

internal struct CommitPayload
{
    public IServerSession Project;
    public ViewSettings ModelFile;
    public List<PluginCommands> Rooms;
}
