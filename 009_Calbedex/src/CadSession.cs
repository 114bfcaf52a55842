/*
 * Holds process-wide facts about the host CAD program and the plugin. Initialize stores both
 * version objects, maps the host program type to a ServerTarget, builds a session id from the
 * current UTC time, a string-table separator and a new GUID, then sets the initialized flag.
 * Getters read these fields. Most fall back to Unknown, an empty string or a new dictionary before
 * Initialize runs, while GetPluginVersion and GetCadVersion return null then.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Validation.VersionValidation;

internal static class CadSession
{
	private static readonly object productLock = new object();

	private static CADVersion cadVersion;

	private static PluginVersion pluginVersion;

	private static bool initialized;

	private static ServerTarget cadProduct;

	private static readonly object sessionLock = new object();

	private static string sessionId;

	public static bool IsDebugEnabled;

	public static bool IsInitialized()
	{
		return initialized;
	}

	private static void SetInitialized(bool value)
	{
		initialized = value;
	}

	/// <summary>
	/// Calling this again replaces every field and makes a new session id. If the program type has
	/// no mapping, GetServerTarget throws after cadVersion and pluginVersion are already replaced,
	/// so the initialized flag keeps its previous value.
	/// </summary>
	public static void Initialize(CADVersion version, PluginVersion plugin)
	{
		cadVersion = version;
		pluginVersion = plugin;
		cadProduct = GetServerTarget(version.ProgramType);
		sessionId = DateTime.UtcNow.ToString(StringTable.Get(1874106718)) + StringTable.Get(1874104204) + Guid.NewGuid().ToString();
		SetInitialized(true);
	}

	/// <summary>
	/// Only these four hosts have a target. Any other value, such as Unknown, throws
	/// ArgumentException, which aborts Initialize.
	/// </summary>
	private static ServerTarget GetServerTarget(BimSoftware software)
	{
		switch (software)
		{
		case BimSoftware.Revit:
			return ServerTarget.Alpha;
		case BimSoftware.Navisworks:
			return ServerTarget.Beta;
		case BimSoftware.Tekla:
			return ServerTarget.Gamma;
		case BimSoftware.ArchiCad:
			return ServerTarget.Epsilon;
		default:
			throw new ArgumentException(string.Format(StringTable.Get(1874106688), software));
		}
	}

	public static BimSoftware GetProgramType()
	{
		// Returns Unknown rather than throwing when Initialize has not run.
		return cadVersion?.ProgramType ?? BimSoftware.Unknown;
	}

	public static string GetMajorVersion()
	{
		return cadVersion?.MajorVersion ?? string.Empty;
	}

	public static string GetBuildVersion()
	{
		return cadVersion?.BuildVersion ?? string.Empty;
	}

	public static string GetCadName()
	{
		return cadVersion?.Name ?? string.Empty;
	}

	public static string GetLanguage()
	{
		return cadVersion?.Language ?? string.Empty;
	}

	public static Dictionary<string, string> GetAdditionalLoggingHeaders()
	{
		// When uninitialized, each call returns a new empty dictionary, so additions to it are
		// lost. Otherwise it returns the stored dictionary itself, so a caller's changes show up
		// in later calls.
		return cadVersion?.AdditionalLoggingHeaderInfo ?? new Dictionary<string, string>();
	}

	public static string GetPluginVersionString()
	{
		return pluginVersion?.ToString() ?? string.Empty;
	}

	public static PluginVersion GetPluginVersion()
	{
		return pluginVersion;
	}

	public static CADVersion GetCadVersion()
	{
		return cadVersion;
	}

	/// <summary>
	/// Before Initialize this returns the enum's zero value, not a mapped target.
	/// </summary>
	public static ServerTarget GetCadProduct()
	{
		lock (productLock)
		{
			return cadProduct;
		}
	}

	/// <summary>
	/// Null until Initialize has run.
	/// </summary>
	public static string GetSessionId()
	{
		lock (sessionLock)
		{
			return sessionId;
		}
	}
}
