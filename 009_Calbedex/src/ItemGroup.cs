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

public sealed class ItemGroup
{
    private string _name;
    private List<ViewFilterSettings> _items;

    public string GetName()
    {
        return _name;
    }

    public void SetName(string name)
    {
        _name = name;
    }

    public List<ViewFilterSettings> GetItems()
    {
        return _items;
    }

    public void SetItems(List<ViewFilterSettings> items)
    {
        _items = items;
    }
}
