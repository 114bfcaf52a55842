using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Writes rows of separated values, qualifying values that contain special characters.
/// </summary>
internal sealed class CsvRowWriter : CharPair, IDisposable
{
    #region Constructor
    public CsvRowWriter(TextWriter writer)
    {
        this.writer = writer;
    }

    /// <summary>
    /// The file is created or overwritten with a new StreamWriter, which Dispose closes.
    /// </summary>
    public CsvRowWriter(string filename)
    {
        this.writer = new StreamWriter(filename);
    }
    #endregion Constructor

    /// <summary>
    /// Write a line to the file.
    /// Wil encode the qualifier if it's needed.
    /// </summary>
    /// <param name="strings"></param>
    public void WriteRow(IEnumerable<string> strings)
    {
        if (strings == null)
        {
            throw new ArgumentNullException("strings");
        }

        // The qualifier strings are rebuilt only when the second char has changed since the last
        // row, so a change between rows takes effect.
        if (separatorSearch == null || separatorSearch[0] != GetSecondChar())
        {
            separatorSearch = string.Format("{0}", GetSecondChar());
            separatorReplace = string.Format("{0}{0}", GetSecondChar());
            // For qualifier '"' the format is "\"{0}\"": the value between two qualifiers.
            separatorEscape = string.Format("{0}{{0}}{0}", GetSecondChar());
        }

        bool isFirstElement = true;
        foreach (string str in strings)
        {
            if (!isFirstElement)
                writer.Write(GetFirstChar());

            isFirstElement = false;

            // A null element throws NullReferenceException here.
            if (str.IndexOfAny(chars) == -1)
            {
                // No special char, write the string raw
                writer.Write(str);
            }
            else
            {
                // Special char(s) present, escape it
                writer.Write(separatorEscape,
                    str.Replace(separatorSearch, separatorReplace)
                );
            }
        }

        writer.WriteLine();
    }

    public void Dispose()
    {
        writer.Dispose();
    }

    #region Private Fields
    // This writer does all the work
    private TextWriter writer = null;

    // String used to search for the qualifier in strings
    // Set to the qualifier when the qualifier is changed
    private string separatorSearch = null;

    // Replacement used when the qualifier is found in a string
    // Set to the doubled qualifier when the qualifier is changed
    private string separatorReplace = null;

    // Format used to write a qualified value
    private string separatorEscape = null;

    #endregion Private Fields
}
