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

    /// <summary>
    /// Calls once, then up to retryAttempts more times after a provider or handled (network,
    /// cancel) error, as 008's ServiceCallWithRetry does; when every call fails, the failures are
    /// thrown together in order. Any other error is thrown at once.
    /// </summary>
    internal static T Run<T>(Func<T> call, int retryAttempts)
    {
        var failures = new List<Exception>();
        for (int attempt = 0; ; attempt++)
        {
            try
            {
                return call();
            }
            catch (Exception error) when (IsProviderError(error) || IsHandledError(error))
            {
                if (retryAttempts < 1)
                    throw;
                failures.Add(error);
                if (attempt >= retryAttempts)
                    throw new AggregateException(failures);
            }
        }
    }
}
