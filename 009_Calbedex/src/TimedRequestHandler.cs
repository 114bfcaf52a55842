/*
 * Wraps each XML API request in a stopwatch and reports the base URL, request element name and
 * elapsed milliseconds through the static TimingReported callback, which every instance shares.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Xml.Linq;

internal class TimedRequestHandler : XmlApiClientBase
{

    public static Action<string, string, double> TimingReported;
    public static Action<MethodBase, Exception, string> ErrorReported;

    protected TimedRequestHandler(string baseUrl, bool useHttpClient) : base(baseUrl, useHttpClient)
    {
    }

    protected override XElement ExecuteRequest(XmlApiClientBase.RequestBuilder uriRequest)
    {

        // Start measuring time
        var amp = Stopwatch.StartNew();

        try
        {
            // Call the base method to perform the operation
            var result = base.ExecuteRequest(uriRequest);

            // Return the result
            return result;
        }
        finally
        {
            // Stop measuring time
            amp.Stop();
            // Reporting runs in finally, so requests that throw are timed too.
            try
            {
                // Log the elapsed time
                TimingReported?.Invoke(GetBaseUrl(), uriRequest.Element.Name.ToString(), amp.ElapsedMilliseconds);
            }
            catch (Exception ex)
            {
                if (ErrorReported != null)
                {
                    ErrorReported.Invoke(MethodBase.GetCurrentMethod(), ex, "Time logger");
                }
                else
                {
                    // Because it is thrown from finally, this replaces any exception from the
                    // request and discards a successful result, so callers see the logger failure
                    // instead.
                    throw new ArgumentException("Custom Parse Web Request", ex);
                }
            }
        }
    }

}
