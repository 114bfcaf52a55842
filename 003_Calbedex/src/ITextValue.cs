using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface ITextValue
{
    string GetText();
    void SetText(string text);
}
