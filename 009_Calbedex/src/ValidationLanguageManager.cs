/*
 * FluentValidation language manager that Install sets globally and enables. GetString passes keys
 * through Localizer.Translate only while enabled, and otherwise returns the key itself; neither
 * the culture argument nor Culture affects the lookup.
 */
using System.Globalization;
using FluentValidation;
using FluentValidation.Resources;

internal sealed class ValidationLanguageManager : ILanguageManager
{
    private bool isEnabled;

    private CultureInfo currentCulture;

    public static void Install()
    {
        // The manager is assigned first, so the Enabled flag set next lands on this new instance.
        ValidatorOptions.Global.LanguageManager = new ValidationLanguageManager();
        ValidatorOptions.Global.LanguageManager.Enabled = true;
    }

    public bool Enabled
    {
        get
        {
            return isEnabled;
        }
        set
        {
            isEnabled = value;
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

    public string GetString(string key, CultureInfo culture = null)
    {
        if (!Enabled)
        {
            return key;
        }

        return Localizer.Translate(key);
    }
}
