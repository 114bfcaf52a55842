/*
 * Declares an argument-callback delegate and a provider contract that holds error and message
 * handlers, the last message, and named callbacks.
 */
using System;

/// <summary>
/// Receives a context plus an object array and a float array, and returns an untyped object.
/// </summary>
internal delegate object ArgumentCallback(CallbackContext context, object[] arguments, float[] values);

internal interface ICallbackProvider
{
    Action<string, Exception> GetErrorHandler();
    void SetErrorHandler(Action<string, Exception> handler);
    Action<string> GetMessageHandler();
    void SetMessageHandler(Action<string> handler);
    string GetLastMessage();
    void SetLastMessage(string message);
    CallbackInfo LookupCallback(string name);
    CallbackInfo RegisterCallback(string name, string signature, Func<string, string, CallbackInfo> factory);
    string DescribeCallback(CallbackInfo callback);
}
