/// <summary>
/// Builds an exception message by appending a joined list of integer IDs, wrapped in fixed text, to
/// the given message.
/// </summary>
sealed class IdListFormatter : ExportException2
{
  static string BuildMessage(string message, System.Collections.Generic.List<int> ids)
  {
    string text = StringResolver.Resolve(539623304) + string.Join<int>(StringResolver.Resolve(539609530), ids) + StringResolver.Resolve(539598418);
    return message + StringResolver.Resolve(539593378) + text;

  }
}
