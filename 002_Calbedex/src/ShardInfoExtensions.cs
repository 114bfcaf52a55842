/*
 * Builds a CAD program connection for a discovered shard. The node URL is the shard's service base
 * URL joined with a resolved path segment. The CAD type comes from the export config.
 */
using Calbedex.Plugins.Core.RPC;
using Calbedex.ShardDiscoveryService;

internal static class ShardInfoExtensions
{
    public static CadProgramConnectionBase ToShardRequest(this ShardInfo shardInfo, string sessionId, EntityId entityId)
    {
        CADProgramEnum cadType = CadProgramMapping.ToCadProgramEnum(ExportConfig2.GetCadProgram());
        string nodeUrl = GetShardBaseUrl(shardInfo);
        return new CadProgramConnectionBase(sessionId, entityId, nodeUrl, cadType);
    }

    public static string GetShardBaseUrl(this ShardInfo shardInfo)
    {
        return PathHelper.Combine(shardInfo.ServiceBaseUrl, StringResolver.ResolveString(-1736867734));
    }
}
