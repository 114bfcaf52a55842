/*
 * Takes raw request strings from a blocking queue on the calling thread and runs each one on the
 * thread pool. MessageFormat splits each request into an id and a JSON payload. A key field in the
 * payload picks a command module from the shared dictionary. The module's JSON result, or an error
 * payload, is wrapped with the request id and passed to the response callback. ProcessQueue loops
 * until the token is cancelled, and errors go to the error callback instead of ending the loop.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

internal sealed class RequestQueueWorker
{
    private readonly CancellationToken _token;
    private readonly ConcurrentDictionary<string, CommandBinding<CommandModuleBase, object>> _modules;
    private readonly BlockingCollection<string> _requests;
    private readonly Action<string> _onResponse;
    private readonly Action<string, Exception> _onError;

    public RequestQueueWorker(
        CancellationToken token,
        ConcurrentDictionary<string, CommandBinding<CommandModuleBase, object>> modules,
        BlockingCollection<string> requests,
        Action<string> onResponse,
        Action<string, Exception> onError)
    {
        _token = token;
        _modules = modules;
        _requests = requests;
        _onResponse = onResponse;
        _onError = onError;
    }

    /// <summary>
    /// The id comes from the first split part and the module key from a field of the JSON in the
    /// third part; the payload must be a JSON object to cast to a dictionary, and MaxDepth 128
    /// makes deeper nesting throw.
    /// </summary>
    private Tuple<string, string> ParseRequest(string request)
    {
        string[] parts = MessageFormat.Split(request);
        string requestId = parts[0];
        var payload = JsonConvert.DeserializeObject<object>(parts[2], new JsonSerializerSettings { MaxDepth = 128 }) as IDictionary<string, JToken>;
        string cacheKey = payload[StringTable.Get(-1170454496)].ToObject<string>();
        return new Tuple<string, string>(requestId, cacheKey);
    }

    public void ProcessQueue()
    {
        while (true)
        {
            try
            {
                // Declared inside the loop so each dispatched task writes its own variable.
                string responseJson = null;
                string rawRequest = _requests.Take(_token);
                // Take can still return an item after cancellation was requested; this check drops
                // that item and stops.
                if (_token.IsCancellationRequested)
                {
                    break;
                }

                Tuple<string, string> parsed = ParseRequest(rawRequest);
                string requestId = parsed.Item1;
                string cacheKey = parsed.Item2;

                // The task is not awaited, so requests run at the same time and responses can come
                // back out of order; the request id lets receivers match them.
                Task.Run(() =>
                {
                    try
                    {
                        if (_modules.TryGetValue(cacheKey, out var module))
                        {
                            Tuple<string, string> result = module.Execute(rawRequest, true);
                            if (result != null)
                            {
                                responseJson = result.Item2;
                            }
                        }
                        else
                        {
                            // An unknown module key gets an error payload with code 1 instead of
                            // being dropped silently.
                            var error = new ErrorPayload<string, int>(StringTable.Get(-1170454182) + cacheKey + StringTable.Get(-1170367559), 1);
                            responseJson = JsonConvert.SerializeObject(error);
                        }
                    }
                    catch (Exception exception)
                    {
                        var error = new ErrorPayload<string, int>(StringTable.Get(-1170454114) + cacheKey + StringTable.Get(-1170367559), 1);
                        responseJson = JsonConvert.SerializeObject(error);
                        _onError(error.value, exception);
                    }

                    // A module that returns null produces no response at all.
                    if (responseJson == null)
                    {
                        return;
                    }

                    string response = StringTable.Get(-1170454031) + requestId + StringTable.Get(-1170454078) + responseJson + StringTable.Get(-1170454487);
                    _onResponse(response);
                });
            }
            catch (OperationCanceledException)
            {
                break;
            }
            catch (Exception exception)
            {
                _onError(StringTable.Get(-1170454480), exception);
            }
        }
    }
}
