/*
 * A language key paired with a value string.
 */
namespace TalbeZa.Core.SharedClientServices
{
    class Language
    {
        public string LanguageKey;
        public string LanguageValue;
    }
}
