using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Shared.Util;
using TalbeZa.Core.SharedCommands;

public sealed class WebViewOptions
{
    // Fields
    private string title;

    private int width;

    private int minWidth;

    private int height;

    private int minHeight;

    private double positionX;

    private double positionY;

    private string footer;

    private string url;

    private List<CommandModule> commands;

    /// <summary>
    /// A window is resizable unless told otherwise. Sizes, minimums and position stay 0 until set.
    /// </summary>
    private bool isResizable = true;

    private Action onClosed;

    /// <summary>
    /// A zero handle means no parent window has been given.
    /// </summary>
    private IntPtr parentHandle = IntPtr.Zero;

    // Constructors
    public WebViewOptions()
    {
    }

    // Methods
    public string GetTitle()
    {
        return title;
    }

    public void SetTitle(string value)
    {
        title = value;
    }

    public int GetWidth()
    {
        return width;
    }

    public void SetWidth(int value)
    {
        width = value;
    }

    public int GetMinWidth()
    {
        return minWidth;
    }

    public void SetMinWidth(int value)
    {
        minWidth = value;
    }

    public int GetHeight()
    {
        return height;
    }

    public void SetHeight(int value)
    {
        height = value;
    }

    public int GetMinHeight()
    {
        return minHeight;
    }

    public void SetMinHeight(int value)
    {
        minHeight = value;
    }

    public double GetPositionX()
    {
        return positionX;
    }

    public void SetPositionX(double value)
    {
        positionX = value;
    }

    public double GetPositionY()
    {
        return positionY;
    }

    public void SetPositionY(double value)
    {
        positionY = value;
    }

    public string GetFooter()
    {
        return footer;
    }

    public void SetFooter(string value)
    {
        footer = value;
    }

    public string GetUrl()
    {
        return url;
    }

    public void SetUrl(string value)
    {
        url = value;
    }

    public List<CommandModule> GetCommands()
    {
        return commands;
    }

    public void SetCommands(List<CommandModule> value)
    {
        commands = value;
    }

    public bool GetIsResizable()
    {
        return isResizable;
    }

    public void SetIsResizable(bool value)
    {
        isResizable = value;
    }

    public Action GetOnClosed()
    {
        return onClosed;
    }

    public void SetOnClosed(Action value)
    {
        onClosed = value;
    }

    public IntPtr GetParentHandle()
    {
        return parentHandle;
    }

    public void SetParentHandle(IntPtr value)
    {
        parentHandle = value;
    }
}
