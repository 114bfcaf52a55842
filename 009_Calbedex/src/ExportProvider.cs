using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using EntryDialogs;

internal sealed class ExportProvider : BrowserWindow
{
    public ExportProvider(int height, int width)
        : base(new GridSettings { Rows = height, Columns = width })
    {
    }
}
