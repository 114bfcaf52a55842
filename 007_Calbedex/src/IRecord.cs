/// <summary>
/// Chainable record that reads its own content, appends another record and reports whether a next
/// record follows.
/// </summary>
internal interface IRecord { string ReadContent(); IRecord Append(IRecord next); bool HasNext(); }
