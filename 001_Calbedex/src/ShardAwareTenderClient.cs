using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Calbedex.ShardDiscoveryService;

/// <summary>
/// Communicates with the Discovery Service at tender level.
/// </summary>
internal sealed class ShardAwareTenderClient : ObfuscatedTenderClient
{
    private readonly RetryPolicy shardRouter;

    /// <summary>
    /// The base client gets options.GetBaseUrl() and the caller's HttpClient. The retry policy is built
    /// from the same options, so both follow one configuration.
    /// </summary>
    public ShardAwareTenderClient(HttpClient httpClient, ClientOptions options) : base(options.GetBaseUrl(), httpClient)
    {
        // Set once and readonly, so every call on this instance shares one RetryPolicy.
        shardRouter = new RetryPolicy(options);
    }

    /// <summary>
    /// Communicates with the Discovery Service at tender level with an async method
    /// </summary>
    [DebuggerHidden]
    private Task<ICollection<ObfuscatedTenderInfo>> GetObfuscatedTendersAssync(string obfuscatedTenderId, CancellationToken cancellationToken)
    {
        // These wrappers forward their arguments to the base client unchanged. They are private,
        // so only this class and its nested call classes reach them.
        return base.GetObfuscatedTendersAsync(obfuscatedTenderId, cancellationToken);
    }

    /// <summary>
    /// Communicates with the Discovery Service at tender level with an async method
    /// </summary>
    [DebuggerHidden]
    private Task<ShardInfo> GetShardForObfuscatedTenderIdAssync(string obfuscatedTenderId, CancellationToken cancellationToken)
    {
        return base.GetShardForObfuscatedTenderIdAsync(obfuscatedTenderId, cancellationToken);
    }

    /// <summary>
    /// Communicates with the Discovery Service at tender level with an async method
    /// </summary>
    [DebuggerHidden]
    private Task<ICollection<ObfuscatedTenderInfo>> UpdateObfuscatedTendersAssync(string obfuscatedTenderId, IEnumerable<ObfuscatedTenderInfo> tenders, bool? includeUnknown, CancellationToken cancellationToken)
    {
        return base.UpdateObfuscatedTendersAsync(obfuscatedTenderId, tenders, includeUnknown, cancellationToken);
    }

    /// <summary>
    /// Communicates with the Discovery Service at tender level
    /// </summary>
    [DebuggerHidden]
    private ICollection<ObfuscatedTenderInfo> GetObfuscatedTenders(string obfuscatedTenderId)
    {
        return base.GetObfuscatedTenders(obfuscatedTenderId);
    }

    /// <summary>
    /// Communicates with the Discovery Service at tender level
    /// </summary>
    [DebuggerHidden]
    private ShardInfo GetShardForObfuscatedTenderId(string obfuscatedTenderId)
    {
        return base.GetShardForObfuscatedTenderId(obfuscatedTenderId);
    }

    /// <summary>
    /// Communicates with the Discovery Service at tender level
    /// </summary>
    [DebuggerHidden]
    private ICollection<ObfuscatedTenderInfo> UpdateObfuscatedTenders(string obfuscatedTenderId, IEnumerable<ObfuscatedTenderInfo> tenders, bool? includeUnknown)
    {
        return base.UpdateObfuscatedTenders(obfuscatedTenderId, tenders, includeUnknown);
    }

    /// <summary>
    /// Each nested call class holds a client and its arguments as fields, so the call can later run
    /// as a parameterless method. Set client before running, or the call throws a
    /// NullReferenceException.
    /// </summary>
    private sealed class ShardLookupCall
    {
        public ShardAwareTenderClient client;
        public string tenderId;

        internal ShardInfo GetShard()
        {
            return client.GetShardForObfuscatedTenderId(tenderId);
        }
    }

    private sealed class UpdateTendersCall
    {
        public ShardAwareTenderClient client;
        public string tenderId;
        public IEnumerable<ObfuscatedTenderInfo> tenders;
        /// <summary>
        /// This value goes to the base as includeUnknown. A null is passed on as null, not read as
        /// false.
        /// </summary>
        public bool? isPublished;

        internal ICollection<ObfuscatedTenderInfo> Execute()
        {
            return client.UpdateObfuscatedTenders(tenderId, tenders, isPublished);
        }
    }

    private sealed class GetTendersAsyncCall
    {
        public ShardAwareTenderClient client;
        public string tenderId;

        internal Task<ICollection<ObfuscatedTenderInfo>> ExecuteAsync()
        {
            // default(CancellationToken) can never be cancelled, so nothing reaches this request
            // to stop it once it starts. The same holds for the other async call classes.
            return client.GetObfuscatedTendersAssync(tenderId, default(CancellationToken));
        }
    }

    private sealed class GetShardAsyncCall
    {
        public ShardAwareTenderClient client;
        public string tenderId;

        internal Task<ShardInfo> ExecuteShardAsync()
        {
            // As above, this shard lookup runs without cancellation.
            return client.GetShardForObfuscatedTenderIdAssync(tenderId, default(CancellationToken));
        }
    }

    private sealed class UpdateTendersAsyncCall
    {
        public ShardAwareTenderClient client;
        public string tenderId;
        public IEnumerable<ObfuscatedTenderInfo> tenders;
        public bool? isPublished;

        internal Task<ICollection<ObfuscatedTenderInfo>> ExecuteUpdateAsync()
        {
            // The tenders sequence is passed on as given, so a lazy enumerable is enumerated
            // inside the base call, not here.
            return client.UpdateObfuscatedTendersAssync(tenderId, tenders, isPublished, default(CancellationToken));
        }
    }

    private sealed class GetTendersCall
    {
        public ShardAwareTenderClient client;
        public string tenderId;

        internal ICollection<ObfuscatedTenderInfo> ExecuteGet()
        {
            return client.GetObfuscatedTenders(tenderId);
        }
    }
}
