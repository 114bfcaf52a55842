using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal static class ExceptionChecks
{
    internal static bool IsProviderError(Exception error)
    {
        return error is XmlApiClientBase.ValidationException2;
    }
    internal static bool IsHandledError(Exception error)
    {
        if (error is XmlApiClientBase.CancelError)
        {
            return true;
        }
        return error is XmlApiClientBase.NetworkFault;
    }
}
