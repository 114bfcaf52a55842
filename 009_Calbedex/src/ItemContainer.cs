using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using FluentValidation;
using FluentValidation.Validators;
using Newtonsoft.Json.Linq;

internal abstract class ItemContainer
{
    private List<BoxProperty> _items;

    protected List<BoxProperty> GetItems()
    {
        return _items;
    }

    protected void SetItems(List<BoxProperty> items)
    {
        _items = items;
    }

    public List<BoxProperty> ReadItems()
    {
        return GetItems();
    }
}
