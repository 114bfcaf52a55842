using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Shared.Models;

/// <summary>
/// A single dropdown entry.
/// </summary>
public sealed class DropdownEntryModel
{
    private int m_ordinal;
    private int m_level;
    private string m_name;
    private string m_description;
    private string m_tooltip;

    public int GetOrdinal()
    {
        return m_ordinal;
    }

    public void SetOrdinal(int ordinal)
    {
        m_ordinal = ordinal;
    }

    public int GetLevel()
    {
        return m_level;
    }

    public void SetLevel(int level)
    {
        m_level = level;
    }

    public string Name
    {
        get
        {
            return m_name;
        }
        set
        {
            m_name = value;
        }
    }

    public string GetDescription()
    {
        return m_description;
    }

    public void SetDescription(string description)
    {
        m_description = description;
    }

    public string GetTooltip()
    {
        return m_tooltip;
    }

    public void SetTooltip(string tooltip)
    {
        m_tooltip = tooltip;
    }
}
