/*
 * Holds a CAD source and a plugin version together with a validity mode and a list of
 * configuration strings; every member can be changed after construction.
 */
namespace Calbedex.Plugins.Core.Config;

using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Validation.VersionValidation;

internal class PluginDefinition
{
    /// <summary>
    /// Defines the primary factors of plugin validity.
    /// </summary>
    public enum PluginConfigurationValidity
    {
        VersionExactly,
        VersionOrHigher,
        VersionOrLower,
        HigherThanVersion,
        LowerThanVersion,
    }
   
    public PluginDefinition(CadSource type, PluginVersion version)
    {
        this.Type = type;
        this.Version = version;
    }

    public CadSource Type
    {
        get;
        set;
    }

    public PluginVersion Version
    {
        get;
        set;
    }

    /// <summary>
    /// The constructor does not set this, so it stays at VersionExactly, the enum's first and
    /// default value, until assigned.
    /// </summary>
    public PluginConfigurationValidity ConfigValidity
    {
        get;
        set;
    }

    #pragma warning disable FieldCanBeMadeReadOnly.Global, SA1401
    /// <summary>
    /// Starts empty, so entries can be added right away without a null check.
    /// </summary>
    public List<string> PluginConfigurations = new List<string>();
    #pragma warning restore FieldCanBeMadeReadOnly.Global, SA1401
}
