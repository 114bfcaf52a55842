/*
 * Holds the host CAD program, plugin version and a per-session id for the whole process, filled by
 * Initialize and read through static getters. Until Initialize runs, the getters return defaults
 * instead of throwing. The client kind and session id are read under their own locks.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using System;
using System.Collections.Generic;
using CADVersion = Calbedex.Plugins.Core.Validation.VersionValidation.CADVersion;
using PluginVersion = Calbedex.Plugins.Core.Validation.VersionValidation.PluginVersion;

internal static class PluginSession {
    private static readonly object _sessionIdLock = new object();
    private static readonly object _VersionLock = new object();

    private static CADVersion _cadVersion;
    private static PluginVersion _pluginVersion = null;
    private static NamedChoice _currentClient;
    public static bool IsInitialized;
    private static string _sessionId;

    /// <summary>
    /// The two versions are assigned first, so if GetSessionType throws for an unsupported program,
    /// they stay set while the client kind and session id keep their earlier values.
    /// </summary>
    public static void Initialize(CADVersion cadVersion, PluginVersion pluginVersion) {
        _cadVersion = cadVersion;
        _pluginVersion = pluginVersion;
        _currentClient = GetSessionType(cadVersion.ProgramType);
        // The current UTC time formatted by a resolved pattern, then a resolved separator, then a
        // new GUID, so each call gives a new id.
        _sessionId = DateTime.UtcNow.ToString(StringResolver.Resolve(539609756)) + StringResolver.Resolve(539602908) + Guid.NewGuid().ToString();
    }

    private static NamedChoice GetSessionType(CadProgram client) {
        // Any program type other than the four listed throws ArgumentException with the value in
        // its message.
        var result = client switch {
            CadProgram.Revit => NamedChoice.Primary,
            CadProgram.Navisworks => NamedChoice.Secondary,
            CadProgram.Tekla => NamedChoice.Tertiary,
            CadProgram.ArchiCad => NamedChoice.Quinary,
            _ => throw new ArgumentException(string.Format(StringResolver.Resolve(539609854), client)),
        };
        return result;
    }

    public static CadProgram GetProgramType() {
        return (_cadVersion?.ProgramType) ?? default(CadProgram);
    }

    public static string GetMajorVersion() {
        return (_cadVersion?.MajorVersion) ?? string.Empty;
    }

    public static string GetBuildVersion() {
        return (_cadVersion?.BuildVersion) ?? string.Empty;
    }

    public static string GetCadName() {
        return (_cadVersion?.Name) ?? string.Empty;
    }

    public static Dictionary<string, string> GetLoggingHeaderInfo() {
        // Before Initialize, a new empty dictionary is returned on each call, so entries added to
        // it are not kept.
        return (_cadVersion?.AdditionalLoggingHeaderInfo) ?? new Dictionary<string, string>();
    }

    public static string GetPluginVersionText() {
        return (_pluginVersion?.ToString()) ?? string.Empty;
    }

    public static PluginVersion GetPluginVersion() {
        return _pluginVersion;
    }

    public static NamedChoice GetProgramKindLocked() {
        lock (_VersionLock) {
            return _currentClient;
        }
    }

    public static string GetSessionIdLocked() {
        lock (_sessionIdLock) {
            return _sessionId;
        }
    }
}
