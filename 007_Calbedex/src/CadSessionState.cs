/*
 * Holds process-wide state for the current CAD host session, filled once by Initialize and read
 * through static getters. Initialize stores the CAD and plugin versions, maps the host program to
 * a SourceKind, builds a session id, and only then marks the state ready. Until Initialize has
 * run, the string getters return empty strings and the dictionary getter returns an empty
 * dictionary, while GetPluginVersion and GetCadVersion return null.
 */
using CadProgram = BimSoftware;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Validation.VersionValidation;
using System;
using System.Collections.Generic;

internal static class CadSessionState
{
    /// <summary>
    /// The CAD version passed to Initialize; null before that, which is why every getter below
    /// checks it.
    /// </summary>
    private static CADVersion _pluginCADVersion;
    private static PluginVersion _pluginVersion;
    /// <summary>
    /// Becomes true only as the last step of Initialize, so IsReady reports whether a full
    /// initialization has completed.
    /// </summary>
    private static bool _haveVersionInformation = false;
    private static SourceKind _programInfo;
    public static bool IsValidated = false;
    private static string _hashMatchId;
    private static readonly object _programInfoLock = new object();
    private static readonly object _hashMatchIdLock = new object();

    public static bool IsReady()
    {
        return _haveVersionInformation;
    }

    private static void SetVersionInformationSetTo(bool value)
    {
        _haveVersionInformation = value; ;
    }

    public static void Initialize(CADVersion version, PluginVersion pluginVersion)
    {
        _pluginCADVersion = version;
        _pluginVersion = pluginVersion;

        // GetSourceKind throws for unmapped programs. In that case Initialize stops here: both
        // versions are already stored, but no session id is built and IsReady stays false.
        _programInfo = GetSourceKind(version.ProgramType);

        // Builds a new id on every call: the current UTC time, formatted with a resource format
        // string, then a resource separator, then a fresh GUID. The GUID keeps ids distinct even
        // when two calls share a timestamp.
        _hashMatchId = DateTime.UtcNow.ToString(ResourceStringLoader.LookupString(1372548986)) + ResourceStringLoader.LookupString(1372551311) + Guid.NewGuid().ToString();

        SetVersionInformationSetTo(true);
    }

    /// <summary>
    /// Only Revit, Navisworks, Tekla and ArchiCad are mapped (ArchiCad goes to Fifth). Any other
    /// value raises an ArgumentException whose message names the program.
    /// </summary>
    private static SourceKind GetSourceKind(CadProgram program)
    {
        switch (program)
        {
            case CadProgram.Revit:
                return SourceKind.First;
            case CadProgram.Navisworks:
                return SourceKind.Second;
            case CadProgram.Tekla:
                return SourceKind.Third;
            case CadProgram.ArchiCad:
                return SourceKind.Fifth;
            default:
                throw new ArgumentException(string.Format(ResourceStringLoader.LookupString(1372548948), program));
        }
    }

    /// <summary>
    /// Returns the programType of the stored CAD version.
    /// </summary>
    /// <returns></returns>
    public static CadProgram GetCadProgram()
    {
        // Reads the static field once, so the null check and the property read use the same
        // object.
        var createdPayloadCADVersion = _pluginCADVersion;
        if (createdPayloadCADVersion == null)
        {
            // Before Initialize, this returns the enum's zero value rather than throwing.
            return default(CadProgram);
        }

        return createdPayloadCADVersion.ProgramType;
    }

    /// <summary>
    /// Returns the MajorVersion of the stored CAD version.
    /// </summary>
    /// <returns></returns>
    public static string GetMajorVersion()
    {
        var createdPayloadCADVersion = _pluginCADVersion;
        if (createdPayloadCADVersion == null)
        {
            return string.Empty;
        }

        return createdPayloadCADVersion.MajorVersion ?? string.Empty;
    }

    /// <summary>
    /// Returns the BuildVersion of the stored CAD version.
    /// </summary>
    /// <returns></returns>
    public static string GetBuildVersion()
    {
        var relatedPayloadCADVersion = _pluginCADVersion;
        if (relatedPayloadCADVersion == null)
        {
            return string.Empty;
        }

        return relatedPayloadCADVersion.BuildVersion ?? string.Empty;
    }

    /// <summary>
    /// Returns the Name of the stored CAD version.
    /// </summary>
    /// <returns></returns>
    public static string GetCadName()
    {
        var relatedPayloadCADVersion = _pluginCADVersion;
        if (relatedPayloadCADVersion == null)
        {
            return string.Empty;
        }

        return relatedPayloadCADVersion.Name ?? string.Empty;
    }

    /// <summary>
    /// Returns the Language of the stored CAD version.
    /// </summary>
    /// <returns></returns>
    public static string GetLanguage()
    {
        var relatedPayloadCADVersion = _pluginCADVersion;
        if (relatedPayloadCADVersion == null)
        {
            return string.Empty;
        }

        return relatedPayloadCADVersion.Language ?? string.Empty;
    }

    /// <summary>
    /// Returns the AdditionalLoggingHeaderInfo of the stored CAD version.
    /// </summary>
    /// <returns></returns>
    public static Dictionary<string, string> GetAdditionalLoggingHeaderInfo()
    {
        var relatedPayloadCADVersion = _pluginCADVersion;
        if (relatedPayloadCADVersion == null)
        {
            // A fresh empty dictionary is returned only in this case. When the version has its own
            // dictionary, that stored instance is returned directly.
            return new Dictionary<string, string>();
        }

        return relatedPayloadCADVersion.AdditionalLoggingHeaderInfo ?? new Dictionary<string, string>();
    }

    /// <summary>
    /// Returns the stored plugin version as text.
    /// </summary>
    /// <returns></returns>
    public static string GetPluginVersionText()
    {
        // Returns an empty string when no plugin version has been stored.
        return _pluginVersion?.ToString() ?? string.Empty;
    }

    /// <summary>
    /// Returns null before Initialize, unlike the text getters.
    /// </summary>
    public static PluginVersion GetPluginVersion()
    {
        return _pluginVersion;
    }

    public static CADVersion GetCadVersion()
    {
        return _pluginCADVersion;
    }

    public static SourceKind GetProgramInfo()
    {
        // Reads the SourceKind under its own lock object, separate from the session id lock.
        lock (_programInfoLock)
        {
            return _programInfo;
        }
    }

    public static string GetSessionId()
    {
        lock (_hashMatchIdLock)
        {
            return _hashMatchId;
        }
    }
}
