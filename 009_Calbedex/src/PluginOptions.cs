/*
 * Plugin option data holding an order number, a title and a code. Each value is read and written
 * through a plain get/set method pair with no validation, and the class inherits from
 * Plugin_AbstractData.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

public sealed class PluginOptions : Plugin_AbstractData
{
    /// <summary>
    /// Until the setters run, order is 0 and title and code are null.
    /// </summary>
    private int order;

    private string title;

    private string code;

    public int GetOrder()
    {
        int result = this.order;
        return result;
    }

    public void SetOrder(int value)
    {
        // Any int, including negative values, is stored as given.
        this.order = value;
    }

    public string GetTitle()
    {
        string result = this.title;
        return result;
    }

    public void SetTitle(string value)
    {
        this.title = value;
    }

    public string GetCode()
    {
        string result = this.code;
        return result;
    }

    public void SetCode(string value)
    {
        this.code = value;
    }
}


