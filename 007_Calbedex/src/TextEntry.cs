using System;
using System.Collections.Generic;

internal sealed class TextEntry
{
    public string Key;
    public string Text;
}
