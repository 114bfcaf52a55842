/*
 * Hands out shard-discovery service clients, each chosen by token type. AuthTokenType has no zero
 * member, so default(AuthTokenType) matches neither named value.
 */
using Calbedex.ShardDiscoveryService;

internal enum AuthTokenType : int
{
    NordeBexAuth = 1,
    ServiceToken = 2,
}

internal interface IShardClientFactory
{
    IPaymentAgreementClient GetPaymentAgreementClient(AuthTokenType tokenType);
    IObfuscatedTenderClient GetTenderClient(AuthTokenType tokenType);
    IProjectClient GetProjectClient(AuthTokenType tokenType);
    IShardClient GetShardClient(AuthTokenType tokenType);
    ISiteRightClient GetSiteRightClient(AuthTokenType tokenType);
}
