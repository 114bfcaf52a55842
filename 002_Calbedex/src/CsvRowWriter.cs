using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Shared.Models;

/// <summary>
/// Writes delimited text rows.
/// </summary>
internal sealed class CsvRowWriter : RecordWriterBase, IDisposable
{
    private TextWriter _writer;
    private string _toQuoteString;
    private string _delimiter;
    private string _toQuoteDelimited;

    public CsvRowWriter(TextWriter writer)
    {
        _writer = writer;
    }

    public CsvRowWriter(string path)
    {
        _writer = new StreamWriter(path);
    }

    public void WriteRow(IEnumerable<string> row)
    {
        if (row == null)
        {
            throw new ArgumentNullException(StringResolver.ResolveString(-1736915217));
        }

        // The quote, escaped and delimited formats are rebuilt only when the delimiter has changed
        // since the previous row, which is tracked by comparing the first character of the cached
        // string.
        if (_toQuoteString == null || _toQuoteString[0] != GetDelimiter())
        {
            _toQuoteString = string.Format(StringResolver.ResolveString(-1736915230),
                GetDelimiter());

            _toQuoteDelimited = string.Format(StringResolver.ResolveString(-1736915212),
                GetDelimiter());

            _delimiter = string.Format(StringResolver.ResolveString(-1736915255),
                GetDelimiter());
        }

        bool firstColumn = true;

        // A null value inside the row throws at IndexOfAny. Only a null row is checked up front.
        foreach (string value in row)
        {
            // add separator if this isn't the first value
            if (!firstColumn)
            {
                _writer.Write(GetSeparator());
            }

            // Values that contain none of the special characters are written raw. Only the others
            // are wrapped and have their quote characters escaped.
            if (value.IndexOfAny(CharactersToQuote) == -1)
            {
                // no quotes needed
                _writer.Write(value);
            }
            else
            {
                // quote and escape quote characters that are within
                _writer.Write(_delimiter, value.Replace(_toQuoteString, _toQuoteDelimited));
            }

            firstColumn = false;
        }

        // A row always ends with a line break, even when it is empty.
        _writer.WriteLine();
    }

    public void Dispose()
    {
        // The writer is disposed even when a caller passed it in, so the caller's TextWriter is
        // closed too.
        _writer.Dispose();
    }
}
