/*
 * Contract for localization: get and set an error handler, a message handler and the default
 * language, look up a resource by key, get or add one through a factory taking two strings, and
 * format a resource into a string.
 */
using System;

internal interface ILocalizationService
{
    Action<string, Exception> GetErrorHandler();
    void SetErrorHandler(Action<string, Exception> handler);
    Action<string> GetMessageHandler();
    void SetMessageHandler(Action<string> handler);
    string GetDefaultLanguage();
    void SetDefaultLanguage(string language);
    LabelPair LookupResource(string key);
    LabelPair GetOrAddResource(string key, string defaultValue, Func<string, string, LabelPair> factory);
    string FormatResource(LabelPair resource);
}
