using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Comments.Models;

internal interface ILocalizationService
{
    Action<string, Exception> GetErrorHandler();

    void SetErrorHandler(Action<string, Exception> handler);

    Action<string> GetLogHandler();

    void SetLogHandler(Action<string> handler);

    string GetCurrentLanguage();

    void SetCurrentLanguage(string language);

    TextEntry GetEntry(string key);

    /// <summary>
    /// The factory is called with the key and text to build an entry when none exists for the key.
    /// </summary>
    TextEntry GetOrAddEntry(string key, string text, Func<string, string, TextEntry> factory);

    string GetEntryText(TextEntry entry);
}
