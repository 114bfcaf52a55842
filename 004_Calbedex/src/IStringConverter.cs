using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface IStringConverter<T>
{
    string ToText(T value);
    /// <summary>
    /// Takes object, not T, so values of any runtime type can arrive for parsing.
    /// </summary>
    T ParseValue(object value);
}
