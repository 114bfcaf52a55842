/*
 * Replaces FluentValidation's global language manager, so message keys are resolved through
 * Formatter.lyb while enabled and returned unchanged otherwise.
 */
using FluentValidation;
using FluentValidation.Resources;
using System.Globalization;

internal sealed class ValidationLanguageManager : ILanguageManager
{
	private bool enabled;

	private CultureInfo currentCulture;

	public static void Install()
	{
		ValidatorOptions.Global.LanguageManager = new ValidationLanguageManager();
		ValidatorOptions.Global.LanguageManager.Enabled = true;
	}

	public bool Enabled
	{
		get
		{
			return enabled;
		}
		set
		{
			enabled = value;
		}
	}

	public CultureInfo Culture
	{
		get
		{
			return currentCulture;
		}
		set
		{
			currentCulture = value;
		}
	}

	/// <summary>
	/// Both the culture argument and the Culture property are ignored here.
	/// </summary>
	public string GetString(string key, CultureInfo culture = null)
	{
		if (Enabled)
		{
			return Formatter.lyb(key);
		}
		return key;
	}
}
