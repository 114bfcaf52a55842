/// <summary>
/// Runs a consumer loop that takes raw messages from a shared blocking queue, reads a name and a
/// routing key from each, and starts a thread-pool task that routes the message to the dispatcher
/// registered under that key and sends back a wrapped reply. Run blocks its caller until the token
/// is cancelled. Because each message is handled concurrently, replies can leave in a different
/// order than requests arrived, and send and reportError may be called from several threads at
/// once. A failure on one message is reported and does not stop the loop.
/// </summary>
internal sealed class RequestProcessor
{
    private System.Threading.CancellationToken cancellationToken;
    private System.Collections.Concurrent.ConcurrentDictionary<string, JsonRpcDispatcher<CommandModule, object>> dispatchers;
    private System.Collections.Concurrent.BlockingCollection<string> incoming;
    private System.Action<string> send;
    private System.Action<string, System.Exception> reportError;

    public RequestProcessor(System.Threading.CancellationToken cancellationToken, System.Collections.Concurrent.ConcurrentDictionary<string, JsonRpcDispatcher<CommandModule, object>> dispatchers, System.Collections.Concurrent.BlockingCollection<string> incoming, System.Action<string> send, System.Action<string, System.Exception> reportError)
    {
        this.cancellationToken = cancellationToken;
        this.dispatchers = dispatchers;
        this.incoming = incoming;
        this.send = send;
        this.reportError = reportError;
    }

    private System.Tuple<string, string> ParseHeader(string message)
    {
        // Parses the third part as JSON with nesting capped at 128 levels and reads one property
        // from it as the key; the first part becomes the name. A missing part, JSON that is not an
        // object, or an absent property makes this throw.
        string[] parts = MessageCodec.Split(message);

        string key =
            ((Newtonsoft.Json.JsonConvert.DeserializeObject<object>(parts[2], new Newtonsoft.Json.JsonSerializerSettings { MaxDepth = 128 })) as System.Collections.Generic.IDictionary<string, Newtonsoft.Json.Linq.JToken>)
            [StringResolver.ResolveString(-1736962945)].ToObject<string>();

        return new System.Tuple<string, string>(parts[0], key);
    }

    public void Run()
    {
        while (true)
        {
            try
            {
                // Each message gets a fresh PendingRequest, so concurrent tasks do not share
                // request state.
                var request = new RequestProcessor.PendingRequest();
                request.owner = this;

                // Take blocks until a message arrives and throws OperationCanceledException once
                // the token is cancelled, which ends the loop. The following check also catches a
                // cancellation that lands just after Take returns.
                request.payload = incoming.Take(cancellationToken);
                if (cancellationToken.IsCancellationRequested) break;

                var header = ParseHeader(request.payload);
                request.name = header.Item1;
                request.key = header.Item2;

                // The task is not awaited; Execute catches and reports its own failures.
                System.Threading.Tasks.Task.Run(new System.Action(request.Execute));
            }
            catch (System.OperationCanceledException)
            {
                break;
            }
            catch (System.Exception ex)
            {
                // Any other failure, such as a malformed header, is reported, and the loop moves
                // on to the next message.
                reportError(StringResolver.ResolveString(-1736963072), ex);
            }
        }
    }

    private sealed class PendingRequest
    {
        public string key;
        public string payload;
        public string name;
        public RequestProcessor owner;

        internal void Execute()
        {
            string result = null;
            try
            {
                // An unknown key yields a JSON error object with Status 1. A dispatcher that
                // returns null, or a null second item, produces no reply at all.
                if (owner.dispatchers.TryGetValue(key, out var dispatcher))
                {
                    System.Tuple<string, string> response = dispatcher.Dispatch(payload, true);
                    if (response != null)
                    {
                        string value = response.Item2;
                        if (value != null) result = value;
                    }
                }
                else
                {
                    result = Newtonsoft.Json.JsonConvert.SerializeObject(new 
                    { 
                        Result = StringResolver.ResolveString(-1736962925) + 
                        key +
                        StringResolver.ResolveString(-1736861782),
                        Status = 1 
                    });
                }

                if (result != null)
                {
                    // The reply wraps the request name and the result between fixed text pieces.
                    string message = StringResolver.ResolveString(-1736962857) + name + StringResolver.ResolveString(-1736963034) + result + StringResolver.ResolveString(-1736963057);
                    owner.send(message);
                }
            }
            catch (System.Exception ex)
            {
                owner.reportError(StringResolver.ResolveString(-1736963072), ex);
            }
        }
    }
}
