/*
 * Consumes request strings from a shared BlockingCollection and sends back JSON replies through
 * the callbacks it is given. ProcessRequests blocks the calling thread. It takes each request,
 * uses DecodeRequest to read its method and modelSocket, and hands the rest to a thread-pool task.
 * That task looks up the node registered under modelSocket in the shared dictionary, runs it, and
 * passes the wrapped reply to the respond callback. Failures go to the error callback. The loop
 * ends when the token is cancelled.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

internal sealed class RequestProcessor
{
    private readonly CancellationToken _cacheToken;
    private readonly ConcurrentDictionary<string, RemoteCallSerializer<PluginCommands, object>> _nodes;
    private readonly BlockingCollection<string> _reqCache;
    private readonly Action<string> _actionRespond;
    private readonly Action<string, Exception> _actionError;
    public RequestProcessor(
        CancellationToken cacheToken,
        ConcurrentDictionary<string, RemoteCallSerializer<PluginCommands, object>> nodes,
        BlockingCollection<string> reqCache,
        Action<string> actionRespond,
        Action<string, Exception> actionError
        )
    {
        _cacheToken = cacheToken;
        _nodes = nodes;
        _reqCache = reqCache;
        _actionRespond = actionRespond;
        _actionError = actionError;
    }

    /// <summary>
    /// The request is split into parts: part 0 is the method header and part 2 is a JSON object
    /// that must hold a modelSocket key. Too few parts, a non-object payload (the cast gives null),
    /// or a missing key throws to the caller.
    /// </summary>
    private Tuple<string, string> DecodeRequest(string req)
    {
        string method = null; //Request Header
        string modelSocket = null; //Model name

        var reqArray = DelimitedTextSplitter.SplitAtDelimiter(req);
        method = reqArray[0];

        // MaxDepth 128 limits how deeply nested the payload JSON may be before deserializing
        // fails.
        var reqObject = JsonConvert.DeserializeObject<object>(
            reqArray[2],
            new JsonSerializerSettings { MaxDepth = 128 }
        ) as IDictionary<string, JToken>;

        modelSocket = reqObject["modelSocket"].ToObject<string>();

        return new Tuple<string, string>(method, modelSocket);
    }

    public void ProcessRequests()
    {
        while (true)
        {
            try
            {
                string response = null;
                string req = null;
                string model_socket = null;
                string method = null;
                // Take blocks until an item arrives. It throws OperationCanceledException when the
                // token is cancelled, and that exception ends the loop.
                req = _reqCache.Take(_cacheToken);

                // This covers a token that is cancelled just after Take returns an item, so that
                // item is dropped.
                if (_cacheToken.IsCancellationRequested)
                {
                    break;
                }

                // A decode failure is caught by the outer handler below, which reports it and
                // moves on to the next request.
                var requestData = DecodeRequest(req);
                method = requestData.Item1;
                model_socket = requestData.Item2;

                // The task is not awaited, so requests run at the same time and replies may go out
                // in a different order than requests came in. Each task captures this iteration's
                // own locals.
                Task.Run(() =>
                {
                    try
                    {
                        if (_nodes.TryGetValue(model_socket, out RemoteCallSerializer<PluginCommands, object> node))
                        {
                            // The node gets the full raw request, and the reply text is taken from
                            // Item2. A null tuple leaves response null, so nothing is sent.
                            Tuple<string, string> reqTuple = node.Execute(req, true);
                            if (reqTuple != null)
                            {
                                response = reqTuple.Item2;
                            }
                        }
                        else
                        {
                            // For an unknown model socket, the reply is a serialized value/flag
                            // pair whose flag is 1 and whose body names the socket.
                            var notFoundResult = new ValueResultPair<string, int>(
                                "{\"action\":\"response\",\"data\":{\"response_body\":\"" + model_socket + "\"}}",
                                1
                            );
                            response = JsonConvert.SerializeObject(notFoundResult);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // An exception from the node becomes a flag-1 reply, and it is also passed
                        // to the error callback together with the exception.
                        var errorResult = new ValueResultPair<string, int>(
                            StringTable.Get(1874136942) + model_socket + "\"}}",
                            1
                        );
                        response = JsonConvert.SerializeObject(errorResult);

                        _actionError.Invoke(errorResult.value, ex);
                    }

                    if (response == null) { return; }
                    // The reply is placed inside an envelope that also echoes the request method.
                    string json = "{\"method\":\"" + method + "\",\"response\":{\"body\":\"" + response + "\"}}";

                    _actionRespond.Invoke(json);
                });
            }
            catch (OperationCanceledException)
            {
                break;
            }
            catch (Exception ex)
            {
                // Other errors are reported and the loop keeps consuming requests.
                _actionError.Invoke("Consumer cache exception", ex);
            }
        }
    }
}
