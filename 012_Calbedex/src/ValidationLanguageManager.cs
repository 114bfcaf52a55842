/*
 * Replaces FluentValidation's global language manager so that, when enabled, message keys pass
 * through Lang, and Install turns it on.
 */
using System.Globalization;
using Calbedex.Plugins.Core.Upload.BIM360.Utilities;

internal sealed class ValidationLanguageManager : FluentValidation.Resources.ILanguageManager
{
    
    bool _enabled;
    CultureInfo _culture;
    
    public static void Install()
    {
        FluentValidation.ValidatorOptions.Global.LanguageManager = new ValidationLanguageManager();
        FluentValidation.ValidatorOptions.Global.LanguageManager.Enabled = true;
    }
    
    public bool Enabled
    {
        get => _enabled;
        set => _enabled = value;
    }

    public CultureInfo Culture
    {
        get => _culture;
        set => _culture = value;
    }

    public string GetString(string key, CultureInfo culture = null)
    {
        // Both cultures are ignored here, and when the manager is disabled the key itself is
        // returned as the message.
        return Enabled ? key.Lang() : key;
    }
}
