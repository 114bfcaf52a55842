/*
 * Reads delimited text one record at a time into a caller-supplied list, with quoted fields that
 * may hold separators, doubled quotes and line breaks. ReadRecord fetches a line and walks it with
 * the shared position cursor. It hands each field to ReadQuoted or ReadUnquoted, which leave
 * position on the separator or at the line end. Disposing closes the underlying reader, including
 * one passed in by the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal sealed class CsvReader : CharBuffer, IDisposable
{
    private TextReader reader;
    private string line;
    private int position;
    private LineEndMode emptyLineMode;

    public CsvReader(TextReader reader, LineEndMode emptyLineMode = LineEndMode.EmptyRecord)
    {
        this.reader = reader;
        this.emptyLineMode = emptyLineMode;
    }

    public CsvReader(string path, LineEndMode emptyLineMode = LineEndMode.EmptyRecord)
    {
        reader = new StreamReader(path);
        this.emptyLineMode = emptyLineMode;
    }

    /// <summary>
    /// Returns false at end of input. The list is reused: values are overwritten in place and
    /// surplus entries removed, so afterwards its count equals the field count. An empty line
    /// follows emptyLineMode: it is skipped, returned as an empty record, or ends reading.
    /// </summary>
    public bool ReadRecord(List<string> values)
    {
        if (values == null)
        {
            throw new ArgumentNullException(ResourceStringLoader.LookupString(1372474245));
        }

        while (true)
        {
            line = reader.ReadLine();
            position = 0;
            if (line == null)
            {
                return false;
            }
            if (line.Length == 0)
            {
                switch (emptyLineMode)
                {
                    case LineEndMode.Skip:
                        continue;
                    case LineEndMode.EmptyRecord:
                        values.Clear();
                        return true;
                    case LineEndMode.Stop:
                        return false;
                }
            }
            break;
        }

        int count = 0;
        while (true)
        {
            string value;
            // A field is read as quoted only when its first character equals GetSecond();
            // otherwise it runs up to the next GetFirst() character.
            if (position < line.Length && line[position] == GetSecond())
            {
                value = ReadQuoted();
            }
            else
            {
                value = ReadUnquoted();
            }

            if (count < values.Count)
            {
                values[count] = value;
            }
            else
            {
                values.Add(value);
            }
            count++;

            // line is null when a quoted field ran into end of input. A trailing separator yields
            // one more empty field, because skipping it leaves position at the end.
            if (line == null || position == line.Length)
            {
                break;
            }
            position++;
        }

        if (count < values.Count)
        {
            values.RemoveRange(count, values.Count - count);
        }
        return true;
    }

    private string ReadQuoted()
    {
        // Reaching the line end inside quotes continues on the next line, joined with
        // Environment.NewLine; end of input returns the text so far. A doubled quote character
        // adds one quote.
        position++;
        StringBuilder sb = new StringBuilder();
        while (true)
        {
            if (position == line.Length)
            {
                line = reader.ReadLine();
                position = 0;
                if (line == null)
                {
                    return sb.ToString();
                }
                sb.Append(Environment.NewLine);
                continue;
            }
            if (line[position] == GetSecond())
            {
                int next = position + 1;
                if (next >= line.Length || line[next] != GetSecond())
                {
                    break;
                }
                position++;
            }
            sb.Append(line[position++]);
        }

        // Text after the closing quote, up to the separator, is appended to the value.
        if (position < line.Length)
        {
            position++;
            sb.Append(ReadUnquoted());
        }
        return sb.ToString();
    }

    private string ReadUnquoted()
    {
        int start = position;
        position = line.IndexOf(GetFirst(), position);
        if (position == -1)
        {
            position = line.Length;
        }
        if (position > start)
        {
            return line.Substring(start, position - start);
        }
        return string.Empty;
    }

    public void Dispose()
    {
        reader.Dispose();
    }
}
