/*
 * Runs a service call and retries it when it fails with a protocol or network error. Server
 * validation errors and any other exception are not retried. When every attempt fails with a
 * connection error, all the collected exceptions are thrown together as
 * AggregatedConnectionErrorsException.
 */
using Calbedex.Plugins.Core.Client.Shared.Exceptions;

using NetworkException = XmlApiClientBase.NetworkFault;
using ProtocolException = XmlApiClientBase.CancelError;
using ServerException = XmlApiClientBase.ValidationException2;

using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Calbedex.Plugins.Core.Client.Shared
{
    public static class ServiceCallWithRetry
    {
        public static XElement Send<T>(Func<T, XElement> serviceCall, T command, int retryAttempts = 2)
        {
            try
            {
                return serviceCall(command);
            }
            catch (Exception ex) when (ex is ProtocolException || ex is NetworkException)
            {
                // With zero or a negative count, the first connection error is rethrown unchanged.
                if (retryAttempts < 1)
                {
                    throw;
                }

                var exceptions = new List<Exception> { ex };
                // Example: retryAttempts 2 means up to three calls in total; if all three fail,
                // the aggregate holds three exceptions.
                for (int i = 0; i < retryAttempts; i++)
                {
                    try
                    {
                        return serviceCall(command);
                    }
                    catch (Exception retryEx) when (retryEx is ProtocolException || retryEx is NetworkException)
                    {
                        exceptions.Add(retryEx);
                    }
                    catch (ServerException)
                    {
                        // A server error during a retry ends the loop at once and is not added to
                        // the aggregate.
                        throw;
                    }
                }

                throw new AggregatedConnectionErrorsException(exceptions);
            }
        }
    }
}
