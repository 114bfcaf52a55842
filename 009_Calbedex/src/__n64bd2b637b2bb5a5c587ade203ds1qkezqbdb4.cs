/*
 * Runs an asynchronous operation under a retry policy: ExecuteAsync fills a struct state machine
 * with the operation and owning policy, starts it through AsyncTaskMethodBuilder and returns the
 * builder's task. The struct also holds an attempt counter and awaiters for the operation and a
 * delay, and IsTransient marks an ApiException3 as retryable by status code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Xml.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using EntryDialogs;

internal sealed partial class RetryPolicy
{
    [StructLayout(LayoutKind.Auto)]
    private partial struct RetryStateMachine<T> : IAsyncStateMachine
    {
        public int State;

        public AsyncTaskMethodBuilder<T> Builder;

        public Func<Task<T>> Operation;

        public RetryPolicy Owner;

        private int _attempt;

        private TaskAwaiter<T> _operationAwaiter;

        private TaskAwaiter _delayAwaiter;

        [DebuggerHidden]
        void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
        {
            Builder.SetStateMachine(stateMachine);
        }
    }

    private int _baseDelayMilliseconds;
    private int _maxRetries;
    private readonly Random _random = new Random();

    /// <summary>
    /// Defaults are a 1000 ms base delay and 3 retries; values are stored unchecked.
    /// </summary>
    public RetryPolicy(int baseDelayMilliseconds = 1000, int maxRetries = 3)
    {
        _baseDelayMilliseconds = baseDelayMilliseconds;
        _maxRetries = maxRetries;
    }

    [AsyncStateMachine(typeof(RetryStateMachine<>))]
    public Task<T> ExecuteAsync<T>(Func<Task<T>> operation)
    {
        RetryStateMachine<T> stateMachine = default(RetryStateMachine<T>);
        stateMachine.Builder = AsyncTaskMethodBuilder<T>.Create();
        stateMachine.Owner = this;
        stateMachine.Operation = operation;
        // -1 is the starting state the first step sees.
        stateMachine.State = -1;
        stateMachine.Builder.Start(ref stateMachine);
        return stateMachine.Builder.Task;
    }

    private static bool IsTransient(ApiException3 exception)
    {
        int statusCode = exception.GetStatusCode();
        // 429 Too Many Requests, 503 Service Unavailable, 504 Gateway Timeout; any other code,
        // such as 500, is not transient.
        if (statusCode == 429 || statusCode == 503 || statusCode == 504)
        {
            return true;
        }
        return false;
    }
}







