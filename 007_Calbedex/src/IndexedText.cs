using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;

internal struct IndexedText
{
    public int Index;

    public string Text;

    public IndexedText(string text, int index)
    {
        Index = index;
        Text = text;
    } // IndexedText
} // IndexedText
