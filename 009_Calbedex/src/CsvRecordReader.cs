/*
 * Splits text lines into records of string fields, using GetFirstChar as the separator and
 * GetSecondChar as the quote. ReadFields takes a line and applies EmptyLineMode to empty ones. It
 * then alternates the two field readers, which share line and position and may read on for a
 * quoted field that spans lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal sealed class CsvRecordReader : CharPair, IDisposable
{
	private TextReader reader;

	private string line;

	private int position;

	private EmptyLineMode emptyLineMode;

	public CsvRecordReader(TextReader reader, EmptyLineMode emptyLineMode = EmptyLineMode.EmptyRecord)
	{
		this.reader = reader;
		this.emptyLineMode = emptyLineMode;
	}

	public CsvRecordReader(string path, EmptyLineMode emptyLineMode = EmptyLineMode.EmptyRecord)
	{
		reader = new StreamReader(path);
		this.emptyLineMode = emptyLineMode;
	}

	/// <summary>
	/// Refills the caller's list in place and returns false at end of input; for example the line
	/// a,,"x""y" gives a, an empty field and x"y.
	/// </summary>
	public bool ReadFields(List<string> fields)
	{
		if (fields == null)
		{
			throw new ArgumentNullException(StringTable.kjf(1874181595));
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
				// Leaves the switch so the empty line is parsed as one empty field.
				case EmptyLineMode.SingleField:
					break;
				case EmptyLineMode.EmptyRecord:
					fields.Clear();
					return true;
				case EmptyLineMode.EndOfInput:
					return false;
				case EmptyLineMode.Skip:
					continue;
				}
			}
			break;
		}
		int i = 0;
		while (true)
		{
			string item = ((position < line.Length && line[position] == GetSecondChar()) ? ReadQuotedField() : ReadUnquotedField());
			if (i < fields.Count)
			{
				fields[i] = item;
			}
			else
			{
				fields.Add(item);
			}
			i++;
			// line is null when a quoted field ran to the end of input.
			if (line == null || position == line.Length)
			{
				break;
			}
			// Skips the separator, so a trailing separator yields a last empty field.
			position++;
		}
		// Drops entries left over from a longer earlier record.
		if (i < fields.Count)
		{
			fields.RemoveRange(i, fields.Count - i);
		}
		return true;
	}

	private string ReadQuotedField()
	{
		position++;
		StringBuilder stringBuilder = new StringBuilder();
		while (true)
		{
			// A quoted field continues on the next line, joined by Environment.NewLine; at end of
			// input the text read so far is returned.
			if (position == line.Length)
			{
				line = reader.ReadLine();
				position = 0;
				if (line == null)
				{
					return stringBuilder.ToString();
				}
				stringBuilder.Append(Environment.NewLine);
				continue;
			}
			// A doubled quote adds one quote; a lone quote ends the field.
			if (line[position] == GetSecondChar())
			{
				int num = position + 1;
				if (num >= line.Length || line[num] != GetSecondChar())
				{
					break;
				}
				position++;
			}
			stringBuilder.Append(line[position++]);
		}
		// Skips the closing quote and appends any text up to the next separator, so "a"b reads as
		// ab.
		if (position < line.Length)
		{
			position++;
			stringBuilder.Append(ReadUnquotedField());
		}
		return stringBuilder.ToString();
	}

	private string ReadUnquotedField()
	{
		int num = position;
		// Leaves position on the separator, or at line end if there is none.
		position = line.IndexOf(GetFirstChar(), position);
		if (position == -1)
		{
			position = line.Length;
		}
		if (position > num)
		{
			return line.Substring(num, position - num);
		}
		return string.Empty;
	}

	public void Dispose()
	{
		reader.Dispose();
	}
}
