/*
 * Exception that bundles several failures, such as the connection errors gathered by
 * ServiceCallWithRetry.Send, into one throwable object whose text joins each inner exception's
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calbedex.Plugins.Core.Client.Shared.Exceptions
{
    public class AggregatedConnectionErrorsException : Exception
    {
        public IReadOnlyList<Exception> Exceptions { get; set; }

        public AggregatedConnectionErrorsException()
        {
            Exceptions = new List<Exception>();
        }

        public AggregatedConnectionErrorsException(List<Exception> exceptions)
        {
            Exceptions = exceptions;
        }

        public AggregatedConnectionErrorsException(Exception exception)
        {
            Exceptions = new List<Exception> { exception };
        }

        public override string ToString()
        {
            // Joins the full ToString of each inner exception, one per line, so stack traces of
            // every attempt stay visible.
            return string.Join(Environment.NewLine, Exceptions.Select(exception => exception.ToString()));
        }

        /// <summary>
        /// Joins only the inner messages; an empty list gives an empty string.
        /// </summary>
        public override string Message => string.Join(Environment.NewLine, Exceptions.Select(exception => exception.Message));
    }
}
