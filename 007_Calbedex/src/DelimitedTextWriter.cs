using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

internal sealed class DelimitedTextWriter : CharBuffer, IDisposable
{
    private readonly TextWriter _textWriter;
    private string _strReplaceTo;
    private string _strReplaceFrom;
    private string _strComment;

    public DelimitedTextWriter(TextWriter textWriter)
    {
        _textWriter = textWriter;
    }

    public DelimitedTextWriter(string path)
    {
        _textWriter = new StreamWriter(path);
    }

    /// <summary>
    /// Writes one row, with separators only between values and a line break at the end; an empty
    /// sequence writes just the line break.
    /// </summary>
    public void WriteRow(IEnumerable<string> values)
    {
        if (values == null)
            throw new System.ArgumentNullException("values");

        // The formatted strings depend on GetSecond(), so they are rebuilt only when that
        // character differs from the one they were made for.
        if (_strReplaceTo == null || _strReplaceTo[0] != GetSecond())
        {
            _strReplaceTo = string.Format(ResourceStringLoader.LookupString(1372573701), GetSecond());
            _strReplaceFrom = string.Format(ResourceStringLoader.LookupString(1372474239), GetSecond());
            _strComment = string.Format(ResourceStringLoader.LookupString(1372474218), GetSecond());
        }

        IEnumerator IReference = values.GetEnumerator();
        // We only insert the delimiter between values. We need to do this because CVS cannot have a delimiter at the end.
        // Instead of doing that in the for loop we do the first write the value and then all values after that.
        bool flag = true;

        while (IReference.MoveNext())
        {
            string value = (string)IReference.Current;
            if (!flag)
                _textWriter.Write(GetFirst());

            flag = false;

            // Values holding none of the characters in chars are written as they are; the rest are
            // written through the _strComment format after the replacement.
            if (value.IndexOfAny(chars) == -1)
                _textWriter.Write(value);
            else
                _textWriter.Write(_strComment, value.Replace(_strReplaceTo, _strReplaceFrom));
        }
        _textWriter.WriteLine();
    }

    public void Dispose()
    {
        _textWriter.Dispose();
    }
}
