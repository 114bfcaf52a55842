/*
 * Describes a release channel as six strings and offers nine fixed presets, built once in the
 * static constructor. Values cannot change after construction because every setter is private.
 * Equality and hashing cover every field except the title.
 */
using System;

public struct ReleaseChannel : IEquatable<ReleaseChannel>
{
	private string key;

	private string title;

	private string description;

	private string path;

	private string endpoint;

	private string scope;

	/// <summary>
	/// Several presets share a Key string: Primary and Stable; Secondary, Beta, LegacyBeta and
	/// Fallback; Legacy, Custom and Unknown. Key alone therefore does not pick out one preset.
	/// </summary>
	public static readonly ReleaseChannel Primary;

	public static readonly ReleaseChannel Secondary;

	public static readonly ReleaseChannel Beta;

	public static readonly ReleaseChannel Stable;

	public static readonly ReleaseChannel Legacy;

	public static readonly ReleaseChannel LegacyBeta;

	public static readonly ReleaseChannel Custom;

	public static readonly ReleaseChannel Unknown;

	public static readonly ReleaseChannel Fallback;

	/// <summary>
	/// A default ReleaseChannel has every field null, Key included.
	/// </summary>
	public string Key
	{
		get
		{
			return key;
		}
		private set
		{
			key = value;
		}
	}

	public string GetTitle()
	{
		return title;
	}

	private void SetTitle(string value)
	{
		title = value;
	}

	public string GetDescription()
	{
		return description;
	}

	private void SetDescription(string value)
	{
		description = value;
	}

	public string GetPath()
	{
		return path;
	}

	private void SetPath(string value)
	{
		path = value;
	}

	public string GetEndpoint()
	{
		return endpoint;
	}

	private void SetEndpoint(string value)
	{
		endpoint = value;
	}

	public string GetScope()
	{
		return scope;
	}

	private void SetScope(string value)
	{
		scope = value;
	}

	/// <summary>
	/// Title is not compared, so two channels that differ only in title are equal. String ==
	/// compares by value, and two null fields match. No two of the nine presets compare equal.
	/// </summary>
	public bool Equals(ReleaseChannel other)
	{
		if (!(Key == other.Key) || !(GetDescription() == other.GetDescription()) || !(GetPath() == other.GetPath()) || !(GetEndpoint() == other.GetEndpoint()))
		{
			return false;
		}
		return GetScope() == other.GetScope();
	}

	/// <summary>
	/// Null, or a boxed value of another type, is never equal.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (obj is ReleaseChannel other)
		{
			return Equals(other);
		}
		return false;
	}

	/// <summary>
	/// Each of the first four field hashes is multiplied by 397 on its own before all five are
	/// XORed, and null fields add 0. Because XOR ignores order, swapping values between fields
	/// leaves the hash unchanged, though Equals still tells such channels apart.
	/// </summary>
	public override int GetHashCode()
	{
		int num = ((Key != null) ? Key.GetHashCode() : 0) * 397;
		int num2 = ((GetDescription() != null) ? GetDescription().GetHashCode() : 0) * 397;
		int num3 = ((GetPath() != null) ? GetPath().GetHashCode() : 0) * 397;
		string text = GetEndpoint();
		int num4 = ((text != null) ? text.GetHashCode() : 0) * 397;
		string text2 = GetScope();
		return (num ^ num2 ^ num3 ^ num4 ^ ((text2 != null) ? text2.GetHashCode() : 0)) * 397;
	}

	/// <summary>
	/// Each preset starts from default, gets all six fields set, and is then copied into its static
	/// field, since the struct is a value type.
	/// </summary>
	static ReleaseChannel()
	{
		ReleaseChannel channel;
		channel = default(ReleaseChannel);
		channel.Key = StringTable.kjf(1874103553);
		channel.SetTitle(StringTable.kjf(1874103501));
		channel.SetDescription(StringTable.kjf(1874103526));
		// The path joins the title string with one more segment through AppUtilities.JoinUrlPath;
		// Beta and LegacyBeta use a different segment from the rest.
		channel.SetPath(AppUtilities.JoinUrlPath(StringTable.kjf(1874103501), new string[1] { StringTable.kjf(1874103424) }));
		channel.SetEndpoint(StringTable.kjf(1874103465));
		channel.SetScope(StringTable.kjf(1874103400));
		Primary = channel;
		channel = default(ReleaseChannel);
		channel.Key = StringTable.kjf(1874103262);
		channel.SetTitle(StringTable.kjf(1874103270));
		channel.SetDescription(StringTable.kjf(1874103176));
		channel.SetPath(AppUtilities.JoinUrlPath(StringTable.kjf(1874103270), new string[1] { StringTable.kjf(1874103424) }));
		channel.SetEndpoint(StringTable.kjf(1874103211));
		channel.SetScope(StringTable.kjf(1874103148));
		Secondary = channel;
		channel = default(ReleaseChannel);
		channel.Key = StringTable.kjf(1874103262);
		channel.SetTitle(StringTable.kjf(1874103080));
		channel.SetDescription(StringTable.kjf(1874103176));
		channel.SetPath(AppUtilities.JoinUrlPath(StringTable.kjf(1874103080), new string[1] { StringTable.kjf(1874103016) }));
		channel.SetEndpoint(StringTable.kjf(1874103211));
		channel.SetScope(StringTable.kjf(1874102972));
		Beta = channel;
		channel = default(ReleaseChannel);
		channel.Key = StringTable.kjf(1874103553);
		channel.SetTitle(StringTable.kjf(1874103501));
		channel.SetDescription(StringTable.kjf(1874103176));
		channel.SetPath(AppUtilities.JoinUrlPath(StringTable.kjf(1874103501), new string[1] { StringTable.kjf(1874103424) }));
		channel.SetEndpoint(StringTable.kjf(1874103465));
		channel.SetScope(StringTable.kjf(1874103400));
		Stable = channel;
		channel = default(ReleaseChannel);
		channel.Key = StringTable.kjf(1874102899);
		channel.SetTitle(StringTable.kjf(1874103501));
		channel.SetDescription(StringTable.kjf(1874103176));
		channel.SetPath(AppUtilities.JoinUrlPath(StringTable.kjf(1874103501), new string[1] { StringTable.kjf(1874103424) }));
		channel.SetEndpoint(StringTable.kjf(1874102786));
		channel.SetScope(StringTable.kjf(1874103400));
		Legacy = channel;
		channel = default(ReleaseChannel);
		channel.Key = StringTable.kjf(1874103262);
		channel.SetTitle(StringTable.kjf(1874103080));
		channel.SetDescription(StringTable.kjf(1874102724));
		channel.SetPath(AppUtilities.JoinUrlPath(StringTable.kjf(1874103080), new string[1] { StringTable.kjf(1874103016) }));
		channel.SetEndpoint(StringTable.kjf(1874103211));
		channel.SetScope(StringTable.kjf(1874102972));
		LegacyBeta = channel;
		channel = default(ReleaseChannel);
		channel.Key = StringTable.kjf(1874102899);
		channel.SetTitle(StringTable.kjf(1874103501));
		channel.SetDescription(StringTable.kjf(1874103526));
		channel.SetPath(AppUtilities.JoinUrlPath(StringTable.kjf(1874103501), new string[1] { StringTable.kjf(1874103424) }));
		channel.SetEndpoint(StringTable.kjf(1874102786));
		channel.SetScope(StringTable.kjf(1874103400));
		Custom = channel;
		channel = default(ReleaseChannel);
		channel.Key = StringTable.kjf(1874102899);
		channel.SetTitle(StringTable.kjf(1874102661));
		channel.SetDescription(StringTable.kjf(1874102599));
		// Only Unknown takes its path straight from the table instead of joining it.
		channel.SetPath(StringTable.kjf(1874102538));
		channel.SetEndpoint(StringTable.kjf(1874103465));
		// Unknown and Fallback have no scope; a null scope adds 0 to the hash and matches only
		// another null.
		channel.SetScope(null);
		Unknown = channel;
		channel = default(ReleaseChannel);
		channel.Key = StringTable.kjf(1874103262);
		channel.SetTitle(StringTable.kjf(1874102524));
		channel.SetDescription(StringTable.kjf(1874102409));
		channel.SetPath(AppUtilities.JoinUrlPath(StringTable.kjf(1874102524), new string[1] { StringTable.kjf(1874103424) }));
		channel.SetEndpoint(StringTable.kjf(1874103211));
		channel.SetScope(null);
		Fallback = channel;
	}
}
