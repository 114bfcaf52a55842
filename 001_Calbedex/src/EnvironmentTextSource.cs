/// <summary>
/// Fetches text from a URL built from a fixed base, the lowercased environment name and a fixed
/// segment. If the fetch yields nothing usable, it falls back to a chained IMergeable. Combine sets
/// that fallback, and every GetIdentifier call repeats the HTTP request before deferring to it when
/// the text is null or whitespace.
/// </summary>
sealed class EnvironmentTextSource : IMergeable
{
  readonly string url;
  IMergeable next;
  public EnvironmentTextSource(Calbedex.Plugins.Core.RPC.Environment environment)
  {
    url = UriCombiner.CombineUrlSegments(StringResolver.Resolve(539595761), new string[]{
  environment.ToString().ToLowerInvariant(),
  StringResolver.Resolve(539595558)
});
  }
  public string GetIdentifier()
  {
    string text = FetchText();
    if ((string.IsNullOrWhiteSpace(text)))
    {
      // With no fallback chained, a failed or blank fetch returns null.
      return next == null ? null : next.GetIdentifier();
    }
    return text;
  }
  string FetchText()
  {
    try
    {
      using (System.Net.Http.HttpClient httpClient = new System.Net.Http.HttpClient())
      {
        // Blocks on the async call through Result. A non-success status makes
        // EnsureSuccessStatusCode throw, which the catch blocks log before returning null.
        System.Net.Http.HttpResponseMessage httpResponseMessage = httpClient.GetAsync(url).Result;
        httpResponseMessage.EnsureSuccessStatusCode();
        System.Nullable<long> contentLength = httpResponseMessage.Content.Headers.ContentLength;
        // Only an explicit Content-Length of zero is rejected here. A missing length falls through
        // to reading the body.
        if ((contentLength.GetValueOrDefault() == 0L & contentLength.HasValue))
        {
          FileLogger.Error(StringResolver.Resolve(539595533) + url + StringResolver.Resolve(539595605), null);
          return null;
        }
        string result = httpResponseMessage.Content.ReadAsStringAsync().Result;
        FileLogger.Info(StringResolver.Resolve(539595587), null);
        return result;
      }
    }
    catch (System.Net.Http.HttpRequestException requestException)
    {
      FileLogger.Error(StringResolver.Resolve(539595417), requestException);
    }
    catch (System.Exception ex)
    {
      FileLogger.Error(StringResolver.Resolve(539595476), ex);
    }
    return null;
  }
  public bool IsEmpty()
  {
    return this.next != null;
  }
  public IMergeable Combine(IMergeable other)
  {
    if ((other.IsEmpty()))
    {
      FileLogger.Warn(StringResolver.Resolve(539595283), null);
      return null;
    }
    next = other;
    return this;
  }
}
