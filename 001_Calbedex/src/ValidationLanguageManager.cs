/// <summary>
/// Serves as FluentValidation's global language manager. Register installs a new instance and
/// enables it. While enabled, each message key goes through Localizer.Translate; otherwise the key
/// itself is returned. Neither the culture argument nor the Culture property affects the lookup.
/// </summary>
internal sealed class ValidationLanguageManager : FluentValidation.Resources.ILanguageManager
{
    private bool enabled;

    private System.Globalization.CultureInfo culture;

    public static void Register()
    {
        FluentValidation.ValidatorOptions.Global.LanguageManager = new ValidationLanguageManager();
        FluentValidation.ValidatorOptions.Global.LanguageManager.Enabled = true;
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

    public System.Globalization.CultureInfo Culture
    {
        get
        {
            return culture;
        }
        set
        {
            culture = value;
        }
    }

    public string GetString(string key, System.Globalization.CultureInfo culture = null)
    {
        return Enabled ? Localizer.Translate(key) : key;
    }
}
