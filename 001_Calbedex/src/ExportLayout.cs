using System;

/// <summary>
/// Immutable set of seven strings with seven predefined instances built once in the static
/// constructor.
/// </summary>
public struct ExportLayout : IEquatable<ExportLayout>
{
	private string code;

	private string language;

	private string region;

	private string script;

	private string variant;

	private string encoding;

	private string suffix;

	public static readonly ExportLayout Primary;

	public static readonly ExportLayout Secondary;

	public static readonly ExportLayout Tertiary;

	public static readonly ExportLayout Quaternary;

	public static readonly ExportLayout Quinary;

	public static readonly ExportLayout Senary;

	public static readonly ExportLayout Septenary;

	public ExportLayout(string code, string language, string region, string script, string variant, string encoding, string suffix)
		: this()
	{
		Code = code;
		SetLanguage(language);
		SetRegion(region);
		SetScript(script);
		SetVariant(variant);
		SetEncoding(encoding);
		SetSuffix(suffix);
	}

	static ExportLayout()
	{
		// Null is a valid suffix, as in Senary and Septenary; equality and hashing treat null as
		// its own value.
		Primary = new ExportLayout(
			StringResolver.Resolve(539599487),
			StringResolver.Resolve(539599437),
			StringResolver.Resolve(539599257),
			StringResolver.Resolve(539599309),
			StringResolver.Resolve(539599143),
			StringResolver.Resolve(539599216),
			StringResolver.Resolve(539599023));
		Secondary = new ExportLayout(
			StringResolver.Resolve(539599077),
			StringResolver.Resolve(539598895),
			StringResolver.Resolve(539598967),
			StringResolver.Resolve(539600820),
			StringResolver.Resolve(539600791),
			StringResolver.Resolve(539600873),
			StringResolver.Resolve(539600682));
		Tertiary = new ExportLayout(
			StringResolver.Resolve(539599077),
			StringResolver.Resolve(539598895),
			StringResolver.Resolve(539600742),
			StringResolver.Resolve(539600820),
			StringResolver.Resolve(539600742),
			StringResolver.Resolve(539600873),
			StringResolver.Resolve(539600513));
		Quaternary = new ExportLayout(
			StringResolver.Resolve(539599077),
			StringResolver.Resolve(539598895),
			StringResolver.Resolve(539600742),
			StringResolver.Resolve(539600440),
			StringResolver.Resolve(539600505),
			StringResolver.Resolve(539600873),
			StringResolver.Resolve(539600513));
		Quinary = new ExportLayout(
			StringResolver.Resolve(539600297),
			StringResolver.Resolve(539600378),
			StringResolver.Resolve(539599257),
			StringResolver.Resolve(539599309),
			StringResolver.Resolve(539599143),
			StringResolver.Resolve(539600329),
			StringResolver.Resolve(539599023));
		Senary = new ExportLayout(
			StringResolver.Resolve(539599487),
			StringResolver.Resolve(539600378),
			StringResolver.Resolve(539600139),
			StringResolver.Resolve(539600040),
			StringResolver.Resolve(539600107),
			StringResolver.Resolve(539599216),
			null);
		Septenary = new ExportLayout(
			StringResolver.Resolve(539599077),
			StringResolver.Resolve(539598895),
			StringResolver.Resolve(539599901),
			StringResolver.Resolve(539599941),
			StringResolver.Resolve(539605892),
			StringResolver.Resolve(539600873),
			null);
	}

	public string Code
	{
		get
		{
			return this.code;
		}
		private set
		{
			this.code = value;
		}
	}

	public string GetLanguage()
	{
		return this.language;
	}

	private void SetLanguage(string value)
	{
		language = value;
	}

	public string GetRegion()
	{
		return this.region;
	}

	private void SetRegion(string value)
	{
		region = value;
	}

	public string GetScript()
	{
		return this.script;
	}

	private void SetScript(string value)
	{
		script = value;
	}

	public string GetVariant()
	{
		return this.variant;
	}

	private void SetVariant(string value)
	{
		variant = value;
	}

	public string GetEncoding()
	{
		return this.encoding;
	}

	private void SetEncoding(string value)
	{
		encoding = value;
	}

	public string GetSuffix()
	{
		return suffix;
	}

	private void SetSuffix(string value)
	{
		suffix = value;
	}

	/// <summary>
	/// Language is not compared, so layouts that differ only in language are equal. Primary and
	/// Senary differ in language but also in region, script, variant and suffix, so they are not
	/// equal.
	/// </summary>
	public bool Equals(ExportLayout other)
	{
		return Code == other.Code
			&& GetRegion() == other.GetRegion()
			&& GetScript() == other.GetScript()
			&& GetVariant() == other.GetVariant()
			&& GetEncoding() == other.GetEncoding()
			&& GetSuffix() == other.GetSuffix();
	}

	public override bool Equals(object obj)
	{
		if (obj is ExportLayout)
		{
			return Equals((ExportLayout)obj);
		}
		return false;
	}

	/// <summary>
	/// Language is left out here too, so equal values always hash alike. Each step multiplies by
	/// 397 and overflow wraps, as the default context is unchecked.
	/// </summary>
	public override int GetHashCode()
	{
		int hash = ((Code != null) ? Code.GetHashCode() : 0) * 397;
		hash = (hash ^ ((GetRegion() != null) ? GetRegion().GetHashCode() : 0)) * 397;
		hash = (hash ^ ((GetScript() != null) ? GetScript().GetHashCode() : 0)) * 397;
		hash = (hash ^ ((GetVariant() != null) ? GetVariant().GetHashCode() : 0)) * 397;
		hash = (hash ^ ((GetEncoding() != null) ? GetEncoding().GetHashCode() : 0)) * 397;
		return hash ^ ((GetSuffix() != null) ? GetSuffix().GetHashCode() : 0);
	}
}
