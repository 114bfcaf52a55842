/*
 * Consumes queued method invocations from a shared BlockingCollection and turns each into one log
 * line. That line holds the type and method names, a camel-case method segment, camel-case JSON of
 * the arguments and an async or sync marker, and it goes to the information callback. Run blocks
 * the calling thread and renames it, so it is meant to get a dedicated thread. It returns only
 * when the token is cancelled.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Concurrent;
using System.Threading;
internal sealed class LogDispatcher
{
    private readonly CancellationToken _cancelToken;
    private readonly BlockingCollection<MethodInvocation> _invocations;
    private readonly Action<string> _informationAction;
    private readonly Action<string, Exception> _errorAction;

    public LogDispatcher(CancellationToken cancelToken,
        BlockingCollection<MethodInvocation> invocations,
        Action<string> informationAction,
        Action<string, Exception> errorAction)
    {
        _cancelToken = cancelToken;
        _invocations = invocations;
        _informationAction = informationAction;
        _errorAction = errorAction;
    }
    public void Run()
    {
        Thread.CurrentThread.Name = "ConsumeIoTTelemetryJobs";

        while (true)
        {
            try
            {
                // Take waits until an item arrives or cancellation is requested. Cancellation
                // surfaces as OperationCanceledException, which the handler below turns into loop
                // exit.
                var invocation = _invocations.Take(_cancelToken);
                // Stops without logging when cancellation arrived together with the item.
                if (_cancelToken.IsCancellationRequested) break;

                // Property names are written in camel case, and the two custom converters are
                // applied to argument values.
                var argumentsJson = JsonConvert.SerializeObject(invocation.Arguments, new JsonSerializerSettings
                {
                    ContractResolver = new CamelCasePropertyNamesContractResolver(),
                    MaxDepth = 128,
                    Converters = [
                        new TextParser(),
                        new NullableValueParser(),
                    ]
                });

                var methodSegment = ContractFactory.ToCamelCaseSegment(invocation.Method.Name, true);

                // Fixed string-table fragments alternate with the invocation's values and are
                // joined with no separator. The IsAsync flag selects one of two fragments.
                var logParts = new[]
                {
                StringTable.kjf(1874162201), invocation.TypeName,
                StringTable.kjf(1874162226), invocation.MethodName,
                StringTable.kjf(1874093892), methodSegment,
                StringTable.kjf(1874162143), argumentsJson,
                StringTable.kjf(1874162118),
                invocation.IsAsync ? StringTable.kjf(1874186716) : StringTable.kjf(1874165304),
                StringTable.kjf(1874119910)
            };

                _informationAction.Invoke(string.Join(string.Empty, logParts));
            }
            catch (OperationCanceledException)
            {
                break;
            }
            catch (Exception ex)
            {
                _errorAction.Invoke("Error Consuming IoTTelemetry Job", ex);
            }
        }
    }
}
